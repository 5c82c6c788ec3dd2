namespace Game
{
    /// <summary>The school's janitors, hired by count (HIRE_JANITOR, from the hire tool or an event).</summary>
    public class JanitorsManager : StaffCountManager
    {
        protected override StaffType StaffType => StaffType.JANITOR;
    }
}
