using UnityEngine.Assertions;

namespace Common
{
    /// <summary>
    /// Checks that stop the caller with an AssertionException when they fail.
    /// </summary>
    public static class Assertion
    {
        public static void Assert(bool expression, string message = null)
        {
            if (!expression)
            {
                throw new AssertionException(message ?? "Assertion failed");
            }
        }

        /// <summary>
        /// A destroyed engine object counts as null, as the engine's own test does.
        /// </summary>
        public static void AssertNotNull(this object pointer, string name = null)
        {
            if (pointer == null || (pointer is UnityEngine.Object unityObject && !unityObject))
            {
                throw new AssertionException((name ?? "Pointer") + " should not be null");
            }
        }

        /// <summary>
        /// Names the object that holds the pointer when it fails.
        /// </summary>
        public static void AssertNotNull<T>(object pointer, T context) where T : UnityEngine.Object
        {
            AssertNotNull(pointer, "Pointer of " + context.name);
        }

        /// <summary>
        /// Names the pointer and the object that holds it when it fails.
        /// </summary>
        public static void AssertNotNull(object pointer, string name, UnityEngine.Object context)
        {
            AssertNotNull(pointer, name + " of " + context.name);
        }

        public static void AssertNotEmpty(string text, string name = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new AssertionException((name ?? "String") + " should not be empty");
            }
        }

        /// <summary>
        /// Names the object that holds the text when it fails.
        /// </summary>
        public static void AssertNotEmpty(string text, UnityEngine.Object context)
        {
            AssertNotEmpty(text, "String of " + context.name);
        }
    }
}
