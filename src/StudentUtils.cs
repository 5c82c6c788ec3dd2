using Common.Signal;

namespace Game
{
    /// <summary>
    /// What is done to a student from outside its own character: its leaving the school.
    /// </summary>
    public static class StudentUtils
    {
        private static readonly object[] NOTIFICATION_PARAMETERS = new object[1];

        /// <summary>
        /// The student leaves the school: it gives up its classroom seat at once and goes home at
        /// the end of the day, not to come back. NOTIFY_STUDENT_LEFT tells the others, and the
        /// notification, when asked for, names it. A student who has left already stays as it is.
        /// </summary>
        public static void LeaveSchool(Student student, bool shouldDispatchNotification, LeaveType leaveType)
        {
            StudentLeavingComponent leaving = student.LeavingComponent;
            if (leaving.LeftSchool)
            {
                return;
            }

            leaving.LeftSchool = true;
            leaving.LeaveType = leaveType;
            student.ReleaseClassroomSlot();

            Signal signal = GameSignals.NOTIFY_STUDENT_LEFT;
            signal.ClearParameters();
            signal.AddParameter("Student", student);
            signal.Dispatch();

            if (shouldDispatchNotification)
            {
                NOTIFICATION_PARAMETERS[0] = student.Character.LocalizedName;
                NotificationManager.AddNotification(NotificationTermId(leaveType), NOTIFICATION_PARAMETERS);
            }
        }

        private static string NotificationTermId(LeaveType leaveType)
        {
            switch (leaveType)
            {
                case LeaveType.EXPEL:
                    return "Students/Expelled";
                case LeaveType.EXCLUDED:
                    return "Students/Excluded";
                default:
                    return "Students/DroppedOut";
            }
        }
    }
}
