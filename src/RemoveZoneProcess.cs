/*
 * Highlights the zone under the cursor in a removal colour, and on a left click dispatches signals
 * that remove that zone and its ambient player. Each Process call resolves the tile under the
 * mouse. ChangeCurrentZone resets the old zone's colour before tinting the new one, so at most one
 * zone carries the highlight. Start and Pause both clear it.
 */
using Common;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class RemoveZoneProcess : InputProcessAdapter
    {
        readonly Camera referenceCamera;

        readonly Color removeZoneColor;

        /// <summary>
        /// Static, so all instances share it; it is fetched only on the first Start that finds it
        /// null.
        /// </summary>
        private static TileGrid GRID;

        private Zone currentZone;

        public RemoveZoneProcess(Camera referenceCamera, Color removeZoneColor)
        {
            this.referenceCamera = referenceCamera;
            this.removeZoneColor = removeZoneColor;
        }

        public override void Start()
        {
            if (GRID == null)
            {
                GRID = TileUtils.Grid;
            }

            ChangeCurrentZone(null);
        }

        public override void Process()
        {
            ResolveCurrentZone();
            if (Input.GetMouseButtonDown(PointerInfo.LEFT_BUTTON))
            {
                RemoveSelectedZone();
            }
        }

        private void ResolveCurrentZone()
        {
            Vector3 mousePosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0f;
            Tile tile = GRID.ResolveTileAtWorld(mousePosition);
            // A cursor off the grid yields a null tile, which clears the highlight.
            ChangeCurrentZone((tile == null) ? null : tile.Zone);
        }

        private void ChangeCurrentZone(Zone newZone)
        {
            // When the cursor stays over the same zone, no colour signals are sent again each
            // frame.
            if (currentZone == newZone)
            {
                return;
            }

            if (currentZone != null)
            {
                ZoneManager.RESET_ZONE_COLOR.Dispatch(new ResetZoneColor(currentZone));
            }

            currentZone = newZone;

            if (currentZone != null)
            {
                ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(currentZone, removeZoneColor));
            }
        }

        private void RemoveSelectedZone()
        {
            // Clicking where there is no zone does nothing.
            if (currentZone == null)
            {
                return;
            }

            GameSignals.REMOVE_AMBIENT_PLAYER.Dispatch(new ZoneDetailsParameter(currentZone.Id, currentZone.Type));

            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(currentZone.Id, currentZone.Type));

            // Sent after both removal signals.
            GameSignals.UI_CLICKED.Dispatch();
        }

        public override void Pause()
        {
            ChangeCurrentZone(null);
        }
    }
}
