using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Writes the tile of the entry point that EntryPosition answers (a parked vehicle's door)
    /// into result; fails while that point is off the lot.
    /// </summary>
    public abstract class GetEntryTile : GoapAtomAction
    {
        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        protected abstract Query<object, Vector3> EntryPosition { get; }

        public override GoapResult Start(GoapAgent agent)
        {
            Tile tile = EntryPosition.Execute().ResolveTile();
            if (tile == null)
            {
                return GoapResult.Failed;
            }
            result.Value = tile.Position;
            return GoapResult.SUCCESS;
        }
    }
}
