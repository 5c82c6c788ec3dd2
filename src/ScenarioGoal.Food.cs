/*
 * Scenario goal for superior food quality. The to-do text is a plain translation with no
 * parameters, and the selection text takes only the number colour, so neither depends on game
 * state.
 */
using Common;

namespace Game
{
    [Group("Game.Food")]
    public class FoodQualitySetToSuperior : ScenarioGoal
    {
        private readonly LocalizedFormattedText selectionText = new LocalizedFormattedText("Scenario/Goal.Selection.FoodQualitySetToSuperior");

        public FoodQualitySetToSuperior()
            : base("Food", "PositiveText")
        {
        }

        public override bool IsMet
        {
            get { return true; }
        }

        public override string TodoId
        {
            get { return "Scenario.FoodQualitySetToSuperior"; }
        }

        public override string TodoText
        {
            get { return LocalizationCenter.GetTranslation("Scenario/Goal.Todo.FoodQualitySetToSuperior"); }
        }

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
