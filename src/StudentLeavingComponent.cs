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

        private static readonly Common.IntGameVariable MAX_LEAVING_NOTIFICATIONS = new Common.IntGameVariable("MaxLeavingNotificationDispatchTimes");

        /// <summary>
        /// How many times the player has been told that it is leaving.
        /// </summary>
        public int LeavingNotificationDispatchTimes { get; set; }

        public bool MaxedOutLeavingNotificationDispatchTimes => LeavingNotificationDispatchTimes >= MAX_LEAVING_NOTIFICATIONS.Value;

        public override void ResetStates()
        {
            LeftSchool = false;
            LeaveType = LeaveType.NONE;
            LeavingNotificationDispatchTimes = 0;
        }
    }
}
