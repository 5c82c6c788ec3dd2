/*
 * Flies the ball along a cubic Bezier from a shot's start to its end, with the two inner control
 * points lifted by the same y offset. On arrival it reports a score or a miss at random. Init
 * fixes the points and must come before OnEnter, which shows the ball and sets the duration.
 */
using Common;
using Common.Fsm;
using UnityEngine;

namespace Game
{
	public class ShootBall : FsmAction
	{
		private MovableBasketball movableBasketball;
		private readonly string scoreEvent;
		private readonly string missedEvent;
		private readonly global::CountdownTimer timer;
		private Vector3 ballStart;
		private Vector3 p2;
		private Vector3 p3;
		private Vector3 ballEnd;
		private const float BALL_SPEED = 0.7f;
		public ShootBall(FsmState owner, MovableBasketball movableBasketball, string scoreEvent, string missedEvent)
			: base(owner)
		{
			this.movableBasketball = movableBasketball;
			this.scoreEvent = scoreEvent;
			this.missedEvent = missedEvent;
			timer = new global::CountdownTimer(1f, "WorldTimeline");
		}
		public void Init(Vector3 ballStart, Vector3 ballEnd)
		{
			this.ballStart = ballStart;
			this.ballStart.z = 0f;
			p2 = ballStart;
			p2.y += 0.0892f;
			this.ballEnd = ballEnd;
			p3 = ballEnd;
			p3.y += 0.0892f;
			p3.z = 0f;
		}
		public override void OnEnter()
		{
			// A distance of 1.4 at BALL_SPEED 0.7 gives a duration of 2.
			float time = (ballEnd - ballStart).magnitude / BALL_SPEED;
			timer.Reset(time);
			movableBasketball.Show();
			movableBasketball.transform.position = ballStart;
		}
		public override void OnUpdate()
		{
			timer.Update();
			if (timer.HasElapsed())
			{
				Finish();
				return;
			}
			Vector3 position = Bezier.Cubic(ballStart, p2, p3, ballEnd, timer.GetRatio());
			movableBasketball.transform.position = position;
		}
		private void Finish()
		{
			movableBasketball.transform.position = ballEnd;
			// Random.Range(1, 101) yields 1 to 100, so exactly half of the values count as a
			// score.
			string eventToSend = UnityEngine.Random.Range(1, 101) <= 50f ? scoreEvent : missedEvent;
			GetOwner().SendEvent(eventToSend);
		}
	}
}
