using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Walks the character to the tile in target; fails when the tile is off the lot.
    /// </summary>
    [Group("Game.Character")]
    public class MoveToTile : WalkAction
    {
        [EditorHint("Selection")]
        public NamedIntVector2 target { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            Tile tile = target.Value?.ResolveTile();
            if (tile == null)
            {
                return GoapResult.Failed;
            }

            CachedComponent.MoveTo(tile.Cell.bottomCenterWorldPosition);
            return GoapResult.INPROGRESS;
        }
    }
}
