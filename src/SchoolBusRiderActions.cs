using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Writes the zone id of the rider's bus stop into result; fails without a stop.
    /// </summary>
    [Group("Game.SchoolBus")]
    public class GetPreferredBusStopZone : ComponentAction<SchoolBusRider>
    {
        [EditorHint("Selection")]
        public NamedInt result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.HasPreferredBusStop)
            {
                return GoapResult.Failed;
            }
            result.Value = CachedComponent.BusStop.ZoneId;
            return GoapResult.SUCCESS;
        }
    }

    /// <summary>
    /// Writes the tile of the school bus's door (GET_BUS_STOP_ENTRY_POSITION) into result; fails
    /// while the door is off the lot.
    /// </summary>
    [Group("Game.SchoolBus")]
    public class GetSchoolBusEntryTile : GetEntryTile
    {
        protected override Query<object, UnityEngine.Vector3> EntryPosition => GameQueries.GET_BUS_STOP_ENTRY_POSITION;
    }

    /// <summary>
    /// Waits at the stop while the school bus is not parked at it; done once the rider has no
    /// stop.
    /// </summary>
    [Group("Game.SchoolBus")]
    public class WaitForSchoolBus : ComponentAction<SchoolBusRider>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            return Update(agent);
        }

        public override GoapResult Update(GoapAgent agent)
        {
            if (!CachedComponent.HasPreferredBusStop || SchoolBusRiderConditions.IsSchoolBusAt(CachedComponent.BusStop))
            {
                return GoapResult.SUCCESS;
            }
            return GoapResult.INPROGRESS;
        }
    }

    /// <summary>
    /// Gets on the school bus that stands at the rider's stop: it leaves the stop's line and its
    /// stop. Fails when the bus is not there.
    /// </summary>
    [Group("Game.SchoolBus")]
    public class BoardSchoolBus : ComponentAction<SchoolBusRider>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            if (!CachedComponent.HasPreferredBusStop || !SchoolBusRiderConditions.IsSchoolBusAt(CachedComponent.BusStop))
            {
                return GoapResult.Failed;
            }
            CachedComponent.Board();
            return GoapResult.SUCCESS;
        }
    }
}
