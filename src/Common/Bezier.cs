using UnityEngine;

namespace Common
{
    /// <summary>
    /// Points on Bézier curves.
    /// </summary>
    public static class Bezier
    {
        /// <summary>
        /// The point at t (0 at p1, 1 at p4) of the cubic curve with control points p2 and p3.
        /// </summary>
        public static Vector3 Cubic(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
        {
            float u = 1 - t;
            return u * u * u * p1 + 3 * u * u * t * p2 + 3 * u * t * t * p3 + t * t * t * p4;
        }
    }
}
