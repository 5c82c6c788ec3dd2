// Stand-in for the Unity Entities package: command buffers, which record changes to play back later.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    /// <summary>
    /// Copies share one recording, so disposing one disposes all. An entity that the buffer
    /// creates is a placeholder (negative index) until playback, and the buffer's later commands
    /// on it reach the created entity. Playback runs the commands ordered by their sort key (0 for
    /// those recorded on the buffer itself), in recording order within one key.
    /// </summary>
    public struct EntityCommandBuffer : IDisposable
    {
        private sealed class Recording
        {
            public readonly List<(int sortKey, Action<EntityManager, Entity[]> command)> commands = new List<(int, Action<EntityManager, Entity[]>)>();
            public int createdCount;
            public bool disposed;
        }

        private readonly Recording recording;

        public EntityCommandBuffer(Allocator allocator)
        {
            recording = new Recording();
        }

        public bool IsCreated => recording != null && !recording.disposed;

        public Entity CreateEntity() => CreateEntity(0);

        public void AddComponent<T>(Entity e, T component) where T : struct, IComponentData
        {
            Record(0, (entityManager, entity) => entityManager.AddComponentData(entity, component), e);
        }

        /// <summary>Adds the component with its default value.</summary>
        public void AddComponent<T>(Entity e) where T : struct, IComponentData => AddComponent(0, e, typeof(T));

        /// <summary>Playback fails when the entity lacks the component, as SetComponentData does.</summary>
        public void SetComponent<T>(Entity e, T component) where T : struct, IComponentData
        {
            Record(0, (entityManager, entity) => entityManager.SetComponentData(entity, component), e);
        }

        public void RemoveComponent<T>(Entity e) where T : struct, IComponentData
        {
            Record(0, (entityManager, entity) => entityManager.RemoveComponent<T>(entity), e);
        }

        public ParallelWriter AsParallelWriter() => new ParallelWriter(this);

        /// <summary>Elements added to the returned buffer before playback are the buffer's contents.</summary>
        public DynamicBuffer<T> AddBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var contents = new BufferData<T>();
            Commands().commands.Add((0, (entityManager, created) => CopyTo(contents, entityManager.AddBuffer<T>(Resolve(e, created)))));
            return new DynamicBuffer<T>(contents);
        }

        /// <summary>Replaces the entity's buffer, at playback, with the elements added to the returned one.</summary>
        public DynamicBuffer<T> SetBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var contents = new BufferData<T>();
            Commands().commands.Add((0, (entityManager, created) =>
            {
                DynamicBuffer<T> target = entityManager.GetBuffer<T>(Resolve(e, created));
                target.Clear();
                CopyTo(contents, target);
            }));
            return new DynamicBuffer<T>(contents);
        }

        public void Playback(EntityManager entityManager)
        {
            var created = new Entity[Commands().createdCount];
            foreach (var (_, command) in recording.commands.OrderBy(entry => entry.sortKey).ToArray())
            {
                command(entityManager, created);
            }
        }

        public void Dispose()
        {
            Commands().disposed = true;
        }

        private Entity CreateEntity(int sortKey)
        {
            int index = Commands().createdCount++;
            recording.commands.Add((sortKey, (entityManager, created) => created[index] = entityManager.CreateEntity()));
            return new Entity { Index = -index - 1 };
        }

        private void AddComponent(int sortKey, Entity e, Type type)
        {
            Record(sortKey, (entityManager, entity) => entityManager.AddComponent(entity, type), e);
        }

        public void DestroyEntity(Entity e) => DestroyEntity(0, e);

        private void DestroyEntity(int sortKey, Entity e)
        {
            Record(sortKey, (entityManager, entity) => entityManager.DestroyEntity(entity), e);
        }

        private void Record(int sortKey, Action<EntityManager, Entity> command, Entity e)
        {
            Commands().commands.Add((sortKey, (entityManager, created) => command(entityManager, Resolve(e, created))));
        }

        private Recording Commands()
        {
            if (!IsCreated)
            {
                throw new ObjectDisposedException("EntityCommandBuffer", "The command buffer has been disposed or was never created");
            }
            return recording;
        }

        private static void CopyTo<T>(BufferData<T> contents, DynamicBuffer<T> target) where T : struct
        {
            for (int i = 0; i < contents.length; i++)
            {
                target.Add(contents.items[i]);
            }
        }

        private static Entity Resolve(Entity entity, Entity[] created)
        {
            return entity.Index < 0 ? created[-entity.Index - 1] : entity;
        }

        /// <summary>Records into its buffer from a job; each command carries the sort key that orders its playback.</summary>
        public struct ParallelWriter
        {
            private readonly EntityCommandBuffer buffer;

            internal ParallelWriter(EntityCommandBuffer buffer)
            {
                this.buffer = buffer;
            }

            public Entity CreateEntity(int sortKey) => buffer.CreateEntity(sortKey);

            public void AddComponent<T>(int sortKey, Entity e) where T : struct, IComponentData => buffer.AddComponent(sortKey, e, typeof(T));

            public void DestroyEntity(int sortKey, Entity e) => buffer.DestroyEntity(sortKey, e);
        }
    }

    /// <summary>Plays back, in creation order, the command buffers created since it last updated.</summary>
    public abstract class EntityCommandBufferSystem : ComponentSystem
    {
        private readonly List<EntityCommandBuffer> pendingBuffers = new List<EntityCommandBuffer>();

        public EntityCommandBuffer CreateCommandBuffer()
        {
            var buffer = new EntityCommandBuffer(Allocator.TempJob);
            pendingBuffers.Add(buffer);
            return buffer;
        }

        /// <summary>The playback waits for the job that writes into a buffer; jobs here are done once scheduled.</summary>
        public void AddJobHandleForProducer(JobHandle producerJob)
        {
            producerJob.Complete();
        }

        protected override void OnUpdate()
        {
            EntityCommandBuffer[] buffers = pendingBuffers.ToArray();
            pendingBuffers.Clear();
            foreach (EntityCommandBuffer buffer in buffers)
            {
                buffer.Playback(EntityManager);
                buffer.Dispose();
            }
        }

        protected override void OnDestroy()
        {
            foreach (EntityCommandBuffer buffer in pendingBuffers)
            {
                buffer.Dispose();
            }
            pendingBuffers.Clear();
        }
    }

    [UpdateInGroup(typeof(InitializationSystemGroup), OrderLast = true)]
    public class EndInitializationEntityCommandBufferSystem : EntityCommandBufferSystem
    {
    }

    [UpdateInGroup(typeof(SimulationSystemGroup), OrderLast = true)]
    public class EndSimulationEntityCommandBufferSystem : EntityCommandBufferSystem
    {
    }
}
