using Common;
using Common.Signal;

namespace Game
{
    [Group("Game.Objects")]
    public class ObjectsDismantledOrDemolished : ScenarioGoal
    {
        public NamedInt goalCount { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.ObjectsDismantledOrDemolished", 2);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.ObjectsDismantledOrDemolished", 2);

        public ObjectsDismantledOrDemolished() : base("Build", "PositiveText")
        {
        }

        public override bool IsMet
        {
            // The comparison is inclusive: goalCount 3 is met at a count of exactly 3, and the
            // query is run on every read.
            get { return GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.Execute() >= goalCount.Value; }
        }

        /// <summary>
        /// The id is fixed and does not include goalCount, unlike the ids built by ObjectsBuilt and
        /// ZonesBuilt.
        /// </summary>
        public override string TodoId => "Scenario.ObjectsDismantledOrDemolished";


        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.Execute().ToString());
                todoText.SetParameter(1, TextUtils.AsCommaSeparated(goalCount.Value));
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, TextUtils.AsCommaSeparated(goalCount.Value));
                return selectionText.ToString();
            }
        }
    }
}
