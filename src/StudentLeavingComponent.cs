namespace Game
{
    /// <summary>
    /// A student's leaving: whether it has left the school (it goes home at the end of the day and
    /// does not come back) and why.
    /// </summary>
    public class StudentLeavingComponent : AcademiaComponent
    {
        public bool LeftSchool { get; set; }

        public LeaveType LeaveType { get; set; }

        public override void ResetStates()
        {
            LeftSchool = false;
            LeaveType = LeaveType.NONE;
        }
    }
}
