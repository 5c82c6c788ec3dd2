// Stand-in for the Unity engine (UnityEngine.GameObject): components, activation and the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool selfActive = true;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object starts with a RectTransform here; in Unity a new GameObject gets a
            // plain Transform, and only UI objects carry a RectTransform.
            transform = new RectTransform();
            transform.Attach(this);
            components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform { get; }

        /// <summary>The first active object of the name, or null.</summary>
        public static GameObject Find(string name) => Engine.Find(name);

        public GameObject gameObject => this;

        public bool activeSelf => selfActive;

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            selfActive = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.OnHierarchyActiveChanged(this, activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var component in components)
            {
                if (!component.destroyed && component is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, whose GetComponentInChildren&lt;T&gt;()
        /// returns only components on active objects unless includeInactive is set.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                T found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }
}
