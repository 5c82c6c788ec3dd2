using Common.Math;

namespace Game
{
    /// <summary>
    /// An object standing on the lot: what it is and the tiles at its lower and upper corners.
    /// </summary>
    public class ObjectData
    {
        public ObjectData(TileItemStaticData tileData, IntVector2 minPos)
        {
            TileData = tileData;
            MinPos = minPos;
            MaxPos = new IntVector2(minPos.x + tileData.Width - 1, minPos.y + tileData.Height - 1);
        }

        public TileItemStaticData TileData { get; }

        public IntVector2 MinPos { get; }

        public IntVector2 MaxPos { get; }

        public string Layer => TileData.TileLayer;
    }
}
