namespace Game
{
    /// <summary>
    /// A zone to be drawn in its own colour again.
    /// </summary>
    public readonly struct ResetZoneColor
    {
        public readonly Zone zone;

        public ResetZoneColor(Zone zone)
        {
            this.zone = zone;
        }
    }
}
