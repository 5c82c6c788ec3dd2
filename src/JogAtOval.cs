/*
 * GOAP action that makes a character jog lap after lap around an oval track for a set number of
 * game minutes. A two-state machine alternates between moving the transform from the current
 * waypoint to the next and advancing the waypoint index. Advancing also turns the character and
 * toggles the running hands animation. Start arms a countdown on the world timeline and sets the
 * facing. Update ticks that timer before the machine and returns success once it elapses.
 */
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.OvalTrack")]
    public class JogAtOval : ComponentAction<OvalTrackTraversal>
    {
        private Transform transform;
        private Character character;

        [EditorHint("Selection")]
        public NamedFloat jogWorldDuration { get; set; }

        private CountdownTimer jogDurationTimer;
        /// <summary>
        /// Built once in the constructor; Start restarts it at MOVE each time the action begins.
        /// </summary>
        private readonly Fsm fsm = new Fsm("JogAtOval", false);

        private const string MOVE = "Move";
        private const string FINISHED = "Finished";


        public JogAtOval()
        {
            PrepareFsm();
        }

        private void PrepareFsm()
        {
            FsmState moveState = fsm.AddState(MOVE);
            FsmState nextState = fsm.AddState("Next");

            {
                MoveAction moveAction = new MoveAction(moveState, "WorldTimeline");
                // Runs before moveAction on entering Move, so each segment is initialised with
                // fresh endpoints.
                moveState.AddAction(new FsmDelegateAction(moveState, (FsmState owner) =>
                {
                    Vector3 currentPos = CachedComponent.CurrentWaypointPosition;
                    Vector3 nextPos = CachedComponent.NextWaypointPosition;

                    // Duration is distance over effective speed: 3 units at speed 2 with
                    // multiplier 1.5 gives 1 second. Identical waypoints give zero, which the
                    // assertion rejects.
                    float moveDuration = (nextPos - currentPos).magnitude / (character.FinalMoveSpeed * CachedComponent.SpeedMultiplier);
                    Assertion.Assert(moveDuration > 0, null);
                    // On arrival moveAction sends FINISHED, which hands control to Next.
                    moveAction.Init(transform, currentPos, nextPos, moveDuration, FINISHED, Space.World);
                }));
                moveState.AddAction(moveAction);
            }

            nextState.AddAction(new FsmDelegateAction(nextState, (FsmState owner) =>
            {
                CachedComponent.MoveToNextWaypoint();

                ObjectOrientation orientation = ObjectOrientation.Convert(CachedComponent.CurrentWaypointOrientation);
                character.Orientation = orientation;
                // The hands animation plays only while facing left or right; any other facing
                // stops it.
                if (orientation == ObjectOrientation.LEFT || orientation == ObjectOrientation.RIGHT)
                {
                    character.PlayHandsAnimation("Running", false);
                }
                else
                {
                    character.StopHandsAnimation();
                }

                // FINISHED loops straight back to Move for the following segment.
                owner.SendEvent(FINISHED);
            }));

            moveState.AddTransition(FINISHED, nextState);
            nextState.AddTransition(FINISHED, moveState);
        }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (jogDurationTimer == null)
            {
                // Created on the first Start and reused after that; Reset rearms it on every
                // start.
                jogDurationTimer = new CountdownTimer(1, "WorldTimeline");
            }

            // Game minutes are converted to seconds: 30 minutes at 2 seconds per game minute gives
            // 60.
            jogDurationTimer.Reset(jogWorldDuration.Value * GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());

            transform = agent.transform;
            character = agent.GetRequiredComponent<Character>();
            ObjectOrientation orientation = ObjectOrientation.Convert(CachedComponent.CurrentWaypointOrientation);
            character.Orientation = orientation;

            fsm.Start(MOVE);

            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            jogDurationTimer.Update();
            // The timer is checked before the machine, so no movement happens on the frame it
            // elapses.
            if (jogDurationTimer.HasElapsed())
            {
                return GoapResult.SUCCESS;
            }

            fsm.Update();

            return GoapResult.INPROGRESS;
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            // Stops any running animation left by a left or right segment; character is null if
            // Start never ran.
            if (character != null)
            {
                character.StopHandsAnimation();
            }
        }
    }
}
