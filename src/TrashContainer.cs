namespace Game
{
    /// <summary>
    /// An object that holds trash up to its capacity: a trash can or a dumpster.
    /// </summary>
    public abstract class TrashContainer : ObjectDataClassAdapter
    {
        public int Content { get; set; }

        protected abstract int Capacity { get; }

        /// <summary>
        /// How full it is, from 0 (empty) to 1 (full).
        /// </summary>
        public float GetFullnessRatio()
        {
            return (float)Content / Capacity;
        }
    }
}
