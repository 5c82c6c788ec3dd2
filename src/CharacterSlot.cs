using System.Collections.Generic;
using Common.Math;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A tile where a character stands to use objects: an entry for each object that it serves.
    /// </summary>
    public class CharacterSlot
    {
        private readonly List<CharacterSlotEntry> entries = new List<CharacterSlotEntry>();

        public CharacterSlot(IntVector2 position)
        {
            Position = position;
        }

        public IntVector2 Position { get; }

        public Vector3 WorldPosition => TileUtils.ResolveTileGrid().WorldGrid.GetTileCenterWorldPosition(Position.x, Position.y);

        public int EntryCount => entries.Count;

        public void AddEntry(CharacterSlotEntry entry)
        {
            entries.Add(entry);
        }

        public void RemoveEntries(ObjectData objectData)
        {
            entries.RemoveAll(entry => entry.ObjectData == objectData);
        }

        /// <summary>
        /// The entry of the object of that name; null when the slot serves none.
        /// </summary>
        public CharacterSlotEntry GetEntry(string objectName)
        {
            foreach (CharacterSlotEntry entry in entries)
            {
                if (entry.Name == objectName)
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
