/*
 * Places copies of a tile item over a dragged rectangle, one object per tile. While idle, the tile
 * selector tracks the cursor and is valid where the item's layer can be built on the tile. A left
 * press on a valid tile starts a zone. A left release checks funds, spends them and dispatches
 * ADD_OBJECT for each tile of a valid zone. A right press cancels the drag. For worker task items,
 * Start also resolves the BuildItem data, whose layer and drag signal are then used in place of
 * the item's own.
 */
using Common.Math;

using UnityEngine;

using Input = UnityEngine.Input;

namespace Game
{
    /// <summary>
    /// Input process for creating Unity game objects representing tile item tasks.
    /// </summary>
    internal class LinearInputProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly ZoneSelector areaSelector;
        private TileGrid grid;
        private readonly PointerInfoDisplay pointerInfo;
        /// <summary>
        /// Reused argument array for the spending entry: quantity text, then item id.
        /// </summary>
        private readonly object[] parameters = new object[2];
        private TileItemStaticData tileItemData;
        private TileItemStaticData buildItemData;
        /// <summary>
        /// Two placeholders, width then height in tiles.
        /// </summary>
        private readonly Common.FormattedText dimensionLabel = new Common.FormattedText("{0} x {1}", 2);
        private bool dragging;
        /// <summary>
        /// One instance is changed in place for every ADD_OBJECT dispatch.
        /// </summary>
        private readonly IntVector2 position = new IntVector2();

        public LinearInputProcess(TileSelector tileSelector, ZoneSelector areaSelector, PointerInfoDisplay pointerInfo)
        {
            this.tileSelector = tileSelector;
            this.areaSelector = areaSelector;
            this.pointerInfo = pointerInfo;
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Common.Assertion.AssertNotNull(grid);

            tileSelector.MoveToMousePosition();
            tileSelector.Show();
            areaSelector.LinearSelection = true;

            tileItemData = TileUtils.ResolveStaticData(TileItemId);
            buildItemData = null;
            // A worker task must name its BuildItem. An empty value fails the assertion.
            if (tileItemData.WorkerTask)
            {
                string buildItem = tileItemData.GetProperty("BuildItem");
                Common.Assertion.AssertNotEmpty(buildItem);

                buildItemData = TileUtils.ResolveStaticData(buildItem);
            }
        }

        public override bool SuspendIfOverUi
        {
            get { return !dragging; }
        }

        public override void Process()
        {
            if (dragging)
            {
                areaSelector.UpdateZone();
                UpdatePointerInfo();

                // The right press is checked first, so a frame with both a right press and a left
                // release cancels the drag.
                if (Input.GetMouseButtonDown(1))
                {
                    // Cancel selection by right clicking.
                    Cancel();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // End selection by releasing left click.
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();
                    if (areaSelector.IsValid())
                    {
                        CreateObjects();
                    }
                    areaSelector.EndZone();
                    pointerInfo.Hide();
                }
            }
            else
            {
                UpdateTileSelector();
                if (Input.GetMouseButtonDown(0) && tileSelector.Valid)
                {
                    // Begin selection by clicking with the left mouse button.
                    dragging = true;
                    tileSelector.Hide();
                    Color color;
                    // The zone colour is parsed from a fixed HTML string on every new drag.
                    ColorUtility.TryParseHtmlString("#4AFF62FF", out color);
                    if (buildItemData != null)
                    {
                        areaSelector.StartZone(color, buildItemData.TileLayer, buildItemData.DragSignal);
                    }
                    else
                    {
                        areaSelector.StartZone(color, tileItemData.TileLayer, tileItemData.DragSignal);
                    }

                    // The label starts empty. The next frame's UpdatePointerInfo fills in
                    // dimensions and cost.
                    pointerInfo.SetLabel(string.Empty);
                    pointerInfo.Show();
                }
            }
        }

        private void UpdatePointerInfo()
        {
            // Bounds are inclusive. Example: Min (2,3) and Max (5,3) give width 4, height 1 and
            // the label "4 x 1".
            int width = Mathf.Abs(areaSelector.Max.x - areaSelector.Min.x) + 1; ;
            dimensionLabel.SetParameter(0, width.ToString());

            int height = Mathf.Abs(areaSelector.Max.y - areaSelector.Min.y) + 1;
            dimensionLabel.SetParameter(1, height.ToString());

            pointerInfo.SetLabel(dimensionLabel.ToString());
            pointerInfo.SetCost(TotalCost);
        }

        protected ZoneSelector AreaSelector
        {
            get { return areaSelector; }
        }

        protected virtual void CreateObjects()
        {
            int price = TileItemStaticDataExtensions.GetModifiedPrice(tileItemData);
            // Free items skip the funds check entirely and go straight to placement.
            if (price > 0)
            {
                // Example: a 4 x 1 zone at price 10 gives quantity 4 and cost 40. With 30 in
                // funds, nothing is placed and the shortfall text is shown.
                int quantity = (areaSelector.Max.x - areaSelector.Min.x + 1) * (areaSelector.Max.y - areaSelector.Min.y + 1);
                int totalCost = quantity * price;
                int currentFunds = GameQueries.GET_FUNDS.Execute();
                if (currentFunds < totalCost)
                {
                    // Display text that you don't have enough.
                    GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(LocalizationCenter.GetTranslation("NotEnoughFunds"), false));
                    return;
                }
                else
                {
                    parameters[0] = quantity.ToString();
                    parameters[1] = tileItemData.Id;
                    // Funds are spent once for the whole zone, before any object is dispatched.
                    // TotalCost recomputes the same product.
                    GameSignals.USE_FUNDS.Dispatch(new FundParameters(TotalCost, tileItemData.Id, "DailySpending.MultipleEntries", parameters, true));
                }
            }

            // Every tile in the inclusive rectangle gets its own ADD_OBJECT facing DOWN, including
            // tiles that may not be buildable.
            for (int x = areaSelector.Min.x; x <= areaSelector.Max.x; ++x)
            {
                for (int y = areaSelector.Min.y; y <= areaSelector.Max.y; ++y)
                {
                    position.x = x;
                    position.y = y;
                    var signal = GameSignals.ADD_OBJECT;
                    // The shared signal is cleared before new arguments are added, so none are
                    // left over from the previous tile.
                    signal.ClearParameters();
                    signal.AddParameter("TileItemStaticData", tileItemData);
                    signal.AddParameter("MinTilePosition", position);
                    signal.AddParameter("Orientation", ObjectOrientation.DOWN);
                    signal.Dispatch();
                }
            }
        }

        private int TotalCost
        {
            get
            {
                int price = TileItemStaticDataExtensions.GetModifiedPrice(tileItemData);
                // A zero price yields 0, so the pointer shows no cost.
                if (tileItemData == null || price == 0)
                {
                    return 0;
                }
                return (areaSelector.Max.x - areaSelector.Min.x + 1) * (areaSelector.Max.y - areaSelector.Min.y + 1) * price;
            }
        }

        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = grid.GetTile(tileSelector.CurrentPosition);
            if (tile == null)
            {
                tileSelector.MarkAsInvalid();
            }
            else
            {
                // The same layer choice as StartZone: the build item's layer when there is one,
                // otherwise the item's own.
                if (TileLayers.CanBuild(buildItemData != null ? buildItemData.TileLayer : tileItemData.TileLayer, tile))
                {
                    tileSelector.MarkAsValid();
                }
                else
                {
                    tileSelector.MarkAsInvalid();
                }
            }
        }

        public override void Pause()
        {
            tileSelector.Hide();
        }

        public override void Resume()
        {
            if (!dragging)
            {
                tileSelector.Show();
            }
        }

        /// <summary>
        /// Also reached by a right press mid-drag. It restores the idle selector and ends the zone
        /// without creating anything.
        /// </summary>
        public override void Cancel()
        {
            dragging = false;
            UpdateTileSelector();
            tileSelector.Show();
            areaSelector.EndZone();
            pointerInfo.Hide();
        }
    }
}
