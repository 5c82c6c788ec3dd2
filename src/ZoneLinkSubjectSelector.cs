/*
 * Chooses the subject zone of a link. A hovered zone is tinted with the subject color and, unless
 * the mini panels are already visible, its link panel is shown. When the hover moves away, both
 * are undone, except for the zone the strategy has already selected. Releasing the mouse hands the
 * zone to the strategy and raises a UI click.
 */
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game {
  public class ZoneLinkSubjectSelector : ZoneLinkSelector {

    public ZoneLinkSubjectSelector(ZoneLinkHandlerStrategy strategy, ZoneType zoneType, Camera referenceCamera, ZoneLinkColors colors)
      : base(strategy, zoneType, referenceCamera, colors) { }

    protected override void OnBeforeChangeHoveredZone(Zone currentHoveredZone) {
      if (currentHoveredZone != null) {
        // The zone the strategy has selected keeps its color and panel when the hover leaves it.
        var selected = Strategy.SelectedZone.Equals(currentHoveredZone);
        if (!selected) {
          ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(currentHoveredZone, colors.unlinkedZoneColor));
          if (!GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.Execute()) {
            var signal = ZoneLinkPanelsManager.HIDE_ZONE_LINK_PANEL;
            signal.ClearParameters();
            signal.AddParameter("Zone", currentHoveredZone);
            signal.Dispatch();
          }
        }
      }
    }

    protected override void OnChangeHoveredZone(Zone newZone) {
      if (newZone != null) {
        ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(newZone, colors.subjectZoneColor));
        if (!GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.Execute()) {
          var signal = ZoneLinkPanelsManager.SHOW_ZONE_LINK_PANEL;
          signal.ClearParameters();
          signal.AddParameter("Zone", newZone);
          signal.Dispatch();
        }
      }
    }

    /// <summary>
    /// Only release selects, so pressing the button does nothing here.
    /// </summary>
    protected override void OnMouseDownOfHoveredZone(Zone hoveredZone) { }

    protected override void OnSelect(Zone selectedZone) {
      Strategy.Select(selectedZone);
      GameSignals.UI_CLICKED.Dispatch();
    }

    protected override bool CanHover(Zone zone) {
      if (!base.CanHover(zone)) {
        return false;
      }
      // Staff-only zones and the zone already selected cannot be hovered, so clicking them cannot
      // select them again.
      if (zone.StaffOnly) {
        return false;
      }
      return !Strategy.SelectedZone.Equals(zone);
    }

  }
}
