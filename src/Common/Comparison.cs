namespace Common
{
    /// <summary>
    /// Float comparisons that treat values closer than a small tolerance as equal (also as an
    /// extension of float).
    /// </summary>
    public static class Comparison
    {
        private const float TOLERANCE = 0.0001f;

        public static bool TolerantEquals(this float a, float b)
        {
            return System.Math.Abs(a - b) < TOLERANCE;
        }

        public static bool TolerantGreaterThanOrEquals(float a, float b)
        {
            return a > b || TolerantEquals(a, b);
        }

        public static bool TolerantLesserThanOrEquals(float a, float b)
        {
            return a < b || TolerantEquals(a, b);
        }
    }
}
