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
        /// 12345 reads "$12,345" and -500 reads "-$500".
        /// </summary>
        public static string AsDollarText(int value)
        {
            return value < 0 ? "-$" + (-value).AsCommaSeparated() : "$" + value.AsCommaSeparated();
        }

        /// <summary>
        /// 5 reads "+5", -5 reads "-5" and 0 reads "0".
        /// </summary>
        public static string AsSignedText(this int value)
        {
            return value > 0 ? "+" + value.AsCommaSeparated() : value.AsCommaSeparated();
        }

        /// <summary>
        /// 0.25 reads "+25%", -0.1 reads "-10%".
        /// </summary>
        public static string ToSignedPercentText(this float value)
        {
            return value > 0 ? "+" + ToPercentText(value) : ToPercentText(value);
        }

        /// <summary>
        /// 0.035 reads "3.5%".
        /// </summary>
        public static string ToPercentText(this float value)
        {
            return value.ToString("0.##%", CultureInfo.InvariantCulture);
        }

        /// <summary>Characters that no file name may hold on any system the game runs on.</summary>
        private static readonly char[] INVALID_FILE_NAME_CHARACTERS = "<>:\"/\\|?*".ToCharArray();

        /// <summary>The text without the characters that a file name may not hold.</summary>
        public static string TrimInvalidFileNameCharacters(this string text)
        {
            var result = new System.Text.StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c >= ' ' && Array.IndexOf(INVALID_FILE_NAME_CHARACTERS, c) < 0 && Array.IndexOf(System.IO.Path.GetInvalidFileNameChars(), c) < 0)
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public static string RemoveFileNameUnsafeCharacters(string text)
        {
            return TrimInvalidFileNameCharacters(text);
        }

        public static string FormatDateToCurrentCulture(DateTime date)
        {
            return date.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        public static string FormatWith(this string format, params object[] arguments)
        {
            return string.Format(format, arguments);
        }
    }

    public static class VectorUtils
    {
        public static readonly UnityEngine.Vector3 ZERO = UnityEngine.Vector3.zero;
        public static readonly UnityEngine.Vector3 ONE = UnityEngine.Vector3.one;

        public static float SqrDistance(UnityEngine.Vector2 a, UnityEngine.Vector2 b)
        {
            UnityEngine.Vector2 difference = a - b;
            return difference.x * difference.x + difference.y * difference.y;
        }

        /// <summary>
        /// The point on the x and y axes, at z 0.
        /// </summary>
        public static UnityEngine.Vector3 To3dXy(UnityEngine.Vector2 point)
        {
            return new UnityEngine.Vector3(point.x, point.y, 0f);
        }

        /// <summary>
        /// A point of the box from min to max: each coordinate picked at random between the two.
        /// </summary>
        public static UnityEngine.Vector2 RandomRange(UnityEngine.Vector2 min, UnityEngine.Vector2 max)
        {
            return new UnityEngine.Vector2(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y));
        }

        /// <summary>
        /// The point moved by the offset on the x and y axes; its z stays.
        /// </summary>
        public static UnityEngine.Vector3 Add(this UnityEngine.Vector3 point, UnityEngine.Vector2 offset)
        {
            return new UnityEngine.Vector3(point.x + offset.x, point.y + offset.y, point.z);
        }

        /// <summary>
        /// Whether the two points are the same, each axis within Comparison's tolerance.
        /// </summary>
        public static bool Equals(UnityEngine.Vector3 a, UnityEngine.Vector3 b)
        {
            return a.x.TolerantEquals(b.x) && a.y.TolerantEquals(b.y) && a.z.TolerantEquals(b.z);
        }
    }
}
