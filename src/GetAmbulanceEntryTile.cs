using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Writes the tile where the parked ambulance takes the sick (GET_AMBULANCE_ENTRY_POSITION)
    /// into result; fails while it is off the lot.
    /// </summary>
    [Group("Game.Health")]
    public class GetAmbulanceEntryTile : GetEntryTile
    {
        protected override Query<object, Vector3> EntryPosition => GameQueries.GET_AMBULANCE_ENTRY_POSITION;
    }
}
