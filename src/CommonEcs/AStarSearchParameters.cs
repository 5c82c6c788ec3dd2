using Unity.Entities;
using Unity.Mathematics;

namespace CommonEcs
{
    /// <summary>
    /// The start and goal positions of a path search request.
    /// </summary>
    public readonly struct AStarSearchParameters : IComponentData
    {
        public readonly int2 start;
        public readonly int2 goal;

        public AStarSearchParameters(int2 start, int2 goal)
        {
            this.start = start;
            this.goal = goal;
        }
    }
}
