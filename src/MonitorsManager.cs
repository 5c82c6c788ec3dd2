namespace Game
{
    /// <summary>The school's monitors, hired by count (HIRE_MONITOR, from the hire tool or an event).</summary>
    public class MonitorsManager : StaffCountManager
    {
        protected override StaffType StaffType => StaffType.MONITOR;
    }
}
