using Common;
using Common.Signal;

namespace Game
{
    [Group("Game.Objects")]
    public class ObjectsBuilt : ScenarioGoal
    {
        public NamedString objectName { get; set; }
        public NamedInt goalCount { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.XObjectsBuilt", 3);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.XObjectsBuilt", 3);

        public ObjectsBuilt() : base("Build", "PositiveText")
        {
        }

        public override bool IsMet
        {
            // At-or-above comparison: with goalCount 5, a count of exactly 5 meets the goal.
            get { return GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectName.Value)) >= goalCount.Value; }
        }

        /// <summary>
        /// Embedding the object name and the target keeps ids apart for goals of this type with
        /// different settings; name "X" and count 5 give "Scenario.ObjectsBuilt.X.5".
        /// </summary>
        public override string TodoId => "Scenario.ObjectsBuilt." + objectName.Value + "." + goalCount.Value;


        public override string TodoText
        {
            get
            {
                var currentCount = GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectName.Value));
                todoText.SetParameter(0, currentCount.ToString());
                // The target is shown with comma separators, while the current count in slot 0
                // uses plain ToString.
                todoText.SetParameter(1, TextUtils.AsCommaSeparated(goalCount.Value));
                var translation = LocalizationCenter.GetTranslation(objectName.Value);
                todoText.SetParameter(2, translation);
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                var translatedObjectName = LocalizationCenter.GetTranslation(objectName.Value);
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, TextUtils.AsCommaSeparated(goalCount.Value));
                selectionText.SetParameter(2, translatedObjectName);
                return selectionText.ToString();
            }
        }
    }
}
