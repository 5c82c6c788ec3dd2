/*
 * Holds the steps that every zone-link strategy shares: picking a subject zone, coloring zones,
 * drawing existing links and managing mini panels. Subclasses decide which zones count as
 * subjects, which subject selector is used and how panels are prepared. Begin lazily caches zone
 * lists and selectors, filters the subjects, prepares panels and selects a zone. Select recolors
 * the zones, restarts the line-drawing coroutine and hands the subject's assigned zones to the
 * assignment selector. End kills that coroutine, ends both selectors and clears the views, colors,
 * panels and selection.
 */
using Common;
using MEC;
using ShadowStar.AStar;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;

namespace Game
{
    /// <summary>
    /// The base of all zone-link strategies. This base class deals with all the logic in common amongst
    /// all different strategies.
    /// </summary>
    public abstract class ZoneLinkHandlerStrategy
    {
        private readonly ZoneType subjectZoneType;
        private readonly ZoneType assignmentZoneType;
        private readonly ZoneAssignmentType assignmentType;
        /// <summary>
        /// Its Assignee is set to the selected subject in Select, and Zones is read afterwards in
        /// UpdateLinkedZonesView.
        /// </summary>
        private readonly AssignedZonesResolver assignedResolver;
        private SimpleList<Zone> zonesOfSubjectType;
        /// <summary>
        /// Rebuilt from zonesOfSubjectType on each Begin, so subject status is checked anew at
        /// every opening.
        /// </summary>
        private readonly SimpleList<Zone> filteredSubjectZones = new SimpleList<Zone>(10);
        private SimpleList<Zone> assignmentZones;
        private Option<Zone> selectedZone;
        private ZoneLinkSelector zoneSubjectSelector;
        private ZoneLinkAssignmentSelector zoneAssignmentSelector;
        protected readonly ZoneLinkColors colors;
        /// <summary>
        /// Forwarded to the line views this strategy creates.
        /// </summary>
        private readonly bool isStudentAgent;

        protected ZoneLinkHandlerStrategy(
            ZoneType subjectZoneType, ZoneType assignmentZoneType, ZoneAssignmentType assignmentType,
            ZoneLinkColors colors, bool isStudentAgent)
        {
            this.subjectZoneType = subjectZoneType;
            this.assignmentZoneType = assignmentZoneType;
            this.assignmentType = assignmentType;
            this.assignedResolver = new AssignedZonesResolver(this.assignmentType);
            this.colors = colors;

            this.isStudentAgent = isStudentAgent;
        }

        public void Begin()
        {
            if (zonesOfSubjectType == null)
            {
                zonesOfSubjectType = ZoneUtils.GetZonesOfType(subjectZoneType.Id);
            }

            ResolveSubjectZones();

            if (assignmentZones == null)
            {
                assignmentZones = ZoneUtils.GetZonesOfType(assignmentZoneType.Id);
            }

            // Requires an object named WorldCamera that has a Camera component; both selectors are
            // built with it.
            Camera referenceCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");

            if (zoneSubjectSelector == null)
            {
                zoneSubjectSelector = ResolveSubjectSelector(this, subjectZoneType, referenceCamera);
            }

            if (zoneAssignmentSelector == null)
            {
                zoneAssignmentSelector = new ZoneLinkAssignmentSelector(
                    this, assignmentZoneType, referenceCamera, colors);
            }

            PrepareMiniPanels();

            // Built once; the parameterless delegate handles the case with no selection.
            if (beginMatcher == null)
            {
                beginMatcher = new DelegateOptionMatcher<Zone>(
                    Select,
                    () =>
                    {
                        if (filteredSubjectZones.Count == 0)
                        {
                            DoEmptySelectionMode();
                            return;
                        }

                        Select(filteredSubjectZones[0]);
                    });
            }
            
            // An existing selection is selected again. Without one, the first filtered subject is
            // selected, or empty-selection mode runs when there are no subjects. Since End resets
            // the selection, a reopening starts at the first subject.
            selectedZone.Match(beginMatcher);

            // The selectors begin only after the initial selection has set colors and the
            // assignment selector's data.
            zoneSubjectSelector.Begin();
            zoneAssignmentSelector.Begin();
        }

        private void ResolveSubjectZones()
        {
            filteredSubjectZones.Clear();
            for (int i = 0; i < zonesOfSubjectType.Count; i++)
            {
                if (IsSubject(zonesOfSubjectType[i]))
                {
                    filteredSubjectZones.Add(zonesOfSubjectType[i]);
                }
            }
        }

        protected virtual ZoneLinkSubjectSelector ResolveSubjectSelector(
            ZoneLinkHandlerStrategy strategy,
            ZoneType subjectZoneType,
            Camera referenceCamera)
        {
            return new ZoneLinkSubjectSelector(this, this.subjectZoneType, referenceCamera, colors);
        }

        public void Select(Zone zoneToSelect)
        {
            // Colors are reset first, so the subject and linked colors set afterwards are not
            // overwritten.
            ResetZoneColors();

            // Stops a coroutine still adding lines for the previous subject before the lines are
            // cleared, so no stale line appears later and assignedZonesCopy is free for the new
            // run.
            Timing.KillCoroutines(createLineViewsHandle);

            GameSignals.CLEAR_ALL_ZONE_LINK_LINE_VIEWS.Dispatch();

            selectedZone = Option<Zone>.Some(zoneToSelect);

            if (selectMatcher == null)
            {
                // Built once and reused on later selections.
                selectMatcher = zone =>
                {
                    assignedResolver.Assignee = zone;

                    ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(zone, colors.subjectZoneColor));

                    UpdateLinkedZonesView(zone);

                    ApplyMiniPanelsVisibility();

                    GameSignals.ZONE_LINK_SELECTED_ZONE_CHANGED.Dispatch();
                };
            }

            selectedZone.Match(selectMatcher);
        }

        private void DoEmptySelectionMode()
        {
            // Clearing the assignment selector makes its hover and click handlers return early
            // while there is no subject.
            zoneAssignmentSelector.Clear();

            ResetZoneColors();

            GameSignals.CLEAR_ALL_ZONE_LINK_LINE_VIEWS.Dispatch();

            ApplyMiniPanelsVisibility();
        }

        private void ResetZoneColors()
        {
            // Every zone first gets the irrelevant color; subjects and assignment zones then get
            // the unlinked color on top.
            ZoneManager.SET_COLOR_TO_ALL_ZONES.Dispatch(colors.irrelevantZoneColor);

            for (int i = 0; i < filteredSubjectZones.Count; i++)
            {
                if (IsSubject(filteredSubjectZones[i]))
                {
                    ZoneManager.SET_ZONE_COLOR.Dispatch(
                        new SetZoneColor(filteredSubjectZones[i], colors.unlinkedZoneColor));
                }
            }

            for (int i = 0; i < assignmentZones.Count; i++)
            {
                ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(assignmentZones[i], colors.unlinkedZoneColor));
            }
        }

        /// <summary>
        /// By default every zone of the subject type is a subject.
        /// </summary>
        protected virtual bool IsSubject(Zone zone)
        {
            return true;
        }

        /// <summary>
        /// Updates the views for the zone line objects for all zone associations coming from
        /// the subject zone (start zone).
        /// </summary>
        /// <param name="subjectZone">The current subject (start zone of the assignment).</param>
        private void UpdateLinkedZonesView(Zone subjectZone)
        {
            Maybe<AssignedZones> assignedMaybe = assignedResolver.Zones;

            // Without assigned zones, no links are drawn and the assignment selector is given no
            // new data.
            if (!assignedMaybe.HasValue)
            {
                return;
            }

            AssignedZones assignedZones = assignedMaybe.Value;

            // Set assigned zones color.
            foreach (KeyValuePair<Zone, int> entry in assignedZones.ZoneMap)
            {
                ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(entry.Key, colors.linkedZoneColor));
            }

            // Both the existing-link icons and every line view start from this tile.
            Tile startZoneTile = ResolveStartTile(subjectZone);

            Common.Signal.Signal createIconsSignal = GameSignals.CREATE_EXISTING_LINK_ICONS;
            createIconsSignal.ClearParameters();
            createIconsSignal.AddParameter("StartZone", subjectZone);
            createIconsSignal.AddParameter("StartZoneTile", startZoneTile);
            createIconsSignal.AddParameter("AssignedZones", assignedZones);
            createIconsSignal.Dispatch();

            // The assignment selector gets the same tile and zones, so its tentative and new lines
            // start where the existing ones do.
            zoneAssignmentSelector.Init(subjectZone, startZoneTile, assignedZones);

            // Spread the creation of the views over multiple coroutine frames to avoid blocking
            // the main thread for a long period of time.
            createLineViewsHandle = Timing.RunCoroutine(CreateLineViews(startZoneTile, assignedZones));
        }

        private CoroutineHandle createLineViewsHandle;

        private readonly SimpleList<Zone> assignedZonesCopy = new SimpleList<Zone>(10);

        private IEnumerator<float> CreateLineViews(Tile startZoneTile, AssignedZones assignedZones)
        {
            Assertion.AssertNotNull(startZoneTile.Zone);

            // Keys are copied before the first yield, so assignments that change during the run
            // cannot break a dictionary enumeration held across frames.
            this.assignedZonesCopy.Clear();

            foreach (KeyValuePair<Zone, int> entry in assignedZones.ZoneMap)
            {
                this.assignedZonesCopy.Add(entry.Key);
            }

            for (int i = 0; i < this.assignedZonesCopy.Count; i++)
            {
                ZoneLinkLineViewManager.ADD_ZONE_LINK_VIEW.Dispatch(
                    new AddZoneLinkView(
                        startZoneTile.Zone, startZoneTile, this.assignedZonesCopy[i], this.isStudentAgent));
                // Yields after each view, so n assigned zones take n coroutine steps.
                yield return 0;
            }
        }

        private readonly AStarPath<Tile> startTilePath = new AStarPath<Tile>();

        private readonly SubjectStartTileIdentifier startTileIdentifier = new SubjectStartTileIdentifier();

        /// <summary>
        /// Prefers the zone's center tile. When the center is blocked or lies in another zone, as
        /// can happen with a U-shaped room, an A* search from that tile looks for an unblocked tile
        /// inside the zone.
        /// </summary>
        private Tile ResolveStartTile(Zone subjectZone)
        {
            Option<Tile> centerTileCandidateOption = TileUtils.ResolveTileAsOption(subjectZone.Center);

            this.startTileIdentifier.Init(subjectZone);

            return centerTileCandidateOption.MatchExplicit<ResolveStartTileMatcher, Tile>(new ResolveStartTileMatcher(
                subjectZone, this.startTilePath, this.startTileIdentifier));
        }

        public virtual void Update()
        {
            zoneSubjectSelector?.Update();
            zoneAssignmentSelector?.Update();
        }

        /// <summary>
        /// The coroutine is killed first so it cannot add lines after they are cleared below.
        /// </summary>
        public void End()
        {
            Timing.KillCoroutines(createLineViewsHandle);

            zoneSubjectSelector?.End();
            zoneAssignmentSelector?.End();

            GameSignals.CLEAR_ALL_ZONE_LINK_LINE_VIEWS.Dispatch();
            GameSignals.CLEAR_ALL_EXISTING_LINK_ICONS.Dispatch();

            ZoneManager.RESET_ALL_ZONE_COLORS.Dispatch();

            ZoneLinkPanelsManager.CLEAR_ZONE_LINK_PANELS.Dispatch();

            // With the selection cleared, the next Begin starts from the first subject.
            selectedZone = Option<Zone>.NONE;
        }

        public Option<Zone> SelectedZone => selectedZone;

        public ZoneAssignmentType AssignmentType => assignmentType;

        public bool IsStudentAgent => isStudentAgent;

        protected ZoneLinkSelector ZoneSubjectSelector => zoneSubjectSelector;

        protected ZoneLinkAssignmentSelector ZoneAssignmentSelector => zoneAssignmentSelector;

        /// <summary>
        /// Shows every panel when the global toggle is on; otherwise hides them all and shows only
        /// the selected zone's panel, if there is one.
        /// </summary>
        public void ApplyMiniPanelsVisibility()
        {
            if (GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.Execute())
            {
                ZoneLinkPanelsManager.SHOW_ALL_ZONE_LINK_PANELS.Dispatch();
            }
            else
            {
                ZoneLinkPanelsManager.HIDE_ALL_ZONE_LINK_PANELS.Dispatch();

                if (showZoneLinkPanelMatcher == null)
                {
                    showZoneLinkPanelMatcher = zone =>
                    {
                        Common.Signal.Signal showPanelSignal = ZoneLinkPanelsManager.SHOW_ZONE_LINK_PANEL;
                        showPanelSignal.ClearParameters();
                        showPanelSignal.AddParameter("Zone", zone);
                        showPanelSignal.Dispatch();
                    };
                }

                selectedZone.Match(showZoneLinkPanelMatcher);
            }
        }

        protected abstract void PrepareMiniPanels();

        private IOptionMatcher<Zone>? beginMatcher;

        private System.Action<Zone>? selectMatcher;

        private System.Action<Zone>? showZoneLinkPanelMatcher;

        /// <summary>
        /// Struct matcher passed to MatchExplicit; its constructor initializes the identifier with
        /// the subject zone.
        /// </summary>
        private readonly struct ResolveStartTileMatcher : IFuncOptionMatcher<Tile, Tile>
        {
            private readonly Zone subjectZone;
            private readonly AStarPath<Tile> startTilePath;
            private readonly SubjectStartTileIdentifier startTileIdentifier;

            public ResolveStartTileMatcher(
                Zone subjectZone, AStarPath<Tile> startTilePath, SubjectStartTileIdentifier startTileIdentifier)
            {
                this.subjectZone = subjectZone;
                this.startTilePath = startTilePath;
                this.startTileIdentifier = startTileIdentifier;

                this.startTileIdentifier.Init(this.subjectZone);
            }

            public Tile OnSome(Tile centerTileCandidate)
            {
                // The center tile is used directly when it has no physical blocker and lies in the
                // subject zone.
                if (!centerTileCandidate.HasPhysicalBlocker && centerTileCandidate.Zone == this.subjectZone)
                {
                    return centerTileCandidate;
                }

                // Otherwise the search starts at the center and stops at a tile that
                // SubjectStartTileIdentifier accepts, meaning unblocked and inside the zone.
                TileUtils.ResolvePathWithGoalIdentifier(
                    this.startTilePath, centerTileCandidate, this.startTileIdentifier, Option<Reachability<Tile>>.NONE);

                if (this.startTilePath.Reachable)
                {
                    return this.startTilePath.Destination;
                }

                // If no such tile is reachable, the center tile is still returned, even though it
                // failed the test.
                return centerTileCandidate;
            }

            /// <summary>
            /// A zone center is expected to map to a tile; a missing tile trips the assertion and
            /// returns null.
            /// </summary>
            public Tile OnNone()
            {
                Assertion.Assert(false, "Must have a center tile candidate");
                return null!;
            }
        }
    }
}
