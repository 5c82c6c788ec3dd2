// Stand-in for the Unity engine's Object.Instantiate: clones a GameObject hierarchy, copying the
// serialized fields (public or [SerializeField]) and pointing references inside the hierarchy at
// the clone, as the engine does. Awake runs once the copy is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public partial class Object
    {
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>The copy at that world place and turn.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original, null);
            Transform cloneTransform = (clone as GameObject)?.transform ?? (clone as Component).transform;
            cloneTransform.position = position;
            cloneTransform.rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also copy other kinds of Object, such as a ScriptableObject or a Material;
            // this stub accepts only a GameObject or a component and throws for anything else.
            if (source == null)
            {
                throw new ArgumentException("Only GameObjects and components can be instantiated");
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            // Only the copy's root is renamed, as in the engine.
            clone.name = source.name + "(Clone)";
            clone.SetActive(false);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && pair.Value is Component to && from is not Transform)
                {
                    CopyFields(from, to, from.GetType(), map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.SetActive(false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.rotation = source.transform.rotation;
            foreach (var component in source.components)
            {
                if (component is not Transform)
                {
                    map[component] = clone.AddComponent(component.GetType());
                }
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                GameObject child = source.transform.GetChild(i).gameObject;
                GameObject childClone = CloneHierarchy(child, map);
                childClone.transform.SetParent(clone.transform, false);
                childClone.SetActive(child.activeSelf);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && !field.IsInitOnly)
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), field.GetValue(to), map));
                    }
                }
                foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    // The UI stand-in keeps its inspector values in auto-properties.
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && t.Namespace == "UnityEngine.UI")
                    {
                        property.SetValue(to, CopyValue(property.GetValue(from), property.GetValue(to), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, object existing, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string:
                    return value;
                case UnityEventBase unityEvent:
                    var copy = (UnityEventBase)(existing ?? Activator.CreateInstance(value.GetType()));
                    copy.CopyPersistentFrom(unityEvent, o => o != null && map.TryGetValue(o, out Object m) ? m : o);
                    return copy;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), null, map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, null, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            // An object of a class without [Serializable] is handed back as the same reference, so
            // the original and the copy share it; Unity does not serialize such a field, and the
            // copy keeps whatever its own construction put there.
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            object result = Activator.CreateInstance(type, true);
            CopyFields(value, result, type, map);
            return result;
        }
    }
}
