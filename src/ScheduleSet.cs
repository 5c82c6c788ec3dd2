using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The entries of a timetable (a class's, or a teacher's across its classes), put in the
    /// order of their hours by Sort: from the earliest when it is ascending, from the latest
    /// otherwise.
    /// </summary>
    [Serializable]
    public class ScheduleSet
    {
        public static readonly Comparison<ScheduleEntry> SCHEDULE_ENTRY_ASCENDING_COMPARISON = ScheduleEntry.CompareByTime;

        private static readonly Comparison<ScheduleEntry> SCHEDULE_ENTRY_DESCENDING_COMPARISON = (a, b) => ScheduleEntry.CompareByTime(b, a);

        private readonly List<ScheduleEntry> entries = new List<ScheduleEntry>();

        [UnityEngine.SerializeField]
        private bool ascending;

        public ScheduleSet(bool ascending)
        {
            this.ascending = ascending;
        }

        /// <summary>
        /// For the engine, which makes a component's set anew as it copies the component, with its
        /// order and no entries.
        /// </summary>
        private ScheduleSet()
        {
        }

        public int Count => entries.Count;

        public ScheduleEntry GetAt(int index)
        {
            return entries[index];
        }

        public void Add(ScheduleEntry entry)
        {
            entries.Add(entry);
        }

        public void Clear()
        {
            entries.Clear();
        }

        public void Sort()
        {
            entries.Sort(ascending ? SCHEDULE_ENTRY_ASCENDING_COMPARISON : SCHEDULE_ENTRY_DESCENDING_COMPARISON);
        }
    }
}
