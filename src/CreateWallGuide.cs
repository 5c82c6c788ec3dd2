/*
 * Outlines a rectangle with wall outline items, one per frame, from an MEC coroutine started on
 * entry. Create builds the bottom row, the left column, the top row and the right column in that
 * order. Each dispatch reuses the static TILE_POSITION. OnExit does nothing, and the coroutine
 * handle is not kept.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using MEC;
using UnityEngine;

namespace Game {
    [Group("Game.Tutorial")]
    public class CreateWallGuide : SsmAction {
        /// <summary>
        /// Shared by all instances, since CreateObject is static.
        /// </summary>
        private static readonly IntVector2 TILE_POSITION = new IntVector2();
        
        public NamedIntVector2 minCoord { get; set; }
        public NamedIntVector2 maxCoord { get; set; }

        public override void OnEnter() {
            Timing.RunCoroutine(Create());
        }

        private IEnumerator<float> Create() {
            TileItemStaticData wallData = TileItemStaticData.Resolve("WallOutline");
            var wallMin = new Vector2Int(minCoord.Value.x, minCoord.Value.y);
            var wallMax = new Vector2Int(maxCoord.Value.x, maxCoord.Value.y);
            
            // The bottom row skips its center column. For example, min.x 2 and max.x 7 give center
            // 4, so x 4 gets no item.
            int center = (wallMin.x + wallMax.x) / 2;
            
            for (int x = wallMin.x; x <= wallMax.x; x++) {
                if (x != center) {
                    CreateObject(x, wallMin.y, wallData);
                    yield return 0f;
                }
            }
            
            for (int y = wallMin.y + 1; y <= wallMax.y; y++) {
                CreateObject(wallMin.x, y, wallData);
                yield return 0f;
            }
            
            // The top row leaves out both ends because the side columns, which run up to max.y,
            // already place those corners.
            for (int x = wallMin.x + 1; x <= wallMax.x - 1; x++) {
                CreateObject(x, wallMax.y, wallData);
                yield return 0f;
            }

            // Right wall
            for (int y = wallMin.y + 1; y <= wallMax.y; y++) {
                CreateObject(wallMax.x, y, wallData);
                yield return 0f;
            }
        }
        
        private static void CreateObject(int x, int y, TileItemStaticData itemData) {
            TILE_POSITION.Set(x, y);
            var signal = GameSignals.ADD_OBJECT;
            signal.ClearParameters();
            signal.AddParameter("TileItemStaticData", itemData);
            signal.AddParameter("MinTilePosition", TILE_POSITION);
            signal.AddParameter("Orientation", ObjectOrientation.DOWN);
            signal.Dispatch();
        }

        public override void OnExit() {
        }
    }
}
