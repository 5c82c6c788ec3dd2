using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Collects the commands of code outside the systems (components, FSM actions) in one buffer,
    /// played back in the next InitializationSystemGroup, so they take effect before that frame's
    /// simulation.
    /// </summary>
    [UpdateInGroup(typeof(InitializationSystemGroup))]
    [AlwaysUpdateSystem]
    public class CollectedCommandsSystem : ComponentSystem
    {
        private EntityCommandBuffer buffer;

        public EntityCommandBuffer Buffer
        {
            get
            {
                if (!buffer.IsCreated)
                {
                    buffer = new EntityCommandBuffer(Allocator.Persistent);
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
            EntityCommandBuffer commands = buffer;
            buffer = default;
            commands.Playback(EntityManager);
            commands.Dispose();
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
