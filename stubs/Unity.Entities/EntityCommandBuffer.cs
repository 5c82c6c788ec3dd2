// Stand-in for the Unity Entities package: command buffers, which record changes to play back later.
using System;
using System.Collections.Generic;
using Unity.Collections;

namespace Unity.Entities
{
    /// <summary>
    /// Copies share one recording, so disposing one disposes all. An entity that the buffer
    /// creates is a placeholder (negative index) until playback, and the buffer's later commands
    /// on it reach the created entity.
    /// </summary>
    public struct EntityCommandBuffer : IDisposable
    {
        private sealed class Recording
        {
            public readonly List<Action<EntityManager, Entity[]>> commands = new List<Action<EntityManager, Entity[]>>();
            public int createdCount;
            public bool disposed;
        }

        private readonly Recording recording;

        public EntityCommandBuffer(Allocator allocator)
        {
            recording = new Recording();
        }

        public bool IsCreated => recording != null && !recording.disposed;

        public Entity CreateEntity()
        {
            int index = Commands().createdCount++;
            recording.commands.Add((entityManager, created) => created[index] = entityManager.CreateEntity());
            return new Entity { Index = -index - 1 };
        }

        public void AddComponent<T>(Entity e, T component) where T : struct, IComponentData
        {
            Commands().commands.Add((entityManager, created) => entityManager.AddComponentData(Resolve(e, created), component));
        }

        public void AddComponent<T>(Entity e) where T : struct, IComponentData
        {
            AddComponent(e, default(T));
        }

        /// <summary>Elements added to the returned buffer before playback are the buffer's contents.</summary>
        public DynamicBuffer<T> AddBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var contents = new BufferData<T>();
            Commands().commands.Add((entityManager, created) => CopyTo(contents, entityManager.AddBuffer<T>(Resolve(e, created))));
            return new DynamicBuffer<T>(contents);
        }

        /// <summary>Replaces the entity's buffer, at playback, with the elements added to the returned one.</summary>
        public DynamicBuffer<T> SetBuffer<T>(Entity e) where T : struct, IBufferElementData
        {
            var contents = new BufferData<T>();
            Commands().commands.Add((entityManager, created) =>
            {
                DynamicBuffer<T> target = entityManager.GetBuffer<T>(Resolve(e, created));
                target.Clear();
                CopyTo(contents, target);
            });
            return new DynamicBuffer<T>(contents);
        }

        public void Playback(EntityManager entityManager)
        {
            var created = new Entity[Commands().createdCount];
            foreach (Action<EntityManager, Entity[]> command in recording.commands)
            {
                command(entityManager, created);
            }
        }

        public void Dispose()
        {
            Commands().disposed = true;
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
}
