namespace Common.Fsm
{
    /// <summary>
    /// What a state does when it is entered, each update and when it is left. The base does
    /// nothing; subclasses override what they need.
    /// </summary>
    public abstract class FsmAction
    {
        private readonly FsmState owner;

        protected FsmAction(FsmState owner)
        {
            this.owner = owner;
        }

        public FsmState GetOwner()
        {
            return owner;
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }

    public delegate void FsmActionRoutine(FsmState owner);

    /// <summary>
    /// An action made of delegates for entering, updating and leaving its state.
    /// </summary>
    public class FsmDelegateAction : FsmAction
    {
        private readonly FsmActionRoutine onEnterRoutine;
        private readonly FsmActionRoutine onUpdateRoutine;
        private readonly FsmActionRoutine onExitRoutine;

        public FsmDelegateAction(FsmState owner, FsmActionRoutine onEnterRoutine, FsmActionRoutine onUpdateRoutine = null, FsmActionRoutine onExitRoutine = null) : base(owner)
        {
            this.onEnterRoutine = onEnterRoutine;
            this.onUpdateRoutine = onUpdateRoutine;
            this.onExitRoutine = onExitRoutine;
        }

        public override void OnEnter()
        {
            onEnterRoutine?.Invoke(GetOwner());
        }

        public override void OnUpdate()
        {
            onUpdateRoutine?.Invoke(GetOwner());
        }

        public override void OnExit()
        {
            onExitRoutine?.Invoke(GetOwner());
        }
    }

    /// <summary>
    /// Blends a graphic's colour from one value to another over a duration on a named timeline,
    /// then runs its callback and sends its finish event.
    /// </summary>
    public class InterpolateGraphicColor : FsmAction
    {
        private readonly UnityEngine.UI.Graphic graphic;
        private readonly CountdownTimer timer;
        private readonly string finishEvent;
        private readonly Option<System.Action> onComplete;
        private UnityEngine.Color from;
        private UnityEngine.Color to;

        public InterpolateGraphicColor(FsmState owner, UnityEngine.UI.Graphic graphic, string timeReferenceName, string finishEvent, Option<System.Action> onComplete) : base(owner)
        {
            this.graphic = graphic;
            this.finishEvent = finishEvent;
            this.onComplete = onComplete;
            timer = new CountdownTimer(1, timeReferenceName);
        }

        public void Init(UnityEngine.Color from, UnityEngine.Color to, float duration)
        {
            this.from = from;
            this.to = to;
            timer.Reset(duration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            graphic.color = from;
        }

        public override void OnUpdate()
        {
            timer.Update();
            graphic.color = UnityEngine.Color.Lerp(from, to, timer.GetRatio());
            if (timer.HasElapsed())
            {
                graphic.color = to;
                onComplete.Match(new InvokeMatcher());
                GetOwner().SendEvent(finishEvent);
            }
        }

        private readonly struct InvokeMatcher : IOptionMatcher<System.Action>
        {
            public void OnSome(System.Action action)
            {
                action();
            }

            public void OnNone()
            {
            }
        }
    }
}
