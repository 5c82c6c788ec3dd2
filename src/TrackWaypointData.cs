/*
 * Serializable struct holding an array of TrackWaypointLane values for Unity serialization.
 */
namespace Game
{
    [System.Serializable]
    public struct TrackWaypointData
    {
        [UnityEngine.SerializeField]
        public TrackWaypointLane[] lanes;
    }
}
