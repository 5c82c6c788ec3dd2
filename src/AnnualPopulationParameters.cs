namespace Game
{
    /// <summary>
    /// The school's head counts at the end of a year.
    /// </summary>
    public readonly struct AnnualPopulationParameters
    {
        public readonly int studentCount;
        public readonly int teacherCount;
        public readonly int staffCount;

        public AnnualPopulationParameters(int studentCount, int teacherCount, int staffCount)
        {
            this.studentCount = studentCount;
            this.teacherCount = teacherCount;
            this.staffCount = staffCount;
        }
    }
}
