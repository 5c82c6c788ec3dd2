using System.Xml;
using Common.Xml;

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

        /// <summary>
        /// Saves whether it has left, why (or why it will) and how often the player was told, as
        /// attributes of the student's element.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("LeftSchool", LeftSchool.ToString());
            writer.WriteAttributeString("LeaveType", ((int)LeaveType).ToString());
            writer.WriteAttributeString("LeavingNotifications", LeavingNotificationDispatchTimes.ToString());
        }

        /// <summary>
        /// A student who had left leaves again as in the game (StudentUtils.LeaveSchool, without
        /// the notification), so that those who count the leaving hear of it.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            LeaveType = (LeaveType)node.GetAttributeAsInt("LeaveType");
            LeavingNotificationDispatchTimes = node.GetAttributeAsInt("LeavingNotifications");
            if (node.GetAttributeAsBool("LeftSchool"))
            {
                StudentUtils.LeaveSchool(GetComponent<Student>(), false, LeaveType);
            }
        }
    }
}
