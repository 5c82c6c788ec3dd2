namespace Game
{
    /// <summary>
    /// One period of a character's schedule: its subject (or what it does then, such as "Work"),
    /// the hours it runs from and to, and the special zone it is held in (a court for a PE class),
    /// if any. The class timetables' other parts (teacher, classroom) come with the class
    /// schedules.
    /// </summary>
    public class ScheduleEntry
    {
        public ScheduleEntry(Zone specialZone, int timeFrom, int timeTo, string subjectId)
        {
            Common.Assertion.Assert(timeFrom < timeTo, "A period ends after it starts");
            SpecialZone = specialZone;
            TimeFrom = timeFrom;
            TimeTo = timeTo;
            SubjectId = subjectId;
        }

        /// <summary>
        /// Null when the period is held in no special zone.
        /// </summary>
        public Zone SpecialZone { get; }

        /// <summary>
        /// The hour it starts, and the hour it ends (not included).
        /// </summary>
        public int TimeFrom { get; }

        public int TimeTo { get; }

        public string SubjectId { get; }
    }
}
