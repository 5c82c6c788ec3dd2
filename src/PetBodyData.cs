/*
 * Holds per-pet body configuration as an inspector-edited struct, plus a ScriptableObject pool
 * that looks entries up by id. The pool fills a dictionary from its entries on the first Get and
 * answers later calls from that dictionary.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public struct PetBodyData
    {
        public string Id { get { return id; } }

        public string MoveSetId { get { return moveSetId; } }

        public string SleepSetId { get { return sleepSetId; } }

        public string SitSetId { get { return sitSetId; } }

        public PetType Type { get { return type; } }

        public byte SequenceNumber { get { return sequenceNumber; } }

        [SerializeField]
        private string id;

        [SerializeField]
        private PetType type;

        [SerializeField]
        private byte sequenceNumber;

        [SerializeField]
        private string moveSetId;

        [SerializeField]
        private string sleepSetId;

        [SerializeField]
        private string sitSetId;
    }

    [CreateAssetMenu(menuName = "Academia/PetBodyDataPool")]
    public class PetBodyDataPool : ScriptableObject
    {
        public PetBodyData[] Entries { get { return entries; } }

        /// <summary>
        /// Fills the map lazily while it is empty; with no entries it stays empty and is rebuilt on
        /// every call. An unknown id makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public PetBodyData Get(string petId)
        {
            if (map.Count == 0)
            {
                PopulateMap();
            }

            return map[petId];
        }

        private void PopulateMap()
        {
            for (int i = 0, iMax = entries.Length; i < iMax; i++)
            {
                PetBodyData entry = entries[i];
                // Indexer assignment means a repeated id keeps the later entry instead of
                // throwing.
                map[entry.Id] = entry;
            }
        }

        [SerializeField]
        private PetBodyData[] entries;

        private readonly System.Collections.Generic.Dictionary<string, PetBodyData> map = new System.Collections.Generic.Dictionary<string, PetBodyData>(8);
    }
}
