using Common.Math;
using Unity.Mathematics;

namespace CommonEcs
{
    /// <summary>
    /// Tile coordinates as the ECS side takes them.
    /// </summary>
    public static class IntVector2Extensions
    {
        public static int2 AsInt2(this IntVector2 vector)
        {
            return new int2(vector.x, vector.y);
        }
    }
}
