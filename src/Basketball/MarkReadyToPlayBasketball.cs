/*
 * Marks the player ready and notifies the game handler of the court it stands on, failing if its
 * tile has no court zone.
 */
using Common;
using GoapBrain;


namespace Game.Basketball
{
    [Group("Game.Basketball")]
    public class MarkReadyToPlayBasketball : ComponentAction<BasketballPlayer>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            // Set before the zone checks, so the player stays ready even when the action fails.
            CachedComponent.MarkAsReady();
            Tile tile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
            if (tile?.Zone == null)
            {
                return GoapResult.Failed;
            }

            if (!tile.Zone.Type.EqualsFast(ZoneType.COURT.Id))
            {
                return GoapResult.Failed;
            }

            BasketballGameHandler adapter = tile.Zone.GetComponent<BasketballGameHandler>();
            adapter.NotifyReady();

            return GoapResult.SUCCESS;
        }
    }
}
