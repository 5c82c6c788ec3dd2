namespace Game
{
    /// <summary>
    /// A student, by id, to be left without a classroom seat.
    /// </summary>
    public readonly struct ClearStudentSlot
    {
        public readonly int studentId;

        public ClearStudentSlot(int studentId)
        {
            this.studentId = studentId;
        }
    }
}
