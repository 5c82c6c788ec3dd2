using Common;

namespace Game
{
    /// <summary>
    /// A kitchen zone's part (kept by KitchenZoneManager): the quality of the food it cooks,
    /// saved by its IntId, and the cooks that work in it.
    /// </summary>
    public class Kitchen : ZoneComponentAdapter
    {
        [Persist]
        public int FoodQualityId { get; set; } = FoodQuality.BASIC.IntId;

        /// <summary>
        /// The cooks assigned to the kitchen: CooksManager counts those hired on its tiles.
        /// </summary>
        [Persist]
        public int StaffCount { get; set; }

        public FoodQuality FoodQuality => FoodQuality.Convert(FoodQualityId);

        public void SetFoodQuality(FoodQuality foodQuality)
        {
            FoodQualityId = foodQuality.IntId;
        }
    }
}
