// Stand-in for the Unity Mathematics package: the math functions.
namespace Unity.Mathematics
{
    public static class math
    {
        public static float sqrt(float x) => (float)System.Math.Sqrt(x);

        /// <summary>x + s * (y - x), not clamped.</summary>
        public static float3 lerp(float3 x, float3 y, float s) => new float3(x.x + s * (y.x - x.x), x.y + s * (y.y - x.y), x.z + s * (y.z - x.z));
    }
}
