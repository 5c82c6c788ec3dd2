/*
 * A zone creation process that, just before a zone drag starts, dispatches signals setting the
 * automatic toilet gender and staff-only flag to the values given at construction. It also returns
 * false for CloseSubPanelsBeforeStart.
 */
namespace Game
{
    internal class ToiletZoneInputProcess : ZoneCreationProcess
    {
        private readonly Gender gender;
        private readonly bool staffOnly;

        public ToiletZoneInputProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo, Gender gender, bool staffOnly)
            : base(tileSelector, zoneSelector, pointerInfo)
        {
            this.gender = gender;
            this.staffOnly = staffOnly;
        }

        public override bool CloseSubPanelsBeforeStart
        {
            get { return false; }
        }

        protected override void BeforeCreateZone()
        {
            global::Common.Signal.Signal signal = GameSignals.CHANGE_TOILET_AUTO_GENDER;
            // The gender signal is shared, so its parameters are cleared before use.
            signal.ClearParameters();
            signal.AddParameter(ParameterId.GENDER, gender);
            signal.Dispatch();

            GameSignals.CHANGE_TOILET_AUTO_STAFF_ONLY.Dispatch(staffOnly);
        }
    }
}
