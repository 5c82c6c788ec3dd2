namespace Game
{
    /// <summary>
    /// The faculty lounges' report: a row for each faculty lounge, filled when it opens
    /// (OPEN_FACULTY_LOUNGE_REPORT).
    /// </summary>
    public class FacultyLoungeReportHandler : ReportHandler<FacultyLoungeReportGridRow>
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OPEN_FACULTY_LOUNGE_REPORT, OnOpen);
            ZoneType = ZoneType.FACULTY_LOUNGE;
            PrefabName = "FacultyLoungeReportGridRow";
        }
    }
}
