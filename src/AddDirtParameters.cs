using Common;
using Common.Math;

namespace Game
{
    /// <summary>
    /// Dirt to add on a tile: to a level, or by an amount, and whether it takes the place of the
    /// dirt already there.
    /// </summary>
    public readonly struct AddDirtParameters
    {
        public readonly IntVector2 position;
        public readonly Maybe<int> level;
        public readonly Maybe<int> amount;
        public readonly bool overwrite;

        public AddDirtParameters(IntVector2 position, Maybe<int> level, Maybe<int> amount, bool overwrite)
        {
            this.position = position;
            this.level = level;
            this.amount = amount;
            this.overwrite = overwrite;
        }
    }
}
