/*
 * Lets the user drag a rectangle on the tile grid and passes its Min and Max corners to the
 * callback when a valid rectangle is released. While idle, a tile selector follows the cursor and
 * is marked valid only over a tile the grid returns. A left press on a valid tile hides it and
 * starts the zone selector with the given colour and dimension signal name. During a drag each
 * frame updates the zone; a right press cancels, and a left release restores the tile selector,
 * reports the zone if it is valid and ends it. Start must run before Process, because it fetches
 * the grid.
 */
using Common;
using Common.Math;
using UnityEngine;
using UnityEngine.Assertions.Must;

namespace Game
{
    internal class RectangularBoundsProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly ZoneSelector zoneSelector;
        private TileGrid grid;
        private readonly System.Action<IntVector2, IntVector2> dragFinishedAction;
        private readonly string dimensionChangedSignalName;
        bool dragging;
        private readonly Color tileSelectorColor;

        public RectangularBoundsProcess(TileSelector tileSelector, ZoneSelector zoneSelector, string dimensionChangedSignalName, Color tileSelectorColor
            , System.Action<IntVector2, IntVector2> dragFinishedAction)
        {
            this.tileSelector = tileSelector;
            this.zoneSelector = zoneSelector;
            this.dimensionChangedSignalName = dimensionChangedSignalName;
            this.tileSelectorColor = tileSelectorColor;
            this.dragFinishedAction = dragFinishedAction;
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Assertion.AssertNotNull(grid);
            tileSelector.MoveToMousePosition();
            // Switches the shared zone selector to rectangular rather than linear selection.
            zoneSelector.LinearSelection = false;
        }

        public override bool SuspendIfOverUi
        {
            get { return !dragging; }
        }

        public override void Process()
        {
            if (dragging)
            {
                zoneSelector.UpdateZone();

                // The zone is updated first, then a right press discards the whole drag through
                // Cancel.
                if (Input.GetMouseButtonDown(PointerInfo.RIGHT_BUTTON))
                {
                    Cancel();
                    return;
                }

                if (Input.GetMouseButtonUp(PointerInfo.LEFT_BUTTON))
                {
                    // The flag is cleared before the tile selector is refreshed, so it returns to
                    // its idle, cursor-following state.
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();
                    // When the zone is invalid, the drag ends without calling the callback.
                    if (zoneSelector.IsValid())
                    {
                        dragFinishedAction(zoneSelector.Min, zoneSelector.Max);
                    }

                    zoneSelector.EndZone();
                    return;
                }
            }
            else
            {
                UpdateTileSelector();

                if (Input.GetMouseButtonDown(PointerInfo.LEFT_BUTTON))
                {
                    // A press over a spot with no tile is ignored, so a drag can only begin on a
                    // valid tile.
                    if (tileSelector.Valid)
                    {
                        dragging = true;
                        tileSelector.Hide();
                        zoneSelector.StartZone(tileSelectorColor, null, dimensionChangedSignalName, null);
                    }
                }
            }
        }

        /// <summary>
        /// Also used by the right-press path in Process; it puts the selector back into its idle
        /// state and ends any zone in progress.
        /// </summary>
        public override void Cancel()
        {
            dragging = false;
            UpdateTileSelector();
            tileSelector.Show();
            zoneSelector.EndZone();
        }

        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();
            // Validity depends only on whether the grid returns a tile at the selector's position.
            Tile tile = grid.GetTile(tileSelector.CurrentPosition);
            if (tile == null)
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();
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
    }
}
