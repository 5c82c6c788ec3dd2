using Common;

namespace Game
{
    /// <summary>
    /// A quality of the food that a kitchen cooks: what a crate of its ingredients costs (game
    /// variable "ID"FoodCrateCost) and what a meal does to a student's health ("ID"FoodHealthEffect),
    /// with its name and tooltip from the translations (FoodQuality/"ID", its .TTHeader and
    /// .TTBody). NONE is a kitchen that is not usable.
    /// </summary>
    public class FoodQuality
    {
        public static readonly FoodQuality NONE = new FoodQuality(-1, "None");
        public static readonly FoodQuality BASIC = new FoodQuality(0, "Basic");
        public static readonly FoodQuality STANDARD = new FoodQuality(1, "Standard");
        public static readonly FoodQuality SUPERIOR = new FoodQuality(2, "Superior");

        /// <summary>
        /// The qualities a player picks from, ordered by their IntId.
        /// </summary>
        public static readonly FoodQuality[] ALL = { BASIC, STANDARD, SUPERIOR };

        private readonly IntGameVariable foodCrateCost;
        private readonly IntGameVariable healthEffect;

        private FoodQuality(int intId, string id)
        {
            IntId = intId;
            Id = id;
            foodCrateCost = new IntGameVariable(id + "FoodCrateCost");
            healthEffect = new IntGameVariable(id + "FoodHealthEffect");
        }

        public int IntId { get; }

        public string Id { get; }

        public int FoodCrateCost => foodCrateCost.Value;

        public int HealthEffect => healthEffect.Value;

        public string LocalizedStringId => LocalizationCenter.GetTranslation("FoodQuality/" + Id);

        public string LocalizedTooltipHeader => LocalizationCenter.GetTranslation("FoodQuality/" + Id + ".TTHeader");

        public string LocalizedTooltipBody => LocalizationCenter.GetTranslation("FoodQuality/" + Id + ".TTBody");

        /// <summary>
        /// The quality of the IntId; any other id is NONE.
        /// </summary>
        public static FoodQuality Convert(int intId)
        {
            return intId >= 0 && intId < ALL.Length ? ALL[intId] : NONE;
        }
    }
}
