namespace Game
{
    public readonly struct UpdateLoadingProgress
    {
        public readonly float progress;
        public readonly string label;

        public UpdateLoadingProgress(float progress, string label)
        {
            this.progress = progress;
            this.label = label;
        }

        /// <summary>A label alone, for a step that has no progress of its own.</summary>
        public UpdateLoadingProgress(string label) : this(0f, label)
        {
        }
    }
}
