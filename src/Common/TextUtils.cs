using System;
using System.Globalization;

namespace Common
{
    public static class TextUtils
    {
        /// <summary>
        /// 12345 reads "12,345".
        /// </summary>
        public static string AsCommaSeparated(this int value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        public static string AsCommaSeparated(float value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 0.035 reads "3.5%".
        /// </summary>
        public static string ToPercentText(float value)
        {
            return value.ToString("0.##%", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Ordinal equality: the characters compared one by one.
        /// </summary>
        public static bool EqualsFast(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.Ordinal);
        }

        public static string FormatWith(this string format, params object[] arguments)
        {
            return string.Format(format, arguments);
        }
    }

    public static class VectorUtils
    {
        public static readonly UnityEngine.Vector3 ONE = UnityEngine.Vector3.one;
    }
}
