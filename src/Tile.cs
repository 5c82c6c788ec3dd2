using System.Collections.Generic;
using Common;
using Common.Math;

namespace Game
{
    /// <summary>
    /// One cell of the lot: where it is, the zone that covers it, if any, and the objects on it,
    /// one per layer ("Structures", "Floor", "WorldUi", ...). An object still waiting to be built
    /// (a task) is kept apart from a built one on the same layer.
    /// </summary>
    public class Tile
    {
        private readonly Dictionary<string, TileItem> items = new Dictionary<string, TileItem>();
        private readonly Dictionary<string, TileItem> taskItems = new Dictionary<string, TileItem>();

        public Tile(int x, int y)
        {
            Position = new IntVector2(x, y);
        }

        public IntVector2 Position { get; }

        public Zone Zone { get; set; }

        /// <summary>
        /// Null when the layer has no built object.
        /// </summary>
        public TileItem GetItem(string layer)
        {
            return items.TryGetValue(layer, out TileItem item) ? item : null;
        }

        public Option<TileItem> GetItemAsOption(string layer)
        {
            return Option<TileItem>.AsOption(GetItem(layer));
        }

        /// <summary>
        /// Null when the layer has no object waiting to be built.
        /// </summary>
        public TileItem GetTaskItem(string layer)
        {
            return taskItems.TryGetValue(layer, out TileItem item) ? item : null;
        }

        /// <summary>
        /// Puts the item on its layer, in place of what was there.
        /// </summary>
        public void SetItem(TileItem item)
        {
            LayerOf(item.Data)[item.Data.Layer] = item;
        }

        /// <summary>
        /// Takes the object's item off its layer, if it is still there.
        /// </summary>
        public void RemoveItem(ObjectData objectData)
        {
            Dictionary<string, TileItem> layer = LayerOf(objectData.TileData);
            if (layer.TryGetValue(objectData.TileData.Layer, out TileItem current) && current.ObjectData == objectData)
            {
                layer.Remove(objectData.TileData.Layer);
            }
        }

        private Dictionary<string, TileItem> LayerOf(TileItemStaticData data)
        {
            return data.IsTask ? taskItems : items;
        }
    }
}
