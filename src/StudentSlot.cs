namespace Game
{
    /// <summary>
    /// A seat of a classroom: one student chair, held by at most one student.
    /// </summary>
    public class StudentSlot
    {
        private const int NO_STUDENT = 0;

        public StudentSlot(ObjectData chair)
        {
            Chair = chair;
        }

        public ObjectData Chair { get; }

        public bool Reserved => ReserveeStudentId != NO_STUDENT;

        public int ReserveeStudentId { get; private set; } = NO_STUDENT;

        public void Reserve(int studentId)
        {
            ReserveeStudentId = studentId;
        }

        public void Release()
        {
            ReserveeStudentId = NO_STUDENT;
        }
    }
}
