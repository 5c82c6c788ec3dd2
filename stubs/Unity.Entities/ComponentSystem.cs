// Stand-in for the Unity Entities package: systems, which a world creates, updates and destroys.
using System.Collections.Generic;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    public abstract class ComponentSystemBase
    {
        private readonly List<EntityQuery> entityQueries = new List<EntityQuery>();
        private bool alwaysUpdate;

        public World World { get; private set; }

        public EntityManager EntityManager => World.EntityManager;

        public bool Enabled { get; set; } = true;

        internal void Create(World world)
        {
            World = world;
            alwaysUpdate = GetType().IsDefined(typeof(AlwaysUpdateSystemAttribute), true);
            OnCreate();
        }

        internal void Destroy()
        {
            OnDestroy();
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public abstract void Update();

        /// <summary>True when the system has no queries, one of them matches an entity, or it always updates.</summary>
        public bool ShouldRunSystem()
        {
            if (alwaysUpdate || entityQueries.Count == 0)
            {
                return true;
            }
            foreach (EntityQuery query in entityQueries)
            {
                if (!query.IsEmptyIgnoreFilter)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Creates a query and makes it one of those that decide whether the system runs.</summary>
        protected internal EntityQuery GetEntityQuery(params ComponentType[] componentTypes)
        {
            EntityQuery query = EntityManager.CreateEntityQuery(componentTypes);
            entityQueries.Add(query);
            return query;
        }

        public EntityTypeHandle GetEntityTypeHandle()
        {
            return default;
        }

        public ComponentTypeHandle<T> GetComponentTypeHandle<T>(bool isReadOnly = false) where T : struct, IComponentData
        {
            return default;
        }

        public BufferTypeHandle<T> GetBufferTypeHandle<T>(bool isReadOnly = false) where T : struct, IBufferElementData
        {
            return default;
        }

        public ComponentDataFromEntity<T> GetComponentDataFromEntity<T>(bool isReadOnly = false) where T : struct, IComponentData
        {
            return new ComponentDataFromEntity<T>(EntityManager);
        }
    }

    /// <summary>
    /// Runs on the main thread. PostUpdateCommands records the structural changes that OnUpdate
    /// may not make while it walks entities, and is played back once OnUpdate returns.
    /// </summary>
    public abstract class ComponentSystem : ComponentSystemBase
    {
        public EntityCommandBuffer PostUpdateCommands { get; private set; }

        /// <summary>Walks the entities of a query (see EntityQueryBuilder).</summary>
        public EntityQueryBuilder Entities => new EntityQueryBuilder(EntityManager);

        public sealed override void Update()
        {
            if (Enabled && ShouldRunSystem())
            {
                EntityCommandBuffer commands = new EntityCommandBuffer(Allocator.TempJob);
                PostUpdateCommands = commands;
                try
                {
                    OnUpdate();
                }
                finally
                {
                    commands.Playback(EntityManager);
                    commands.Dispose();
                }
            }
        }

        protected abstract void OnUpdate();
    }

    /// <summary>Runs on the main thread, as ComponentSystem does, without its command buffer.</summary>
    public abstract class SystemBase : ComponentSystemBase
    {
        public sealed override void Update()
        {
            if (Enabled && ShouldRunSystem())
            {
                OnUpdate();
            }
        }

        protected abstract void OnUpdate();
    }

    /// <summary>Its jobs run when scheduled, so the handle that OnUpdate returns is already complete.</summary>
    public abstract class JobComponentSystem : ComponentSystemBase
    {
        public sealed override void Update()
        {
            if (Enabled && ShouldRunSystem())
            {
                OnUpdate(default).Complete();
            }
        }

        protected abstract JobHandle OnUpdate(JobHandle inputDeps);
    }
}
