using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Walks the character to a random tile of a random zone of the type in zoneType, or of the
    /// zone of the type whose id is in zoneId when that is given (0 or more); fails when there is
    /// no such zone.
    /// </summary>
    [Group("Game.Character")]
    public class MoveToZoneTile : WalkAction
    {
        [EditorHint("Selection")]
        public NamedString zoneType { get; set; }

        [EditorHint("Selection")]
        public NamedInt zoneId { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (string.IsNullOrEmpty(zoneType.Value))
            {
                return GoapResult.Failed;
            }
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(zoneType.Value);
            if (zones.Count == 0)
            {
                return GoapResult.Failed;
            }

            Zone zone = zoneId != null && zoneId.Value >= 0 ? ZoneUtils.GetZoneWithId(zoneType.Value, zoneId.Value) : zones[UnityEngine.Random.Range(0, zones.Count)];
            if (zone == null)
            {
                return GoapResult.Failed;
            }
            CachedComponent.MoveTo(zone.GetRandomPosition().ResolveTile().Cell.bottomCenterWorldPosition);
            return GoapResult.INPROGRESS;
        }
    }
}
