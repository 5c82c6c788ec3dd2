namespace Game
{
    /// <summary>
    /// The schedules moved on to the entries of the hour.
    /// </summary>
    public readonly struct ScheduleChanged
    {
        public readonly int hour;

        public ScheduleChanged(int hour)
        {
            this.hour = hour;
        }
    }
}
