using Common.Time;
using Common;

/// <summary>
/// Counts the time polled on a named timeline up to a countdown time.
/// </summary>
public class CountdownTimer
{
    private readonly TimeReference timeReference;
    private float polledTime;
    private float countdownTime;

    /// <summary>
    /// Counts the engine's frame time on the "Default" timeline.
    /// </summary>
    public CountdownTimer(float countdownTime) : this(countdownTime, "Default")
    {
    }

    public CountdownTimer(float countdownTime, string timeReferenceName)
    {
        this.countdownTime = countdownTime;
        timeReference = TimeReferencePool.GetInstance().Get(timeReferenceName).Value;
    }

    public void Update()
    {
        polledTime += timeReference.DeltaTime;
    }

    public void Reset()
    {
        polledTime = 0;
    }

    public void Reset(float countdownTime)
    {
        this.countdownTime = countdownTime;
        Reset();
    }

    public bool HasElapsed()
    {
        return polledTime >= countdownTime;
    }

    /// <summary>
    /// Polled time over countdown time, at most 1; a zero countdown counts as elapsed.
    /// </summary>
    public float GetRatio()
    {
        if (countdownTime <= 0)
        {
            return 1;
        }
        float ratio = polledTime / countdownTime;
        return ratio > 1 ? 1 : ratio;
    }

    public float GetPolledTime()
    {
        return polledTime;
    }

    public void SetPolledTime(float polledTime)
    {
        this.polledTime = polledTime;
    }

    public void SetCountdownTime(float countdownTime)
    {
        this.countdownTime = countdownTime;
    }
}
