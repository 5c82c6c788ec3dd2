using System.Collections.Generic;
using Common.Math;

namespace Game
{
    /// <summary>
    /// An object standing on the lot: what it is, the way it faces, the tiles at its lower and
    /// upper corners (its size turned with it) and the classes that give it behaviour of its own
    /// (such as Litter), which their managers attach.
    /// </summary>
    public class ObjectData
    {
        private readonly List<ObjectDataClassAdapter> components = new List<ObjectDataClassAdapter>();

        public ObjectData(TileItemStaticData tileData, IntVector2 minPos, ObjectOrientation orientation)
        {
            TileData = tileData;
            MinPos = minPos;
            Orientation = orientation;
            int width = orientation.SwapsSize ? tileData.Height : tileData.Width;
            int height = orientation.SwapsSize ? tileData.Width : tileData.Height;
            MaxPos = new IntVector2(minPos.x + width - 1, minPos.y + height - 1);
        }

        public TileItemStaticData TileData { get; }

        public IntVector2 MinPos { get; }

        public IntVector2 MaxPos { get; }

        public ObjectOrientation Orientation { get; }

        public string Layer => TileData.TileLayer;

        /// <summary>
        /// Whether it is the worker task that marks an object to be taken down (dismantled): a
        /// task whose data says so ("Dismantle"), rather than one that builds.
        /// </summary>
        public bool IsDismantleMarker()
        {
            return TileData.WorkerTask && TileData.GetProperty("Dismantle") == "true";
        }

        public void AddComponent(ObjectDataClassAdapter component)
        {
            components.Add(component);
            component.ObjectData = this;
        }

        /// <summary>
        /// Null when no class of that type is attached.
        /// </summary>
        public T GetComponent<T>() where T : ObjectDataClassAdapter
        {
            foreach (ObjectDataClassAdapter component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
