using Common;

namespace Game
{
    /// <summary>
    /// A part that a ZoneComponentManager keeps for each zone of its type, such as a bus stop or
    /// a court's basketball game: its zone, and the zone's id, which is saved with it.
    /// </summary>
    public class ZoneComponentAdapter
    {
        /// <summary>
        /// Null until the manager attaches it to its zone.
        /// </summary>
        public Zone Zone { get; private set; }

        [Persist]
        public int ZoneId { get; set; } = -1;

        internal void Attach(Zone zone)
        {
            Zone = zone;
            ZoneId = zone.Id;
        }
    }
}
