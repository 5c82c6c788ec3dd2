namespace Game
{
    /// <summary>
    /// An object as it stands in one layer of a tile.
    /// </summary>
    public class TileItem
    {
        public TileItem(TileItemStaticData data)
        {
            Data = data;
        }

        public TileItemStaticData Data { get; }
    }
}
