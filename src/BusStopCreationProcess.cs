/*
 * Zone-creation process for bus stops. In ZoneCreationProcess's BeforeCreateZone hook it
 * dispatches CHANGE_BUS_STOP_AUTO_YEAR_LEVEL, carrying the year level fixed at construction.
 */
namespace Game
{
    using Common.Signal;

    internal class BusStopCreationProcess : ZoneCreationProcess
    {
        private readonly int yearLevel;

        public BusStopCreationProcess(TileSelector tileSelector,
                                      ZoneSelector zoneSelector,
                                      PointerInfoDisplay pointerInfo,
                                      int yearLevel) : base(tileSelector, zoneSelector, pointerInfo)
        {
            this.yearLevel = yearLevel;
        }

        protected override void BeforeCreateZone()
        {
            GameSignals.CHANGE_BUS_STOP_AUTO_YEAR_LEVEL.Dispatch(this.yearLevel);
        }
    }
}
