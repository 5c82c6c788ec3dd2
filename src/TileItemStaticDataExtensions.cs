namespace Game
{
    /// <summary>
    /// What an item costs as the school pays it: its price times the loaded scenario's object
    /// price modifier, rounded to whole dollars. Example: a price of 100 with a modifier of 1.25
    /// costs 125.
    /// </summary>
    public static class TileItemStaticDataExtensions
    {
        /// <summary>
        /// The scenario handler answers the modifier, 1 while no scenario is loaded. Without a
        /// scenario handler in the scene no scenario can be loaded, so the price stands.
        /// </summary>
        public static int GetModifiedPrice(this TileItemStaticData data)
        {
            float modifier = GameQueries.GET_SCENARIO_OBJECT_PRICE_MODIFIER.HasProvider ? GameQueries.GET_SCENARIO_OBJECT_PRICE_MODIFIER.Execute() : 1f;
            return UnityEngine.Mathf.RoundToInt(data.Price * modifier);
        }
    }
}
