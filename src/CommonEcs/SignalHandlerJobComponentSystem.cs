using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;

namespace CommonEcs
{
    /// <summary>
    /// Calls OnDispatch for each signal entity that carries a TSignal, in the frame the signal
    /// lives; each call may schedule jobs after the previous one's, and the last handle is the
    /// system's.
    /// </summary>
    public abstract class SignalHandlerJobComponentSystem<TSignal> : JobComponentSystem where TSignal : struct, IComponentData
    {
        private EntityQuery signalQuery;

        protected override void OnCreate()
        {
            signalQuery = GetEntityQuery(ComponentType.ReadOnly<Signal>(), ComponentType.ReadOnly<TSignal>());
        }

        protected override JobHandle OnUpdate(JobHandle inputDeps)
        {
            NativeArray<Entity> entities = signalQuery.ToEntityArray(Allocator.Temp);
            NativeArray<TSignal> parameters = signalQuery.ToComponentDataArray<TSignal>(Allocator.Temp);
            JobHandle lastHandle = inputDeps;
            for (int i = 0; i < entities.Length; i++)
            {
                lastHandle = OnDispatch(entities[i], parameters[i], lastHandle);
            }
            entities.Dispose();
            parameters.Dispose();
            return lastHandle;
        }

        protected abstract JobHandle OnDispatch(Entity entity, TSignal signalComponent, JobHandle inputDeps);
    }
}
