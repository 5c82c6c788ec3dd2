/*
 * Keeps one mini panel per zone, keyed by the zone, and reacts to signals that create, refresh,
 * show, hide or clear them. Strategies dispatch CREATE_ZONE_LINK_PANEL, and CreatePanel then takes
 * a pooled prefab, places it above the zone's center tile and records it in the map. The per-zone
 * signals look the zone up and do nothing when it has no panel. Clearing recycles every panel to
 * the pool and empties the map.
 */
using Common;
using Common.Signal;
using System.Collections.Generic;
using UnityEngine;

namespace Game {

  public class ZoneLinkPanelsManager : SignalHandlerAcademiaComponent {
    public static readonly Signal CLEAR_ZONE_LINK_PANELS = new Signal("ClearZoneLinkPanels");
    public static readonly Signal UPDATE_ZONE_LINK_PANEL = new Signal("UpdateZoneLinkPanel");
    public static readonly Signal HIDE_ALL_ZONE_LINK_PANELS = new Signal("HideAllZoneLinkPanels");
    public static readonly Signal SHOW_ALL_ZONE_LINK_PANELS = new Signal("ShowAllZoneLinkPanels");
    public static readonly Signal HIDE_ZONE_LINK_PANEL = new Signal("HideZoneLinkPanel");
    public static readonly Signal SHOW_ZONE_LINK_PANEL = new Signal("ShowZoneLinkPanel");
    public static readonly TypedSignal<CreateZoneLinkPanel> CREATE_ZONE_LINK_PANEL = new TypedSignal<CreateZoneLinkPanel>();

    [SerializeField]
    private PrefabManager pool;

    /// <summary>
    /// Added to the world y of the tile's cell center, so the panel sits slightly above it.
    /// </summary>
    [SerializeField]
    private float yOffset = 0.05f;

    private readonly Dictionary<Zone, ZoneLinkMiniPanel> map = new Dictionary<Zone, ZoneLinkMiniPanel>(10);

    private IOptionMatcher<ZoneLinkMiniPanel> updatePanelMatcher;

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(pool);
      AddSignalListener(CLEAR_ZONE_LINK_PANELS, ClearPanels);
      AddSignalListener(UPDATE_ZONE_LINK_PANEL, UpdatePanel);
      AddSignalListener(HIDE_ALL_ZONE_LINK_PANELS, HideAllPanels);
      AddSignalListener(SHOW_ALL_ZONE_LINK_PANELS, ShowAllPanels);
      AddSignalListener(HIDE_ZONE_LINK_PANEL, HidePanel);
      AddSignalListener(SHOW_ZONE_LINK_PANEL, ShowPanel);
      // This typed signal is subscribed directly rather than through AddSignalListener, so
      // OnDestroy removes it explicitly.
      CREATE_ZONE_LINK_PANEL.AddListener(CreatePanel);
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      CREATE_ZONE_LINK_PANEL.RemoveListener(CreatePanel);
    }

    private void ClearPanels(ISignalParameters parameters) {
      foreach (var pair in map) {
        pair.Value.Recycle();
      }
      // Panels are recycled first and then the map is cleared, so no entry still points at a
      // returned panel.
      map.Clear();
    }

    private void CreatePanel(CreateZoneLinkPanel parameter) {
      var panelObject = pool.Request(parameter.prefabName);
      // For example, with the default yOffset of 0.05, a cell center at y 0 puts the panel at y
      // 0.05.
      var position = TileUtils.ResolveTile(parameter.subjectZone.Center).Cell.centerWorldPosition;
      position.y += yOffset;
      panelObject.transform.position = position;
      var panel = panelObject.GetRequiredComponent<ZoneLinkMiniPanel>();
      panel.Init(parameter.subjectZone, parameter.assignedZones);
      // A second panel created for the same zone replaces the earlier map entry.
      map[parameter.subjectZone] = panel;
    }

    private void UpdatePanel(ISignalParameters parameters) {
      var zone = parameters.GetParameter("Zone") as Zone;
      // The matcher is built once and reused, so later updates create no new delegate.
      if (updatePanelMatcher == null) {
        updatePanelMatcher = new DelegateOptionMatcher<ZoneLinkMiniPanel>(miniPanel => miniPanel.UpdateView());
      }
      // Only a zone that has a panel gets UpdateView; an unknown zone is ignored.
      map.FindAsOption(zone).Match(updatePanelMatcher);
    }

    private void HideAllPanels(ISignalParameters parameters) {
      foreach (var pair in map) {
        pair.Value.gameObject.Deactivate();
      }
    }

    private void ShowAllPanels(ISignalParameters parameters) {
      foreach (var pair in map) {
        pair.Value.gameObject.Activate();
      }
    }

    private void HidePanel(ISignalParameters parameters) {
      var zone = parameters.GetParameter("Zone") as Zone;
      var miniPanel = map.Find(zone);
      // Zones without a panel are ignored.
      if (miniPanel == null) {
        return;
      }
      miniPanel.gameObject.Deactivate();
    }

    private void ShowPanel(ISignalParameters parameters) {
      var zone = parameters.GetParameter("Zone") as Zone;
      var miniPanel = map.Find(zone);
      if (miniPanel == null) {
        return;
      }
      miniPanel.gameObject.Activate();
    }

  }

}
