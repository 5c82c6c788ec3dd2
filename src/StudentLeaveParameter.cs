/*
 * Carries a request to send random students in school away: how many, whether the player is told
 * of each leaving, and optionally which gender index.
 */
namespace Game
{
    public readonly struct StudentLeaveParameter
    {
        /// <summary>
        /// An upper bound; when fewer students in school match, only those are picked.
        /// </summary>
        public readonly int count;
        public readonly bool shouldDispatchNotification;

        /// <summary>Only students of this gender index, when it is some.</summary>
        public readonly Common.Option<int> genderIndex;

        public StudentLeaveParameter(int count, bool shouldDispatchNotification, Common.Option<int> genderIndex = default)
        {
            this.count = count;
            this.shouldDispatchNotification = shouldDispatchNotification;
            this.genderIndex = genderIndex;
        }
    }
}
