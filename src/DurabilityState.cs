namespace Game
{
    /// <summary>
    /// How worn an object with durability is: intact, almost broken (at or below the almost broken
    /// threshold) or broken (none left). The term id names its notice.
    /// </summary>
    public class DurabilityState
    {
        public static readonly DurabilityState INTACT = new DurabilityState(0, "Durability.Intact");
        public static readonly DurabilityState ALMOST_BROKEN = new DurabilityState(1, "Durability.AlmostBroken");
        public static readonly DurabilityState BROKEN = new DurabilityState(2, "Durability.Broken");

        private DurabilityState(int id, string termId)
        {
            Id = id;
            TermId = termId;
        }

        public int Id { get; }

        public string TermId { get; }
    }
}
