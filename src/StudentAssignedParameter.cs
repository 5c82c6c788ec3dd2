namespace Game
{
    /// <summary>
    /// A student, by id, who was given a classroom seat or left without one, and its year level
    /// (one-based).
    /// </summary>
    public readonly struct StudentAssignedParameter
    {
        public readonly int id;
        public readonly int year;

        public StudentAssignedParameter(int id, int year)
        {
            this.id = id;
            this.year = year;
        }
    }
}
