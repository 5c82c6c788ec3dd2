namespace Common
{
    /// <summary>
    /// A piece of work that is made first and run later by whoever holds it.
    /// </summary>
    public interface Command
    {
        void Execute();
    }
}
