namespace Game
{
    /// <summary>
    /// A year level's results in the year-end exams: who passed, who failed and who left.
    /// </summary>
    public class YearLevelResultsData
    {
        public int PassCount { get; set; }

        public int FailedCount { get; set; }

        public int StudentsWhoLeftCount { get; set; }
    }
}
