using Common;

namespace Game
{
    /// <summary>
    /// Asks for the timetable of a classroom, by its zone id; null when it has none.
    /// </summary>
    public class GetClassroomSchedule : QueryRequest
    {
        public static readonly GetClassroomSchedule INSTANCE = new GetClassroomSchedule();

        public int ClassroomId { get; set; }
    }

    /// <summary>
    /// Asks for a teacher's timetable across its classes, by its id; null when it has none.
    /// </summary>
    public class GetTeacherSchedule : QueryRequest
    {
        public static readonly GetTeacherSchedule INSTANCE = new GetTeacherSchedule();

        public int TeacherId { get; set; }
    }

    /// <summary>
    /// Asks after how many sections of a year level a teacher hands over to the next.
    /// </summary>
    public class GetScheduleRuleSwitch : QueryRequest
    {
        public static readonly GetScheduleRuleSwitch INSTANCE = new GetScheduleRuleSwitch();

        public int YearLevel { get; set; }
    }

    /// <summary>
    /// Asks for every entry of every class's timetable, in the order of their hours.
    /// </summary>
    public class GetAllScheduleEntries : QueryRequest
    {
        public static readonly GetAllScheduleEntries INSTANCE = new GetAllScheduleEntries();
    }

    /// <summary>
    /// Focuses a notification about a class without a teacher: the camera goes to its classroom
    /// and the schedule panel opens at its year level.
    /// </summary>
    public class ScheduleEntryFocusResolver : INotificationFocusResolver
    {
        public static readonly ScheduleEntryFocusResolver INSTANCE = new ScheduleEntryFocusResolver();

        public UnityEngine.Vector3 Position { get; set; }

        public int YearLevel { get; set; } = Game.YearLevel.FRESHMEN.Level;

        public void Focus()
        {
            GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(Position, Maybe<float>.Nothing));
            GameSignals.OPEN_SCHEDULE_PANEL.Dispatch();
            GameSignals.POST_OPEN_SCHEDULE_PANEL.Dispatch(YearLevel);
        }
    }

    /// <summary>
    /// A click on a timetable cell's arrow: the cell at the index of a year level's section moves
    /// by the increment.
    /// </summary>
    public readonly struct MoveSubject
    {
        public readonly int yearLevel;
        public readonly int sectionIndex;
        public readonly int increment;
        public readonly int currentIndex;

        public MoveSubject(int yearLevel, int sectionIndex, int increment, int currentIndex)
        {
            this.yearLevel = yearLevel;
            this.sectionIndex = sectionIndex;
            this.increment = increment;
            this.currentIndex = currentIndex;
        }
    }

    /// <summary>
    /// A year level's teachers now hand over after so many sections.
    /// </summary>
    public readonly struct TeacherSwitch
    {
        public readonly int scheduleInterval;
        public readonly int yearLevel;

        public TeacherSwitch(int scheduleInterval, int yearLevel)
        {
            this.scheduleInterval = scheduleInterval;
            this.yearLevel = yearLevel;
        }
    }

    /// <summary>
    /// Told when a classroom's name or year level changes.
    /// </summary>
    public interface IClassroomObserver
    {
        void OnNameChanged(string newName);

        void OnYearChanged(int newYear);
    }
}
