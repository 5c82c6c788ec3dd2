// Stand-in for the Unity Entities package: the default world, created and updated by the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    /// <summary>
    /// Creates the default world as the engine does before the first scene loads (the host calls
    /// Initialize; the first frame does, if nothing has): every system type of the loaded
    /// assemblies, except abstract, generic and [DisableAutoCreation] ones, in its group. The
    /// root groups update at the engine's phases of the same names, and Engine.Reset disposes the
    /// world so that the next frame creates a fresh one.
    /// </summary>
    public static class DefaultWorldInitialization
    {
        private static readonly Type[] ROOT_GROUPS = { typeof(InitializationSystemGroup), typeof(SimulationSystemGroup), typeof(PresentationSystemGroup) };

        static DefaultWorldInitialization()
        {
            Engine.Phase += UpdatePhase;
            Engine.Cleared += () => World.DefaultGameObjectInjectionWorld?.Dispose();
        }

        public static World Initialize(string defaultWorldName)
        {
            var world = new World(defaultWorldName);
            World.DefaultGameObjectInjectionWorld = world;
            foreach (Type type in GetAllSystems())
            {
                ComponentSystemBase system;
                try
                {
                    system = world.GetOrCreateSystem(type);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    continue;
                }
                if (!ROOT_GROUPS.Contains(type))
                {
                    AddToGroups(world, system);
                }
            }
            return world;
        }

        /// <summary>Called at the start of each frame.</summary>
        internal static void EnsureDefaultWorld()
        {
            if (World.DefaultGameObjectInjectionWorld == null)
            {
                Initialize("Default World");
            }
        }

        private static IEnumerable<Type> GetAllSystems()
        {
            Assembly entities = typeof(ComponentSystemBase).Assembly;
            string entitiesName = entities.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly == entities || assembly.GetReferencedAssemblies().Any(reference => reference.Name == entitiesName))
                .Where(assembly => !assembly.IsDefined(typeof(DisableAutoCreationAttribute)))
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.IsSubclassOf(typeof(ComponentSystemBase)) && !type.IsAbstract && !type.ContainsGenericParameters)
                .Where(type => !type.IsDefined(typeof(DisableAutoCreationAttribute), false))
                .OrderBy(type => type.FullName, StringComparer.Ordinal);
        }

        private static void AddToGroups(World world, ComponentSystemBase system)
        {
            UpdateInGroupAttribute[] attributes = system.GetType().GetCustomAttributes<UpdateInGroupAttribute>(true).ToArray();
            if (attributes.Length == 0)
            {
                world.GetOrCreateSystem<SimulationSystemGroup>().AddSystemToUpdateList(system);
            }
            foreach (UpdateInGroupAttribute attribute in attributes)
            {
                if (world.GetOrCreateSystem(attribute.GroupType) is ComponentSystemGroup group)
                {
                    group.AddSystemToUpdateList(system);
                }
                else
                {
                    Debug.LogError($"{system.GetType().Name} is in {attribute.GroupType.Name}, which is not a ComponentSystemGroup");
                }
            }
        }

        private static void UpdatePhase(string phase)
        {
            World world = World.DefaultGameObjectInjectionWorld;
            Type groupType = Array.Find(ROOT_GROUPS, type => type.Name == phase + "SystemGroup");
            if (world != null && groupType != null)
            {
                world.GetOrCreateSystem(groupType).Update();
            }
        }
    }
}
