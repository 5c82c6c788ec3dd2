namespace Game
{
    /// <summary>
    /// The school's nurses, hired by count (HIRE_NURSE, from the hire tool); a firing
    /// (FIRE_NURSE) also takes one off. The clinics' report shows their salaries by their count
    /// (GET_NURSE_COUNT).
    /// </summary>
    public class NursesManager : StaffCountManager
    {
        protected override StaffType StaffType => StaffType.NURSE;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.FIRE_NURSE, _ =>
            {
                if (Count > 0)
                {
                    RemoveOne();
                }
            });
        }
    }
}
