/*
 * Same panel-building flow as the other link strategies, keyed on CLASSROOM_TO_COMMON_AREA
 * assignments. Common-area zones are processed first, then classrooms. Each usable zone with
 * resolved assignments gets a CREATE_ZONE_LINK_PANEL dispatch using its own prefab name. Unlike
 * the cafeteria strategy, it adds no signal listeners and does not override Update.
 */
using Common;

namespace Game {
  /// <summary>
  /// Links classrooms to common areas; students walk the links.
  /// </summary>
  public class CommonAreaToClassroomZoneLinkStrategy : ZoneLinkHandlerStrategy {
    /// <summary>
    /// Shared by both panel loops; Assignee must be set immediately before reading Zones, because
    /// each read answers for the last assignee only.
    /// </summary>
    private readonly AssignedZonesResolver commonAreaToClassroomResolver = new AssignedZonesResolver(ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA);

    private SimpleList<Zone> commonAreaZones;

    private SimpleList<Zone> classroomZones;

    private const string COMMON_AREA_PANEL_PREFAB = "CommonAreaZoneLinkPanel";
    private const string CLASSROOM_PANEL_PREFAB = "ClassroomZoneLinkPanel";

    public CommonAreaToClassroomZoneLinkStrategy(ZoneLinkColors colors) : base(ZoneType.COMMON_AREA, ZoneType.CLASS, ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA, colors, isStudentAgent: true) {

    }

    protected override void PrepareMiniPanels() {
      PrepareCommonAreaPanels();
      PrepareClassroomPanels();
    }

    private void PrepareCommonAreaPanels() {
      // Cached after the first non-null lookup; a null result is retried on the next
      // PrepareMiniPanels call.
      if (commonAreaZones == null) {
        commonAreaZones = ZoneUtils.GetZonesOfType(ZoneType.COMMON_AREA.Id);
      }
      if (commonAreaZones == null) {
        return;
      }
      for (var i = 0; i < commonAreaZones.Count; i++) {
        PrepareCommonAreaPanel(commonAreaZones[i]);
      }
    }

    private void PrepareCommonAreaPanel(Zone commonAreaZone) {
      // Zones that are not usable are skipped before the resolver is touched, so they show no mini
      // panel.
      if (!commonAreaZone.IsUsable) {
        return;
      }
      commonAreaToClassroomResolver.Assignee = commonAreaZone;
      var result = commonAreaToClassroomResolver.Zones;
      // No panel is created when the resolver yields no value.
      if (result.HasValue) {
        var parameter = new CreateZoneLinkPanel(COMMON_AREA_PANEL_PREFAB, commonAreaZone, result.Value);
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
      // Classroom zones use the classroom prefab, which reads class size from the zone's Classroom
      // component.
      if (!classroomZone.IsUsable) {
        return;
      }
      commonAreaToClassroomResolver.Assignee = classroomZone;
      var result = commonAreaToClassroomResolver.Zones;
      if (result.HasValue) {
        var parameter = new CreateZoneLinkPanel(CLASSROOM_PANEL_PREFAB, classroomZone, result.Value);
        ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameter);
      }
    }
  }

}
