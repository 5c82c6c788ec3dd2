/*
 * GOAP action that runs a small state machine to throw food several times. The machine is built
 * once, with one pooled projectile, and on each Start it restarts in IDLE with the throw count
 * reset. IDLE aims at the victim when both sides are in position, throws at a random spot near the
 * thrower otherwise, and ends after enough throws. Each throw plays the hand animation and flies
 * the projectile; RANDOM_WAIT then pauses and returns to IDLE. Update ends the action as soon as
 * the component has no victim or the machine reaches FINISHED.
 */
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.FoodFight")]
    public class ThrowFood : ComponentAction<FoodFightActorComponent>
    {
        private const string FOOD_THROW = "FoodThrow";
        private const string RANDOM_FOOD_THROW = "RandomFoodThrow";
        private const string IDLE = "Idle";
        private const string FINISHED = "Finished";
        private const string RANDOM_WAIT = "RandomWait";

        /// <summary>
        /// IDLE compares throws &gt; NUMBER_OF_THROWS, so the fourth throw is the last one: the
        /// IDLE check after it sends FINISHED.
        /// </summary>
        private const int NUMBER_OF_THROWS = 3;
        private const float MIN_RANDOM_WAIT_TIME = 0.2f;
        private const float MAX_RANDOM_WAIT_TIME = 0.2f;

        private const string THROW_ANIMATION = "FoodFightThrow";

        private FoodProjectile foodProjectile;
        private Fsm fsm;
        private FsmState finished;
        private IOptionMatcher<FoodFightActorComponent> matcher;
        private IOptionMatcher<Student> foodProjectileMatcher;
        private int throws;
        /// <summary>
        /// Half-extent of the random landing offset: a random throw lands within 0.5 units of the
        /// thrower on both x and y.
        /// </summary>
        private readonly Vector2 maxDistance = new Vector2(0.5f, 0.5f);

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            throws = 0;
            // The machine and its projectile are created on the first Start only and are reused
            // afterwards.
            if (fsm == null)
            {
                PrepareFsm();
            }

            fsm.Start(IDLE);
            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            // If the victim is lost mid-throw, the machine is sent FINISHED and the action
            // completes as a success.
            if (!CachedComponent.HasVictim)
            {
                fsm.SendEvent(FINISHED);
                return GoapResult.SUCCESS;
            }

            fsm.Update();

            // When FINISHED is reached, the projectile is hidden again and the action completes.
            if (fsm.GetCurrentState() == finished)
            {
                foodProjectile.Hide();
                return GoapResult.SUCCESS;
            }

            return GoapResult.INPROGRESS;
        }

        private void PrepareFsm()
        {
            fsm = new Fsm("ThrowFood");
            // One projectile is taken from the pool for this action instance and shared by every
            // state.
            foodProjectile = new FoodProjectile(GameQueries.GET_FOOD_PROJECTILE.Execute());

            FsmState idle = fsm.AddState(IDLE);
            idle.AddAction(new FsmDelegateAction(
                idle,
                owner =>
                {
                    foodProjectile.Hide();
                },
                owner =>
                {
                    // If the victim's component is not linked yet but a victim exists,
                    // UpdateVictimValues fills it in; with no victim at all, the throw is random.
                    if (CachedComponent.VictimFoodFightActorComponent.IsNone)
                    {
                        if (CachedComponent.HasVictim)
                        {
                            CachedComponent.UpdateVictimValues();
                        }
                        else
                        {
                            owner.SendEvent(RANDOM_FOOD_THROW);
                            return;
                        }
                    }

                    // Built once; it reads throws and the in-position flags at match time, so
                    // reuse always sees current values.
                    if (matcher == null)
                    {
                        matcher = new DelegateOptionMatcher<FoodFightActorComponent>(
                            value =>
                            {
                                if (throws > NUMBER_OF_THROWS)
                                {
                                    owner.SendEvent(FINISHED);
                                }
                                else if (value.IsInPosition && CachedComponent.IsInPosition)
                                {
                                    owner.SendEvent(FOOD_THROW);
                                }
                                else
                                {
                                    owner.SendEvent(RANDOM_FOOD_THROW);
                                }
                            }
                        );
                    }

                    CachedComponent.VictimFoodFightActorComponent.Match(matcher);
                }
            ));

            FsmState foodThrowState = fsm.AddState(FOOD_THROW);
            {
                // The projectile action sends RANDOM_WAIT when its flight is over.
                ThrowFoodProjectile action = new ThrowFoodProjectile(foodThrowState, foodProjectile, RANDOM_WAIT);
                foodThrowState.AddAction(new FsmDelegateAction(
                    foodThrowState, owner =>
                    {
                        throws++;
                        if (CachedComponent.VictimStudent.IsNone)
                        {
                            owner.SendEvent(FINISHED);
                            return;
                        }

                        // start and destination are captured by a matcher made anew on each throw,
                        // so the values it sets reach action.Init below; if either position equals
                        // Vector3.zero exactly, FINISHED is sent instead.
                        Vector3 start = Vector3.zero;
                        Vector3 destination = Vector3.zero;
                        foodProjectileMatcher = new DelegateOptionMatcher<Student>(
                            student =>
                            {
                                start = CachedComponent.Character.WorldPosition;
                                destination = student.Character.WorldPosition;
                                if (start == Vector3.zero || destination == Vector3.zero)
                                {
                                    owner.SendEvent(FINISHED);
                                }
                            }
                        );
                        CachedComponent.VictimStudent.Match(foodProjectileMatcher);
                        CachedComponent.Character.PlayHandsAnimation(THROW_ANIMATION, loop: false);
                        // Init sets the endpoints that ThrowFoodProjectile.OnEnter reads to size
                        // its timer, which is why this delegate is added ahead of that action.
                        action.Init(start, destination);
                    }
                ));
                foodThrowState.AddAction(action);
            }

            FsmState randomFoodThrowState = fsm.AddState(RANDOM_FOOD_THROW);
            {
                ThrowFoodProjectile action = new ThrowFoodProjectile(randomFoodThrowState, foodProjectile, RANDOM_WAIT);
                randomFoodThrowState.AddAction(new FsmDelegateAction(
                    randomFoodThrowState, owner =>
                    {
                        throws++;
                        Vector3 start = CachedComponent.Character.WorldPosition;
                        // The random landing point is the thrower's position plus an offset within
                        // plus or minus maxDistance.
                        Vector2 distance = VectorUtils.RandomRange(-maxDistance, maxDistance);
                        Vector3 destination = VectorUtils.Add(CachedComponent.Character.WorldPosition, distance);
                        CachedComponent.Character.PlayHandsAnimation(THROW_ANIMATION, loop: false);
                        action.Init(start, destination);
                    }));
                randomFoodThrowState.AddAction(action);
            }

            // FINISHED hides the projectile and stops the hand animation, and its IDLE transition
            // lets the machine start over.
            finished = fsm.AddState(FINISHED);
            if (finished != null)
            {
                finished.AddAction(new FsmDelegateAction(
                    finished,
                    owner =>
                    {
                        foodProjectile.Hide();
                        CachedComponent.Character.StopHandsAnimation();
                    }
                ));
            }

            FsmState randomWaitState = fsm.AddState(RANDOM_WAIT);
            {
                GameWorldWait waitAction = new GameWorldWait(randomWaitState, IDLE);
                randomWaitState.AddAction(new FsmDelegateAction(
                    randomWaitState,
                    owner =>
                    {
                        foodProjectile.Hide();
                        CachedComponent.Character.StopHandsAnimation();
                        // The pause length is drawn between MIN_RANDOM_WAIT_TIME and
                        // MAX_RANDOM_WAIT_TIME, and the wait action sends IDLE when it ends.
                        waitAction.Init(Random.Range(MIN_RANDOM_WAIT_TIME, MAX_RANDOM_WAIT_TIME));
                    }
                ));
                randomWaitState.AddAction(waitAction);
            }

            // The transitions wire the loop IDLE → throw → RANDOM_WAIT → IDLE, with FINISHED
            // reachable from IDLE and from both throw states.
            idle.AddTransition(FOOD_THROW, foodThrowState);
            idle.AddTransition(RANDOM_FOOD_THROW, randomFoodThrowState);
            idle.AddTransition(FINISHED, finished);
            foodThrowState.AddTransition(FINISHED, finished);
            foodThrowState.AddTransition(RANDOM_WAIT, randomWaitState);
            randomFoodThrowState.AddTransition(FINISHED, finished);
            randomFoodThrowState.AddTransition(IDLE, idle);
            randomFoodThrowState.AddTransition(RANDOM_WAIT, randomWaitState);
            randomWaitState.AddTransition(IDLE, idle);
            finished.AddTransition(IDLE, idle);
        }
    }
}
