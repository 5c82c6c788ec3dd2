/*
 * Builds the mini info panels for cafeteria–classroom links and drives the link selectors each
 * frame. PrepareMiniPanels walks cafeteria zones, then classroom zones. For each usable zone it
 * asks one shared resolver for CLASSROOM_TO_CAFETERIA assignments and, when any exist, dispatches
 * CREATE_ZONE_LINK_PANEL with the matching prefab. Signals wired in the constructor set a lock
 * flag that pauses the subject selector in Update, and an unlink switch forwarded to the
 * assignment selector.
 */
using Common;

namespace Game {

  public class CafeteriaToClassroomZoneLinkStrategy : ZoneLinkHandlerStrategy {
    private const string CAFETERIA_PANEL_PREFAB = "CafeteriaZoneLinkPanel";
    private const string CLASSROOM_PANEL_PREFAB = "ClassroomZoneLinkPanel";

    /// <summary>
    /// One resolver serves both zone types; its Assignee is overwritten before every read of Zones,
    /// so each read answers only for the zone just set.
    /// </summary>
    private readonly AssignedZonesResolver cafeteriaToClassroomResolver = new AssignedZonesResolver(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA);

    /// <summary>
    /// Set and cleared only by the lock and unlock signals; false until the first lock arrives.
    /// </summary>
    private bool subjectSelectorLocked;

    private SimpleList<Zone> cafeteriaZones;

    private SimpleList<Zone> classroomZones;

    public CafeteriaToClassroomZoneLinkStrategy(ZoneLinkColors colors) : base(ZoneType.CAFETERIA, ZoneType.CLASS, ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, colors, isStudentAgent: true) {
      GameSignals.LOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR.AddListener(a => subjectSelectorLocked = true);
      GameSignals.UNLOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR.AddListener(a => subjectSelectorLocked = false);
      GameSignals.SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED.AddListener(SetUnlinkEnabled);
    }

    protected override void PrepareMiniPanels() {
      PrepareCafeteriaPanels();
      PrepareClassroomPanels();
    }

    private void PrepareCafeteriaPanels() {
      // The zone list is fetched once and reused; a null result leaves the field null, so the
      // fetch is retried on the next call.
      if (cafeteriaZones == null) {
        cafeteriaZones = ZoneUtils.GetZonesOfType(ZoneType.CAFETERIA.Id);
      }
      if (cafeteriaZones == null) {
        return;
      }
      for (var i = 0; i < cafeteriaZones.Count; i++) {
        PrepareCafeteriaPanel(cafeteriaZones[i]);
      }
    }

    private void PrepareCafeteriaPanel(Zone cafeteriaZone) {
      if (!cafeteriaZone.IsUsable) {
        return;
      }
      cafeteriaToClassroomResolver.Assignee = cafeteriaZone;
      var result = cafeteriaToClassroomResolver.Zones;
      // A zone with no resolved assignments gets no panel at all.
      if (result.HasValue) {
        var parameter = new CreateZoneLinkPanel(CAFETERIA_PANEL_PREFAB, cafeteriaZone, result.Value);
        ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameter);
      }
    }

    private void PrepareClassroomPanels() {
      if (classroomZones == null) {
        classroomZones = ZoneUtils.GetZonesOfType(ZoneType.CLASS.Id);
      }
      if (classroomZones == null) {
        return;
      }
      for (var i = 0; i < classroomZones.Count; i++) {
        PrepareClassroomPanel(classroomZones[i]);
      }
    }

    private void PrepareClassroomPanel(Zone classroomZone) {
      if (!classroomZone.IsUsable) {
        return;
      }
      cafeteriaToClassroomResolver.Assignee = classroomZone;
      var result = cafeteriaToClassroomResolver.Zones;
      if (result.HasValue) {
        var parameter = new CreateZoneLinkPanel(CLASSROOM_PANEL_PREFAB, classroomZone, result.Value);
        ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameter);
      }
    }

    public override void Update() {
      // While locked, the subject selector is frozen, but the assignment selector below still
      // updates.
      if (!subjectSelectorLocked) {
        ZoneSubjectSelector?.Update();
      }

      ZoneAssignmentSelector?.Update();
    }

    private void SetUnlinkEnabled(bool enabled) {
      // If no assignment selector exists when the signal arrives, the value is dropped rather than
      // kept for later.
      if (ZoneAssignmentSelector != null) {
        ZoneAssignmentSelector.UnlinkEnabled = enabled;
      }
    }
  }

}
