/*
 * Base class for choosing a zone with the mouse during zone linking. Each Update maps the cursor
 * to a grid tile and works out which zone, if any, is hovered. While the pointer is off the UI, it
 * forwards mouse-down and mouse-up on that zone to subclass hooks. Hover changes always call
 * OnBeforeChangeHoveredZone with the old zone and then OnChangeHoveredZone with the new one. Begin
 * and End reset the hover to null, so the last hovered zone gets its before-change hook when
 * selection ends.
 */
using Common;
using Common.Query;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game {
  public abstract class ZoneLinkSelector {

    private readonly ZoneLinkHandlerStrategy strategy;
    private readonly ZoneType zoneType;
    private readonly Camera referenceCamera;
    private readonly EventSystem eventSystem;
    protected readonly ZoneLinkColors colors;
    private Zone hoveredZone;

    public ZoneLinkSelector(ZoneLinkHandlerStrategy strategy, ZoneType zoneType, Camera referenceCamera, ZoneLinkColors colors) {
      this.strategy = strategy;
      this.zoneType = zoneType;
      this.referenceCamera = referenceCamera;
      this.colors = colors;
      eventSystem = QuerySystem.Query<EventSystem>("GetEventSystem");
    }

    protected ZoneLinkHandlerStrategy Strategy {
      get { return strategy; }
    }

    public void Begin() {
      ChangeHoveredZone(null);
    }

    private void ChangeHoveredZone(Zone newZone) {
      // Setting the same zone again is a no-op, so hooks fire only on real changes; Begin does
      // nothing when nothing is hovered.
      if (hoveredZone == newZone) {
        return;
      }
      OnBeforeChangeHoveredZone(hoveredZone);
      hoveredZone = newZone;
      OnChangeHoveredZone(hoveredZone);
    }

    protected abstract void OnBeforeChangeHoveredZone(Zone currentHoveredZone);

    protected abstract void OnChangeHoveredZone(Zone newZone);

    protected abstract void OnMouseDownOfHoveredZone(Zone hoveredZone);

    protected abstract void OnSelect(Zone selectedZone);

    public void Update() {
      ResolveHoveredZone();
      // Clicks over UI elements, or with no zone under the cursor, are ignored. Hover is resolved
      // first, though, so highlights still update.
      if (eventSystem.IsPointerOverGameObject() || hoveredZone == null) {
        return;
      }
      if (Input.GetMouseButtonDown(0)) {
        OnMouseDownOfHoveredZone(hoveredZone);
      }
      // Selection happens on release, so a press and release over the same hovered zone in one
      // frame triggers both hooks in order.
      if (Input.GetMouseButtonUp(0)) {
        OnSelect(hoveredZone);
      }
    }

    private void ResolveHoveredZone() {
      var worldPosition = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
      // Flattens the point onto the map plane before the tile lookup.
      worldPosition.z = 0;
      var tile = TileUtils.Grid.ResolveTileAtWorld(worldPosition);
      // A cursor off the grid keeps the previous hover instead of clearing it.
      if (tile == null) {
        return;
      }
      
      if (HasStructureBlocker(tile)) {
        ChangeHoveredZone(null);
        return;
      }
      
      if (tile.Zone == null) {
        ChangeHoveredZone(null);
        return;
      }
      if (CanHover(tile.Zone)) {
        ChangeHoveredZone(tile.Zone);
      } else {
        ChangeHoveredZone(null);
      }
    }

    protected virtual bool CanHover(Zone zone) {
      // By default, only usable zones whose type id matches this selector's zone type can be
      // hovered.
      return zone.IsUsable && zone.Type.EqualsFast(zoneType.Id);
    }

    private static bool HasStructureBlocker(Tile tile) {
      // A tile counts as blocked only when it has a physical blocker and also holds an item in the
      // "Structures" layer.
      if (!tile.HasPhysicalBlocker) {
        return false;
      }
      if (tile.GetItem("Structures") == null) {
        return false;
      }
      return true;
    }
    
    public virtual void End() {
      ChangeHoveredZone(null);
    }

  }
}
