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
        private readonly List<CharacterSlot> slots = new List<CharacterSlot>();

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

        public string TileDataId => TileData.Id;

        /// <summary>
        /// True while it stands on the lot; its owner clears it when the object is taken off.
        /// </summary>
        public bool Active { get; set; } = true;

        /// <summary>
        /// Whether a repair of the object waits for the workers.
        /// </summary>
        public bool IsRepairMarker()
        {
            return GetComponent<Durability>()?.HasRepairTask == true;
        }

        /// <summary>
        /// Where it is drawn, once its view is made.
        /// </summary>
        public TileItemView View { get; set; }

        /// <summary>
        /// The tiles where characters stand to use it (CharacterSlotManager's).
        /// </summary>
        public IReadOnlyList<CharacterSlot> Slots => slots;

        public void AddSlot(CharacterSlot slot)
        {
            slots.Add(slot);
        }

        public void ClearSlots()
        {
            slots.Clear();
        }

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

        public Common.Option<T> GetComponentAsOption<T>() where T : ObjectDataClassAdapter
        {
            return Common.Option<T>.AsOption(GetComponent<T>());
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
