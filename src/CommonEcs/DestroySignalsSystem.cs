using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Destroys each signal entity once every root group has updated with it in place. It runs
    /// first in each of the three groups and notes the signals there; at the next start of the
    /// same group (three updates later) those that it noted are destroyed, as the other two
    /// groups have seen them since. So a signal made at the end of the simulation group (by its
    /// command buffer system) is still there for the next frame's simulation, and one made between
    /// frames lives through the next frame.
    /// </summary>
    [UpdateInGroup(typeof(InitializationSystemGroup), OrderFirst = true)]
    [UpdateInGroup(typeof(SimulationSystemGroup), OrderFirst = true)]
    [UpdateInGroup(typeof(PresentationSystemGroup), OrderFirst = true)]
    [AlwaysUpdateSystem]
    public class DestroySignalsSystem : ComponentSystem
    {
        private const int ROOT_GROUP_COUNT = 3;

        private readonly Queue<NativeArray<Entity>> signalsAtGroupStarts = new Queue<NativeArray<Entity>>();
        private EntityQuery signalQuery;

        protected override void OnCreate()
        {
            signalQuery = GetEntityQuery(ComponentType.ReadOnly<Signal>());
        }

        protected override void OnUpdate()
        {
            if (signalsAtGroupStarts.Count == ROOT_GROUP_COUNT)
            {
                NativeArray<Entity> seen = signalsAtGroupStarts.Dequeue();
                for (int i = 0; i < seen.Length; i++)
                {
                    // A handler may have destroyed its signal already.
                    if (EntityManager.HasComponent<Signal>(seen[i]))
                    {
                        EntityManager.DestroyEntity(seen[i]);
                    }
                }
                seen.Dispose();
            }
            signalsAtGroupStarts.Enqueue(signalQuery.ToEntityArray(Allocator.Persistent));
        }

        protected override void OnDestroy()
        {
            while (signalsAtGroupStarts.Count > 0)
            {
                signalsAtGroupStarts.Dequeue().Dispose();
            }
        }
    }
}
