using System.Collections.Generic;
using System.Globalization;
using Common;
using Common.Math;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// Owns the character slots: an object placed whose data names a slot ("CharacterSlot", the
    /// tile from its lower corner, "0 1") gets its entry in the slot on that tile; its removal
    /// takes the entry out. GET_CHARACTER_SLOT_AT_TILE_POSITION answers the slot on a tile, null
    /// where there is none.
    /// </summary>
    public class CharacterSlotManager : SignalHandlerAcademiaComponent
    {
        public static readonly Query<IntVector2, CharacterSlot> GET_CHARACTER_SLOT_AT_TILE_POSITION = new Query<IntVector2, CharacterSlot>();

        private readonly Dictionary<IntVector2, CharacterSlot> slots = new Dictionary<IntVector2, CharacterSlot>();

        protected override void Awake()
        {
            base.Awake();
            GET_CHARACTER_SLOT_AT_TILE_POSITION.RegisterProvider(position => slots.TryGetValue(position, out CharacterSlot slot) ? slot : null);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            string offset = objectData.TileData.GetProperty("CharacterSlot");
            if (string.IsNullOrEmpty(offset))
            {
                return;
            }
            string[] values = offset.Split(' ');
            var position = new IntVector2(objectData.MinPos.x + int.Parse(values[0], CultureInfo.InvariantCulture),
                objectData.MinPos.y + int.Parse(values[1], CultureInfo.InvariantCulture));
            if (!slots.TryGetValue(position, out CharacterSlot slot))
            {
                slot = new CharacterSlot(position);
                slots[position] = slot;
            }
            slot.AddEntry(new CharacterSlotEntry(objectData.TileData.Id, objectData));
            objectData.AddSlot(slot);
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            foreach (CharacterSlot slot in objectData.Slots)
            {
                slot.RemoveEntries(objectData);
                if (slot.EntryCount == 0)
                {
                    slots.Remove(slot.Position);
                }
            }
            objectData.ClearSlots();
        }
    }
}
