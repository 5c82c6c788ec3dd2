using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    /// <summary>
    /// Signal component: the tile at the position is walked on and wears (see AddUnpavedGroundSystem).
    /// </summary>
    public readonly struct AddUnpavedGround : IComponentData
    {
        public readonly int2 position;

        public AddUnpavedGround(int2 position)
        {
            this.position = position;
        }
    }
}
