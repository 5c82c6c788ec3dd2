namespace Common.Fsm.Action
{
    /// <summary>
    /// A wait in world time ("WorldTimeline"): it stands still while the game is paused and runs
    /// faster with the game's speed.
    /// </summary>
    public class GameWorldWait : TimedWaitAction
    {
        public GameWorldWait(FsmState owner, string finishEvent) : base(owner, "WorldTimeline", finishEvent)
        {
        }
    }
}
