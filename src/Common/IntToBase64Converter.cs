using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Packs a list of ints into one Base64 string, four little-endian bytes each, and back.
    /// </summary>
    public class IntToBase64Converter
    {
        private readonly List<byte> bytes = new List<byte>();

        public void Clear()
        {
            bytes.Clear();
        }

        public void Add(int value)
        {
            bytes.AddRange(BitConverter.GetBytes(value));
        }

        public string Base64 => Convert.ToBase64String(bytes.ToArray());

        /// <summary>
        /// Fills the list with the ints that the string holds, after clearing it.
        /// </summary>
        public static void LoadValues(string base64, List<int> values)
        {
            values.Clear();
            byte[] data = Convert.FromBase64String(base64);
            for (int i = 0; i + 4 <= data.Length; i += 4)
            {
                values.Add(BitConverter.ToInt32(data, i));
            }
        }
    }
}
