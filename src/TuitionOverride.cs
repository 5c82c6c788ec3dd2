using Common;

namespace Game
{
    /// <summary>
    /// Tuition per student for each of the four year levels, used in place of the defaults.
    /// </summary>
    public readonly struct TuitionOverride
    {
        private readonly int[] tuitions;

        public TuitionOverride(int year1Tuition, int year2Tuition, int year3Tuition, int year4Tuition)
        {
            tuitions = new[] { year1Tuition, year2Tuition, year3Tuition, year4Tuition };
        }

        public int Get(int yearLevel)
        {
            Assertion.Assert(0 < yearLevel && yearLevel <= tuitions.Length);
            return tuitions[yearLevel - 1];
        }
    }
}
