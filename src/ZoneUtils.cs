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
        /// Where staff hired without a tile (an event's hire) come in: a random tile of the first
        /// enter/exit zone, else the lot's fallback tile, as the teacher hire panel does.
        /// </summary>
        public static Tile ResolveEntranceTile()
        {
            SimpleList<Zone> enterExitZones = GetZonesOfType(ZoneType.ENTER_EXIT.Id);
            return enterExitZones == null || enterExitZones.Count == 0
                ? TileUtils.ResolveTile(0, 6)
                : TileUtils.ResolveTile(enterExitZones[0].GetRandomPosition());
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

        public static bool IsZoneAsOptionUsable(Option<Zone> zone)
        {
            return zone.MatchExplicit<IsUsableMatcher, bool>(default);
        }

        /// <summary>
        /// The zone's id; -1 for none.
        /// </summary>
        public static int GetZoneIdFromOption(Option<Zone> zone)
        {
            return zone.MatchExplicit<ZoneIdMatcher, int>(default);
        }

        /// <summary>
        /// What the function answers for the zone's centre tile; false for no zone.
        /// </summary>
        public static bool MatchZoneCenter(Option<Zone> zone, System.Func<Common.Math.IntVector2, bool> function)
        {
            return zone.MatchExplicit<ZoneCenterMatcher, bool>(new ZoneCenterMatcher(function));
        }

        private readonly struct IsUsableMatcher : IFuncOptionMatcher<Zone, bool>
        {
            public bool OnSome(Zone zone) => zone.IsUsable;

            public bool OnNone() => false;
        }

        private readonly struct ZoneIdMatcher : IFuncOptionMatcher<Zone, int>
        {
            public int OnSome(Zone zone) => zone.Id;

            public int OnNone() => -1;
        }

        private readonly struct ZoneCenterMatcher : IFuncOptionMatcher<Zone, bool>
        {
            private readonly System.Func<Common.Math.IntVector2, bool> function;

            public ZoneCenterMatcher(System.Func<Common.Math.IntVector2, bool> function)
            {
                this.function = function;
            }

            public bool OnSome(Zone zone) => function(zone.Center);

            public bool OnNone() => false;
        }
    }
}
