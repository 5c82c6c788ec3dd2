using UnityEngine;

namespace Game
{
    /// <summary>
    /// The colour of a teacher's ability (0 to TeacherAbility.MAX_POINTS): red at none, yellow at
    /// half, green at the most.
    /// </summary>
    public static class TeacherDisplayUtils
    {
        private static readonly Color YELLOW = new Color(1, 1, 0, 1);

        public static Color ResolveTeacherAbilityColor(int ability)
        {
            float half = TeacherAbility.MAX_POINTS / 2f;
            return ability > half
                ? Color.Lerp(YELLOW, Color.green, (ability - half) / half)
                : Color.Lerp(Color.red, YELLOW, ability / half);
        }
    }
}
