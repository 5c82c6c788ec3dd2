/*
 * Fills a rectangle of tiles with floor guide items, one tile per frame, and clears them on exit.
 * Create runs as an MEC coroutine started in OnEnter. OnExit stops it and then walks the same
 * rectangle, removing the WorldUi item of each tile that has one. Both walks go row by row over
 * the inclusive bounds from minPosition and maxPosition.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using MEC;

namespace Game {
    [Group("Game.Tutorial")]
    public class CreateFloorsGuide : SsmAction {
        public NamedIntVector2 minPosition { get; set; }
        public NamedIntVector2 maxPosition { get; set; }

        private CoroutineHandle createHandle;

        public override void OnEnter() {
            // Tiles are added one per frame so they appear progressively. If the action exits
            // before the coroutine finishes, OnExit stops the coroutine.
            createHandle = Timing.RunCoroutine(Create());
        }

        private IEnumerator<float> Create() {
            TileItemStaticData floorData = TileItemStaticData.Resolve("TutorialFloorGuide");
            IntVector2 min = minPosition.Value;
            IntVector2 max = maxPosition.Value;
            
            // Bounds are inclusive. A min of (0,0) and max of (2,1) give six tiles, added as
            // (0,0), (1,0), (2,0), (0,1), (1,1), (2,1). If min exceeds max on an axis, nothing is
            // added.
            for (int y = min.y; y <= max.y; y++) {
                for (int x = min.x; x <= max.x; x++) {
                    CreateObject(x, y, floorData);
                    yield return 0f;
                }
            }
        }
        
        private void CreateObject(int x, int y, TileItemStaticData itemData) {
            // tilePosition is one shared instance, overwritten for each tile before it is passed
            // with the signal.
            tilePosition.Set(x, y);
            var signal = GameSignals.ADD_OBJECT;
            signal.ClearParameters();
            signal.AddParameter("TileItemStaticData", itemData);
            signal.AddParameter("MinTilePosition", tilePosition);
            signal.AddParameter("Orientation", ObjectOrientation.DOWN);
            signal.Dispatch();
        }

        public override void OnExit() {
            Timing.KillCoroutines(createHandle);
            IntVector2 min = minPosition.Value;
            IntVector2 max = maxPosition.Value;
            
            // The whole rectangle is visited even if the coroutine was stopped early. Tiles
            // without a WorldUi item fall through to OnNone.
            for (int y = min.y; y <= max.y; y++) {
                for (int x = min.x; x <= max.x; x++) {
                    DestroyFloorGuide(x, y);
                }
            }
        }

        private readonly IntVector2 tilePosition = new IntVector2();

        private void DestroyFloorGuide(int x, int y) {
            tilePosition.Set(x, y);
            Option<Tile> tileO = TileUtils.ResolveTileAsOption(tilePosition);
            tileO.Match(new DestroyFloorGuideInTile());
        }

        private readonly struct DestroyFloorGuideInTile : IOptionMatcher<Tile> {
            public void OnSome(Tile tile) {
                // Any item on the WorldUi key is removed, not only a floor guide.
                Option<TileItem> itemO = tile.GetItemAsOption("WorldUi");
                itemO.Match(new DestroyFloorGuideInItem());
            }

            public void OnNone() {}
        }
        
        private readonly struct DestroyFloorGuideInItem : IOptionMatcher<TileItem> {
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
