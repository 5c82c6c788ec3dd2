using Common;

namespace Game
{
    [Group("Game.Cashflow")]
    public class CashflowReached : ScenarioGoal
    {
        public NamedInt target { get; set; }

        private readonly LocalizedFormattedText todoText = new LocalizedFormattedText("Scenario/Goal.Todo.Cashflow");
        private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.Cashflow", 2);

        public CashflowReached()
            : base("Cashflow", "FundsText")
        {
        }

        public override bool IsMet
        {
            // Inclusive: a target of 5000 is met at a daily cashflow of exactly 5000.
            get { return GameQueries.GET_DAILY_CASHFLOW.Execute() >= target.Value; }
        }

        public override string TodoId
        {
            get { return "Scenario.CashflowReached"; }
        }

        public override string TodoText
        {
            get
            {
                // SetParameter changes the shared field, so each read rebuilds the text from the
                // current target.
                todoText.SetParameter(0, TextUtils.AsCommaSeparated(target.Value));
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, TextUtils.AsCommaSeparated(target.Value));
                return selectionText.ToString();
            }
        }
    }
}
