using Common;
using Common.Signal;

namespace Game
{
    [Group("Game.Sanitation")]
    public class LitterLessThanOrEqual : ScenarioGoal
    {
        public NamedInt countToCompare { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.LitterLessThanOrEqual", 2);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.LitterLessThanOrEqual", 2);

        public LitterLessThanOrEqual() : base("Sanitation", "PositiveText")
        {
        }


        public override bool IsMet
        {
            // The comparison is inclusive: with countToCompare 10, a litter count of 10 still
            // meets the goal, and 11 does not.
            get { return GameQueries.GET_LITTER_COUNT.Execute() <= countToCompare.Value; }
        }

        public override string TodoId => "Scenario.LitterLessThanOrEqual";


        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, countToCompare.Value.ToString());
                todoText.SetParameter(1, GameQueries.GET_LITTER_COUNT.Execute().ToString());
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, countToCompare.Value.ToString());
                return selectionText.ToString();
            }
        }
    }
}
