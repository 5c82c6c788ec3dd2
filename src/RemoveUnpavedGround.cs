using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    /// <summary>
    /// Signal component: the worn ground at the position goes (see RemoveUnpavedGroundSystem).
    /// </summary>
    public readonly struct RemoveUnpavedGround : IComponentData
    {
        public readonly int2 position;

        public RemoveUnpavedGround(int2 position)
        {
            this.position = position;
        }
    }
}
