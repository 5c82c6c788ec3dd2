using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shorthands that set one axis of a transform's position and keep the others.
    /// </summary>
    public static class TransformExtensions
    {
        public static void SetXPosition(this Transform transform, float x)
        {
            Vector3 position = transform.position;
            transform.position = new Vector3(x, position.y, position.z);
        }

        public static void SetZPosition(this Transform transform, float z)
        {
            Vector3 position = transform.position;
            transform.position = new Vector3(position.x, position.y, z);
        }

        /// <summary>
        /// Sets x within the parent.
        /// </summary>
        public static void SetLocalX(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            transform.localPosition = new Vector3(x, position.y, position.z);
        }
    }
}
