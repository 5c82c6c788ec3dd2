using Common.Time;
using UnityEngine;

namespace Common.Fsm.Action
{
    /// <summary>
    /// Turns a transform at a speed in degrees per second about each axis, on a named timeline,
    /// for as long as its state lasts.
    /// </summary>
    public class RotateByEulerRotationSpeed : FsmAction
    {
        private readonly TimeReference timeReference;
        private Transform transform;
        private Vector3 eulerVelocity;

        public RotateByEulerRotationSpeed(FsmState owner, string timeReferenceName) : base(owner)
        {
            timeReference = TimeReferencePool.GetInstance().Get(timeReferenceName).Value;
        }

        public void Init(Transform transform, Vector3 eulerVelocity)
        {
            Assertion.AssertNotNull(transform, "Transform");
            this.transform = transform;
            this.eulerVelocity = eulerVelocity;
        }

        public override void OnUpdate()
        {
            transform.Rotate(eulerVelocity * timeReference.DeltaTime);
        }
    }
}
