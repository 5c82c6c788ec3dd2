using System.Collections.Generic;

namespace Common
{
    public static class DictionaryUtils
    {
        /// <summary>
        /// The value of the key, or the default (null) when the key is not there.
        /// </summary>
        public static TValue Find<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out TValue value) ? value : default;
        }

        /// <summary>
        /// The value of the key, or NONE when the key is not there.
        /// </summary>
        public static Option<TValue> FindAsOption<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out TValue value) ? Option<TValue>.Some(value) : Option<TValue>.NONE;
        }
    }
}
