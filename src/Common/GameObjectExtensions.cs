using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shorthands over game objects: showing, hiding and required components.
    /// </summary>
    public static class GameObjectExtensions
    {
        public static void Activate(this GameObject gameObject)
        {
            gameObject.SetActive(true);
        }

        public static void Deactivate(this GameObject gameObject)
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Like GetComponent, but asserts that the component is there.
        /// </summary>
        public static T GetRequiredComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            Assertion.AssertNotNull(component, typeof(T).Name);
            return component;
        }
    }

    public static class ComponentExtensions
    {
        /// <summary>
        /// Like GetComponent, but asserts that the component is there.
        /// </summary>
        public static T GetRequiredComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.GetRequiredComponent<T>();
        }
    }
}
