using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where the food truck stops: the part of FoodDelivery that the fragment lacks.
    /// </summary>
    internal partial class FoodDelivery
    {
        /// <summary>
        /// The truck stops on the road (the start point's row and depth) in front of the middle
        /// of the first delivery zone, kept DELIVERY_BOUNDARY_CAP columns in from either side of
        /// the lot; with no delivery zone, at its start point.
        /// </summary>
        private Vector3 ResolveDeliveryZonePosition()
        {
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(ZoneType.DELIVERY.Id);
            Vector3 start = startingPosition.position;
            if (zones.Count == 0)
            {
                return start;
            }

            if (worldGrid == null)
            {
                worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
            }
            Common.Math.IntVector2 center = zones[0].Center;
            middle.x = Mathf.Clamp(center.x, DELIVERY_BOUNDARY_CAP, GameQueries.GET_LOT_MAX_POS_X.Execute() - DELIVERY_BOUNDARY_CAP);
            middle.y = center.y;
            return new Vector3(worldGrid.GetTileCenterWorldPosition(middle.x, middle.y).x, start.y, start.z);
        }
    }
}
