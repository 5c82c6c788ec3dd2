/*
 * Shows a placement preview for one item. The preview has a sprite for the chosen orientation, an
 * arrow showing that orientation, and one pooled TileHighlighter per cell of the rotated layout,
 * each tinted valid or invalid for the tile under it. Init reads the item's per-orientation sprite
 * ids and switches to the first orientation that has one. ChangeOrientation and Rotate rebuild the
 * rotated layout, the centering offset and the highlighters, and Move places the preview by world
 * point or by min tile and rechecks validity. Callers read IsValid and the min and max tile
 * positions after a Move. Init must run before ChangeOrientation, Move or Rotate, because they
 * read tileData and grid.
 */
using System;
using Common;
using Common.Math;
using UnityEngine;

namespace Game {
    /// <summary>
    /// It's not tile selector anymore.
    /// It acts as a highlighter + layout marker + rotator.
    /// </summary>
    class ObjectTilesSelector : AcademiaComponent {
        readonly SimpleList<TileHighlighter> highlighters = new SimpleList<TileHighlighter>();
        /// <summary>
        /// Indexed by orientation Index. Null marks an orientation without its own sprite:
        /// ChangeOrientation and Rotate treat it as unavailable, except that RIGHT may borrow LEFT.
        /// </summary>
        readonly string[] spriteIds = new string[ObjectOrientation.ORIENTATION_COUNT];

        /// <summary>
        /// Arrow sprite ids looked up by orientation Index, so their order follows
        /// ObjectOrientation's indices.
        /// </summary>
        static readonly string[] ORIENTED_ARROW_SPRITE_IDS = new string[] { "ObjectOrientationArrowDown", "ObjectOrientationArrowLeft", "ObjectOrientationArrowUp", "ObjectOrientationArrowRight" };

        /// <summary>
        /// The layout after rotation. Its Width and Height set the footprint, the number of
        /// highlighters and the max tile.
        /// </summary>
        readonly TileItemLayout rotatedLayout = new TileItemLayout();
        readonly IntVector2 minTilePos = new IntVector2();
        readonly IntVector2 maxTilePos = new IntVector2();

        [SerializeField]
        PrefabManager pool;

        [SerializeField]
        GameObject rootView;

        [SerializeField]
        PackedSprite spriteView;

        [SerializeField]
        PackedSprite orientationView;

        // Temporary Caches
        TileItemStaticData buildItemData;
        /// <summary>
        /// World distance from the footprint's center cell to its min cell. It places highlighters
        /// around the root, and turns a pointer at the footprint center into a min tile.
        /// </summary>
        Vector3 minTileOffset;
        ObjectOrientation orientation;
        Transform rootViewTransform;
        Transform spriteTransform;
        SwarmItem swarm;
        Vector3 spriteOffset;
        Vector3 center;
        Tile minTile;
        TileGrid grid;
        TileItemStaticData tileData;

        void Awake() {
            Assertion.AssertNotNull(orientationView);
            // Cache returns early once spriteTransform is set. It is also called from
            // ChangeOrientation, so the transforms are ready whichever of the two runs first.
            Cache();
        }

        void Cache() {
            if (spriteTransform != null) {
                return;
            }
            
            Assertion.AssertNotNull(spriteView, gameObject);
            rootViewTransform = rootView.transform;
            spriteTransform = spriteView.transform;
            swarm = GetRequiredComponent<SwarmItem>();
        }

        public void SetPool(PrefabManager pool) {
            this.pool = pool;
        }

        /// <summary>
        /// For worker-task items, validity is judged against the item named by the BuildItem
        /// property. buildItemData is reset otherwise, because pooled instances are reused for
        /// other items.
        /// </summary>
        public void Init(TileItemStaticData tileData) {
            if (grid == null) {
                grid = TileUtils.ResolveTileGrid();
            }
            this.tileData = tileData;
            if (this.tileData.WorkerTask) {
                string modelId = this.tileData.GetProperty("BuildItem");
                this.buildItemData = TileUtils.ResolveStaticData(modelId);
            } else {
                this.buildItemData = null;
            }

            PrepareSprites();
            PrepareOrientationView();
            ChangeToAvailableOrientation();
        }

        /// <summary>
        /// Picks the first entry of ObjectOrientation.ALL that has its own sprite. PrepareSprites
        /// asserts at least one exists, so a match is found.
        /// </summary>
        void ChangeToAvailableOrientation() {
            // Change to available orientation with priority.
            for (int i = 0; i < ObjectOrientation.ALL.Length; i++) {
                var ori = ObjectOrientation.ALL[i];
                if (spriteIds[ori.Index] == null) {
                    continue;
                }

                ChangeOrientation(ori);
                break;
            }
        }

        void PrepareTileOffset() {
            // For example, width 3 with a tile width of 1 gives an offset of 1, while width 2
            // gives 0.5, which is half a tile between the two center cells.
            minTileOffset.x = (rotatedLayout.Width - 1) * grid.TileWorldWidth * 0.5f;
            minTileOffset.y = (rotatedLayout.Height - 1) * grid.TileWorldHeight * 0.5f;
        }

        void PrepareHighlighterTiles() {
            // Old highlighters are recycled first, so a rotation that changes the footprint size
            // leaves no stale cells behind.
            ClearHighlighters();
            Vector3 tilePos;
            tilePos = new Vector3();
            float tileWidth = grid.TileWorldWidth;
            float tileHeight = grid.TileWorldHeight;
            for (int w = 0; w < rotatedLayout.Width; w++) {
                for (int h = 0; h < rotatedLayout.Height; h++) {
                    int flag = rotatedLayout.GetFlagValue(w, h);
                    // Positions are local to the root, so cell 0 sits at -minTileOffset. For width
                    // 3 and a tile width of 1, x comes out as -1, 0 and 1.
                    tilePos.x = -minTileOffset.x + w * tileWidth;
                    tilePos.y = -minTileOffset.y + h * tileHeight;
                    var tileRoot = pool.Request("TileHighlighter");
                    tileRoot.transform.SetParent(rootViewTransform);
                    tileRoot.transform.localPosition = tilePos;

                    // Init
                    var highlighter = tileRoot.GetComponent<TileHighlighter>();
                    highlighter.PrepareView();
                    highlighter.Init(flag);
                    highlighter.SetLayoutPosition(w, h);
                    if ((flag & 2) > 0) {
                        highlighter.ShowCharacterSlot();
                    } else {
                        highlighter.HideCharacterSlot();
                    }
                    highlighter.ShowTile();
                    highlighters.Add(highlighter);
                }
            }
        }

        void ClearHighlighters() {
            for (int i = 0; i < highlighters.Count; i++) {
                highlighters[i].Recycle();
            }
            highlighters.Clear();
        }

        void PrepareSprites() {
            bool mainSpriteDefined = false;
            for (int i = 0; i < ObjectOrientation.ALL.Length; i++) {
                var ori = ObjectOrientation.ALL[i];
                string spriteId = tileData.GetProperty(ori.SpriteParameterName);
                // Empty and missing properties are both stored as null, so later code only tests
                // for null.
                if (string.IsNullOrEmpty(spriteId)) {
                    spriteIds[ori.Index] = null;
                    continue;
                } else {
                    spriteIds[ori.Index] = spriteId;
                    mainSpriteDefined = true;
                }
            }

            Assertion.Assert(mainSpriteDefined);
        }

        void PrepareOrientationView() {
            // Counting stops at two, and only own sprites are counted, so a RIGHT shown by
            // mirroring LEFT does not make the arrow appear.
            ushort availableCount = 0;
            for (int i = 0; i < spriteIds.Length; i++) {
                if (string.IsNullOrEmpty(spriteIds[i])) {
                    continue;
                }
                availableCount++;
                if (availableCount > 1) {
                    break;
                }
            }
            this.orientationView.gameObject.SetActive(availableCount > 1);
        }

        public void ChangeOrientation(ObjectOrientation orientation) {
            Cache();
            this.orientation = orientation;
            string selectedSpriteId = spriteIds[this.orientation.Index];
            // When RIGHT has no sprite of its own, the LEFT sprite is reused and mirrored with a
            // negative x scale. The else branch resets the scale to 1 so a flip from an earlier
            // call does not remain.
            if (selectedSpriteId == null &&  orientation == ObjectOrientation.RIGHT && spriteIds[ObjectOrientation.LEFT.Index] != null) {
                selectedSpriteId = spriteIds[ObjectOrientation.LEFT.Index];
                spriteTransform.localScale = new Vector3(-1f, 1f, 1f);
            } else {
                spriteTransform.localScale = new Vector3(1f, 1f, 1f);
            }
            spriteView.Pivot = tileData.Pivot;

            Assertion.AssertNotNull(selectedSpriteId);
            spriteView.Change(selectedSpriteId);
            // The item's offset is in tile units and is scaled here to world units by the tile
            // size.
            spriteOffset = (Vector3)tileData.ResolveOffset(orientation);
            spriteOffset.x *= grid.TileWorldWidth;
            spriteOffset.y *= grid.TileWorldHeight;

            // This must come before PrepareTileOffset and PrepareHighlighterTiles, because both
            // read the rotated layout.
            ObjectOrientation.ResolveRotatedLayout(this.orientation, tileData, rotatedLayout);

            PrepareTileOffset();
            PrepareHighlighterTiles();

            orientationView.Change(ORIENTED_ARROW_SPRITE_IDS[orientation.Index]);
        }

        public void Move(Vector3 mousePosition) {
            mousePosition.z = 0;
            // Shifting the point back by minTileOffset puts the pointer at the footprint center.
            // With width 3 and a tile width of 1, a pointer at x 5.2 tests 4.2. Off the grid, the
            // method returns and the highlighters keep their previous marks.
            Vector3 testPosition = mousePosition - minTileOffset;

            minTile = grid.ResolveTileAtWorld(testPosition);
            if (minTile == null) {
                return;
            }
            
            this.Move(minTile.Position);
        }

        /// <summary>
        /// If the max corner is off the grid, the root view and sprite keep their last state and
        /// every highlighter is marked invalid.
        /// </summary>
        public void Move(IntVector2 minTilePos) {
            // A min tile off the grid is handled like an off-grid max tile, and minTilePos and
            // maxTilePos keep their previous values.
            minTile = grid.GetTile(minTilePos);
            if (minTile == null) {
                MarkAllHighlighterAsInvalid();
                return;
            }
            var minTileGridCell = minTile.Cell;
            this.minTilePos.Set(minTileGridCell.x, minTileGridCell.y);
            this.maxTilePos.Set(
                minTileGridCell.x + rotatedLayout.Width - 1,
                minTileGridCell.y + rotatedLayout.Height - 1);
            Tile maxTile = grid.GetTile(maxTilePos);
            if (maxTile == null) {
                MarkAllHighlighterAsInvalid();
                return;
            }
            var maxTileGridCell = maxTile.Cell;

            // The center is the midpoint between the min and max cell centers. For cell centers at
            // x 0 and 2, it is 0 + (2-0)/2 = 1.
            this.center = minTileGridCell.centerWorldPosition;
            this.center.x += (maxTileGridCell.centerWorldPosition.x - minTileGridCell.centerWorldPosition.x) / 2f;
            this.center.y += (maxTileGridCell.centerWorldPosition.y - minTileGridCell.centerWorldPosition.y) / 2f;
            // Update root view
            this.rootViewTransform.position = center;

            // Update imaging
            UpdateImagePosition(minTile);

            // Update highlighters
            UpdateHighlighterValidity();
        }

        void UpdateImagePosition(Tile objectMinTile) {
            // transform position depends on orientation (that's why I use IntVector not tileData.Size
            spriteTransform.position = TileUtils.ResolveImageCenter(objectMinTile, rotatedLayout) + spriteOffset;
        }

        void UpdateHighlighterValidity() {
            Tile firstTile = null;
            // Another exception is object, can't have multi zone reference
            for (int i = 0; i < highlighters.Count; i++) {
                var t = highlighters[i];

                // The first highlighter's tile sets the reference zone. Any later tile in a
                // different zone overwrites every mark made so far with invalid.
                Tile tile = UpdateHighlighterValidity(t, this.minTile);
                if (firstTile == null) {
                    firstTile = tile;
                    continue;
                } else if (firstTile.Zone != tile.Zone) {
                    MarkAllHighlighterAsInvalid();
                    break;
                }
            }
        }

        void MarkAllHighlighterAsInvalid() {
            for (int i = 0; i < highlighters.Count; i++) {
                highlighters[i].MarkAsInvalid();
            }
        }

        /// <summary>
        /// Checks the highlighter tile and mark as valid or invalid
        /// </summary>
        Tile UpdateHighlighterValidity(TileHighlighter highlighter, Tile minTile) {
            // The world cell is the min cell plus the highlighter's layout position. Each
            // highlighter is first reset to valid, and only occupying cells are then tested
            // against the item's layer build rule, so non-occupying cells stay valid.
            var minTileGrid = minTile.Cell;
            int layoutX = highlighter.LayoutPosition.x;
            int layoutY = highlighter.LayoutPosition.y;

            // Correct
            int correspondingWorldTileX = minTileGrid.x + layoutX;
            int correspondingWorldTileY = minTileGrid.y + layoutY;
            Tile worldTile = grid.GetTile(correspondingWorldTileX, correspondingWorldTileY);

            // Condition
            TileItemStaticData tileData = this.buildItemData ?? this.tileData;
            Assertion.AssertNotNull(tileData);

            highlighter.MarkAsValid();
            if (TileItemLayout.ContainsOccupyItem(highlighter.TileFlag)) {
                if (TileLayers.CanBuild(tileData.TileLayer, worldTile)) {
                    highlighter.MarkAsValid();
                } else {
                    highlighter.MarkAsInvalid();
                }
            }
            return worldTile;
        }

        public void Show() {
            rootView.Activate();
        }

        public void Hide() {
            rootView.Deactivate();
        }

        /// <summary>
        /// Only cells whose rotated layout value contains an occupying item are checked, and the
        /// result reflects the marks left by the last Move.
        /// </summary>
        public bool IsValid {
            get {
                for (int i = 0; i < highlighters.Count; i++) {
                    var h = highlighters[i];
                    if (TileItemLayout.ContainsOccupyItem(rotatedLayout.GetValue(h.LayoutPosition))) {
                        if (!highlighters[i].Valid) {
                            return false;
                        }
                    }
                }
                
                return true;
            }
        }

        public ObjectOrientation Orientation => orientation;

        public IntVector2 MinTilePosition => minTilePos;

        public IntVector2 MaxTilePosition => maxTilePos;

        public TileItemLayout RotatedLayout => rotatedLayout;

        /// <summary>
        /// Steps the index up, wrapping to 0, until it reaches an orientation with its own sprite
        /// or a RIGHT that can mirror LEFT. If the current orientation is the only one available,
        /// the loop comes back to it.
        /// </summary>
        public void Rotate() {
            int newIndex = orientation.Index;
            bool found;
            do {
                newIndex = (newIndex + 1) % ObjectOrientation.ORIENTATION_COUNT;
                found = spriteIds[newIndex] != null;
                // If right isn't supported, try to see whether left is supported
                // If both of them aren't supported, it'll be covered by the "while" condition
                if (newIndex == ObjectOrientation.RIGHT.Index && !found && spriteIds[ObjectOrientation.LEFT.Index] != null) {
                    found = true;
                }
            } while (!found);
            ChangeOrientation(ObjectOrientation.ALL[newIndex]);
        }

        /// <summary>
        /// Returns only this selector's object. Its highlighters stay parented under the root and
        /// are not recycled here.
        /// </summary>
        public void Recycle() {
            swarm.Recycle();
        }
    }
}
