/*
 * Flies the shown ball from a passer to a target player while spinning it, running a move action
 * and a rotate action side by side on the WorldTimeline. Init must run before OnEnter, because it
 * places the ball and sets up both actions. On exit the ball is hidden and the target starts
 * dribbling.
 */
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using UnityEngine;

namespace Game
{
	public class PassBall : FsmAction
	{
		private MovableBasketball movableBasketball;
		private readonly string finishEvent;
		private BasketballPlayer target;
		private const float BALL_SPEED = 1.5f;
		private static readonly Vector3 ROTATION_VELOCITY = new Vector3(0f, 0f, 90f);
		private readonly MoveToTargetTransform moveAction;
		private readonly RotateByEulerRotationSpeed rotateAction;
		public PassBall(FsmState owner, MovableBasketball movableBasketball, string finishEvent) : base(owner) {
			this.movableBasketball = movableBasketball;
			this.finishEvent = finishEvent;
			Assertion.AssertNotEmpty(this.finishEvent);
			this.moveAction = new MoveToTargetTransform(owner, "WorldTimeline");
			this.rotateAction = new RotateByEulerRotationSpeed(owner, "WorldTimeline");
			
		}
		public void Init(Character ballFrom, BasketballPlayer target)
		{
			this.target = target;
			Assertion.AssertNotNull(this.target);
			// Flight time is distance over BALL_SPEED, so centers 3 units apart give a time of 2.
			float time = (target.Character.CenterPosition - ballFrom.CenterPosition).magnitude / BALL_SPEED;
			movableBasketball.transform.position = ballFrom.CenterPosition;
			// finishEvent goes to the move action; this class never sends it itself.
			moveAction.Init(movableBasketball.transform, target.Character.SelfTransform, time, finishEvent, Space.World);
			rotateAction.Init(movableBasketball.transform, ROTATION_VELOCITY);
		}
		public override void OnEnter()
		{
			movableBasketball.Show();
			moveAction.OnEnter();
			rotateAction.OnEnter();
		}
		public override void OnUpdate()
		{
			moveAction.OnUpdate();
			rotateAction.OnUpdate();
		}

		public override void OnExit()
		{
			movableBasketball.Hide();
			
			if(target!=null)
				target.Character.PlayHandsAnimation("DribblingBasketball", false);
		}
	}
}
