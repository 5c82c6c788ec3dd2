namespace Game
{
    /// <summary>
    /// A cell of a class's timetable as an entry: its subject's data, with the subject's id.
    /// </summary>
    public class ScheduleData : ScheduleEntry
    {
        private SubjectData subject;

        /// <summary>
        /// Null for a cell whose subject the curriculum does not have (the dismissal cell).
        /// </summary>
        public SubjectData Subject
        {
            get => subject;
            set
            {
                subject = value;
                SubjectId = value?.Id;
            }
        }
    }
}
