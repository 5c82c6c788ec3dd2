/*
 * Scenario goal met once funds earned from recycling reach a set amount, grouped with the
 * dismantling goal under Game.Funds. Unlike that goal, both amounts use AsCommaSeparated instead
 * of dollar text.
 */
using Common;

namespace Game
{
    [Group("Game.Funds")]
    public class FundsEarnedFromRecycling : ScenarioGoal
    {
        public NamedInt goalFundsToEarn { get; set; }

        private readonly LocalizedFormattedText todoText = new LocalizedFormattedText("Scenario/Goal.Todo.FundsEarnedFromRecycling", 2);
        private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.FundsEarnedFromRecycling", 2);

        public FundsEarnedFromRecycling()
            : base("Funds", "FundsText")
        {
        }

        public override bool IsMet
        {
            // Inclusive: earning exactly the goal amount meets it.
            get { return GameQueries.GET_FUNDS_EARNED_FROM_RECYCLING.Execute() >= goalFundsToEarn.Value; }
        }

        public override string TodoId
        {
            get { return "Scenario.Goal.FundsEarnedFromRecycling"; }
        }

        public override string TodoText
        {
            get
            {
                // Earned amount first, goal second; the earned value is queried again on every
                // read.
                todoText.SetParameter(0, TextUtils.AsCommaSeparated(GameQueries.GET_FUNDS_EARNED_FROM_RECYCLING.Execute()));
                todoText.SetParameter(1, TextUtils.AsCommaSeparated(goalFundsToEarn.Value));
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, TextUtils.AsCommaSeparated(goalFundsToEarn.Value));
                return selectionText.ToString();
            }
        }
    }
}
