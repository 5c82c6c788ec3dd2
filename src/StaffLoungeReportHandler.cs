namespace Game
{
    /// <summary>
    /// The staff lounges' report: a lounge row (as the faculty lounges') for each staff lounge,
    /// filled when it opens (OPEN_STAFF_LOUNGE_REPORT).
    /// </summary>
    public class StaffLoungeReportHandler : ReportHandler<FacultyLoungeReportGridRow>
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OPEN_STAFF_LOUNGE_REPORT, OnOpen);
            ZoneType = ZoneType.STAFF_LOUNGE;
            PrefabName = "FacultyLoungeReportGridRow";
        }
    }
}
