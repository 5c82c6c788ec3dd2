namespace Game
{
    /// <summary>
    /// How worn an object is: intact, almost broken or broken. The term names the notice shown
    /// for a worn object, with the object's name as its parameter.
    /// </summary>
    public class DurabilityState
    {
        public static readonly DurabilityState INTACT = new DurabilityState(0, "DurabilityIntact");
        public static readonly DurabilityState ALMOST_BROKEN = new DurabilityState(1, "DurabilityAlmostBroken");
        public static readonly DurabilityState BROKEN = new DurabilityState(2, "DurabilityBroken");

        private DurabilityState(int id, string termId)
        {
            Id = id;
            TermId = termId;
        }

        public int Id { get; }

        public string TermId { get; }
    }
}
