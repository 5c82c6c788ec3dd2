/*
 * Builds mini panels for KITCHEN_TO_CAFETERIA links. Kitchen zones are processed first, then
 * cafeterias. Each usable zone whose assignments resolve gets a panel request dispatched with its
 * prefab name. The strategy is constructed with isStudentAgent false and adds no signal handling
 * or Update override of its own.
 */
using Common;

namespace Game {
  /// <summary>
  /// Links kitchens to cafeterias; unlike the classroom strategies, the links are not walked by
  /// students.
  /// </summary>
  public class KitchenToCafeteriaZoneLinkStrategy : ZoneLinkHandlerStrategy {
    private const string KITCHEN_PANEL_PREFAB = "KitchenZoneLinkPanel";
    private const string CAFETERIA_PANEL_PREFAB = "CafeteriaZoneLinkPanel";

    private SimpleList<Zone> cafeteriaZones;
    /// <summary>
    /// Both lists are filled lazily on first use and kept; a null lookup is retried on the next
    /// call.
    /// </summary>
    private SimpleList<Zone> kitchenZones;

    /// <summary>
    /// Reused for every zone; setting Assignee right before reading Zones is what ties each result
    /// to the zone being processed.
    /// </summary>
    private readonly AssignedZonesResolver kitchenToCafeteriaResolver = new AssignedZonesResolver(ZoneAssignmentType.KITCHEN_TO_CAFETERIA);

    public KitchenToCafeteriaZoneLinkStrategy(ZoneLinkColors colors) : base(ZoneType.KITCHEN, ZoneType.CAFETERIA, ZoneAssignmentType.KITCHEN_TO_CAFETERIA, colors, isStudentAgent: false) {
    }

    protected override void PrepareMiniPanels() {
      PrepareKitchenPanels();
      PrepareCafeteriaPanels();
    }

    private void PrepareKitchenPanels() {
      if (kitchenZones == null) {
        kitchenZones = ZoneUtils.GetZonesOfType(ZoneType.KITCHEN.Id);
      }
      if (kitchenZones == null) {
        return;
      }
      for (var i = 0; i < kitchenZones.Count; i++) {
        PrepareKitchenPanel(kitchenZones[i]);
      }
    }

    private void PrepareKitchenPanel(Zone kitchenZone) {
      if (!kitchenZone.IsUsable) {
        // Unusable kitchens are skipped before any lookup, so they never get a panel.
        return;
      }
      kitchenToCafeteriaResolver.Assignee = kitchenZone;
      var result = kitchenToCafeteriaResolver.Zones;
      if (result.HasValue) {
        var parameter = new CreateZoneLinkPanel(KITCHEN_PANEL_PREFAB, kitchenZone, result.Value);
        ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameter);
      }
    }

    private void PrepareCafeteriaPanels() {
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
      kitchenToCafeteriaResolver.Assignee = cafeteriaZone;
      var result = kitchenToCafeteriaResolver.Zones;
      if (result.HasValue) {
        // Cafeteria panels use the same prefab name as in the cafeteria–classroom strategy.
        var parameter = new CreateZoneLinkPanel(CAFETERIA_PANEL_PREFAB, cafeteriaZone, result.Value);
        ZoneLinkPanelsManager.CREATE_ZONE_LINK_PANEL.Dispatch(parameter);
      }
    }

  }

}
