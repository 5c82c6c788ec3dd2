using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Values kept both by key and in the order they were added, for lookups and for walks by
    /// index.
    /// </summary>
    public class ListDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> map = new Dictionary<TKey, TValue>();
        private readonly List<TValue> list = new List<TValue>();

        public int Count => list.Count;

        /// <summary>
        /// The values in the order they were added; for reading only.
        /// </summary>
        public List<TValue> ListEntries => list;

        public void Add(TKey key, TValue value)
        {
            Assertion.Assert(!map.ContainsKey(key), "Key already added: " + key);
            map[key] = value;
            list.Add(value);
        }

        public void Remove(TKey key)
        {
            if (map.TryGetValue(key, out TValue value))
            {
                map.Remove(key);
                list.Remove(value);
            }
        }

        public bool ContainsKey(TKey key)
        {
            return map.ContainsKey(key);
        }

        /// <summary>
        /// The value with the key; the default when none has it.
        /// </summary>
        public TValue Find(TKey key)
        {
            return map.TryGetValue(key, out TValue value) ? value : default;
        }

        public TValue GetAt(int index)
        {
            return list[index];
        }
    }
}
