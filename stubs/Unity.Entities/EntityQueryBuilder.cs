// Stand-in for the Unity Entities package: the ForEach of ComponentSystem.Entities, and chunk jobs.
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    /// <summary>
    /// Calls a delegate for each entity of a query, with a reference to its component; what the
    /// delegate writes there is stored back. The entities are those that match when ForEach
    /// starts.
    /// </summary>
    public struct EntityQueryBuilder
    {
        public delegate void F_D<T0>(ref T0 c0) where T0 : struct, IComponentData;

        public delegate void F_ED<T0>(Entity entity, ref T0 c0) where T0 : struct, IComponentData;

        /// <summary>A delegate over a component object (a GameObjectEntity's component).</summary>
        public delegate void F_C<T0>(T0 c0) where T0 : class;

        /// <summary>A delegate over two component objects of one entity.</summary>
        public delegate void F_CC<T0, T1>(T0 c0, T1 c1) where T0 : class where T1 : class;

        private readonly EntityManager entityManager;
        private readonly EntityQuery query;

        internal EntityQueryBuilder(EntityManager entityManager, EntityQuery query = null)
        {
            this.entityManager = entityManager;
            this.query = query;
        }

        public EntityQueryBuilder With(EntityQuery entityQuery) => new EntityQueryBuilder(entityManager, entityQuery);

        public void ForEach<T0>(F_D<T0> action) where T0 : struct, IComponentData
        {
            ForEach((Entity entity, ref T0 c0) => action(ref c0));
        }

        public void ForEach<T0>(F_C<T0> action) where T0 : class
        {
            foreach (T0 component in query.Collect(archetype => archetype.Column<T0>()))
            {
                action(component);
            }
        }

        public void ForEach<T0, T1>(F_CC<T0, T1> action) where T0 : class where T1 : class
        {
            T0[] first = query.Collect(archetype => archetype.Column<T0>());
            T1[] second = query.Collect(archetype => archetype.Column<T1>());
            for (int i = 0; i < first.Length; i++)
            {
                action(first[i], second[i]);
            }
        }

        public void ForEach<T0>(F_ED<T0> action) where T0 : struct, IComponentData
        {
            NativeArray<Entity> entities = query.ToEntityArray(Allocator.Temp);
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entity = entities[i];
                T0 component = entityManager.GetComponentData<T0>(entity);
                action(entity, ref component);
                entityManager.SetComponentData(entity, component);
            }
            entities.Dispose();
        }
    }

    /// <summary>A job that runs once for each chunk of a query.</summary>
    public interface IJobChunk
    {
        void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex);
    }

    public static class JobChunkExtensions
    {
        /// <summary>Runs the job at once over the query's chunks, in order.</summary>
        public static JobHandle Schedule<T>(this T jobData, EntityQuery query, JobHandle dependsOn = default) where T : struct, IJobChunk
        {
            dependsOn.Complete();
            NativeArray<ArchetypeChunk> chunks = query.CreateArchetypeChunkArray(Allocator.TempJob);
            int firstEntityIndex = 0;
            for (int i = 0; i < chunks.Length; i++)
            {
                jobData.Execute(chunks[i], i, firstEntityIndex);
                firstEntityIndex += chunks[i].Count;
            }
            chunks.Dispose();
            JobCompletion<T>.Deallocate(jobData);
            return default;
        }
    }
}
