using Common;

namespace Game
{
    /// <summary>
    /// A trash can, which holds TrashCanCapacity units of trash.
    /// </summary>
    public class TrashCan : TrashContainer
    {
        private static readonly IntGameVariable CAPACITY = new IntGameVariable("TrashCanCapacity");

        protected override int Capacity => CAPACITY.Value;
    }
}
