// Stand-in for the Unity Entities package: entities, component kinds and component types.
using System;

namespace Unity.Entities
{
    /// <summary>
    /// An index into the world's entity table and the version the slot had when the entity was
    /// created; a destroyed entity's slot is reused with a higher version. Versions start at 1, so
    /// Null never exists.
    /// </summary>
    public struct Entity : IEquatable<Entity>
    {
        public static readonly Entity Null = default;

        public int Index;
        public int Version;

        public bool Equals(Entity other) => Index == other.Index && Version == other.Version;
        public override bool Equals(object obj) => obj is Entity other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(Index, Version);
        public static bool operator ==(Entity a, Entity b) => a.Equals(b);
        public static bool operator !=(Entity a, Entity b) => !a.Equals(b);
        public override string ToString() => $"Entity({Index}:{Version})";
    }

    public interface IComponentData
    {
    }

    public interface IBufferElementData
    {
    }

    /// <summary>
    /// A component that keeps its entity after DestroyEntity: the entity loses its other
    /// components and is freed once its last system-state component is removed.
    /// </summary>
    public interface ISystemStateComponentData : IComponentData
    {
    }

    /// <summary>A component type in a query, with the access that the query asks for.</summary>
    public struct ComponentType
    {
        public enum AccessMode
        {
            ReadWrite,
            ReadOnly,
            Exclude
        }

        public AccessMode AccessModeType;

        internal Type type;

        public static ComponentType ReadOnly<T>() => new ComponentType { type = typeof(T), AccessModeType = AccessMode.ReadOnly };

        public static ComponentType ReadWrite<T>() => new ComponentType { type = typeof(T), AccessModeType = AccessMode.ReadWrite };

        /// <summary>In a query, matches only the entities that lack the component.</summary>
        public static ComponentType Exclude<T>() => new ComponentType { type = typeof(T), AccessModeType = AccessMode.Exclude };

        public static implicit operator ComponentType(Type type) => new ComponentType { type = type, AccessModeType = AccessMode.ReadWrite };
    }
}
