namespace Game
{
    /// <summary>
    /// A student's id and the text id of its year level.
    /// </summary>
    public readonly struct StudentInfo
    {
        public readonly int studentId;
        public readonly string yearLevelTextId;

        public StudentInfo(int studentId, string yearLevelTextId)
        {
            this.studentId = studentId;
            this.yearLevelTextId = yearLevelTextId;
        }
    }
}
