/*
 * Places a door guide tile item at a configured position on entry and removes it on exit. OnExit
 * finds the tile at that position and, through two nested Option matchers, dispatches
 * REMOVE_OBJECT for its WorldUi item. A missing tile or item leaves nothing to do.
 */
using Common;
using Common.Math;

namespace Game {
    [Group("Game.Tutorial")]
    public class CreateDoorGuide : SsmAction {
        public NamedIntVector2 position { get; set; }
        
        public override void OnEnter() {
            TileItemStaticData doorGuideData = TileItemStaticData.Resolve("TutorialDoorGuide");
            var signal = GameSignals.ADD_OBJECT;
            // The ADD_OBJECT signal object is shared, so its parameters are cleared before this
            // dispatch adds its own.
            signal.ClearParameters();
            signal.AddParameter("TileItemStaticData", doorGuideData);
            signal.AddParameter("MinTilePosition", position.Value);
            signal.AddParameter("Orientation", ObjectOrientation.DOWN);
            signal.Dispatch();
        }

        public override void OnExit() {
            Option<Tile> tileO = TileUtils.ResolveTileAsOption(position.Value);
            tileO.Match(new RemoveDoorGuideFromTile());
        }

        private readonly struct RemoveDoorGuideFromTile : IOptionMatcher<Tile> {
            /// <summary>
            /// Whatever item sits under the WorldUi key is removed; its kind is not checked.
            /// </summary>
            public void OnSome(Tile tile) {
                Option<TileItem> itemO = tile.GetItemAsOption("WorldUi");
                itemO.Match(new RemoveDoorGuideFromItem());
            }

            public void OnNone() {}
        }
        
        private readonly struct RemoveDoorGuideFromItem : IOptionMatcher<TileItem> {
            public void OnSome(TileItem item) {
                var signal = GameSignals.REMOVE_OBJECT;
                signal.ClearParameters();
                signal.AddParameter("ObjectData", item.ObjectData);
                signal.Dispatch();
            }

            public void OnNone() {}
        }
    }
}
