namespace Game
{
    /// <summary>
    /// Litter lying on a tile's items layer: it rises a level each time more is dropped on it, up
    /// to its highest level.
    /// </summary>
    public class Litter : ObjectDataClassAdapter
    {
        public const string ITEM_ID = "Litter";
        public const string LAYER = "Items";
        private const int MAX_LEVEL = 3;

        public int Level { get; private set; } = 1;

        public void Increment()
        {
            if (Level < MAX_LEVEL)
            {
                Level++;
            }
        }

        /// <summary>
        /// A tile can take litter when its items layer is free, or holds litter that has not
        /// reached its highest level.
        /// </summary>
        public static bool CanBeLittered(Tile tile)
        {
            TileItem item = tile.GetItem(LAYER);
            if (item == null)
            {
                return true;
            }

            Litter litter = item.ObjectData.GetComponent<Litter>();
            return litter != null && litter.Level < MAX_LEVEL;
        }
    }
}
