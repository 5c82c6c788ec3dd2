/*
 * Covers a rectangle of tiles with zone guide items while the action is active. OnEnter starts an
 * MEC coroutine that adds one item per frame, row by row. OnExit stops that coroutine and removes
 * the WorldUi item from every tile in the same inclusive rectangle.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using MEC;

namespace Game {
    [Group("Game.Tutorial")]
    public class CreateZoneGuide : SsmAction {
        public NamedIntVector2 minZonePos { get; set; }
        public NamedIntVector2 maxZonePos { get; set; }

        private readonly IntVector2 tilePosition = new IntVector2();

        private CoroutineHandle guideHandle;

        public override void OnEnter() {
            base.OnEnter();
            guideHandle = Timing.RunCoroutine(CreateGuide());
        }

        private IEnumerator<float> CreateGuide() {
            TileItemStaticData objectOutlineData = TileItemStaticData.Resolve("TutorialZoneGuide");
            IntVector2 min = minZonePos.Value;
            IntVector2 max = maxZonePos.Value;

            for (int y = min.y; y <= max.y; y++) {
                for (int x = min.x; x <= max.x; x++) {
                    // tilePosition is one field reused for every tile and overwritten before each
                    // dispatch.
                    tilePosition.Set(x, y);
                    var signal = GameSignals.ADD_OBJECT;
                    signal.ClearParameters();
                    signal.AddParameter("TileItemStaticData", objectOutlineData);
                    signal.AddParameter("MinTilePosition", tilePosition);
                    signal.AddParameter("Orientation", ObjectOrientation.DOWN);
                    signal.Dispatch();
                    // The yield spreads creation over frames. An exit before the coroutine ends
                    // stops it, so later tiles are not added.
                    yield return 0f;
                }
            }
        }

        public override void OnExit() {
            Timing.KillCoroutines(guideHandle);
            RemoveGuide();
        }

        private void RemoveGuide() {
            // Tiles are fetched directly from the grid here, unlike the Option lookups used by the
            // other guide actions.
            var master = TileUtils.Grid;
            IntVector2 min = minZonePos.Value;
            IntVector2 max = maxZonePos.Value;
            for (int y = min.y; y <= max.y; y++) {
                for (int x = min.x; x <= max.x; x++) {
                    // Every tile in the rectangle is visited, including ones the coroutine had not
                    // reached when it was stopped.
                    Tile tile = master.GetTile(x, y);
                    TileItem item = tile.GetItem("WorldUi");
                    // Each assertion is followed by a real null check, so a missing item or
                    // ObjectData is skipped rather than dispatched.
                    Assertion.AssertNotNull(item);
                    if (item != null) {
                        Assertion.AssertNotNull(item.ObjectData);
                        if (item.ObjectData != null) {
                            var signal = GameSignals.REMOVE_OBJECT;
                            signal.ClearParameters();
                            signal.AddParameter("ObjectData", item.ObjectData);
                            signal.Dispatch();
                        }
                    }
                }
            }
        }
    }
}
