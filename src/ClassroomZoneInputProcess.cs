/*
 * A zone creation process that dispatches CHANGE_AUTO_YEAR_LEVEL with its fixed year level just
 * before the base creates the zone. It also leaves open sub-panels untouched when it starts.
 */
namespace Game
{
    /// <summary>
    /// Work zone creation process only for classrooms
    /// </summary>
    internal class ClassroomZoneInputProcess : ZoneCreationProcess
    {
        private readonly int yearLevel;

        public ClassroomZoneInputProcess(TileSelector tileSelector, ZoneSelector zoneSelector, PointerInfoDisplay pointerInfo, int yearLevel) : base(tileSelector, zoneSelector, pointerInfo)
        {
            this.yearLevel = yearLevel;
        }

        public override bool CloseSubPanelsBeforeStart
        {
            get { return false; }
        }

        protected override void BeforeCreateZone()
        {
            GameSignals.CHANGE_AUTO_YEAR_LEVEL.Dispatch(yearLevel);
        }
    }
}
