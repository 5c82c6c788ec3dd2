namespace Game
{
    /// <summary>
    /// A student's report to the satisfaction report: whether it dropped out, the need it is least
    /// satisfied with, the cause of most of its health damage and all its satisfaction needs.
    /// </summary>
    public class SatisfactionStudentReportsEntryParameter
    {
        public SatisfactionStudentReportsEntryParameter(int studentId, bool isStudentDroppedOut, int lowestId, int highestHealthDamageContributorId, SatisfactionNeedsList7 satisfactionNeedsList)
        {
            StudentId = studentId;
            IsStudentDroppedOut = isStudentDroppedOut;
            LowestId = lowestId;
            HighestHealthDamageContributorId = highestHealthDamageContributorId;
            SatisfactionNeedsList = satisfactionNeedsList;
        }

        public int StudentId { get; }

        public bool IsStudentDroppedOut { get; }

        public int LowestId { get; }

        public int HighestHealthDamageContributorId { get; }

        public SatisfactionNeedsList7 SatisfactionNeedsList { get; }
    }
}
