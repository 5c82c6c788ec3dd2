namespace Game
{
    /// <summary>
    /// The seats booked on the school bus for a year level (zero-based), as a report row sets
    /// them.
    /// </summary>
    public readonly struct SchoolBusRowTextChangedParameter
    {
        public SchoolBusRowTextChangedParameter(int yearLevel, int studentCount)
        {
            YearLevel = yearLevel;
            StudentCount = studentCount;
        }

        public int YearLevel { get; }

        public int StudentCount { get; }
    }
}
