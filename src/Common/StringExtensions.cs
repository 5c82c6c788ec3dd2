/*
 * String helpers, called as extension methods, that defer to the .NET string methods.
 */
namespace Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Compares by ordinal, character by character.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool EqualsFast(this string value, string other)
        {
            // Two nulls count as equal, and culture is ignored.
            return string.Equals(value, other, System.StringComparison.Ordinal);
        }
    }
}
