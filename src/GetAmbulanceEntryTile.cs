using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Writes the tile where the parked ambulance takes the sick (GET_AMBULANCE_ENTRY_POSITION)
    /// into result; fails while it is off the lot.
    /// </summary>
    [Group("Game.Health")]
    public class GetAmbulanceEntryTile : GoapAtomAction
    {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            Tile tile = GameQueries.GET_AMBULANCE_ENTRY_POSITION.Execute().ResolveTile();
            if (tile == null)
            {
                return GoapResult.Failed;
            }
            result.Value = tile.Position;
            return GoapResult.SUCCESS;
        }
    }
}
