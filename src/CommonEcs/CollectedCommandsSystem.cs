using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Collects into one command buffer the entity changes that managed code (components, FSM
    /// actions) records outside the systems, and plays them back at the start of the next frame,
    /// before the simulation and presentation systems run.
    /// </summary>
    [UpdateInGroup(typeof(InitializationSystemGroup))]
    public class CollectedCommandsSystem : ComponentSystem
    {
        private EntityCommandBuffer buffer;

        /// <summary>
        /// The buffer that collects until the next playback; a new one after each playback.
        /// </summary>
        public EntityCommandBuffer Buffer
        {
            get
            {
                if (!buffer.IsCreated)
                {
                    buffer = new EntityCommandBuffer(Allocator.TempJob);
                }
                return buffer;
            }
        }

        protected override void OnUpdate()
        {
            if (!buffer.IsCreated)
            {
                return;
            }
            EntityCommandBuffer collected = buffer;
            buffer = default;
            collected.Playback(EntityManager);
            collected.Dispose();
        }

        protected override void OnDestroy()
        {
            if (buffer.IsCreated)
            {
                buffer.Dispose();
            }
        }
    }
}
