/*
 * Lets the player drag out a rectangle of repeated copies of one placeable item. Each copy is
 * shown as a pooled ObjectTilesSelector, and a build request is sent for every copy. Begin creates
 * the first selector at the press point and caches its rotated layout. Process runs as the pointer
 * moves: it grows a tile box from the first selector's footprint to the pointer tile and refills
 * the grid of copies. CreateTaskObjects charges funds and dispatches one add signal per copy, and
 * End returns every selector to the pool. Begin must run before Process, and End must run before
 * the next Begin, because ClearExceptFirstSelector keeps whatever sits at index 0.
 */
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game {
    // Handles multiple selection of objects placing in editor
    class MultipleObjectTilesSelector : AcademiaComponent {

        [SerializeField]
        PrefabManager pool;

        [SerializeField]
        PointerInfoDisplay infoDisplay;

        // private fields
        readonly SimpleList<ObjectTilesSelector> selectors = new SimpleList<ObjectTilesSelector>();
        /// <summary>
        /// Reused array for the two text arguments sent with the funds signal, the copy count and
        /// the item id, filled just before each dispatch.
        /// </summary>
        readonly object[] parameters = new object[2];
        /// <summary>
        /// Tile-space box rebuilt on every Process call. It spans the first selector's footprint
        /// plus the latest pointer tile, and its size decides how many copies fit.
        /// </summary>
        readonly IntAabb2 box = new IntAabb2();
        readonly IntVector2 populateMinPos = new IntVector2();
        TileItemStaticData tileData;
        ObjectOrientation orientation;
        Vector3 startPosition;
        TileItemLayout rotatedLayout;
        TileGrid grid;
        ObjectTilesSelector firstSelector;
        const string PREFAB_NAME = "ObjectTilesSelector";

        // Direction of multiple selection
        int hDir;
        /// <summary>
        /// Together with hDir above, this is the sign of the step from the first copy to each
        /// further copy. hDir is -1 when the pointer is left of the press point, and vDir is +1
        /// when it is above it.
        /// </summary>
        int vDir;
        const int LEFT = -1;
        const int RIGHT = 1;
        const int UP = 1;
        const int DOWN = -1;

        // Temporary caches
        Tile previousMouseTile;
        void Awake() {
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(infoDisplay);
        }

        /// <summary>
        /// The grid is resolved only once and reused across drags. The layout cached below is
        /// already rotated to the chosen orientation, so Populate can step copies by its width and
        /// height.
        /// </summary>
        public void Begin(TileItemStaticData tileData, ObjectOrientation orientation, Vector3 mousePosition) {
            if (grid == null) {
                grid = TileUtils.ResolveTileGrid();
            }
            this.tileData = tileData;
            this.orientation = orientation;
            this.startPosition = mousePosition;

            // Generate
            GameObject obj = pool.Request(PREFAB_NAME);
            firstSelector = obj.GetComponent<ObjectTilesSelector>();
            // remember which pool to return to
            firstSelector.SetPool(pool);
            firstSelector.Init(this.tileData);
            firstSelector.ChangeOrientation(this.orientation);

            // Move to center 
            firstSelector.Move(startPosition);
            firstSelector.Show();

            // Cache
            rotatedLayout = firstSelector.RotatedLayout;
            // The first selector must sit at index 0, because ClearExceptFirstSelector keeps only
            // that entry and Populate skips index (0,0).
            selectors.Add(firstSelector);
        }

        public void Process(Vector3 mousePosition) {
            SaveDirection(mousePosition);
            // The box is reseeded with the first copy's footprint before the pointer tile is
            // checked. A pointer off the grid or on the same tile returns before Populate reads
            // it.
            box.Empty();
            box.AddToContain(firstSelector.MinTilePosition);
            box.AddToContain(firstSelector.MaxTilePosition);

            Tile newTile = grid.ResolveTileAtWorld(mousePosition);
            if (newTile == null) {
                return;
            }
            if (newTile == previousMouseTile) {
                return;
            }
            // Stopping on an unchanged tile avoids recycling and re-requesting every copy on each
            // small pointer move inside one tile.
            previousMouseTile = newTile;

            box.AddToContain(newTile.Position);
            Populate();
            GameSignals.FLOOR_DIMENSION_CHANGED.Dispatch();
        }

        /// <summary>
        /// Directions are measured against the press world position. A pointer exactly level with
        /// it counts as RIGHT horizontally and DOWN vertically.
        /// </summary>
        void SaveDirection(Vector3 mousePosition) {
            if (mousePosition.x < startPosition.x) {
                this.hDir = LEFT;
            } else {
                this.hDir = RIGHT;
            }
            if (mousePosition.y > startPosition.y) {
                this.vDir = UP;
            } else {
                this.vDir = DOWN;
            }
        }

        void Populate() {
            ClearExceptFirstSelector();
            // Only whole copies are counted, because integer division drops the remainder. For
            // example, a layout 2 wide with box x from 10 to 14 gives (14-10+1)/2 = 2 copies, and
            // the fifth column stays empty.
            int verticalCount = (box.Max.y - box.Min.y + 1) / rotatedLayout.Height;
            int horizontalCount = (box.Max.x - box.Min.x + 1) / rotatedLayout.Width;

            for (int v = 0; v < verticalCount; v++) {
                for (int h = 0; h < horizontalCount; h++) {
                    // Index (0,0) is the first selector, which Begin already placed.
                    if (v == 0 && h == 0) {
                        continue;
                    } else {
                        Populate(h, v);
                    }
                }
            }

            infoDisplay.ShowDimension();
            // The label and the cost both count the first copy. For example, with a price of 50
            // and 6 selectors, the cost shown is 300.
            infoDisplay.SetLabel(selectors.Count + "x");
            infoDisplay.SetCost(tileData.GetModifiedPrice() * selectors.Count);
        }

        void Populate(int horizontalIndex, int verticalIndex) {
            // Min Pos
            populateMinPos.x = firstSelector.MinTilePosition.x + horizontalIndex * rotatedLayout.Width * hDir;
            populateMinPos.y = firstSelector.MinTilePosition.y + verticalIndex * rotatedLayout.Height * vDir;

            // Generate
            GameObject obj = pool.Request(PREFAB_NAME);
            ObjectTilesSelector newSelector = obj.GetComponent<ObjectTilesSelector>();
            // return to pool later
            newSelector.SetPool(pool);
            newSelector.Init(tileData);
            newSelector.ChangeOrientation(orientation);
            // The tile overload places the copy by its min tile directly, without the centering
            // offset used for the world-point overload.
            newSelector.Move(populateMinPos);
            newSelector.Show();

            // Cache
            selectors.Add(newSelector);
        }

        void ClearExceptFirstSelector() {
            // Walking backward down to index 1 keeps RemoveAt from shifting entries not yet
            // visited, and leaves index 0 in place.
            for (int i = selectors.Count-1; i > 0; i--) {
                selectors[i].Hide();
                selectors[i].Recycle();
                selectors.RemoveAt(i);
            }
        }

        /// <summary>
        /// One copy with an invalid occupied cell is enough to block the whole batch.
        /// </summary>
        bool IsValid {
            get {
                for (int i = 0, count = selectors.Count; i < count; i++) {
                    if (!selectors[i].IsValid) {
                        return false;
                    }
                }
                return true;
            }
        }

        public void CreateTaskObjects() {
            if (!IsValid) {
                return;
            }

            int moneyCost = tileData.GetModifiedPrice();
            // A price of zero or less skips both the funds check and the charge, but the add
            // signals below are still dispatched.
            if (moneyCost > 0) {
                int totalCost = moneyCost * selectors.Count;
                int currentFunds = GameQueries.GET_FUNDS.Execute();
                if (currentFunds < totalCost) {
                    GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(LocalizationCenter.GetTranslation("NotEnoughFunds"), false));
                    return;
                }

                parameters[0] = selectors.Count.ToString();
                parameters[1] = tileData.Id;
                GameSignals.USE_FUNDS.Dispatch(new FundParameters(totalCost, tileData.Id, "DailySpending.MultipleEntries", parameters, true));
            }
            int count = selectors.Count;
            for (int i = 0; i < count; i++) {
                // The same ADD_OBJECT signal instance is reused for each copy. Its parameters are
                // cleared first so values from the previous copy are not carried over.
                Signal signal = GameSignals.ADD_OBJECT;
                signal.ClearParameters();
                signal.AddParameter("TileItemStaticData", tileData);
                signal.AddParameter("MinTilePosition", selectors[i].MinTilePosition);
                signal.AddParameter("Orientation", orientation);
                signal.Dispatch();
            }
        }

        /// <summary>
        /// Every selector is recycled, including the first. firstSelector keeps pointing at the
        /// recycled object until the next Begin replaces it.
        /// </summary>
        public void End() {
            for (int i = 0; i < selectors.Count; i++) {
                selectors[i].Hide();
                selectors[i].Recycle();
            }
            selectors.Clear();
        }
    }
}
