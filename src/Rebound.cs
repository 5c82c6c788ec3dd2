/*
 * Moves the ball along a cubic Bezier from where it lies to the player who now has it, keeping z
 * at 0. At the end it hides the ball, starts that player's dribbling animation and sends
 * finishedEvent. Init sets the receiver and must come before OnEnter.
 */
using Common;
using Common.Fsm;
using UnityEngine;

namespace Game
{
	public class Rebound : FsmAction
	{
		private MovableBasketball movableBasketball;
		private readonly string finishedEvent;
		private readonly global::CountdownTimer timer;
		private Vector3 p1;
		private Vector3 p2;
		private BasketballPlayer playerWithBall;
		private const float BALL_SPEED = 0.5f;
		public Rebound(FsmState owner, MovableBasketball movableBasketball, string finishedEvent) : base(owner) {
			this.movableBasketball = movableBasketball;
			this.finishedEvent = finishedEvent;
			timer = new global::CountdownTimer(1f, "WorldTimeline");
		}
		public void Init(BasketballPlayer playerWithBall)
		{
			this.playerWithBall = playerWithBall;
		}
		public override void OnEnter()
		{
			p1 = movableBasketball.transform.position;
			p1.z = 0f;
			p2 = p1;
			p2.y += 0.0892f;
			Vector3 p4 = playerWithBall.Character.CenterPosition;
			p4.z = 0f;
			// The duration is fixed here from the starting distance over BALL_SPEED; a distance of
			// 1 gives 2.
			float time = (p4 - p1).magnitude / BALL_SPEED;
			timer.Reset(time);
			movableBasketball.transform.position = p1;
		}
		public override void OnUpdate()
		{
			timer.Update();
			if (timer.HasElapsed())
			{
				Finish();
				return;
			}
			// The end point and its raised control point are read again on each update, so the
			// curve follows a moving player.
			Vector3 p4 = playerWithBall.Character.CenterPosition;
			p4.z = 0f;
			Vector3 p3 = p4;
			p3.y += 0.0892f;
			Vector3 position = Bezier.Cubic(p1, p2, p3, p4, timer.GetRatio());
			movableBasketball.transform.position = position;
		}

		private void Finish()
		{
			movableBasketball.Hide();
			playerWithBall.Character.PlayHandsAnimation("DribblingBasketball", false);
			GetOwner().SendEvent(finishedEvent);
		}
	}
}
