using Common.Math;

namespace Game
{
    /// <summary>
    /// An object standing on the lot: what it is and the tile at its lower corner.
    /// </summary>
    public class ObjectData
    {
        public ObjectData(TileItemStaticData tileData, IntVector2 minPos)
        {
            TileData = tileData;
            MinPos = minPos;
        }

        public TileItemStaticData TileData { get; }

        public IntVector2 MinPos { get; }

        public string Layer => TileData.Layer;
    }
}
