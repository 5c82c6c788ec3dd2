namespace Game
{
    /// <summary>
    /// The toilets' report: a row for each toilet zone, filled when it opens (OPEN_TOILET_REPORT).
    /// </summary>
    public class ToiletReportHandler : ReportHandler<ToiletReportGridRow>
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OPEN_TOILET_REPORT, OnOpen);
            StaffType = StaffType.JANITOR;
            ZoneType = ZoneType.TOILET;
            PrefabName = "ToiletReportGridRow";
        }
    }
}
