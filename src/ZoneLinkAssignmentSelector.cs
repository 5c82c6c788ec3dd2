/*
 * Handles hovering and clicking on assignment zones once a subject zone is chosen, and turns
 * clicks into manual assignment or removal requests. It keeps colors, icons, link lines and mini
 * panels in step with those requests. The strategy calls Init with the subject, its start tile and
 * its assigned zones; before that, and after Clear or End, the hover handlers return early.
 * Leaving a zone restores its linked or unlinked color and hides transient views. Entering one
 * shows an add, remove or disabled icon plus either a tentative line or a to-be-unassigned line,
 * and selecting toggles the link.
 */
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The selector specifically for when a subject zone has been selected, thus considering all potential assignment zones.
    /// </summary>
    public class ZoneLinkAssignmentSelector : ZoneLinkSelector
    {
        /// <summary>
        /// These three are set together by Init and cleared together by Clear, and the handlers
        /// check them before acting.
        /// </summary>
        private AssignedZones? assignedZones;
        private Tile? startZoneTile;
        private Zone? subjectZone;

        public ZoneLinkAssignmentSelector(ZoneLinkHandlerStrategy strategy, ZoneType zoneType, Camera referenceCamera,
            ZoneLinkColors colors) : base(strategy, zoneType, referenceCamera, colors)
        {
        }

        public void Init(Zone subjectZone, Tile startZoneTile, AssignedZones assignedZones)
        {
            this.subjectZone = subjectZone;
            this.startZoneTile = startZoneTile;
            this.assignedZones = assignedZones;

            Debug.Log($"Assigned zones: {subjectZone.Id}, {this.assignedZones.Count}");
        }

        public void Clear()
        {
            subjectZone = null!;
            startZoneTile = null!;
            assignedZones = null!;
        }

        /// <summary>
        /// Clears after the base End, so a later session does not start with the previous subject's
        /// data.
        /// </summary>
        public override void End()
        {
            base.End();

            Clear();
        }

        /// <summary>
        /// Receives the zone hovered before the change and undoes what OnChangeHoveredZone showed
        /// for it.
        /// </summary>
        protected override void OnBeforeChangeHoveredZone(Zone? currentHoveredZone)
        {
            if (currentHoveredZone == null)
            {
                return;
            }

            if (subjectZone == null || startZoneTile == null || assignedZones == null)
            {
                return;
            }

            // The selected subject zone keeps its own color and views.
            if (Strategy.SelectedZone.Equals(currentHoveredZone))
            {
                return;
            }

            // Back to the linked or unlinked color, depending on whether assignedZones holds the
            // zone.
            SetZoneColor(currentHoveredZone, colors.linkedZoneColor, colors.unlinkedZoneColor);
            GameSignals.HIDE_FLOATING_ZONE_LINK_ICONS.Dispatch();
            GameSignals.HIDE_TENTATIVE_ZONE_LINK_VIEW.Dispatch();

            // When mini panels are not all shown, each hovered zone's panel is shown on its own,
            // so the one being left is hidden here.
            if (!GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.Execute())
            {
                Common.Signal.Signal hidePanelSignal = ZoneLinkPanelsManager.HIDE_ZONE_LINK_PANEL;
                hidePanelSignal.ClearParameters();
                hidePanelSignal.AddParameter("Zone", currentHoveredZone);
                hidePanelSignal.Dispatch();
            }

            // An assigned zone was shown as to-be-unassigned while hovered, so its line goes back
            // to the assigned look.
            if (assignedZones.IsAssigned(currentHoveredZone))
            {
                Common.Signal.Signal showAssignedSignal = GameSignals.SHOW_ZONE_LINK_AS_ASSIGNED;
                showAssignedSignal.ClearParameters();
                showAssignedSignal.AddParameter("StartZone", subjectZone);
                showAssignedSignal.AddParameter("DestinationZone", currentHoveredZone);
                showAssignedSignal.Dispatch();
            }
        }

        /// <summary>
        /// Shows hover feedback for the zone just entered; nothing happens unless subjectZone and
        /// assignedZones are set.
        /// </summary>
        protected override void OnChangeHoveredZone(Zone? newZone)
        {
            if (newZone == null)
            {
                return;
            }

            if (subjectZone == null)
            {
                return;
            }

            if (assignedZones == null)
            {
                return;
            }

            bool isNewZoneAnAssignment = assignedZones.IsAssigned(newZone);

            // Preemptively change the color of the new hovered zone before the next frame's
            // computation. Otherwise, there will be a frame where the color of the zone is wrong.
            SetToHoveredColor(newZone);

            Common.Signal.TypedSignal<Vector3> showIcon = ResolveShowIconSignal(isNewZoneAnAssignment);

            // The icon sits on the world position of the tile at the zone's Center.
            Vector3 centerTileWorldPosition = TileUtils.ResolveTile(newZone.Center).Cell.centerWorldPosition;

            showIcon.Dispatch(centerTileWorldPosition);

            // Hovering a linked zone previews its removal; hovering an unlinked one previews a new
            // line from the subject's start tile.
            if (isNewZoneAnAssignment)
            {
                Common.Signal.Signal toBeUnassignedSignal = GameSignals.SHOW_ZONE_LINK_AS_TO_BE_UNASSIGNED;
                toBeUnassignedSignal.ClearParameters();
                toBeUnassignedSignal.AddParameter("StartZone", subjectZone);
                toBeUnassignedSignal.AddParameter("DestinationZone", newZone);
                toBeUnassignedSignal.Dispatch();
                GameSignals.HIDE_TENTATIVE_ZONE_LINK_VIEW.Dispatch();
            }
            else
            {
                ZoneLinkLineViewManager.SHOW_TENTATIVE_ZONE_LINK_VIEW.Dispatch(
                    new ShowTentativeZoneLinkView(subjectZone, startZoneTile!, newZone, Strategy.IsStudentAgent));
            }

            if (!GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.Execute())
            {
                Common.Signal.Signal showPanelSignal = ZoneLinkPanelsManager.SHOW_ZONE_LINK_PANEL;
                showPanelSignal.ClearParameters();
                showPanelSignal.AddParameter("Zone", newZone);
                showPanelSignal.Dispatch();
            }
        }

        /// <summary>
        /// Resolves the signal for the icon that displays raising mouse/touch over this zone.
        /// </summary>
        private Common.Signal.TypedSignal<Vector3> ResolveShowIconSignal(bool isAssigned)
        {
            // With two assigned zones, hovering one gives the remove icon; with only one, the
            // disabled icon, matching CheckRemoveZoneAssignment, which refuses to drop the last
            // link. Unassigned zones get the add icon.
            if (isAssigned)
            {
                if (assignedZones!.Count > 1)
                {
                    // Then we know it can be actually removed (because there is a point in removing it).
                    return GameSignals.SHOW_REMOVE_ZONE_LINK_ICON;
                }

                return GameSignals.SHOW_DISABLED_ZONE_LINK_ICON;
            }

            return GameSignals.SHOW_ADD_ZONE_LINK_ICON;
        }

        private void SetToHoveredColor(Zone? newZone)
        {
            SetZoneColor(newZone!, colors.highlightRemoveColor, colors.highlightAddColor);
        }

        protected override void OnMouseDownOfHoveredZone(Zone hoveredZone)
        {
            SetZoneColor(hoveredZone, colors.clickRemoveColor, colors.clickAddColor);
        }

        private void SetZoneColor(Zone zone, Color assignedColor, Color unassignedColor)
        {
            // A null assignedZones makes the comparison false, so the unassigned color is used.
            Color zoneColor = assignedZones?.IsAssigned(zone) == true ? assignedColor : unassignedColor;

            ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(zone, zoneColor));
        }

        /// <summary>
        /// Clicking toggles the link: assigned zones go through the removal check and others are
        /// added. With no assignedZones nothing is toggled, but the hover feedback is still
        /// refreshed.
        /// </summary>
        protected override void OnSelect(Zone selectedZone)
        {
            SetToHoveredColor(selectedZone);

            if (assignedZones != null)
            {
                if (assignedZones.IsAssigned(selectedZone))
                {
                    CheckRemoveZoneAssignment(selectedZone);
                }
                else
                {
                    AddZoneAssignment(selectedZone);
                }
            }

            GameSignals.HIDE_FLOATING_ZONE_LINK_ICONS.Dispatch();
            
            // Update the current hovered zone to be able to display the remove floating icon
            // because on mouse/touch up, the select would hide it. And if the mouse/touch has not been
            // moved, then the next frame's computation for the hover would not trigger.
            OnChangeHoveredZone(selectedZone);
        }

        /// <summary>
        /// When false, clicking an assigned zone does nothing at all, not even the negative
        /// feedback.
        /// </summary>
        public bool UnlinkEnabled { get; set; } = true;

        private void CheckRemoveZoneAssignment(Zone selectedZone)
        {
            if (!UnlinkEnabled)
            {
                return;
            }

            // The last remaining link is not removed here; the click only plays the negative
            // feedback. For example, with one assigned classroom the click is refused, and with
            // two the clicked one is removed.
            if (assignedZones!.Count <= 1)
            {
                GameSignals.UI_CLICKED_NEGATIVE.Dispatch();
            }
            else
            {
                RemoveZoneAssignment(selectedZone);

                UpdatePanelsView(selectedZone);

                GameSignals.ZONE_ASSIGNMENT_REMOVED.Dispatch();
            }
        }

        /// <summary>
        /// The assignment is requested first, then its line and icon are drawn, both panels
        /// refreshed, the click played and the change announced.
        /// </summary>
        private void AddZoneAssignment(Zone selectedZone)
        {
            ZoneAssignmentCenter.ASSIGN_ZONE_MANUALLY.Dispatch(
                new ManualZoneAssignment(Strategy.AssignmentType, subjectZone!, selectedZone));

            AddLineView(selectedZone);

            AddExistingIcon(selectedZone);

            UpdatePanelsView(selectedZone);

            GameSignals.UI_CLICKED.Dispatch();

            GameSignals.ZONE_ASSIGNMENT_ADDED.Dispatch();
        }

        private static void AddExistingIcon(Zone selectedZone)
        {
            Common.Signal.Signal addIconSignal = GameSignals.ADD_EXISTING_LINK_ICON;
            addIconSignal.ClearParameters();
            addIconSignal.AddParameter("Zone", selectedZone);
            addIconSignal.Dispatch();
        }

        private void AddLineView(Zone selectedZone)
        {
            ZoneLinkLineViewManager.ADD_ZONE_LINK_VIEW.Dispatch(
                new AddZoneLinkView(subjectZone!, startZoneTile!, selectedZone, Strategy.IsStudentAgent));
        }

        /// <summary>
        /// Mirrors AddZoneAssignment, except that the panel refresh and the removed signal are left
        /// to CheckRemoveZoneAssignment.
        /// </summary>
        private void RemoveZoneAssignment(Zone selectedZone)
        {
            ZoneAssignmentCenter.REMOVE_ZONE_ASSIGNMENT_MANUALLY.Dispatch(
                new ManualZoneAssignment(Strategy.AssignmentType, subjectZone!, selectedZone));

            RemoveLineView(selectedZone);

            RemoveExistingIcon(selectedZone);

            GameSignals.UI_CLICKED.Dispatch();
        }

        private void RemoveLineView(Zone selectedZone)
        {
            Common.Signal.Signal removeViewSignal = GameSignals.REMOVE_ZONE_LINK_VIEW;
            removeViewSignal.ClearParameters();
            removeViewSignal.AddParameter("StartZone", subjectZone);
            removeViewSignal.AddParameter("DestinationZone", selectedZone);
            removeViewSignal.Dispatch();
        }

        private static void RemoveExistingIcon(Zone selectedZone)
        {
            Common.Signal.Signal removeIconSignal = GameSignals.REMOVE_EXISTING_LINK_ICON;
            removeIconSignal.ClearParameters();
            removeIconSignal.AddParameter("Zone", selectedZone);
            removeIconSignal.Dispatch();
        }

        /// <summary>
        /// A link changes what both of its ends display, so the subject's panel and the clicked
        /// zone's panel are both refreshed.
        /// </summary>
        private void UpdatePanelsView(Zone affectedZone)
        {
            UpdateZoneLinkPanel(subjectZone!);
            UpdateZoneLinkPanel(affectedZone);
        }

        private static void UpdateZoneLinkPanel(Zone zone)
        {
            Common.Signal.Signal updatePanelSignal = ZoneLinkPanelsManager.UPDATE_ZONE_LINK_PANEL;
            updatePanelSignal.ClearParameters();
            updatePanelSignal.AddParameter("Zone", zone);
            updatePanelSignal.Dispatch();
        }
    }
}
