using Common;

namespace Game
{
    /// <summary>
    /// A dumpster, which holds TrashDumpsterCapacity units of trash.
    /// </summary>
    public class TrashDumpster : TrashContainer
    {
        private static readonly IntGameVariable CAPACITY = new IntGameVariable("TrashDumpsterCapacity");

        protected override int Capacity => CAPACITY.Value;
    }
}
