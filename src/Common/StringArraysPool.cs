using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The values of a comma-separated list ("Math,Science" gives "Math" and "Science"), split
    /// once per list and kept, so authored data that names several items is not split again on
    /// each use. The values are as written: spaces around them stay.
    /// </summary>
    public static class StringArraysPool
    {
        private static readonly Dictionary<string, string[]> ARRAYS = new Dictionary<string, string[]>();

        public static string[] Request(string commaSeparatedValues)
        {
            if (!ARRAYS.TryGetValue(commaSeparatedValues, out string[] values))
            {
                values = commaSeparatedValues.Split(',');
                ARRAYS[commaSeparatedValues] = values;
            }
            return values;
        }
    }
}
