using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds scene objects as the engine loads a scene: every object is made inactive, its
    /// components are added by type name and their serialized fields set, then it is activated,
    /// which runs Awake and OnEnable.
    /// </summary>
    public static class Scene
    {
        public static GameObject Create(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static Component Add(GameObject go, string typeName, params object[] fields)
        {
            Type type = ResolveType(typeName);
            Component component = go.AddComponent(type);
            for (int i = 0; i < fields.Length; i += 2)
            {
                Engine.SetField(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            return (T)Add(go, typeof(T).FullName, fields);
        }

        /// <summary>A child object holding one component, such as a text or an image.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = Create(name, parent.transform);
            go.SetActive(true);
            return go.AddComponent<T>();
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Type ResolveType(string typeName)
        {
            if (types.TryGetValue(typeName, out Type found))
            {
                return found;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = assembly.GetType(typeName) ?? assembly.GetType("Game." + typeName);
                if (found != null)
                {
                    types[typeName] = found;
                    return found;
                }
            }
            throw new ArgumentException("Unknown component type " + typeName);
        }
    }
}
