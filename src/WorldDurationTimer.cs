namespace Game
{
    /// <summary>
    /// Counts a duration of world time ("WorldTimeline"), which stands still while the game is
    /// paused and runs faster at the faster speeds. Update polls the frame's time.
    /// </summary>
    public class WorldDurationTimer
    {
        private readonly CountdownTimer timer = new CountdownTimer(0, "WorldTimeline");

        public void Reset(float duration)
        {
            timer.Reset(duration);
        }

        public void Update()
        {
            timer.Update();
        }

        public bool HasElapsed => timer.HasElapsed();
    }
}
