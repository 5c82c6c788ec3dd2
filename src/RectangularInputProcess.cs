/*
 * Reuses the base linear input process, but once the base Start has run it switches the area
 * selector to rectangular selection.
 */
using UnityEngine;

namespace Game
{
    internal class RectangularInputProcess : LinearInputProcess
    {
        public RectangularInputProcess(TileSelector tileSelector, ZoneSelector areaSelector, PointerInfoDisplay pointerInfo) : base(tileSelector, areaSelector, pointerInfo)
        {
        }

        public override void Start()
        {
            base.Start();
            AreaSelector.LinearSelection = false;
        }
    }
}
