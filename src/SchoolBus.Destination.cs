using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where the school bus stops at a bus stop: the part of SchoolBus that the fragment lacks.
    /// </summary>
    public partial class SchoolBus
    {
        /// <summary>
        /// The bus stops on the road (the start point's row and depth) in front of the bus stop's
        /// centre, kept BOUNDARY_CAP columns in from either side of the lot; false, with no
        /// destination, for a centre off the lot.
        /// </summary>
        private bool ResolveDestinationInZone(IntVector2 center)
        {
            if (worldGrid == null)
            {
                worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
            }
            int lastColumn = GameQueries.GET_LOT_MAX_POS_X.Execute();
            if (center.x < 0 || center.x > lastColumn)
            {
                return false;
            }
            middle.x = Mathf.Clamp(center.x, BOUNDARY_CAP, lastColumn - BOUNDARY_CAP);
            middle.y = center.y;
            destinationPosition = new Vector3(worldGrid.GetTileCenterWorldPosition(middle.x, middle.y).x, startingPositionY, startingPositionZ);
            return true;
        }
    }
}
