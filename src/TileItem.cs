namespace Game
{
    /// <summary>
    /// An object as it stands on one of the tiles it covers: what it is, its placement and that
    /// tile.
    /// </summary>
    public class TileItem
    {
        public TileItem(ObjectData objectData, Tile tile)
        {
            ObjectData = objectData;
            Tile = tile;
        }

        public ObjectData ObjectData { get; }

        public Tile Tile { get; }

        public TileItemStaticData Data => ObjectData.TileData;

        public string Layer => Data.TileLayer;

        /// <summary>Whether it waits to be built (or dismantled) by workers.</summary>
        public bool IsTask => Data.WorkerTask;
        public Common.Math.IntVector2 Position => Tile.Position;
    }
}
