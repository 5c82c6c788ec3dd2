/*
 * Opens the zone-link view on Start, sending the assignment type that was wrapped once at
 * construction, and closes it on Pause. Process does nothing per frame.
 */
using Common;
using Common.Signal;

namespace Game
{
    public class ZoneLinkInputProcess : InputProcessAdapter
    {
        private readonly ValueTypeWrapper<ZoneAssignmentType> assignmentTypeWrapper;

        public ZoneLinkInputProcess(ZoneAssignmentType assignmentType)
        {
            assignmentTypeWrapper = new ValueTypeWrapper<ZoneAssignmentType>(assignmentType);
        }

        public override void Start()
        {
            Signal signal = GameSignals.OPEN_ZONE_LINK;
            signal.ClearParameters();
            // The same wrapper instance is sent on every Start.
            signal.AddParameter("ZoneAssignmentType", this.assignmentTypeWrapper);
            signal.Dispatch();
        }

        public override void Process() {}

        public override void Pause()
        {
            GameSignals.CLOSE_ZONE_LINK.Dispatch();
        }

        public override bool SuspendIfOverUi => false;
    }
}
