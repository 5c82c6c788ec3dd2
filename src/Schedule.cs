using Common;

namespace Game
{
    /// <summary>
    /// What a character follows through the day: its entries, in the order of their hours, and
    /// the hour its owner last told it (RememberTime), from which it answers what the character
    /// does now. Clear drops the entries, so that they are taken on again from where they come
    /// from (a class's timetable, a staff member's working day).
    /// </summary>
    public class Schedule : AcademiaComponent
    {
        private const int NO_HOUR = -1;

        private readonly SimpleList<ScheduleEntry> entries = new SimpleList<ScheduleEntry>();
        private int hour = NO_HOUR;

        public override void ResetStates()
        {
            Clear();
            hour = NO_HOUR;
        }

        public void Clear()
        {
            entries.Clear();
        }

        public bool HasEntries => entries.Count > 0;

        public int EntryCount => entries.Count;

        public ScheduleEntry GetEntry(int index)
        {
            return entries[index];
        }

        /// <summary>
        /// Adds an entry of the subject (or activity) from the hour to the hour, in the classroom
        /// (none for null).
        /// </summary>
        public void Add(Classroom classroom, int timeFrom, int timeTo, string subjectId)
        {
            entries.Add(new ScheduleEntry
            {
                ClassroomZoneId = classroom == null ? ScheduleEntry.NO_CLASSROOM : classroom.ZoneId,
                TimeFrom = timeFrom,
                TimeTo = timeTo,
                SubjectId = subjectId,
            });
        }

        /// <summary>
        /// Takes on an entry of a timetable (the timetable's own, which follows its changes).
        /// </summary>
        public void Add(ScheduleEntry entry)
        {
            entries.Add(entry);
        }

        /// <summary>
        /// Takes on the entries of a timetable, in place of those it had; none for no timetable.
        /// </summary>
        public void TakeOn(ScheduleSet set)
        {
            Clear();
            for (int i = 0; set != null && i < set.Count; i++)
            {
                Add(set.GetAt(i));
            }
            Sort();
        }

        /// <summary>
        /// Puts the entries in the order of their hours.
        /// </summary>
        public void Sort()
        {
            entries.Sort(ScheduleEntry.CompareByTime);
        }

        /// <summary>
        /// The hour it is now, as the character's owner tells it. A character whose class ends
        /// with it (on its way there, in it, or at its PE activity) plans again, for the entry
        /// that follows: the room of the next class, say.
        /// </summary>
        public void RememberTime(int hour)
        {
            ScheduleEntry entry = ResolveCurrentSchedule();
            bool inClass = IsCurrentScheduleRequiresClass();
            this.hour = hour;
            if (inClass && ResolveCurrentSchedule() != entry)
            {
                this.GetRequiredComponent<GoalSelector>().ClearAndReplan();
            }
        }

        /// <summary>
        /// The entry for the hour it remembers; null when none covers it.
        /// </summary>
        public ScheduleEntry ResolveCurrentSchedule()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].Covers(hour))
                {
                    return entries[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Whether what it has the character do now is a class of the curriculum (not a free or
        /// meal time, nor a staff member's work).
        /// </summary>
        public bool IsCurrentScheduleRequiresClass()
        {
            ScheduleEntry entry = ResolveCurrentSchedule();
            SubjectData subject = entry == null ? null : SubjectDataPool.GetSubjectData(entry.SubjectId);
            return subject != null && subject.RequiresClass;
        }

        /// <summary>
        /// Whether what it has the character do now is a meal of the curriculum (lunch).
        /// </summary>
        public bool IsCurrentScheduleMealTime()
        {
            ScheduleEntry entry = ResolveCurrentSchedule();
            SubjectData subject = entry == null ? null : SubjectDataPool.GetSubjectData(entry.SubjectId);
            return subject != null && subject.MealTime;
        }

        /// <summary>
        /// The first entry of the day; null without entries.
        /// </summary>
        public ScheduleEntry FirstEntry => HasEntries ? entries[0] : null;

        /// <summary>
        /// The first entry held in a classroom; null when none is.
        /// </summary>
        public ScheduleEntry FirstClassroomEntry
        {
            get
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    if (entries[i].ClassroomZoneId != ScheduleEntry.NO_CLASSROOM)
                    {
                        return entries[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Whether the hour it remembers is within its day: from the first entry's start to the
        /// last entry's end (the entries being in order).
        /// </summary>
        public bool IsInSchool => HasEntries && entries[0].TimeFrom <= hour && hour < entries[entries.Count - 1].TimeTo;
    }
}
