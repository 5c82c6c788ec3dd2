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
    }
}
