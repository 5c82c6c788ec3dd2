using Common;
using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    /// <summary>
    /// A patch of worn ground on one tile, with the days it has left (see
    /// DecrementUnpavedGroundLifeSystem). A new patch gets the UnpavedGroundLife game variable.
    /// </summary>
    public readonly struct UnpavedGround : IComponentData
    {
        private static readonly IntGameVariable LIFE = new IntGameVariable("UnpavedGroundLife");

        public readonly int2 position;
        public readonly byte life;

        public UnpavedGround(int2 position) : this(position, (byte)LIFE.Value)
        {
        }

        public UnpavedGround(int2 position, byte life)
        {
            this.position = position;
            this.life = life;
        }
    }
}
