namespace Game
{
    /// <summary>
    /// One period of a class's timetable, as a character follows it; its subject, hours and room
    /// come with the class schedules.
    /// </summary>
    public class ScheduleEntry
    {
    }
}
