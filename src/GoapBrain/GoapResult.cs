namespace GoapBrain
{
    /// <summary>
    /// What an atom action answers each time it runs: done, failed (the agent drops its plan and
    /// plans again), or still going (it runs again on the next frame).
    /// </summary>
    public enum GoapResult
    {
        SUCCESS,
        Failed,
        INPROGRESS
    }
}
