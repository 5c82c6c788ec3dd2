namespace Game
{
    /// <summary>
    /// The workers' tasks: the objects waiting to be built.
    /// </summary>
    public static class WorkerTaskManager
    {
        /// <summary>
        /// A tile can be given a worker priority when an object waits to be built on it.
        /// </summary>
        public static bool IsValidTile(Tile tile)
        {
            return tile.HasTaskItems;
        }
    }
}
