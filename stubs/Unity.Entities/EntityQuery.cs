// Stand-in for the Unity Entities package: queries over archetypes, their chunks and typed access to them.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    /// <summary>Matches the entities that have every one of its component types but none of its excluded ones.</summary>
    public sealed class EntityQuery
    {
        private readonly EntityManager entityManager;
        private readonly Type[] required;
        private readonly Type[] excluded;

        internal EntityQuery(EntityManager entityManager, ComponentType[] componentTypes)
        {
            this.entityManager = entityManager;
            required = componentTypes.Where(componentType => componentType.AccessModeType != ComponentType.AccessMode.Exclude)
                .Select(componentType => componentType.type).Distinct().ToArray();
            excluded = componentTypes.Where(componentType => componentType.AccessModeType == ComponentType.AccessMode.Exclude)
                .Select(componentType => componentType.type).Distinct().ToArray();
        }

        public bool IsEmptyIgnoreFilter => !Chunks().Any();

        /// <summary>One chunk for each matching archetype that has entities.</summary>
        public NativeArray<ArchetypeChunk> CreateArchetypeChunkArray(Allocator allocator)
        {
            List<Archetype> chunks = Chunks().ToList();
            var result = new NativeArray<ArchetypeChunk>(chunks.Count, allocator);
            for (int i = 0; i < chunks.Count; i++)
            {
                result[i] = new ArchetypeChunk(chunks[i]);
            }
            return result;
        }

        public NativeArray<Entity> ToEntityArray(Allocator allocator)
        {
            return Gather(allocator, archetype => archetype.entities);
        }

        public NativeArray<T> ToComponentDataArray<T>(Allocator allocator) where T : struct, IComponentData
        {
            return Gather(allocator, archetype => archetype.Column<T>());
        }

        /// <summary>The copy is made at once, so the job handle is already complete.</summary>
        public NativeArray<T> ToComponentDataArrayAsync<T>(Allocator allocator, out JobHandle jobHandle) where T : struct, IComponentData
        {
            jobHandle = default;
            return ToComponentDataArray<T>(allocator);
        }

        /// <summary>The component objects of the query's entities (their GameObjects' components), in the query's order.</summary>
        public T[] ToComponentArray<T>() where T : UnityEngine.Component
        {
            return Collect(archetype => archetype.Column<T>());
        }

        public Entity GetSingletonEntity()
        {
            List<Archetype> chunks = Chunks().ToList();
            int count = chunks.Sum(archetype => archetype.Count);
            if (count != 1)
            {
                throw new InvalidOperationException($"GetSingletonEntity() requires that exactly one entity matches, but there are {count}");
            }
            return chunks[0].entities.items[0];
        }

        private IEnumerable<Archetype> Chunks()
        {
            return entityManager.archetypes.Where(archetype => archetype.Count > 0 && archetype.HasAll(required) && !excluded.Any(type => archetype.IndexOf(type) >= 0));
        }

        private NativeArray<T> Gather<T>(Allocator allocator, Func<Archetype, ComponentColumn<T>> column) where T : struct
        {
            T[] values = Collect(column);
            var result = new NativeArray<T>(values.Length, allocator);
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = values[i];
            }
            return result;
        }

        /// <summary>The values of one column of every matching entity, chunk by chunk.</summary>
        internal T[] Collect<T>(Func<Archetype, ComponentColumn<T>> column)
        {
            List<Archetype> chunks = Chunks().ToList();
            var result = new T[chunks.Sum(archetype => archetype.Count)];
            int index = 0;
            foreach (Archetype archetype in chunks)
            {
                ComponentColumn<T> values = column(archetype);
                for (int row = 0; row < archetype.Count; row++)
                {
                    result[index++] = values.items[row];
                }
            }
            return result;
        }
    }

    /// <summary>The entities of one archetype, with their components.</summary>
    public struct ArchetypeChunk
    {
        private readonly Archetype archetype;

        internal ArchetypeChunk(Archetype archetype)
        {
            this.archetype = archetype;
        }

        public int Count => archetype.Count;

        /// <summary>A view of the chunk's entities, valid until the next structural change.</summary>
        public NativeArray<Entity> GetNativeArray(EntityTypeHandle entityTypeHandle)
        {
            return new NativeArray<Entity>(archetype.entities.items, archetype.Count);
        }

        /// <summary>A view of the chunk's values, valid until the next structural change; empty when the chunk lacks the type.</summary>
        public NativeArray<T> GetNativeArray<T>(ComponentTypeHandle<T> typeHandle) where T : struct, IComponentData
        {
            ComponentColumn<T> column = archetype.Column<T>();
            return column == null ? new NativeArray<T>(Array.Empty<T>(), 0) : new NativeArray<T>(column.items, archetype.Count);
        }

        public BufferAccessor<T> GetBufferAccessor<T>(BufferTypeHandle<T> bufferTypeHandle) where T : struct, IBufferElementData
        {
            BufferColumn<T> column = archetype.BufferColumn<T>();
            return column == null ? new BufferAccessor<T>(Array.Empty<BufferData<T>>(), 0) : new BufferAccessor<T>(column.items, archetype.Count);
        }
    }

    /// <summary>The entities' buffers of one chunk, by row.</summary>
    public struct BufferAccessor<T> where T : struct, IBufferElementData
    {
        private readonly BufferData<T>[] buffers;
        private readonly int length;

        internal BufferAccessor(BufferData<T>[] buffers, int length)
        {
            this.buffers = buffers;
            this.length = length;
        }

        public int Length => length;

        public DynamicBuffer<T> this[int index]
        {
            get
            {
                if ((uint)index >= (uint)length)
                {
                    throw new IndexOutOfRangeException($"Index {index} is out of range of '{length}' Length");
                }
                return new DynamicBuffer<T>(buffers[index]);
            }
        }
    }

    /// <summary>Names the entities of a chunk for chunk access.</summary>
    public struct EntityTypeHandle
    {
    }

    /// <summary>Names a component type for chunk access.</summary>
    public struct ComponentTypeHandle<T> where T : struct, IComponentData
    {
    }

    /// <summary>Names a buffer type for chunk access.</summary>
    public struct BufferTypeHandle<T> where T : struct, IBufferElementData
    {
    }

    /// <summary>Reads a component of any entity.</summary>
    public struct ComponentDataFromEntity<T> where T : struct, IComponentData
    {
        private readonly EntityManager entityManager;

        internal ComponentDataFromEntity(EntityManager entityManager)
        {
            this.entityManager = entityManager;
        }

        public T this[Entity entity] => entityManager.GetComponentData<T>(entity);
    }
}
