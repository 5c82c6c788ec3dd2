namespace Common
{
    /// <summary>
    /// Hands out increasing integer ids, starting at 1. Ids that were handed out before (read
    /// from a save) are recorded so that no later id repeats them.
    /// </summary>
    public class IdGenerator
    {
        private int lastId;

        public int Generate()
        {
            return ++lastId;
        }

        public void SaveGenerated(int id)
        {
            if (id > lastId)
            {
                lastId = id;
            }
        }
    }
}
