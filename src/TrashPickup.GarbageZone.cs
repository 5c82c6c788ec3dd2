using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where the trash truck stops: the part of TrashPickup that the fragment lacks.
    /// </summary>
    internal partial class TrashPickup
    {
        private const string NO_GARBAGE_ZONE = "MissingGarbageZoneNotification";
        private const string NO_GARBAGE_ZONE_TASK = "NoGarbageZoneTask";

        /// <summary>
        /// The truck stops on the road (the start point's row and depth) in front of the middle
        /// of the first usable garbage zone, kept DELIVERY_BOUNDARY_CAP columns in from either
        /// side of the lot. With no usable garbage zone it answers the start point itself, which
        /// makes the truck wait: the to-do panel asks for a garbage zone, in the current
        /// language, and during a pickup the player is told once.
        /// </summary>
        private Vector3 ResolveGarbageZonePosition()
        {
            Zone zone = FindUsableGarbageZone();
            if (zone == null)
            {
                if (!isNotified && IsPickingUp)
                {
                    NotificationManager.AddNotification(NO_GARBAGE_ZONE);
                    isNotified = true;
                }
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter(NO_GARBAGE_ZONE_TASK, LocalizationCenter.GetTranslation("AddGarbageZoneTask"), true));
                return startingPosition.position;
            }

            GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter(NO_GARBAGE_ZONE_TASK, false));
            if (worldGrid == null)
            {
                worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
            }
            Common.Math.IntVector2 center = zone.Center;
            middle.x = Mathf.Clamp(center.x, DELIVERY_BOUNDARY_CAP, GameQueries.GET_LOT_MAX_POS_X.Execute() - DELIVERY_BOUNDARY_CAP);
            middle.y = center.y;
            Vector3 start = startingPosition.position;
            return new Vector3(worldGrid.GetTileCenterWorldPosition(middle.x, middle.y).x, start.y, start.z);
        }

        private bool IsPickingUp => fsm.GetCurrentState() != null && fsm.GetCurrentState() != waitPickupTime;

        private static Zone FindUsableGarbageZone()
        {
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(ZoneType.GARBAGE.Id);
            for (int i = 0; i < zones.Count; i++)
            {
                if (zones[i].IsUsable)
                {
                    return zones[i];
                }
            }
            return null;
        }
    }
}
