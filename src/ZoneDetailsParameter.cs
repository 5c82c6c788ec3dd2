/*
 * Pairs a zone's id with its type's id, the two values that ZoneUtils.GetZoneWithId needs to find
 * a zone.
 */
namespace Game
{
    public readonly struct ZoneDetailsParameter
    {
        public readonly int zoneId;
        public readonly string zoneType;

        public ZoneDetailsParameter(int zoneId, string zoneType)
        {
            this.zoneId = zoneId;
            this.zoneType = zoneType;
        }
    }
}
