using UnityEngine;

namespace Common.Fsm.Action
{
    /// <summary>
    /// Moves a transform from where it is when its state is entered to another transform over a
    /// duration of a named timeline, following the target as it moves, then sends its finish
    /// event. Positions are the world's, or within the parents (Space.Self).
    /// </summary>
    public class MoveToTargetTransform : FsmAction
    {
        private readonly global::CountdownTimer timer;
        private Transform transform;
        private Transform target;
        private string finishEvent;
        private Space space;
        private Vector3 start;

        public MoveToTargetTransform(FsmState owner, string timeReferenceName) : base(owner)
        {
            timer = new global::CountdownTimer(1f, timeReferenceName);
        }

        public void Init(Transform transform, Transform target, float duration, string finishEvent, Space space)
        {
            Assertion.AssertNotNull(transform, "Transform");
            Assertion.AssertNotNull(target, "Target");
            Assertion.AssertNotEmpty(finishEvent, "Finish event");
            this.transform = transform;
            this.target = target;
            this.finishEvent = finishEvent;
            this.space = space;
            timer.Reset(duration);
        }

        public override void OnEnter()
        {
            timer.Reset();
            start = GetPosition(transform);
        }

        public override void OnUpdate()
        {
            timer.Update();
            Vector3 destination = GetPosition(target);
            if (timer.HasElapsed())
            {
                SetPosition(destination);
                GetOwner().SendEvent(finishEvent);
                return;
            }
            SetPosition(Vector3.Lerp(start, destination, timer.GetRatio()));
        }

        private Vector3 GetPosition(Transform of)
        {
            return space == Space.World ? of.position : of.localPosition;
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
