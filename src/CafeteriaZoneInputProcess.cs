/*
 * Zone-creation process for cafeterias. In the BeforeCreateZone hook it dispatches
 * CHANGE_CAFETERIA_AUTO_STAFF_ONLY with the staff-only flag fixed at construction. It also
 * overrides CloseSubPanelsBeforeStart to return false.
 */
namespace Game
{
    using Common.Signal;

    internal class CafeteriaZoneInputProcess : ZoneCreationProcess
    {
        private readonly bool staffOnly;

        public CafeteriaZoneInputProcess(TileSelector tileSelector,
                                         ZoneSelector zoneSelector,
                                         PointerInfoDisplay pointerInfo,
                                         bool staffOnly) : base(tileSelector, zoneSelector, pointerInfo)
        {
            this.staffOnly = staffOnly;
        }

        public override bool CloseSubPanelsBeforeStart => false;

        protected override void BeforeCreateZone()
        {
            GameSignals.CHANGE_CAFETERIA_AUTO_STAFF_ONLY.Dispatch(this.staffOnly);
        }
    }
}
