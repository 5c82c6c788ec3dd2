/*
 * Acts like the rectangular input process, but overrides CreateObjects with an empty body, so that
 * step does nothing.
 */
namespace Game
{
    internal class RulerInputProcess : RectangularInputProcess
    {
        public RulerInputProcess(TileSelector tileSelector, ZoneSelector areaSelector, PointerInfoDisplay pointerInfo) : base(tileSelector, areaSelector, pointerInfo)
        {
        }

        protected override void CreateObjects()
        {
        }
    }
}
