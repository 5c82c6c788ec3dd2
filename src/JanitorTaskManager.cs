namespace Game
{
    /// <summary>
    /// The janitors' tasks: the dirt and the litter to clean.
    /// </summary>
    public static class JanitorTaskManager
    {
        private const string DIRT_LAYER = "Dirt";

        /// <summary>
        /// A tile can be given a janitor priority when dirt or litter lies on it.
        /// </summary>
        public static bool IsValidTile(Tile tile)
        {
            return tile.Contains(DIRT_LAYER) || tile.GetItem(Litter.LAYER)?.ObjectData.GetComponent<Litter>() != null;
        }
    }
}
