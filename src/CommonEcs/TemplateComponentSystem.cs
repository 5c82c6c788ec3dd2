using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// A main-thread system that walks its query's entities chunk by chunk: a subclass composes
    /// the query, takes its type handles before the walk and its arrays before each chunk, and
    /// processes each entity by its index in the chunk.
    /// </summary>
    public abstract class TemplateComponentSystem : ComponentSystem
    {
        private EntityQuery query;

        protected override void OnCreate()
        {
            query = ComposeQuery();
        }

        protected abstract EntityQuery ComposeQuery();

        protected virtual void BeforeChunkTraversal()
        {
        }

        protected abstract void BeforeProcessChunk(ArchetypeChunk chunk);

        protected abstract void Process(int index);

        protected override void OnUpdate()
        {
            BeforeChunkTraversal();
            NativeArray<ArchetypeChunk> chunks = query.CreateArchetypeChunkArray(Allocator.TempJob);
            for (int i = 0; i < chunks.Length; i++)
            {
                ArchetypeChunk chunk = chunks[i];
                BeforeProcessChunk(chunk);
                for (int j = 0; j < chunk.Count; j++)
                {
                    Process(j);
                }
            }
            chunks.Dispose();
        }
    }
}
