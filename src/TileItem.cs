namespace Game
{
    /// <summary>
    /// An object as it stands on a tile, in its static data's layer.
    /// </summary>
    public class TileItem
    {
        public TileItem(ObjectData objectData)
        {
            ObjectData = objectData;
        }

        public ObjectData ObjectData { get; }
    }
}
