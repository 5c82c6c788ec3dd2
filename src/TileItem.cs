namespace Game
{
    /// <summary>
    /// An object as it stands on the tiles it covers: what it is and its placement.
    /// </summary>
    public class TileItem
    {
        public TileItem(ObjectData objectData)
        {
            ObjectData = objectData;
        }

        public ObjectData ObjectData { get; }

        public TileItemStaticData Data => ObjectData.TileData;
    }
}
