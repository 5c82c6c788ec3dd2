using Common;

namespace Game
{
    [Group("Game.Funds")]
    public class FundsEarnedFromDismantledOrDemolishedObjects : ScenarioGoal
    {
        public NamedInt goalFundsToEarn { get; set; }

        private readonly LocalizedFormattedText todoText = new LocalizedFormattedText("Scenario/Goal.Todo.FundsEarnedFromDismantledOrDemolishedObjects", 2);
        private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.FundsEarnedFromDismantledOrDemolishedObjects", 2);

        public FundsEarnedFromDismantledOrDemolishedObjects()
            : base("Funds", "FundsText")
        {
        }

        public override bool IsMet
        {
            // Inclusive: reaching exactly the goal amount counts as met.
            get { return GameQueries.GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS.Execute() >= goalFundsToEarn.Value; }
        }

        public override string TodoId
        {
            get { return "Scenario.FundsEarnedFromDismantledOrDemolishedObjects"; }
        }

        public override string TodoText
        {
            get
            {
                // Earned amount first, goal second, the reverse of the limit-first order in the
                // delinquency and dirt goals.
                string FundsEarned = TextUtils.AsDollarText(GameQueries.GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS.Execute());
                string goalFundsString = TextUtils.AsDollarText(goalFundsToEarn.Value);

                todoText.SetParameter(0, FundsEarned);
                todoText.SetParameter(1, goalFundsString);

                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                string goalFundsString = TextUtils.AsDollarText(goalFundsToEarn.Value);
                selectionText.SetParameter(1, goalFundsString);
                return selectionText.ToString();
            }
        }
    }
}
