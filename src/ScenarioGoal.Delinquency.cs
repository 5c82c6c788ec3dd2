using Common;

namespace Game
{
    [Group("Game.Delinquency")]
    public class DelinquentsLessThanOrEqual : ScenarioGoal
    {
        public NamedInt countToCompare { get; set; }

        private readonly LocalizedFormattedText todoText = new LocalizedFormattedText("Scenario/Goal.Todo.DelinquentsLessThanOrEqual", 2);
        private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.DelinquentsLessThanOrEqual", 2);

        public DelinquentsLessThanOrEqual()
            : base("Delinquency", "PositiveText")
        {
        }

        public override bool IsMet
        {
            // Inclusive: a limit of 3 still holds at 3 delinquents, and a limit of 0 needs none.
            get { return GameQueries.GET_DELINQUENTS_COUNT.Execute() <= countToCompare.Value; }
        }

        public override string TodoId
        {
            get { return "Scenario.DelinquentsLessThanOrEqual"; }
        }

        public override string TodoText
        {
            get
            {
                // Order here is limit first, current count second, the reverse of the graduates
                // goal.
                todoText.SetParameter(0, countToCompare.Value.ToString());
                todoText.SetParameter(1, GameQueries.GET_DELINQUENTS_COUNT.Execute().ToString());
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
