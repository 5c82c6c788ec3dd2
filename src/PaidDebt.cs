using Common;
using Common.Signal;

namespace Game
{
    [Group("Game.Loan")]
    public class PaidDebt : ScenarioGoal
    {
        public PaidDebt() : base("BankLoan", "FundsText")
        {
        }

        public override bool IsMet
        {
            // Using <= 0 also treats a negative remaining amount as met, not just exactly zero.
            get { return GameQueries.GET_REMAINING_UNPAID_LOAN_AMOUNT.Execute() <= 0; }
        }

        public override string TodoId => "Scanario.PaidDebt";


        public override string TodoText => LocalizationCenter.GetTranslation("Scenario/Goal.Todo.FullyPaidDebt");


        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.FullyPaidDebt", 1);

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                return selectionText.ToString();
            }
        }
    }
}
