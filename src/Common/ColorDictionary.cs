using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Finds a colour among its own by the colour's id.
    /// </summary>
    public class ColorDictionary : MonoBehaviour
    {
        /// <summary>
        /// A colour and the id it is found by.
        /// </summary>
        [Serializable]
        public class Entry
        {
            public string id;
            public Color color;
        }

        [SerializeField]
        private Entry[] entries = new Entry[0];

        /// <summary>
        /// Throws when none of its colours has the id.
        /// </summary>
        public Color Get(string colorId)
        {
            foreach (Entry entry in entries)
            {
                if (entry.id == colorId)
                {
                    return entry.color;
                }
            }
            throw new ArgumentException("No colour has the id " + colorId);
        }
    }
}
