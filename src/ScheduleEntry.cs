namespace Game
{
    /// <summary>
    /// One period of a character's day: what it does (a subject of its class's timetable, such as
    /// "Math" or "Recess", or a staff member's "Work" and "Lunch"), from which hour to which, in
    /// which classroom and with which teacher, when it has them.
    /// </summary>
    public class ScheduleEntry
    {
        public const int NO_CLASSROOM = -1;
        public const int NO_TEACHER = -1;

        private Teacher teacher;

        public string SubjectId { get; set; }

        /// <summary>
        /// Who teaches it; null for none. Its id is kept as it was set, so that a teacher who has
        /// left is not found by it.
        /// </summary>
        public Teacher Teacher
        {
            get => teacher;
            set
            {
                teacher = value;
                TeacherId = value == null ? NO_TEACHER : value.Id;
            }
        }

        public int TeacherId { get; private set; } = NO_TEACHER;

        /// <summary>
        /// The hour it begins, inclusive.
        /// </summary>
        public int TimeFrom { get; set; }

        /// <summary>
        /// The hour it ends, exclusive.
        /// </summary>
        public int TimeTo { get; set; }

        /// <summary>
        /// The zone id of its classroom; NO_CLASSROOM when it has none.
        /// </summary>
        public int ClassroomZoneId { get; set; } = NO_CLASSROOM;

        /// <summary>
        /// Null when it has no classroom, or its classroom has gone.
        /// </summary>
        public Classroom Classroom => ClassroomZoneId == NO_CLASSROOM ? null : ClassroomManager.GetClassroomWithZoneId(ClassroomZoneId);

        /// <summary>
        /// The special room where the class is held instead of its classroom (a science lab, say);
        /// null for none. ScheduleDatabase sets it on the timetables' entries (SpecialRooms).
        /// </summary>
        public Zone SpecialZone { get; set; }

        public bool Covers(int hour)
        {
            return TimeFrom <= hour && hour < TimeTo;
        }

        public static int CompareByTime(ScheduleEntry a, ScheduleEntry b)
        {
            return a.TimeFrom.CompareTo(b.TimeFrom);
        }
    }
}
