using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shorthands over the engine's objects.
    /// </summary>
    public static class UnityUtils
    {
        public static void SetValueExtents(this UnityEngine.UI.Slider slider, float minValue, float maxValue)
        {
            slider.minValue = minValue;
            slider.maxValue = maxValue;
        }

        /// <summary>
        /// The component of the active object of the name; asserts that both are there.
        /// </summary>
        public static T GetRequiredComponent<T>(string gameObjectName) where T : Component
        {
            GameObject gameObject = GameObject.Find(gameObjectName);
            Assertion.AssertNotNull(gameObject, gameObjectName);
            return gameObject.GetRequiredComponent<T>();
        }

        /// <summary>
        /// The component on the transform's object or on the nearest of its parents that has one;
        /// null when none has.
        /// </summary>
        public static T FindComponentThroughParent<T>(Transform transform) where T : Component
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                T component = current.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>The component of the named object; null when either is missing.</summary>
        public static T GetComponent<T>(string gameObjectName) where T : Component
        {
            GameObject gameObject = GameObject.Find(gameObjectName);
            return gameObject == null ? null : gameObject.GetComponent<T>();
        }
    }

    public static class ColorUtils
    {
        public static readonly Color BLACK = new Color(0, 0, 0, 1);

        public static readonly Color WHITE = new Color(1, 1, 1, 1);

        public static readonly Color YELLOW = new Color(1, 0.92156863f, 0.015686275f, 1);

        public static readonly Color RED = new Color(1, 0, 0, 1);

        public static readonly Color GREEN = new Color(0, 1, 0, 1);

        public static readonly Color BLACK_ZERO_ALPHA = new Color(0, 0, 0, 0);

        /// <summary>
        /// The colour of an HTML notation ("#e7ff20"); the notation must be valid.
        /// </summary>
        public static Color Parse(string htmlColor)
        {
            bool parsed = ColorUtility.TryParseHtmlString(htmlColor, out Color color);
            Assertion.Assert(parsed, "Not a colour: " + htmlColor);
            return color;
        }
    }
}
