using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shorthands over the engine's objects.
    /// </summary>
    public static class UnityUtils
    {
        /// <summary>
        /// Like GetComponent, but asserts that the component is there.
        /// </summary>
        public static T GetRequiredComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            Assertion.AssertNotNull(component, typeof(T).Name);
            return component;
        }

        public static T GetRequiredComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.GetRequiredComponent<T>();
        }

        public static void SetValueExtents(this UnityEngine.UI.Slider slider, float minValue, float maxValue)
        {
            slider.minValue = minValue;
            slider.maxValue = maxValue;
        }
    }

    public static class ColorUtils
    {
        public static readonly Color BLACK = new Color(0, 0, 0, 1);

        public static readonly Color WHITE = new Color(1, 1, 1, 1);

        public static readonly Color BLACK_ZERO_ALPHA = new Color(0, 0, 0, 0);
    }
}
