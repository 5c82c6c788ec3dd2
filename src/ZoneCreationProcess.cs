/*
 * Lets the user drag out a rectangular zone of type TileItemId, then requests it through
 * CREATE_ZONE. While idle, a tile selector follows the cursor and is valid over a grid tile that
 * has no zone, or a zone of the same type. A left press on a valid tile looks up the zone's static
 * data for its colour, runs the BeforeCreateZone hook, and starts the zone selector. During a drag
 * the zone and a width-by-length label update each frame; a right press cancels, and a left
 * release either dispatches CREATE_ZONE or plays an error sound. Start must run before Process,
 * because it fetches the grid.
 */
using Common;
using UnityEngine;

namespace Game
{
    internal class ZoneCreationProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;

        public TileSelector TileSelector
        {
            get { return tileSelector; }
        }
        private readonly ZoneSelector zoneSelector;
        private TileGrid grid;
        private readonly PointerInfoDisplay pointerInfo;
        /// <summary>
        /// Sound played on an invalid release at the end of a drag, and on a release over an
        /// invalid tile.
        /// </summary>
        private const string ERROR_SOUND_ID = "NoFundsUI";
        bool dragging;
        /// <summary>
        /// Two-slot template filled with the width and length by UpdatePointerInfo.
        /// </summary>
        private readonly FormattedText dimensionLabel = new FormattedText("{0} x {1}", 2);

        public ZoneCreationProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo)
        {
            this.tileSelector = tileSelector;
            this.zoneSelector = zoneSelector;
            this.pointerInfo = pointerInfo;
        }

        public override void Start()
        {
            grid = TileUtils.Grid;
            Assertion.AssertNotNull(grid);
            tileSelector.MoveToMousePosition();
            tileSelector.Show();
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
                UpdatePointerInfo();
                // The zone and label are updated first, then a right press throws the drag away
                // through Cancel.
                if (Input.GetMouseButtonDown(PointerInfo.RIGHT_BUTTON))
                {
                    Cancel();
                    return;
                }

                if (Input.GetMouseButtonUp(PointerInfo.LEFT_BUTTON))
                {
                    // The flag is cleared before the tile selector is refreshed, so it goes back
                    // to idle tracking.
                    dragging = false;
                    UpdateTileSelector();
                    tileSelector.Show();
                    // Validity of the dragged zone decides between creation and the error sound;
                    // in both cases the zone ends and the pointer info hides.
                    if (zoneSelector.IsValid())
                    {
                        global::Common.Signal.Signal signal = GameSignals.CREATE_ZONE;
                        signal.ClearParameters();
                        signal.AddParameter(ParameterId.ZONE_TYPE, TileItemId);
                        signal.AddParameter(ParameterId.MIN_TILE_POSITION, zoneSelector.Min);
                        signal.AddParameter(ParameterId.MAX_TILE_POSITION, zoneSelector.Max);
                        signal.Dispatch();
                    }
                    else
                    {
                        GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter(ERROR_SOUND_ID, true));
                    }

                    zoneSelector.EndZone();
                    pointerInfo.Hide();
                    return;
                }
            }
            else
            {
                UpdateTileSelector();

                if (Input.GetMouseButtonDown(0))
                {
                    if (tileSelector.Valid)
                    {
                        dragging = true;
                        tileSelector.Hide();
                        // The zone type's static data supplies the preview colour passed to
                        // StartZone.
                        global::Common.Query.IQueryRequest request = global::Common.Query.QuerySystem.Start("GetZoneStaticData");
                        request.AddParameter(ParameterId.ZONE_TYPE, TileItemId);
                        ZoneStaticData zoneStaticData = global::Common.Query.QuerySystem.Complete<ZoneStaticData>(request);
                        // Runs before StartZone, so subclasses can send settings before the zone
                        // selection begins.
                        BeforeCreateZone();
                        zoneSelector.StartZone(zoneStaticData.Color, "Zones", GameSignals.ZONE_DIMENSION_CHANGED.Name, TileItemId);
                        // The label stays empty until the next frame's UpdatePointerInfo fills in
                        // the dimensions.
                        pointerInfo.SetLabel(string.Empty);
                        pointerInfo.Show();
                    }
                }

                // While idle, releasing the button over an invalid tile plays the error sound.
                if (Input.GetMouseButtonUp(0))
                {
                    if (!tileSelector.Valid)
                    {
                        GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter(ERROR_SOUND_ID, true));
                    }
                }
            }
        }

        protected virtual void BeforeCreateZone()
        {
        }

        private void UpdateTileSelector()
        {
            tileSelector.MoveToMousePosition();
            Tile tile = grid.GetTile(tileSelector.CurrentPosition);
            UpdateTileSelectorProcess(tile);
        }

        /// <summary>
        /// Virtual so subclasses can replace the validity rule. By default: no tile means invalid;
        /// a tile with no zone item means valid; a tile whose zone item has id TileItemId is valid;
        /// a zone item of any other type is invalid.
        /// </summary>
        protected virtual void UpdateTileSelectorProcess(Tile tile)
        {
            if (tile == null)
            {
                tileSelector.MarkAsInvalid();
                return;
            }

            TileItem item = tile.GetItem("Zones");

            if (item != null)
            {
                if (item.Data.Id == TileItemId)
                {
                    tileSelector.MarkAsValid();
                    return;
                }

                tileSelector.MarkAsInvalid();
                return;
            }

            tileSelector.MarkAsValid();
        }

        private void UpdatePointerInfo()
        {
            // Both spans count inclusive tiles and use Abs, so corner order does not matter; for
            // example Min (2,5) and Max (4,5) give width 3 and length 1, shown as "3 x 1".
            int width = Mathf.Abs(zoneSelector.Max.x - zoneSelector.Min.x) + 1;
            dimensionLabel.SetParameter(0, width.ToString());
            int length = Mathf.Abs(zoneSelector.Max.y - zoneSelector.Min.y) + 1;
            dimensionLabel.SetParameter(1, length.ToString());
            pointerInfo.SetLabel(dimensionLabel.ToString());
            // The cost shown during a zone drag is always set to 0.
            pointerInfo.SetCost(0);
        }

        public override void Pause()
        {
            // Pause clears the drag flag and hides both displays, so a later Resume shows the tile
            // selector again.
            dragging = false;
            tileSelector.Hide();
            pointerInfo.Hide();
        }

        public override void Resume()
        {
            if (!dragging)
            {
                tileSelector.Show();
            }
        }

        /// <summary>
        /// Shared by the right-press path in Process. It returns to idle, ends any zone in
        /// progress, and hides the dimension label.
        /// </summary>
        public override void Cancel()
        {
            dragging = false;
            UpdateTileSelector();
            tileSelector.Show();
            zoneSelector.EndZone();
            pointerInfo.Hide();
        }
    }
}
