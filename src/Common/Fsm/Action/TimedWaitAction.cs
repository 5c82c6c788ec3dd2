namespace Common.Fsm.Action
{
    /// <summary>
    /// Waits a duration of a named timeline from the moment its state is entered, then sends its
    /// finish event. Init sets the duration, before the state is entered or as it is entered.
    /// </summary>
    public class TimedWaitAction : FsmAction
    {
        private readonly global::CountdownTimer timer;
        private readonly string finishEvent;

        public TimedWaitAction(FsmState owner, string timeReferenceName, string finishEvent) : base(owner)
        {
            this.finishEvent = finishEvent;
            Assertion.AssertNotEmpty(finishEvent, "Finish event");
            timer = new global::CountdownTimer(1f, timeReferenceName);
        }

        public void Init(float duration)
        {
            timer.Reset(duration);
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
