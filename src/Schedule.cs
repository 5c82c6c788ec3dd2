using Common;

namespace Game
{
    /// <summary>
    /// What a character follows through the day: its entries, each a period of some hours, and
    /// the hour it has come to (RememberTime, as the hours pass). Clear drops the entries, so
    /// that they are taken on again (a student's from its class's timetable, which comes with the
    /// class schedules).
    /// </summary>
    public class Schedule : AcademiaComponent
    {
        private readonly SimpleList<ScheduleEntry> entries = new SimpleList<ScheduleEntry>();
        private int hour;

        public override void ResetStates()
        {
            Clear();
        }

        public void Clear()
        {
            entries.Clear();
        }

        /// <summary>
        /// Adds a period from the hour timeFrom to timeTo (not included), held in the special zone
        /// (null for none).
        /// </summary>
        public void Add(Zone specialZone, int timeFrom, int timeTo, string subjectId)
        {
            entries.Add(new ScheduleEntry(specialZone, timeFrom, timeTo, subjectId));
        }

        public void RememberTime(int hour)
        {
            this.hour = hour;
        }

        /// <summary>
        /// The entry whose hours hold the hour it has come to; null when none does.
        /// </summary>
        public ScheduleEntry ResolveCurrentSchedule()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                ScheduleEntry entry = entries[i];
                if (entry.TimeFrom <= hour && hour < entry.TimeTo)
                {
                    return entry;
                }
            }
            return null;
        }
    }
}
