namespace Game
{
    /// <summary>
    /// The students of a year level (one-based) in the school changed in number.
    /// </summary>
    public readonly struct YearLevelStudentCountChanged
    {
        public readonly int yearLevel;

        public YearLevelStudentCountChanged(int yearLevel)
        {
            this.yearLevel = yearLevel;
        }
    }
}
