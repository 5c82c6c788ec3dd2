using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The zones linked to one zone by one kind of link, each with its id (as the save writes it).
    /// The ZoneAssignmentCenter keeps it up to date, so a holder sees later links.
    /// </summary>
    public class AssignedZones
    {
        private readonly Dictionary<Zone, int> zoneMap = new Dictionary<Zone, int>();

        public IReadOnlyDictionary<Zone, int> ZoneMap => zoneMap;

        public int Count => zoneMap.Count;

        public bool IsAssigned(Zone zone)
        {
            return zoneMap.ContainsKey(zone);
        }

        internal void Add(Zone zone)
        {
            zoneMap[zone] = zone.Id;
        }

        internal void Remove(Zone zone)
        {
            zoneMap.Remove(zone);
        }
    }
}
