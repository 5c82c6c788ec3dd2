using Common;
using Common.Query;

namespace Game
{
    public static class ZoneUtils
    {
        /// <summary>
        /// The zone manager's list, kept up to date as zones of the type come and go.
        /// </summary>
        public static SimpleList<Zone> GetZonesOfType(string zoneType)
        {
            IQueryRequest request = QuerySystem.Start("GetZonesOfType");
            request.AddParameter(ParameterId.ZONE_TYPE, zoneType);
            return QuerySystem.Complete<SimpleList<Zone>>(request);
        }

        /// <summary>
        /// The same list as an option, for callers that match on it; it may be empty.
        /// </summary>
        public static Option<SimpleList<Zone>> GetZonesOfTypeAsOption(string zoneType)
        {
            return Option<SimpleList<Zone>>.AsOption(GetZonesOfType(zoneType));
        }

        /// <summary>
        /// Null when no zone of the type has the id.
        /// </summary>
        public static Zone GetZoneWithId(string zoneType, int zoneId)
        {
            SimpleList<Zone> zones = GetZonesOfType(zoneType);
            for (int i = 0; i < zones.Count; i++)
            {
                if (zones[i].Id == zoneId)
                {
                    return zones[i];
                }
            }
            return null;
        }
    }
}
