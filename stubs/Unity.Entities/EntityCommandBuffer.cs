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
