/*
 * Destroys pathfinding request entities that carry RequestAStarByPosition, DebugComponent and
 * Waiting once their Waiting flag reports done. Type handles are refreshed before traversal and
 * the arrays are fetched for each chunk, so Process indexes entities and waitingList at the same
 * position.
 */
using CommonEcs;
using Unity.Collections;
using Unity.Entities;

namespace Game
{
    [DisableAutoCreation]
    public class DestroyDebugAStarRequestSystem : TemplateComponentSystem
    {
        private EntityTypeHandle entityType;
        private ComponentTypeHandle<Waiting> waitingType;
        private NativeArray<Entity> entities;
        private NativeArray<Waiting> waitingList;

        
        
        protected override EntityQuery ComposeQuery()
        {
            return GetEntityQuery(typeof(RequestAStarByPosition), typeof(DebugComponent), typeof(Waiting));
        }

        protected override void BeforeChunkTraversal()
        {
            entityType = GetEntityTypeHandle();
            waitingType = GetComponentTypeHandle<Waiting>();
        }

        protected override void BeforeProcessChunk(ArchetypeChunk chunk)
        {
            entities = chunk.GetNativeArray(entityType);
            waitingList = chunk.GetNativeArray(waitingType);
        }

        protected override void Process(int index)
        {
            Waiting waiting = waitingList[index];
            if (!waiting.done)
            {
                return;
            }

            // Destruction is queued on PostUpdateCommands rather than done during iteration, which
            // would invalidate the chunk arrays.
            PostUpdateCommands.DestroyEntity(entities[index]);
        }
    }
}
