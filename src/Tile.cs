using System.Collections.Generic;
using Common;
using Common.Math;
using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// One cell of the lot: where it is, the zone that covers it, if any, and the objects on it,
    /// one per layer ("Structures", "Floor", "WorldUi", ...). An object still waiting to be built
    /// (a task) is kept apart from a built one on the same layer.
    /// </summary>
    public class Tile
    {
        /// <summary>
        /// Items on this layer cover the ground, so nothing wears it.
        /// </summary>
        private const string GROUND_COVER_LAYER = "Floor";

        private readonly Dictionary<string, TileItem> items = new Dictionary<string, TileItem>();
        private readonly Dictionary<string, TileItem> taskItems = new Dictionary<string, TileItem>();

        public Tile(int x, int y, GridCell cell)
        {
            Position = new IntVector2(x, y);
            Cell = cell;
            Handle = new NodeHandle<Tile>(this);
        }

        public IntVector2 Position { get; }

        /// <summary>
        /// The tile in the path searches' graph, joined to its four neighbours by the grid.
        /// </summary>
        public NodeHandle<Tile> Handle { get; }

        /// <summary>
        /// The tile's cell of the world grid: where it lies in the world.
        /// </summary>
        public GridCell Cell { get; }

        public Zone Zone { get; set; }

        public Option<Zone> ZoneAsOption => Option<Zone>.AsOption(Zone);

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

        public bool HasGroundCover => Contains(GROUND_COVER_LAYER);

        /// <summary>
        /// True when a built wall or object stands on it, which characters cannot pass.
        /// </summary>
        public bool HasPhysicalBlocker => Contains(TileLayers.STRUCTURES) || Contains(TileLayers.OBJECTS);

        /// <summary>
        /// True when an object waits to be built on any of its layers.
        /// </summary>
        public bool HasTaskItems => taskItems.Count > 0;

        /// <summary>
        /// True when the object on the tile shows its own interface (its durability's notice).
        /// </summary>
        public bool HasObjectUi => GetItem(TileLayers.OBJECTS)?.ObjectData.GetComponent<Durability>()?.IsShown == true;

        /// <summary>
        /// The task item on the topmost layer (TileLayers.ORDERED_LAYERS); null when none waits.
        /// </summary>
        public TileItem GetTopTaskItem()
        {
            foreach (string layer in TileLayers.ORDERED_LAYERS)
            {
                if (taskItems.TryGetValue(layer, out TileItem item))
                {
                    return item;
                }
            }
            foreach (TileItem item in taskItems.Values)
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// True when a built object stands on the layer.
        /// </summary>
        public bool Contains(string layer)
        {
            return items.ContainsKey(layer);
        }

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
            LayerOf(item.Data)[item.Data.TileLayer] = item;
        }

        /// <summary>
        /// Takes the object's item off its layer, if it is still there.
        /// </summary>
        public void RemoveItem(ObjectData objectData)
        {
            Dictionary<string, TileItem> layer = LayerOf(objectData.TileData);
            if (layer.TryGetValue(objectData.TileData.TileLayer, out TileItem current) && current.ObjectData == objectData)
            {
                layer.Remove(objectData.TileData.TileLayer);
            }
        }

        private Dictionary<string, TileItem> LayerOf(TileItemStaticData data)
        {
            return data.WorkerTask ? taskItems : items;
        }
    }
}
