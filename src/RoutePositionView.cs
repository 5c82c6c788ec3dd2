using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The marker that the route tools show on the tile under the pointer: a waypoint, a blocked
    /// tile, a loop back to the first waypoint or a back-and-forth end, with the waypoint's number
    /// beside it.
    /// </summary>
    public class RoutePositionView : MonoBehaviour
    {
        [SerializeField]
        private PackedSprite marker;

        [SerializeField]
        private GameObject numberRoot;

        public void ShowAsWaypoint()
        {
            marker.Change("RouteWaypoint");
        }

        public void ShowAsBlocked()
        {
            marker.Change("RouteBlocked");
        }

        public void ShowAsLoop()
        {
            marker.Change("RouteLoop");
        }

        public void ShowAsViceVersa()
        {
            marker.Change("RouteViceVersa");
        }

        public void HideNumber()
        {
            numberRoot.Deactivate();
        }
    }
}
