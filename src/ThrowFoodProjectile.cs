/*
 * FSM action that flies the food projectile from a start point to an end point over time, spinning
 * it, and then sends the event given at construction. Init must be called before the state is
 * entered, since OnEnter sizes the flight from those points.
 */
using Common;
using Common.Fsm;
using UnityEngine;

namespace Game
{
    public class ThrowFoodProjectile : FsmAction
    {
        private FoodProjectile foodProjectile;
        private readonly string finishEvent;
        private readonly CountdownTimer timer;
        private Vector3 foodProjectileStart;
        private Vector3 p2;
        private Vector3 p3;
        private Vector3 foodProjectileEnd;
        private const float PROJECTILE_SPEED = 1f;
        private const float ROTATION_ANGLE = 360;

        public ThrowFoodProjectile(FsmState owner, FoodProjectile foodProjectile, string finishEvent) : base(owner)
        {
            this.foodProjectile = foodProjectile;
            this.finishEvent = finishEvent;
            this.timer = new CountdownTimer(PROJECTILE_SPEED, "WorldTimeline");
        }

        public void Init(Vector3 foodProjectileStart, Vector3 foodProjectileEnd)
        {
            // foodProjectileStart and p3 get a z of zero, while p2 and foodProjectileEnd keep the
            // given z. Because the control points match the ends in x and y, the path is a
            // straight line in the plane.
            this.foodProjectileStart = foodProjectileStart;
            this.foodProjectileStart.z = 0;
            this.p2 = foodProjectileStart;
            this.foodProjectileEnd = foodProjectileEnd;
            this.p3 = foodProjectileEnd;
            this.p3.z = 0;
        }

        public override void OnEnter()
        {
            // Flight time is distance divided by PROJECTILE_SPEED, so a 3-unit throw at speed 1
            // lasts 3 seconds on the WorldTimeline.
            float speed = (this.foodProjectileEnd - this.foodProjectileStart).magnitude / PROJECTILE_SPEED;
            timer.Reset(speed);
            foodProjectile.Show();
            foodProjectile.transform.position = this.foodProjectileStart;
        }

        public override void OnUpdate()
        {
            timer.Update();
            if (timer.HasElapsed())
            {
                Finish();
                return;
            }

            Vector3 position = Bezier.Cubic(this.foodProjectileStart, p2, p3, this.foodProjectileEnd, timer.GetRatio());
            foodProjectile.transform.position = position;
            // The sprite turns toward a full 360 degrees by the end, blended from its current
            // rotation by the same ratio.
            Quaternion rotation = Quaternion.Euler(0, 0, ROTATION_ANGLE * timer.GetRatio());
            foodProjectile.transform.rotation = Quaternion.Lerp(foodProjectile.transform.rotation, rotation, timer.GetRatio());
        }

        private void Finish()
        {
            // Snaps to the exact end point, since the last update before the timer elapses stops
            // short of it.
            foodProjectile.transform.position = foodProjectileEnd;
            GetOwner().SendEvent(finishEvent);
        }
    }
}
