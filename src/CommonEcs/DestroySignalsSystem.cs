using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Destroys every signal entity last in the frame, after all systems have seen it. A signal
    /// created after this point (between frames) lives through the next frame.
    /// </summary>
    [UpdateInGroup(typeof(PresentationSystemGroup), OrderLast = true)]
    public class DestroySignalsSystem : ComponentSystem
    {
        private EntityQuery signalQuery;

        protected override void OnCreate()
        {
            signalQuery = GetEntityQuery(ComponentType.ReadOnly<Signal>());
        }

        protected override void OnUpdate()
        {
            EntityManager.DestroyEntity(signalQuery);
        }
    }
}
