using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Marks a signal entity: one that carries a signal component for the systems that handle it
    /// (see SignalHandlerSystem). A signal lives until each of the three root system groups has
    /// updated once with it in place (see DestroySignalsSystem), so every system sees it once,
    /// wherever in the frame it was made.
    /// </summary>
    public struct Signal : IComponentData
    {
        public static void Dispatch<T>(EntityCommandBuffer buffer) where T : struct, IComponentData
        {
            Dispatch(buffer, default(T));
        }

        public static void Dispatch<T>(EntityCommandBuffer buffer, T parameter) where T : struct, IComponentData
        {
            Entity entity = buffer.CreateEntity();
            buffer.AddComponent(entity, new Signal());
            buffer.AddComponent(entity, parameter);
        }

        /// <summary>Makes the signal entity at once; for code outside the systems' updates.</summary>
        public static void Dispatch<T>(EntityManager entityManager, T parameter) where T : struct, IComponentData
        {
            Entity entity = entityManager.CreateEntity();
            entityManager.AddComponentData(entity, new Signal());
            entityManager.AddComponentData(entity, parameter);
        }
    }
}
