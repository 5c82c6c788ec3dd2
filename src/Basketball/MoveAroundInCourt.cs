/*
 * Keeps a character wandering around the court of its current schedule entry. Start checks that
 * the entry's special zone is a usable court holding a court object, caches the court center and
 * game handler, and starts a small state machine. The machine alternates between walking to a
 * target and waiting three or four seconds without end, since Update only ticks it and always
 * returns in progress. Targets are scattered around the center by the current team's offsets. When
 * the owning plan finishes, the character's hands animation is stopped.
 */
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using GoapBrain;
using UnityEngine;

namespace Game.Basketball
{
    [Group("Game.Basketball")]
    public class MoveAroundInCourt : ComponentAction<Character>
    {
        private const string MOVE = "Move";
        private const string FINISHED = "Finished";
        private Schedule schedule;
        private Option<BasketballGameHandler> gameHandler;
        /// <summary>
        /// Refreshed on each successful Start; the target delegates read this field at call time,
        /// so the cached matcher still sees the newest center.
        /// </summary>
        private Vector3 courtCenterPosition;
        private Fsm fsm;

        private IFuncOptionMatcher<BasketballGameHandler, Vector3> resolveMoveTargetMatcher;


        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (schedule == null)
            {
                schedule = agent.GetRequiredComponent<Schedule>();
            }

            ScheduleEntry current = schedule.ResolveCurrentSchedule();
            if (current?.SpecialZone == null)
            {
                return GoapResult.Failed;
            }

            if (!current.SpecialZone.Type.EqualsFast(ZoneType.COURT.Id))
            {
                return GoapResult.Failed;
            }

            if (!current.SpecialZone.IsUsable)
            {
                return GoapResult.Failed;
            }

            if (!ResolveCourtCenter(current))
            {
                return GoapResult.Failed;
            }

            // The machine is built once and reused; fsm.Start(MOVE) below restarts it from the
            // move state on every Start.
            if (fsm == null)
            {
                PrepareFsm();
            }

            gameHandler = Option<BasketballGameHandler>.NONE;
            gameHandler = current.SpecialZone.GetComponentAsOption<BasketballGameHandler>();
            Assertion.Assert(gameHandler.IsSome);
            if (gameHandler.IsNone)
            {
                return GoapResult.Failed;
            }

            fsm.Start(MOVE);
            return GoapResult.INPROGRESS;
        }

        private bool ResolveCourtCenter(ScheduleEntry entry)
        {
            // Only the first object tagged BasketballCourt is used; a court zone without one makes
            // Start fail.
            var courtObjects = entry.SpecialZone.GetObjects("BasketballCourt");
            if (courtObjects.Count == 0)
            {
                return false;
            }

            ObjectData courtObject = courtObjects[0];

            courtCenterPosition = courtObject.ResolveCenter();
            return true;
        }

        private void PrepareFsm()
        {
            fsm = new Fsm(nameof(MoveAroundInCourt));
            var move = fsm.AddState(MOVE);
            var wait = fsm.AddState("Wait");

            var moveAction = new MoveAction(move, "WorldTimeline");

            // Added ahead of moveAction so the move gets its endpoints and duration before it
            // plays. Travel time is distance over speed: a target 3 units away at FinalMoveSpeed
            // 1.5 takes 2 seconds.
            move.AddAction(new FsmDelegateAction(move, owner =>
            {
                Character cachedComponent = CachedComponent;

                Vector3 currentPos = cachedComponent.WorldPosition;
                Vector3 targetPos = ResolveMoveTarget();
                SetOrientation(currentPos.x, targetPos.x);

                var travelTime = (targetPos - currentPos).magnitude / cachedComponent.FinalMoveSpeed;
                moveAction.Init(cachedComponent.SelfTransform, currentPos, targetPos, travelTime, FINISHED);
            }));
            move.AddAction(moveAction);

            var waitAction = new GameWorldWait(wait, FINISHED);
            wait.AddAction(new FsmDelegateAction(wait, owner =>
            {
                // The int overload of Range excludes its upper bound, so the wait is 3 or 4
                // seconds.
                var waitTime = UnityEngine.Random.Range(3, 5);
                waitAction.Init(waitTime);
            }));
            wait.AddAction(waitAction);

            // Both states end on FINISHED, so move and wait loop until the action is stopped.
            move.AddTransition(FINISHED, wait);
            wait.AddTransition(FINISHED, move);
        }

        private Vector3 ResolveMoveTarget()
        {
            if (resolveMoveTargetMatcher == null)
            {
                // Built once. The first delegate handles a present handler and shifts the center
                // by a random offset between the current team's minimum and maximum; the second
                // falls back to the bare court center.
                resolveMoveTargetMatcher = new DelegateFuncOptionMatcher<BasketballGameHandler, Vector3>(
                    handler =>
                    {
                        BasketballTeam team = handler.CurrentTeam;
                        Vector2 offset = VectorUtils.RandomRange(team.staticData.minOffset, team.staticData.maxOffset);
                        return VectorUtils.Add(courtCenterPosition, offset);
                    },
                    () => courtCenterPosition
                );
            }

            return gameHandler.Match(resolveMoveTargetMatcher);
        }

        private void SetOrientation(float current, float target)
        {
            // Equal x values fall to the else branch and face left.
            if (target > current)
            {
                CachedComponent.Orientation = ObjectOrientation.RIGHT;
            }
            else
            {
                CachedComponent.Orientation = ObjectOrientation.LEFT;
            }
        }

        public override GoapResult Update(GoapAgent agent)
        {
            // Never returns success or failure; the action ends only when its owner stops it.
            fsm.Update();

            return GoapResult.INPROGRESS;
        }

        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);
            CachedComponent.StopHandsAnimation();
        }
    }
}
