// Stand-in for the Unity Entities package: a world, which owns an entity manager and its systems.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Entities
{
    public class World : IDisposable
    {
        private readonly List<ComponentSystemBase> systems = new List<ComponentSystemBase>();
        private readonly Dictionary<Type, ComponentSystemBase> systemsByType = new Dictionary<Type, ComponentSystemBase>();

        public World(string name)
        {
            Name = name;
            EntityManager = new EntityManager();
        }

        /// <summary>Created before the scene loads, or at the latest before the first frame (see DefaultWorldInitialization); disposed by Engine.Reset.</summary>
        public static World DefaultGameObjectInjectionWorld { get; set; }

        public string Name { get; }

        public EntityManager EntityManager { get; }

        public T GetOrCreateSystem<T>() where T : ComponentSystemBase
        {
            return (T)GetOrCreateSystem(typeof(T));
        }

        /// <summary>
        /// A new system is registered before its OnCreate runs, so systems that get each other in
        /// OnCreate find each other. A system whose OnCreate throws is removed again.
        /// </summary>
        public ComponentSystemBase GetOrCreateSystem(Type type)
        {
            if (systemsByType.TryGetValue(type, out ComponentSystemBase system))
            {
                return system;
            }
            system = (ComponentSystemBase)Activator.CreateInstance(type);
            systemsByType[type] = system;
            systems.Add(system);
            try
            {
                system.Create(this);
            }
            catch
            {
                systemsByType.Remove(type);
                systems.Remove(system);
                throw;
            }
            return system;
        }

        /// <summary>Destroys the systems, the last created first.</summary>
        public void Dispose()
        {
            for (int i = systems.Count - 1; i >= 0; i--)
            {
                try
                {
                    systems[i].Destroy();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            systems.Clear();
            systemsByType.Clear();
            if (DefaultGameObjectInjectionWorld == this)
            {
                DefaultGameObjectInjectionWorld = null;
            }
        }
    }
}
