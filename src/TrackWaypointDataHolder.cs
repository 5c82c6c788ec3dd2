/*
 * Asset that holds waypoint data; Data returns it by reference, so callers edit the stored struct
 * in place.
 */
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Game/TrackWaypointDataHolder")]
    public class TrackWaypointDataHolder : ScriptableObject
    {
        [SerializeField]
        private TrackWaypointData data;

        public ref TrackWaypointData Data => ref data;
    }
}
