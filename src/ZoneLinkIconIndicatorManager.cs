/*
 * Shows zone-link markers on the map, driven entirely by game signals. Pooled "existing link"
 * icons are kept in a map keyed by zone, so each zone has at most one icon; they can be rebuilt
 * all at once, added or removed one at a time, or cleared. Separately, three scene objects act as
 * single floating indicators (add, remove, disabled). The show signals move one of them to a point
 * and activate it, and one hide signal deactivates all three.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game {
  public class ZoneLinkIconIndicatorManager : SignalHandlerAcademiaComponent {

    [SerializeField]
    private PrefabManager pool;

    [SerializeField]
    private Transform addIndicator;

    [SerializeField]
    private Transform removeIndicator;

    [SerializeField]
    private Transform disabledIndicator;

    /// <summary>
    /// Holds one icon per zone. It is filled only by CreateExistingIndicatorIcon and emptied by
    /// RemoveExistingLinkIcon and Clear, and every entry is recycled when it leaves the map.
    /// </summary>
    private readonly Dictionary<Zone, SwarmItem> activeIconsMap = new Dictionary<Zone, SwarmItem>(10);

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(pool);
      Assertion.AssertNotNull(addIndicator);
      // The floating indicators start hidden and only appear once a show signal supplies a
      // position.
      addIndicator.gameObject.Deactivate();
      Assertion.AssertNotNull(removeIndicator);
      removeIndicator.gameObject.Deactivate();
      Assertion.AssertNotNull(disabledIndicator);
      disabledIndicator.gameObject.Deactivate();
      AddSignalListener(GameSignals.CREATE_EXISTING_LINK_ICONS, CreateExistingLinkIcons);
      AddSignalListener(GameSignals.ADD_EXISTING_LINK_ICON, AddExistingLinkIcon);
      AddSignalListener(GameSignals.REMOVE_EXISTING_LINK_ICON, RemoveExistingLinkIcon);
      AddSignalListener(GameSignals.HIDE_FLOATING_ZONE_LINK_ICONS, HideFloatingIcons);
      AddSignalListener(GameSignals.CLEAR_ALL_EXISTING_LINK_ICONS, ClearActiveIcons);
      // These three typed signals are subscribed directly rather than through AddSignalListener,
      // which is why OnDestroy removes them by hand.
      GameSignals.SHOW_ADD_ZONE_LINK_ICON.AddListener(ShowAddIcon);
      GameSignals.SHOW_REMOVE_ZONE_LINK_ICON.AddListener(ShowRemoveIcon);
      GameSignals.SHOW_DISABLED_ZONE_LINK_ICON.AddListener(ShowDisabledIcon);
    }

    protected override void OnDestroy() {
      GameSignals.SHOW_ADD_ZONE_LINK_ICON.RemoveListener(ShowAddIcon);
      GameSignals.SHOW_REMOVE_ZONE_LINK_ICON.RemoveListener(ShowRemoveIcon);
      GameSignals.SHOW_DISABLED_ZONE_LINK_ICON.RemoveListener(ShowDisabledIcon);
      base.OnDestroy();
    }

    private void CreateExistingLinkIcons(ISignalParameters parameters) {
      // Any previous icons are recycled first, so a rebuild never stacks icons from an earlier
      // selection.
      Clear();

      var startZone = parameters.GetParameter("StartZone") as Zone;
      Assertion.AssertNotNull(startZone);
      var startZoneTile = parameters.GetParameter("StartZoneTile") as Tile;
      // The start zone uses the tile passed in with the signal, while each destination below
      // resolves its tile from the zone's center.
      CreateExistingIndicatorIcon(startZone, startZoneTile.Cell.centerWorldPosition);

      var assignedZones = parameters.GetParameter("AssignedZones") as AssignedZones;
      // Gives every zone in the assignment map one icon. If a destination is also the start zone,
      // CreateExistingIndicatorIcon replaces the start icon rather than adding a second one.
      foreach(var keyValue in assignedZones.ZoneMap) {
        var destinationZone = keyValue.Key;
        var destinationZoneTile = TileUtils.ResolveTile(destinationZone.Center);
        CreateExistingIndicatorIcon(destinationZone, destinationZoneTile.Cell.centerWorldPosition);
      }
    }

    private void AddExistingLinkIcon(ISignalParameters parameters) {
      var zone = parameters.GetParameter("Zone") as Zone;
      var tile = TileUtils.ResolveTile(zone.Center);
      CreateExistingIndicatorIcon(zone, tile.Cell.centerWorldPosition);
    }

    private void RemoveExistingLinkIcon(ISignalParameters parameters) {
      var zone = parameters.GetParameter("Zone") as Zone;
      // An unknown zone, or one with no icon, is ignored, so repeated remove signals are harmless.
      if (zone == null) {
        return;
      }
      SwarmItem icon;
      if (activeIconsMap.TryGetValue(zone, out icon)) {
        icon.Recycle();
        activeIconsMap.Remove(zone);
      }
    }

    private void ClearActiveIcons(ISignalParameters parameters) {
      Clear();
    }

    private void Clear() {
      // Recycles every icon before emptying the map, so no pooled instance is left active without
      // an owner.
      foreach(var keyValue in activeIconsMap) {
        keyValue.Value.Recycle();
      }
      activeIconsMap.Clear();
    }

    private void CreateExistingIndicatorIcon(Zone zoneOwner, Vector3 position) {
      Assertion.Assert(!activeIconsMap.ContainsKey(zoneOwner));
      SwarmItem prev;
      // When the map already holds this zone, the old icon is recycled and its entry dropped. That
      // keeps Dictionary.Add below from throwing on a duplicate key.
      if (activeIconsMap.TryGetValue(zoneOwner, out prev)) {
        prev.Recycle();
        activeIconsMap.Remove(zoneOwner);
      }
      var instance = pool.Request("ZoneLinkExistingIndicator", position, Quaternion.identity);
      // Enlarges the pooled icon to 1.2 on x and y and leaves z at 1.
      instance.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
      var icon = instance.GetRequiredComponent<SwarmItem>();
      activeIconsMap.Add(zoneOwner, icon);
    }

    private void ShowAddIcon(Vector3 position) {
      // Zeroes depth so the indicator sits on the map plane whatever z the caller passes. Showing
      // one indicator does not hide the other two.
      position.z = 0;
      addIndicator.position = position;
      addIndicator.gameObject.Activate();
    }

    private void ShowRemoveIcon(Vector3 position) {
      position.z = 0;
      removeIndicator.position = position;
      removeIndicator.gameObject.Activate();
    }

    private void ShowDisabledIcon(Vector3 position) {
      position.z = 0;
      disabledIndicator.position = position;
      disabledIndicator.gameObject.Activate();
    }

    private void HideFloatingIcons(ISignalParameters parameters) {
      // One signal hides all three floating indicators, whichever of them is showing.
      addIndicator.gameObject.Deactivate();
      removeIndicator.gameObject.Deactivate();
      disabledIndicator.gameObject.Deactivate();
    }

  }
}
