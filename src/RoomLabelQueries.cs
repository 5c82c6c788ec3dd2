namespace Game
{
    /// <summary>
    /// Asks whether the room labels come from the labelling pass of that timestamp.
    /// </summary>
    public readonly struct IsRoomLabelingSync
    {
        public readonly int timestamp;

        public IsRoomLabelingSync(int timestamp)
        {
            this.timestamp = timestamp;
        }
    }

    /// <summary>
    /// Asks whether the room with that label, as labelled in the pass of that timestamp, is
    /// indoors.
    /// </summary>
    public readonly struct IsIndoor
    {
        public readonly int label;
        public readonly int timestamp;

        public IsIndoor(int label, int timestamp)
        {
            this.label = label;
            this.timestamp = timestamp;
        }
    }
}
