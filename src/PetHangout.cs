/*
 * GOAP actions for pets: a timed hangout that switches randomly between sitting and sleeping,
 * one-shot animation start and stop, and a wait that lasts while someone is petting the pet. Each
 * one reads the Pet through CachedComponent, which base.Start sets up, so base.Start runs first in
 * every Start.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.Pet")]
    public class PetHangout : ComponentAction<Pet>
    {
        private const float WHOLE_ACTION_DURATION = 30;
        private const float MIN_STATE_DURATION = 5;
        private const float MAX_STATE_DURATION = 10;

        /// <summary>
        /// Cached from the first agent that starts this action, and reused afterwards.
        /// </summary>
        private Character character;
        private WorldDurationTimer wholeTimer;
        private WorldDurationTimer stateTimer;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (character == null)
            {
                character = agent.GetRequiredComponent<Character>();
            }

            if (wholeTimer == null)
            {
                wholeTimer = new WorldDurationTimer();
            }

            // Timers are created once per action instance and reset on every Start, so each
            // hangout lasts 30 on the world timer.
            wholeTimer.Reset(WHOLE_ACTION_DURATION);

            if (stateTimer == null)
            {
                stateTimer = new WorldDurationTimer();
            }

            ChangeState();

            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            wholeTimer.Update();

            // The overall timer is checked before the state timer, so no state change happens at
            // the end. Clearing the zone type lets a new hangout zone be chosen next time.
            if (wholeTimer.HasElapsed)
            {
                CachedComponent.ClearHangoutZoneType();
                return GoapResult.SUCCESS;
            }

            stateTimer.Update();

            if (stateTimer.HasElapsed)
            {
                ChangeState();
            }

            return GoapResult.INPROGRESS;
        }

        private void ChangeState()
        {
            int index = Random.Range(0, ObjectOrientation.ALL.Length);
            character.Orientation = ObjectOrientation.ALL[index];
            
            // Random.Range with ints excludes the upper bound, giving 0..100. Values 0..50 sit, so
            // sitting wins 51 of 101 draws and sleeping wins 50.
            int random = Random.Range(0, 101);
            if (random <= 50)
            {
                CachedComponent.ChangeToSitView();
            }
            else
            {
                CachedComponent.Sleep();
            }

            // The float overload includes both bounds, so each state lasts between 5 and 10.
            stateTimer.Reset(Random.Range(MIN_STATE_DURATION, MAX_STATE_DURATION));
        }
    }

    [Group("Game.Pet")]
    public class PlayPetAnimation : ComponentAction<Pet>
    {
        public NamedString clipName { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            // Succeeds at once; the clip keeps playing until StopPetAnimation or another Play
            // call.
            Assertion.AssertNotEmpty(clipName.Value);

            CachedComponent.PlayAnimation(clipName.Value);

            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Pet")]
    public class StayUntilPetterIsDone : ComponentAction<Pet>
    {
        private Pet pet;

        /// <summary>
        /// Succeeds immediately when nobody is petting. Otherwise Update polls HasPetter every tick
        /// until ClearPetter or ForceClearPetter removes the petter.
        /// </summary>
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            pet = CachedComponent;

            if (!pet.HasPetter)
            {
                return GoapResult.SUCCESS;
            }

            return GoapResult.INPROGRESS;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            if (!pet.HasPetter)
            {
                return GoapResult.SUCCESS;
            }

            return GoapResult.INPROGRESS;
        }
    }

    [Group("Game.Pet")]
    public class StopPetAnimation : ComponentAction<Pet>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.StopAnimation();
            
            return GoapResult.SUCCESS;
        }
    }
}
