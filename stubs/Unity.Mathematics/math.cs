// Stand-in for the Unity Mathematics package: the math functions.
namespace Unity.Mathematics
{
    public static class math
    {
        public static float sqrt(float x) => (float)System.Math.Sqrt(x);
    }
}
