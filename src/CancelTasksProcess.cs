/*
 * Lets the player drag out a rectangle of tiles and cancel the tasks inside it. Start checks the
 * tile under the cursor. If that tile is on the grid, the zone begins at once. If not, the process
 * completes immediately. While dragging, Process refreshes the zone every frame. Releasing the
 * right button cancels the tasks in a valid zone, and pressing the left button abandons the
 * selection. Both paths end the zone and then call Complete, which hides the selector and
 * dispatches POP_POINTER_BEHAVIOUR.
 */
using UnityEngine;

namespace Game
{
    internal class CancelTasksProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly ZoneSelector zoneSelector;
        private TileGrid grid;
        private readonly string dimensionChangedSignalName;
        /// <summary>
        /// Set only after Start found a valid tile, and cleared when the selection ends. It drives
        /// SuspendIfOverUi and decides whether Resume shows the tile selector.
        /// </summary>
        private bool dragging;
        private readonly Color tileSelectorColor;

        public CancelTasksProcess(TileSelector tileSelector, ZoneSelector zoneSelector, string dimensionChangedSignalName, Color tileSelectorColor)
        {
            this.tileSelector = tileSelector;
            this.zoneSelector = zoneSelector;
            this.dimensionChangedSignalName = dimensionChangedSignalName;
            this.tileSelectorColor = tileSelectorColor;
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Common.Assertion.AssertNotNull(grid);

            tileSelector.MoveToMousePosition();
            tileSelector.Show();
            // A free rectangular zone, not the straight-line selection that LinearInputProcess
            // requests.
            zoneSelector.LinearSelection = false;
            dragging = false;

            UpdateTileSelector();
            // No click is needed to begin. The zone starts from the cursor tile as soon as the
            // process starts, unless that tile is off the grid.
            if (tileSelector.Valid)
            {
                dragging = true;
                tileSelector.Hide();
                // The null argument passes no tile layer, unlike LinearInputProcess, which passes
                // the item's layer.
                zoneSelector.StartZone(tileSelectorColor, null, dimensionChangedSignalName);
            }
            else
            {
                Complete();
            }
        }

        public override bool SuspendIfOverUi
        {
            // Returning false while dragging keeps the process running when the pointer crosses
            // UI, so an open zone is not frozen halfway.
            get { return !dragging; }
        }

        public override void Process()
        {
            // This check comes before the dragging branch, so a left press ends the process
            // whether or not a zone is open.
            if (Input.GetMouseButtonDown(0))
            {
                // Cancel task selection by left clicking.
                dragging = false;
                UpdateTileSelector();
                tileSelector.Show();
                zoneSelector.EndZone();
                Complete();
            }
            else if (dragging)
            {
                zoneSelector.UpdateZone();
                if (Input.GetMouseButtonUp(1))
                {
                    // End selection by right clicking
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();

                    // An invalid zone still gets EndZone and Complete, but no cancel signals are
                    // sent.
                    if (zoneSelector.IsValid())
                    {
                        CancelTasks(zoneSelector.Min, zoneSelector.Max);
                    }

                    zoneSelector.EndZone();
                    Complete();
                }
            }
        }

        private void Complete()
        {
            // Pause hides the tile selector, which was just shown by the caller.
            Pause();
            GameSignals.POP_POINTER_BEHAVIOUR.Dispatch();
        }

        private static void CancelTasks(Common.Math.IntVector2 min, Common.Math.IntVector2 max)
        {
            // First the worker priority marker covering the whole rectangle is removed, then the
            // task cancellation is sent with the same inclusive bounds.
            GameSignals.REMOVE_PRIORITY_MARKER.Dispatch(new PriorityTaskPosition(min, max, TaskPriorityActor.WORKER.Id));

            var signal = GameSignals.CANCEL_TASKS_WITHIN_BOUNDS;
            // The signal object is shared, so parameters from an earlier dispatch are cleared
            // before the bounds are added.
            signal.ClearParameters();
            signal.AddParameter("MinTilePosition", min);
            signal.AddParameter("MaxTilePosition", max);

            signal.Dispatch();
        }

        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = grid.GetTile(tileSelector.CurrentPosition);
            // GetTile yields null for positions outside the grid. That is the only case treated as
            // invalid here.
            if (tile == null)
            {
                tileSelector.MarkAsInvalid();
            }
            else
            {
                tileSelector.MarkAsValid();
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
    }
}
