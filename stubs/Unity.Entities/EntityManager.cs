// Stand-in for the Unity Entities package: the world's entities and their components, stored by archetype.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;

namespace Unity.Entities
{
    public sealed class EntityManager
    {
        private struct Location
        {
            public Archetype archetype;
            public int row;
            public int version;
        }

        private readonly List<Location> locations = new List<Location>();
        private readonly Stack<int> freeIndices = new Stack<int>();
        private readonly Dictionary<string, Archetype> archetypesByTypes = new Dictionary<string, Archetype>();

        /// <summary>In the order they were first used, which is the order that queries visit them.</summary>
        internal readonly List<Archetype> archetypes = new List<Archetype>();

        internal EntityManager()
        {
        }

        public Entity CreateEntity(params ComponentType[] types)
        {
            Archetype archetype = GetArchetype(types.Select(componentType => componentType.type));
            int index;
            if (freeIndices.Count > 0)
            {
                index = freeIndices.Pop();
            }
            else
            {
                index = locations.Count;
                locations.Add(new Location { version = 1 });
            }
            var entity = new Entity { Index = index, Version = locations[index].version };
            archetype.Add(entity);
            locations[index] = new Location { archetype = archetype, row = archetype.Count - 1, version = entity.Version };
            return entity;
        }

        public void DestroyEntity(Entity entity)
        {
            Location location = Locate(entity);
            RemoveRow(location);
            locations[entity.Index] = new Location { version = location.version + 1 };
            freeIndices.Push(entity.Index);
        }

        public void DestroyEntity(EntityQuery query)
        {
            NativeArray<Entity> entities = query.ToEntityArray(Allocator.Temp);
            for (int i = 0; i < entities.Length; i++)
            {
                DestroyEntity(entities[i]);
            }
            entities.Dispose();
        }

        public bool Exists(Entity entity)
        {
            return entity.Index >= 0 && entity.Index < locations.Count
                && locations[entity.Index].archetype != null && locations[entity.Index].version == entity.Version;
        }

        public bool HasComponent<T>(Entity entity)
        {
            return Exists(entity) && locations[entity.Index].archetype.IndexOf(typeof(T)) >= 0;
        }

        /// <summary>Sets the value when the entity has the component already.</summary>
        public void AddComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            AddComponent(entity, typeof(T));
            SetComponentData(entity, componentData);
        }

        public T GetComponentData<T>(Entity entity) where T : struct, IComponentData
        {
            Location location = Locate(entity);
            return ColumnOf<T>(location, entity).items[location.row];
        }

        public void SetComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            Location location = Locate(entity);
            ColumnOf<T>(location, entity).items[location.row] = componentData;
        }

        /// <summary>Returns the existing buffer when the entity has one already.</summary>
        public DynamicBuffer<T> AddBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            AddComponent(entity, typeof(T));
            return GetBuffer<T>(entity);
        }

        public DynamicBuffer<T> GetBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            Location location = Locate(entity);
            BufferColumn<T> column = location.archetype.BufferColumn<T>() ?? throw Missing(entity, typeof(T));
            return new DynamicBuffer<T>(column.items[location.row]);
        }

        public EntityQuery CreateEntityQuery(params ComponentType[] requiredComponents)
        {
            return new EntityQuery(this, requiredComponents);
        }

        private void AddComponent(Entity entity, Type type)
        {
            Location location = Locate(entity);
            if (location.archetype.IndexOf(type) >= 0)
            {
                return;
            }
            Archetype target = GetArchetype(location.archetype.types.Append(type));
            target.AddFrom(entity, location.archetype, location.row);
            RemoveRow(location);
            locations[entity.Index] = new Location { archetype = target, row = target.Count - 1, version = location.version };
        }

        private void RemoveRow(Location location)
        {
            Entity moved = location.archetype.RemoveAtSwapBack(location.row);
            if (moved != Entity.Null)
            {
                Location movedLocation = locations[moved.Index];
                movedLocation.row = location.row;
                locations[moved.Index] = movedLocation;
            }
        }

        private Archetype GetArchetype(IEnumerable<Type> types)
        {
            Type[] sorted = types.Distinct().OrderBy(type => type.AssemblyQualifiedName, StringComparer.Ordinal).ToArray();
            string key = string.Join("|", sorted.Select(type => type.AssemblyQualifiedName));
            if (!archetypesByTypes.TryGetValue(key, out Archetype archetype))
            {
                archetype = new Archetype(sorted);
                archetypesByTypes[key] = archetype;
                archetypes.Add(archetype);
            }
            return archetype;
        }

        private Location Locate(Entity entity)
        {
            if (!Exists(entity))
            {
                throw new ArgumentException($"{entity} does not exist");
            }
            return locations[entity.Index];
        }

        private static ComponentColumn<T> ColumnOf<T>(Location location, Entity entity)
        {
            return location.archetype.Column<T>() ?? throw Missing(entity, typeof(T));
        }

        private static ArgumentException Missing(Entity entity, Type type)
        {
            return new ArgumentException($"{entity} has no component {type.Name}");
        }
    }
}
