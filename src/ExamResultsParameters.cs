namespace Game
{
    /// <summary>
    /// How many students passed, failed and dropped out in a year's exam results.
    /// </summary>
    public readonly struct ExamResultsParameters
    {
        public ExamResultsParameters(int passedCount, int failedCount, int dropoutCount)
        {
            PassedCount = passedCount;
            FailedCount = failedCount;
            DropoutCount = dropoutCount;
        }

        public int PassedCount { get; }

        public int FailedCount { get; }

        public int DropoutCount { get; }
    }
}
