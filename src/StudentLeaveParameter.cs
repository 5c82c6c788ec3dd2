namespace Game
{
    public readonly struct StudentLeaveParameter
    {
        public readonly int count;
        public readonly bool shouldDispatchNotification;

        public StudentLeaveParameter(int count, bool shouldDispatchNotification)
        {
            this.count = count;
            this.shouldDispatchNotification = shouldDispatchNotification;
        }
    }
}
