namespace Game
{
    /// <summary>
    /// A classroom of the transfer panel by its zone id, -1 for the students without one, and the
    /// year level the panel shows (one-based; 0 where it does not matter).
    /// </summary>
    public readonly struct TransferClassroomParameter
    {
        public readonly int id;
        public readonly int year;

        public TransferClassroomParameter(int id, int year)
        {
            this.id = id;
            this.year = year;
        }
    }
}
