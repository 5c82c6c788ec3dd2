namespace Game
{
    /// <summary>
    /// The class schedule moved on to its entry of the hour.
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
