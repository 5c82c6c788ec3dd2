/*
 * Moves a transform from one position to another over a set duration as a state-machine action.
 * Init stores the transform, endpoints, duration, finish event and space, and must run before
 * OnEnter. OnEnter snaps the transform to the start, resets the countdown and queues Move,
 * DurationTimer and Active components onto the object's entity through the shared command buffer,
 * so MoveByDurationSystem interpolates the position each frame. OnUpdate ticks the countdown. When
 * it elapses, Finish snaps the transform to the end, queues removal of Active and sends the finish
 * event. OnExit also removes Active.
 */
using Common;
using Common.Fsm;
using Unity.Entities;

using UnityEngine;
using Entity = Unity.Entities.Entity;

namespace CommonEcs
{
    public class MoveByDuration : FsmAction
    {
        /// <summary>
        /// Starts at one second here; OnEnter resets it to the requested duration, and this
        /// countdown alone decides when Finish runs.
        /// </summary>
        private readonly CountdownTimer timer;
        
        private readonly CollectedCommandsSystem collectedCommands;
        private readonly World world;

        private GameObjectEntity goEntity;
        private Entity entity;

        private Transform transform;

        private Vector3 positionFrom;
        private Vector3 positionTo;
        private Space space;

        private float duration;
        private string finishEvent;
        /// <summary>
        /// True only between queuing Active in OnEnter and queuing its removal, so the removal is
        /// queued at most once per entry even when Finish and OnExit both call RemoveActive.
        /// </summary>
        private bool active;

        public MoveByDuration(FsmState owner, string timeReferenceName) : base(owner)
        {
            timer = new CountdownTimer(1f, timeReferenceName);
            collectedCommands = World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<CollectedCommandsSystem>();
            world = World.DefaultGameObjectInjectionWorld;
        }

        public void Init(Transform transform, Vector3 positionFrom, Vector3 positionTo, float duration,
            string finishEvent, Space space = Space.World)
        {
            this.transform = transform;
            goEntity = transform.GetRequiredComponent<GameObjectEntity>();
            this.positionFrom = positionFrom;
            this.positionTo = positionTo;
            this.space = space;
            this.duration = duration;
            active = false;
            this.finishEvent = finishEvent;
        }

        public override void OnEnter()
        {
            // A zero duration or identical endpoints finish at once: the transform is set to
            // positionTo, no components are queued and the finish event is still sent.
            if (Comparison.TolerantEquals(duration, 0f))
            {
                Finish();
                return;
            }

            if (VectorUtils.Equals(positionFrom, positionTo))
            {
                Finish();
                return;
            }

            SetPosition(positionFrom);
            timer.Reset(duration);
            
            entity = goEntity.Entity;
            var buffer = collectedCommands.Buffer;
            
            buffer.SetComponent(entity, new Move()
            {
                positionFrom = positionFrom,
                positionTo = positionTo,
                space = space
            });
            
            buffer.SetComponent(entity, new DurationTimer()
            {
                durationTime = duration,
                polledTime = 0f
            });
            
            buffer.AddComponent<Active>(entity);
            active = true;
        }

        public override void OnUpdate()
        {
            timer.Update();

            if (timer.HasElapsed())
            {
                Finish();
            }
        }

        public override void OnExit()
        {
            RemoveActive();
        }

        private void RemoveActive()
        {
            if (active)
            {
                // The removal is skipped if the entity no longer exists, but active is still
                // cleared.
                if(world.EntityManager.Exists(entity))
                    collectedCommands.Buffer.RemoveComponent<Active>(entity);

                active = false;
            }
        }

        private void SetPosition(Vector3 position)
        {
            switch (space)
            {
                case Space.World:
                    transform.position = position;
                    break;
                case Space.Self:
                    transform.localPosition = position;
                    break;
            }
        }

        private void Finish()
        {
            SetPosition(positionTo);
            RemoveActive();

            if (!string.IsNullOrEmpty(finishEvent))
            {
                GetOwner().SendEvent(finishEvent);
            }
        }
    }
}
