using System.Collections.Generic;
using Common;

namespace Game
{
    /// <summary>
    /// The special rooms where the classes of a subject are held instead of the classroom: PE at
    /// a court, an oval track or a pool (whose actions the students' and teachers' domains hold),
    /// Art in an art room and Science in a science lab (the subjects that their panels'
    /// SpecialRoomInfoHandler shows).
    /// </summary>
    public static class SpecialRooms
    {
        private static readonly Dictionary<string, string[]> ZONE_TYPES = new Dictionary<string, string[]>
        {
            { "PE", new[] { ZoneType.COURT.Id, ZoneType.OVAL_TRACK.Id, ZoneType.POOL.Id } },
            { "Art", new[] { ZoneType.ART_ROOM.Id } },
            { "Science", new[] { ZoneType.SCIENCE_LAB.Id } },
        };

        private static readonly SimpleList<Zone> USABLE = new SimpleList<Zone>();

        /// <summary>
        /// The usable room of the subject where the section-th section of the school has its
        /// class, the sections taking the rooms in turn; null when the subject has no such room or
        /// the school has none usable.
        /// </summary>
        public static Zone ResolveZone(string subjectId, int section)
        {
            if (subjectId == null || !ZONE_TYPES.TryGetValue(subjectId, out string[] zoneTypes))
            {
                return null;
            }
            USABLE.Clear();
            foreach (string zoneType in zoneTypes)
            {
                SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(zoneType);
                for (int i = 0; zones != null && i < zones.Count; i++)
                {
                    if (zones[i].IsUsable)
                    {
                        USABLE.Add(zones[i]);
                    }
                }
            }
            return USABLE.Count == 0 ? null : USABLE[section % USABLE.Count];
        }
    }
}
