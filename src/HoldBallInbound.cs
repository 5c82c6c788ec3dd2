/*
 * Gives the ball to whoever puts it in play, then waits on a timer before sending finishEvent. On
 * enter it clears the handler's player with the ball, hides the moving ball, marks the carrier as
 * carrying and restarts the timer. The carrier is the referee when ready, otherwise the player set
 * by Init.
 */
using Common;
using Common.Fsm;
using UnityEngine;

namespace Game
{
	public class HoldBallInbound : FsmAction
	{
		private readonly BasketballGameHandler gameHandler;
		private readonly string finishEvent;
		private readonly global::CountdownTimer timer;
		private TaskDoer ballCarrierDoer;
		private Character ballCarrierCharacter;
		private BasketballPlayer targetPlayer;
		public HoldBallInbound(FsmState owner, BasketballGameHandler gameHandler, string finishEvent) : base(owner) {
			this.gameHandler = gameHandler;
			this.finishEvent = finishEvent;
			Assertion.AssertNotEmpty(this.finishEvent);
			timer = new global::CountdownTimer(1f, "WorldTimeline");
		}
		public void Init(BasketballPlayer targetPlayer)
		{
			this.targetPlayer = targetPlayer;
		}
		public Character BallCarrierCharacter
		{
			get
			{
				return ballCarrierCharacter;
			}
		}

		public override void OnEnter()
		{
			gameHandler.ClearPlayerWithBall();
			gameHandler.HideMovableBall();
			CarryBall();
			timer.Reset();
		}

		private void CarryBall()
		{
			if (gameHandler.IsRefereeReady)
			{
				ballCarrierDoer = gameHandler.Referee.TaskDoer;
				ballCarrierCharacter = gameHandler.Referee.Character;
			}
			else
			{
				Assertion.AssertNotNull(targetPlayer);
				// With no target and no ready referee nothing is marked, and the carrier fields
				// keep whatever an earlier entry stored.
				if (targetPlayer == null)
				{
					return;
				}
				ballCarrierDoer = targetPlayer.TaskDoer;
				ballCarrierCharacter = targetPlayer.Character;
			}
			ballCarrierDoer.MarkAsCarrying("Basketball", CarryType.LIGHT);
		}
		/// <summary>
		/// Uses the carrier chosen in the latest OnEnter; this class never calls it itself.
		/// </summary>
		public void ReleaseBall()
		{
			ballCarrierDoer.UnmarkAsCarrying();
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
