namespace Common.Fsm.Action
{
    /// <summary>
    /// Waits in its state for a duration counted on a named timeline ("WorldTimeline" follows the
    /// game's speed and pauses, "UiTimeline" counts real seconds), then sends its finish event.
    /// The count starts again each time the state is entered; Init sets the duration.
    /// </summary>
    public class TimedWaitAction : FsmAction
    {
        private readonly CountdownTimer timer;
        private readonly string finishEvent;

        public TimedWaitAction(FsmState owner, string timeReferenceName, string finishEvent) : base(owner)
        {
            this.finishEvent = finishEvent;
            timer = new CountdownTimer(0, timeReferenceName);
        }

        public void Init(float waitTime)
        {
            timer.Reset(waitTime);
        }

        public override void OnEnter()
        {
            timer.Reset();
        }

        public override void OnUpdate()
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                GetOwner().SendEvent(finishEvent);
            }
        }
    }
}
