using System.Collections.Generic;
using Common.Math;

namespace Game
{
    /// <summary>
    /// One cell of the lot: where it is, the zone that covers it, the item that stands in each of
    /// its layers and the room it belongs to.
    /// </summary>
    public class Tile
    {
        private readonly Dictionary<string, TileItem> items = new Dictionary<string, TileItem>();

        public Tile(int x, int y)
        {
            Position = new IntVector2(x, y);
        }

        public IntVector2 Position { get; }

        public Zone Zone { get; set; }

        /// <summary>
        /// The room that the last labelling pass found the tile in (0 for a wall), and that pass.
        /// </summary>
        public int RoomLabel { get; private set; }

        public int RoomLabelTimestamp { get; private set; }

        public void MarkRoomLabel(int label, int timestamp)
        {
            RoomLabel = label;
            RoomLabelTimestamp = timestamp;
        }

        /// <summary>
        /// Null when nothing stands in the layer.
        /// </summary>
        public TileItem GetItem(string layer)
        {
            return items.TryGetValue(layer, out TileItem item) ? item : null;
        }

        /// <summary>
        /// The item takes its layer's place on the tile.
        /// </summary>
        public void AddItem(TileItem item)
        {
            items[item.Data.Layer] = item;
        }
    }
}
