using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where the ambulance stops: the part of CallAmbulanceHandler that the fragment lacks.
    /// </summary>
    public partial class CallAmbulanceHandler
    {
        /// <summary>
        /// The ambulance stops on the road (the start point's row and depth) in front of the
        /// lot's entrance, the first enter/exit zone, where the sick come to it; with no entrance,
        /// in front of the lot's middle column.
        /// </summary>
        private Vector3 ResolveDestination()
        {
            if (worldGrid == null)
            {
                worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
            }
            SimpleList<Zone> entrances = ZoneUtils.GetZonesOfType(ZoneType.ENTER_EXIT.Id);
            int column = entrances.Count > 0 ? entrances[0].Center.x : GameQueries.GET_LOT_MAX_POS_X.Execute() / 2;
            Vector3 start = startingPosition.position;
            return new Vector3(worldGrid.GetTileCenterWorldPosition(column, 0).x, start.y, start.z);
        }
    }
}
