using Common;
using Common.Query;

namespace Game
{
    public static class ZoneUtils
    {
        /// <summary>
        /// Null when no zone of the type has the id.
        /// </summary>
        public static Zone GetZoneWithId(string zoneType, int zoneId)
        {
            IQueryRequest request = QuerySystem.Start("GetZonesOfType");
            request.AddParameter(ParameterId.ZONE_TYPE, zoneType);
            SimpleList<Zone> zones = QuerySystem.Complete<SimpleList<Zone>>(request);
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
