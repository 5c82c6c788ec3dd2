using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Marks a signal entity: one that carries a signal component for the systems that handle it
    /// (see SignalHandlerSystem). A signal lives one frame: DestroySignalsSystem destroys it at the
    /// end of the PresentationSystemGroup that follows its creation.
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
    }
}
