/*
 * Wraps one name string in a readonly value that is set only when constructed.
 */
namespace Game
{
    public readonly struct ObjectName
    {
        public readonly string name;

        public ObjectName(string name)
        {
            this.name = name;
        }
    }
}
