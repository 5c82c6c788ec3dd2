using GoapBrain;

namespace Game
{
    /// <summary>
    /// True while the rider has a bus stop for the next bus.
    /// </summary>
    [Common.Group("Game.SchoolBus")]
    public class HasPreferredBusStop : ComponentConditionResolver<SchoolBusRider>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasPreferredBusStop;
        }
    }

    /// <summary>
    /// True while the rider stands in its bus stop's zone.
    /// </summary>
    [Common.Group("Game.SchoolBus")]
    public class IsAtPreferredBusStop : ComponentConditionResolver<SchoolBusRider>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            if (!CachedComponent.HasPreferredBusStop)
            {
                return false;
            }
            Tile tile = TileUtils.ResolveTile(CachedComponent.transform.position);
            return tile != null && tile.Zone == CachedComponent.BusStop.Zone;
        }
    }

    /// <summary>
    /// True while the school bus is parked at the rider's bus stop.
    /// </summary>
    [Common.Group("Game.SchoolBus")]
    public class IsSchoolBusAtPreferredBusStop : ComponentConditionResolver<SchoolBusRider>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.HasPreferredBusStop && SchoolBusRiderConditions.IsSchoolBusAt(CachedComponent.BusStop);
        }
    }

    public static class SchoolBusRiderConditions
    {
        public static bool IsSchoolBusAt(BusStop busStop)
        {
            return GameQueries.IS_SCHOOL_BUS_PARKED.Execute() && GameQueries.GET_CURRENT_BUS_STOP_LOCATION_ZONE_ID.Execute() == busStop.ZoneId;
        }
    }
}
