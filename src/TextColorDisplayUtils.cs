using UnityEngine;

namespace Game
{
    /// <summary>
    /// The colour of a count shown against its limit (students against seats or the population
    /// cap): red once it is over the limit.
    /// </summary>
    public static class TextColorDisplayUtils
    {
        private static readonly Color NORMAL = Color.white;
        private static readonly Color OVER_LIMIT = Color.red;

        public static Color ResolveTextColor(int limit, int count)
        {
            return count > limit ? OVER_LIMIT : NORMAL;
        }
    }
}
