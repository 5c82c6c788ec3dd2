// Stand-in for the Unity Entities package: the attributes that place systems in the default world.
using System;

namespace Unity.Entities
{
    /// <summary>Puts the system in a group; without it the default world puts it in SimulationSystemGroup.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class UpdateInGroupAttribute : Attribute
    {
        public UpdateInGroupAttribute(Type groupType)
        {
            GroupType = groupType;
        }

        public Type GroupType { get; }

        /// <summary>Updates the system before the group's other systems.</summary>
        public bool OrderFirst { get; set; }

        /// <summary>Updates the system after the group's other systems.</summary>
        public bool OrderLast { get; set; }
    }

    /// <summary>Orders the system before another system of the same group.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class UpdateBeforeAttribute : Attribute
    {
        public UpdateBeforeAttribute(Type systemType)
        {
            SystemType = systemType;
        }

        public Type SystemType { get; }
    }

    /// <summary>Orders the system after another system of the same group.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class UpdateAfterAttribute : Attribute
    {
        public UpdateAfterAttribute(Type systemType)
        {
            SystemType = systemType;
        }

        public Type SystemType { get; }
    }

    /// <summary>Keeps the default world from creating the system, or every system of the assembly.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class DisableAutoCreationAttribute : Attribute
    {
    }

    /// <summary>Updates the system every frame, even when none of its queries matches an entity.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AlwaysUpdateSystemAttribute : Attribute
    {
    }
}
