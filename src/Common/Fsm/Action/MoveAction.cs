using UnityEngine;

namespace Common.Fsm.Action
{
    /// <summary>
    /// Moves a transform in a straight line from one point to another over a duration of a named
    /// timeline, then sends its finish event. The points are world positions, or positions within
    /// the transform's parent (Space.Self).
    /// </summary>
    public class MoveAction : FsmAction
    {
        private readonly global::CountdownTimer timer;
        private Transform transform;
        private Vector3 from;
        private Vector3 to;
        private string finishEvent;
        private Space space;

        public MoveAction(FsmState owner, string timeReferenceName) : base(owner)
        {
            timer = new global::CountdownTimer(1f, timeReferenceName);
        }

        public void Init(Transform transform, Vector3 from, Vector3 to, float duration, string finishEvent, Space space = Space.World)
        {
            Assertion.AssertNotNull(transform, "Transform");
            Assertion.AssertNotEmpty(finishEvent, "Finish event");
            this.transform = transform;
            this.from = from;
            this.to = to;
            this.finishEvent = finishEvent;
            this.space = space;
            timer.Reset(duration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            SetPosition(from);
        }

        public override void OnUpdate()
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                SetPosition(to);
                GetOwner().SendEvent(finishEvent);
                return;
            }
            SetPosition(Vector3.Lerp(from, to, timer.GetRatio()));
        }

        private void SetPosition(Vector3 position)
        {
            if (space == Space.World)
            {
                transform.position = position;
            }
            else
            {
                transform.localPosition = position;
            }
        }
    }
}
