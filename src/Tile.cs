using System.Collections.Generic;
using Common.Math;

namespace Game
{
    /// <summary>
    /// One cell of the lot: where it is, the zone that covers it, if any, and the items that stand
    /// on it, one for each layer.
    /// </summary>
    public class Tile
    {
        /// <summary>
        /// Items on this layer cover the ground, so nothing wears it.
        /// </summary>
        private const string GROUND_COVER_LAYER = "Floor";

        private readonly Dictionary<string, TileItem> items = new Dictionary<string, TileItem>();

        public Tile(int x, int y)
        {
            Position = new IntVector2(x, y);
        }

        public IntVector2 Position { get; }

        public Zone Zone { get; set; }

        public bool HasGroundCover => Contains(GROUND_COVER_LAYER);

        public bool Contains(string layer)
        {
            return items.ContainsKey(layer);
        }

        /// <summary>
        /// Null when nothing stands on the layer.
        /// </summary>
        public TileItem GetItem(string layer)
        {
            return items.TryGetValue(layer, out TileItem item) ? item : null;
        }

        /// <summary>
        /// Replaces what stood on the item's layer.
        /// </summary>
        public void AddItem(TileItem item)
        {
            items[item.ObjectData.TileData.TileLayer] = item;
        }

        public void RemoveItem(string layer)
        {
            items.Remove(layer);
        }
    }
}
