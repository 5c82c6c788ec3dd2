/*
 * Scenario goal met while the dirt count stays at or below a limit. It mirrors the delinquency
 * goal: the to-do text is limit-then-current, with a fresh query on every read.
 */
using Common;

namespace Game
{
    [Group("Game.Sanitation")]
    public class DirtLessThanOrEqual : ScenarioGoal
    {
        public NamedInt countToCompare { get; set; }

        private readonly LocalizedFormattedText todoText = new LocalizedFormattedText("Scenario/Goal.Todo.DirtLessThanOrEqual", 2);
        private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.DirtLessThanOrEqual", 2);

        public DirtLessThanOrEqual()
            : base("Sanitation", "PositiveText")
        {
        }

        public override bool IsMet
        {
            // Inclusive: a limit of 10 still holds with exactly 10 dirt and fails at 11.
            get { return GameQueries.GET_DIRT_COUNT.Execute() <= countToCompare.Value; }
        }

        public override string TodoId
        {
            get { return "Scenario.DirtLessThanOrEqual"; }
        }

        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, countToCompare.Value.ToString());
                todoText.SetParameter(1, GameQueries.GET_DIRT_COUNT.Execute().ToString());
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                // The selection text shows only the limit, never the current count.
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, countToCompare.Value.ToString());
                return selectionText.ToString();
            }
        }
    }
}
