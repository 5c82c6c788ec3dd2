// Stand-in for the Unity Mathematics package: the two-component float vector.
namespace Unity.Mathematics
{
    public struct float2
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"float2({x}, {y})";
    }
}
