namespace Game
{
    /// <summary>The school's workers, hired by count (HIRE_WORKER, from the hire tool or an event).</summary>
    public class WorkersManager : StaffCountManager
    {
        protected override StaffType StaffType => StaffType.WORKER;
    }
}
