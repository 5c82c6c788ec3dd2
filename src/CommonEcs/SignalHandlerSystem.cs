using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Calls OnDispatch for each signal entity that carries a TSignal, in the frame the signal
    /// lives. TSelf is the deriving system.
    /// </summary>
    public abstract class SignalHandlerSystem<TSignal, TSelf> : ComponentSystem
        where TSignal : struct, IComponentData
        where TSelf : SignalHandlerSystem<TSignal, TSelf>
    {
        private EntityQuery signalQuery;

        protected override void OnCreate()
        {
            signalQuery = GetEntityQuery(ComponentType.ReadOnly<Signal>(), ComponentType.ReadOnly<TSignal>());
        }

        protected override void OnUpdate()
        {
            NativeArray<Entity> entities = signalQuery.ToEntityArray(Allocator.Temp);
            NativeArray<TSignal> parameters = signalQuery.ToComponentDataArray<TSignal>(Allocator.Temp);
            for (int i = 0; i < entities.Length; i++)
            {
                OnDispatch(entities[i], parameters[i]);
            }
            entities.Dispose();
            parameters.Dispose();
        }

        protected abstract void OnDispatch(Entity entity, TSignal parameter);
    }
}
