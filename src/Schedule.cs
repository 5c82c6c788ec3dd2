using Common;

namespace Game
{
    /// <summary>
    /// What a character follows through the school day: the entries of its class's timetable
    /// that it has taken on. Clear drops them, so that they are taken on again from the
    /// character's classroom (the timetables come with the class schedules).
    /// </summary>
    public class Schedule : AcademiaComponent
    {
        private readonly SimpleList<ScheduleEntry> entries = new SimpleList<ScheduleEntry>();

        public override void ResetStates()
        {
            Clear();
        }

        public void Clear()
        {
            entries.Clear();
        }
    }
}
