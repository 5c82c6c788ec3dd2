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

            /// <summary>Destroyed, but kept by its system-state components.</summary>
            public bool destroyed;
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

        /// <summary>
        /// An entity with system-state components keeps those, and only those, and is freed when
        /// the last of them is removed; Exists stays true until then.
        /// </summary>
        public void DestroyEntity(Entity entity)
        {
            Location location = Locate(entity);
            Type[] systemStates = location.archetype.types.Where(IsSystemState).ToArray();
            if (systemStates.Length > 0)
            {
                // Unity also adds a CleanupEntity tag to what it keeps; nothing is added here, so
                // the entity is left with its system-state components only.
                MoveTo(entity, location, GetArchetype(systemStates), true);
                return;
            }
            Free(entity, location);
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
            // The buffer keeps working after later structural changes or destruction, since the
            // column hands the same data object to the new row. In Unity, with safety checks on,
            // using it after a structural change throws.
            return new DynamicBuffer<T>(column.items[location.row]);
        }

        public EntityQuery CreateEntityQuery(params ComponentType[] requiredComponents)
        {
            return new EntityQuery(this, requiredComponents);
        }

        /// <summary>Frees a destroyed entity once its last system-state component is removed.</summary>
        public void RemoveComponent<T>(Entity entity)
        {
            Location location = Locate(entity);
            if (location.archetype.IndexOf(typeof(T)) < 0)
            {
                return;
            }
            Type[] remaining = location.archetype.types.Where(type => type != typeof(T)).ToArray();
            if (location.destroyed && !remaining.Any(IsSystemState))
            {
                Free(entity, location);
                return;
            }
            MoveTo(entity, location, GetArchetype(remaining), location.destroyed);
        }

        /// <summary>Adds a managed component, such as a GameObject's Transform (see GameObjectEntity).</summary>
        internal void AddComponentObject(Entity entity, Type type, object componentObject)
        {
            AddComponent(entity, type);
            Location location = locations[entity.Index];
            location.archetype.columns[location.archetype.IndexOf(type)].SetBoxed(location.row, componentObject);
        }

        internal void AddComponent(Entity entity, Type type)
        {
            Location location = Locate(entity);
            if (location.archetype.IndexOf(type) >= 0)
            {
                return;
            }
            MoveTo(entity, location, GetArchetype(location.archetype.types.Append(type)), location.destroyed);
        }

        private void MoveTo(Entity entity, Location location, Archetype target, bool destroyed)
        {
            if (target != location.archetype)
            {
                target.AddFrom(entity, location.archetype, location.row);
                RemoveRow(location);
                location = new Location { archetype = target, row = target.Count - 1, version = location.version };
            }
            location.destroyed = destroyed;
            locations[entity.Index] = location;
        }

        private void Free(Entity entity, Location location)
        {
            RemoveRow(location);
            locations[entity.Index] = new Location { version = location.version + 1 };
            freeIndices.Push(entity.Index);
        }

        private static bool IsSystemState(Type type) => typeof(ISystemStateComponentData).IsAssignableFrom(type);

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
