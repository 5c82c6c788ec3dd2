/*
 * Manages every zone-link line on the map. Assigned links are pooled ZoneLinkLineView instances
 * kept in a list. Each is created by the typed ADD_ZONE_LINK_VIEW signal, found again by its start
 * and destination zones, and then recolored, re-layered or recycled. A separate tentative line is
 * requested once in Awake and reused for previews: it is shown with SHOW_TENTATIVE_ZONE_LINK_VIEW
 * and hidden by signal. Clearing never touches it, because it is never in the active list.
 */
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game {
  public class ZoneLinkLineViewManager : SignalHandlerAcademiaComponent {

    #region Signals

    /// <summary>
    /// Typed signals owned by this manager. Other code dispatches them with a payload carrying the
    /// start zone, start tile, destination zone and agent kind.
    /// </summary>
    public static readonly TypedSignal<AddZoneLinkView> ADD_ZONE_LINK_VIEW = new TypedSignal<AddZoneLinkView>();
    public static readonly TypedSignal<ShowTentativeZoneLinkView> SHOW_TENTATIVE_ZONE_LINK_VIEW = new TypedSignal<ShowTentativeZoneLinkView>();

    #endregion

    [SerializeField]
    private PrefabManager pool;

    [SerializeField]
    private Color assignedColor = ColorUtils.WHITE;

    [SerializeField]
    private Color unassignColor = ColorUtils.WHITE;

    [SerializeField]
    private Color tentativeLineViewColor = ColorUtils.WHITE;

    /// <summary>
    /// Only assigned link views live here. The tentative view is kept apart, so ClearAllViews and
    /// RemoveView never recycle it.
    /// </summary>
    private readonly SimpleList<ZoneLinkLineView> activeViews = new SimpleList<ZoneLinkLineView>(10);

    private ZoneLinkLineView tentativeLineView;

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(pool);
      // Needs the pool to be present, which is why it comes after the pool check.
      PrepareTentativeLineView();
      // Both a global clear and a line-specific clear go to the same handler.
      AddSignalListener(GameSignals.CLEAR_ALL, ClearAllViews);
      AddSignalListener(GameSignals.CLEAR_ALL_ZONE_LINK_LINE_VIEWS, ClearAllViews);
      AddSignalListener(GameSignals.REMOVE_ZONE_LINK_VIEW, RemoveView);
      AddSignalListener(GameSignals.HIDE_TENTATIVE_ZONE_LINK_VIEW, HideTentativeView);
      AddSignalListener(GameSignals.SHOW_ZONE_LINK_AS_ASSIGNED, ShowLinkAsAssigned);
      AddSignalListener(GameSignals.SHOW_ZONE_LINK_AS_TO_BE_UNASSIGNED, ShowLinkAsToBeUnassigned);
      ADD_ZONE_LINK_VIEW.AddListener(AddView);
      SHOW_TENTATIVE_ZONE_LINK_VIEW.AddListener(ShowTentativeView);
    }

    protected override void OnDestroy() {
      ADD_ZONE_LINK_VIEW.RemoveListener(AddView);
      SHOW_TENTATIVE_ZONE_LINK_VIEW.RemoveListener(ShowTentativeView);
      base.OnDestroy();
    }

    private void PrepareTentativeLineView() {
      // Requested once and kept for the manager's whole lifetime. It is deactivated below, and
      // ShowTentativeView reactivates it for each preview.
      var lineViewPrefab = pool.Request("ZoneLinkLineView");
      tentativeLineView = lineViewPrefab.GetRequiredComponent<ZoneLinkLineView>();
      tentativeLineView.SetColor(tentativeLineViewColor);
      // Sorting order 1 draws the preview above assigned lines, which use 0.
      tentativeLineView.SortingOrder = 1;
      lineViewPrefab.Deactivate();
    }

    private void ClearAllViews(ISignalParameters parameters) {
      // Recycles every view before clearing the list, so no pooled line stays active without being
      // tracked.
      for(var i = 0; i < activeViews.Count; i++) {
        activeViews[i].Recycle();
      }
      activeViews.Clear();
    }

    private void AddView(AddZoneLinkView parameters) {
      // AddView does not check for an existing line with the same zones, so duplicates are
      // possible. Lookups by zone pair then find only the first of them.
      var instance = pool.Request("ZoneLinkLineView");
      var line = instance.GetRequiredComponent<ZoneLinkLineView>();
      var startZone = parameters.startZone;
      var startTile = parameters.startTile;
      var destinationZone = parameters.destinationZone;
      var isStudentAgent = parameters.isStudentAgent;
      line.Init(startZone, startTile, destinationZone, isStudentAgent);
      line.SetColor(assignedColor);
      // Order 0 puts assigned lines beneath the tentative line and beneath lines marked for
      // unassignment.
      line.SortingOrder = 0;
      activeViews.Add(line);
    }

    private void ShowLinkAsAssigned(ISignalParameters parameters) {
      var startZone = parameters.GetParameter("StartZone") as Zone;
      Assertion.AssertNotNull(startZone);
      var destinationZone = parameters.GetParameter("DestinationZone") as Zone;
      Assertion.AssertNotNull(destinationZone);
      // A zone pair with no line is ignored, so recoloring a link that has no view does nothing.
      var linkLineViewMaybe = ResolveLineView(startZone, destinationZone);
      if (linkLineViewMaybe.HasValue) {
        var linkLineView = linkLineViewMaybe.Value;
        linkLineView.SetColor(assignedColor);
        linkLineView.SortingOrder = 0;
      }
    }

    private void ShowLinkAsToBeUnassigned(ISignalParameters parameters) {
      var startZone = parameters.GetParameter("StartZone") as Zone;
      Assertion.AssertNotNull(startZone);
      var destinationZone = parameters.GetParameter("DestinationZone") as Zone;
      Assertion.AssertNotNull(destinationZone);
      var linkLineViewMaybe = ResolveLineView(startZone, destinationZone);
      if (linkLineViewMaybe.HasValue) {
        var linkLineView = linkLineViewMaybe.Value;
        linkLineView.SetColor(unassignColor);
        // Raised to order 1 so a line marked for unassignment draws over the assigned lines around
        // it.
        linkLineView.SortingOrder = 1;
      }
    }

    private void RemoveView(ISignalParameters parameters) {
      var startZone = parameters.GetParameter("StartZone") as Zone;
      Assertion.AssertNotNull(startZone);
      // The assertions are followed by explicit null returns, so a missing zone ends the call
      // before any lookup.
      if (startZone == null) {
        return;
      }
      var destinationZone = parameters.GetParameter("DestinationZone") as Zone;
      Assertion.AssertNotNull(destinationZone);
      if (destinationZone == null) {
        return;
      }
      var linkLineViewMaybe = ResolveLineView(startZone, destinationZone);
      Assertion.Assert(linkLineViewMaybe.HasValue);
      if (linkLineViewMaybe.HasValue) {
        var linkLineView = linkLineViewMaybe.Value;
        linkLineView.Recycle();
        // Recycles the view first, then drops it from the list, so the list holds only live views.
        activeViews.Remove(linkLineView);
      }
    }

    private Maybe<ZoneLinkLineView> ResolveLineView(Zone start, Zone destination) {
      // A linear scan returns the first view whose start and destination match, compared with ==.
      // Direction matters: a line from A to B does not match a lookup from B to A.
      for(var i = 0; i < activeViews.Count; i++) {
        var activeView = activeViews[i];
        if (activeView.StartZone == start && activeView.DestinationZone == destination) {
          return new Maybe<ZoneLinkLineView>(activeView);
        }
      }
      return Maybe<ZoneLinkLineView>.Nothing;
    }

    private void ShowTentativeView(ShowTentativeZoneLinkView parameters) {
      // Re-initializes the single preview line on every call, which re-resolves its path, and then
      // activates it.
      tentativeLineView.Init(parameters.startZone, parameters.startTile, parameters.destinationZone, parameters.isStudentAgent);
      tentativeLineView.gameObject.Activate();
    }

    private void HideTentativeView(ISignalParameters parameters) {
      tentativeLineView.gameObject.Deactivate();
    }

  }
}
