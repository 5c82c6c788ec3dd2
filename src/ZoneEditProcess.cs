/*
 * Input process for zone editing: it tints the zone under the mouse and, on a left click, opens
 * that zone's details panel. Each Process call first updates the hover tint. It then handles a
 * click by finding the clicked tile's zone and choosing an open signal, by zone type or, for
 * offices, by occupant staff type. It dispatches every close signal and then the chosen open
 * signal. Start must run before Process because it fills the static grid used for lookups; lock
 * and unlock signals can block clicks, and Pause removes the tint.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class ZoneEditProcess : InputProcessAdapter
    {
        /// <summary>
        /// Static, so the first Start of any instance fills it and every instance reuses it
        /// afterwards.
        /// </summary>
        private static TileGrid GRID;

        private readonly Camera referenceCamera;
        private readonly Color editZoneColor;

        /// <summary>
        /// The zone currently tinted with editZoneColor, or NONE when the mouse is over no zone.
        /// </summary>
        private Option<Zone> currentZone;
        /// <summary>
        /// Set by LOCK_SELECTED_ZONE and cleared by UNLOCK_SELECTED_ZONE. While it is true, zone
        /// clicks are ignored but hover tinting goes on.
        /// </summary>
        private bool locked;

        /// <summary>
        /// The zone picked by the latest click, held until its details signal has been dispatched.
        /// </summary>
        private Option<Zone> selectedZone;

        /// <summary>
        /// These delegates and matchers are built on first use and reused on every later call.
        /// </summary>
        private IOptionMatcher<Zone> processZonesButtonsMatcher;
        private System.Action<Signal> closeThenOpenDetailsMatcher;

        private System.Action<Zone> resetZoneColorMatcher;
        private System.Action<Zone> setZoneColorMatcher;

        /// <summary>
        /// Maps a zone type id to the signal that opens that zone's details. Offices are not in the
        /// map; they are resolved by occupant instead.
        /// </summary>
        private readonly Dictionary<string, Signal> zoneOpenSignalMap = new Dictionary<string, Signal>();
        /// <summary>
        /// Every details close signal, office ones included, is dispatched in this order before a
        /// new panel is opened.
        /// </summary>
        private readonly SimpleList<Signal> zoneCloseSignalList = new SimpleList<Signal>();

        public ZoneEditProcess(Camera referenceCamera, Color editZoneColor)
        {
            this.referenceCamera = referenceCamera;
            this.editZoneColor = editZoneColor;

            zoneOpenSignalMap[ZoneType.CAFETERIA.Id] = GameSignals.OPEN_CAFETERIA_DETAILS;
            zoneOpenSignalMap[ZoneType.CLASS.Id] = GameSignals.OPEN_CLASSROOM_DETAILS;
            zoneOpenSignalMap[ZoneType.CLINIC.Id] = GameSignals.OPEN_CLINIC_DETAILS;
            zoneOpenSignalMap[ZoneType.COURT.Id] = GameSignals.OPEN_COURT_DETAILS;
            zoneOpenSignalMap[ZoneType.BUS_STOP.Id] = GameSignals.OPEN_BUS_STOP_DETAILS;
            zoneOpenSignalMap[ZoneType.DELIVERY.Id] = GameSignals.OPEN_DELIVERY_DETAILS;
            zoneOpenSignalMap[ZoneType.KITCHEN.Id] = GameSignals.OPEN_KITCHEN_DETAILS;
            zoneOpenSignalMap[ZoneType.POOL.Id] = GameSignals.OPEN_POOL_DETAILS;
            zoneOpenSignalMap[ZoneType.SCIENCE_LAB.Id] = GameSignals.OPEN_SCIENCE_LAB_DETAILS;
            zoneOpenSignalMap[ZoneType.TOILET.Id] = GameSignals.OPEN_TOILET_DETAILS;
            zoneOpenSignalMap[ZoneType.OVAL_TRACK.Id] = GameSignals.OPEN_TRACK_DETAILS;
            zoneOpenSignalMap[ZoneType.GARBAGE.Id] = GameSignals.OPEN_GARBAGE_ZONE_DETAILS;
            zoneOpenSignalMap[ZoneType.AV_ROOM.Id] = GameSignals.OPEN_AV_ROOM_DETAILS;
            zoneOpenSignalMap[ZoneType.STAFF_LOUNGE.Id] = GameSignals.OPEN_STAFF_LOUNGE_DETAILS;
            zoneOpenSignalMap[ZoneType.ART_ROOM.Id] = GameSignals.OPEN_ART_ROOM_DETAILS;
            zoneOpenSignalMap[ZoneType.COMMON_AREA.Id] = GameSignals.OPEN_COMMON_AREA_DETAILS;
            zoneOpenSignalMap[ZoneType.COMPUTER_LAB.Id] = GameSignals.OPEN_COMPUTER_LAB_DETAILS;
            zoneOpenSignalMap[ZoneType.FACULTY_LOUNGE.Id] = GameSignals.OPEN_FACULTY_LOUNGE_DETAILS;
            zoneOpenSignalMap[ZoneType.MUSIC_ROOM.Id] = GameSignals.OPEN_MUSIC_ROOM_DETAILS;
            zoneOpenSignalMap[ZoneType.FIELD.Id] = GameSignals.OPEN_FIELD_DETAILS;
            zoneOpenSignalMap[ZoneType.LIBRARY.Id] = GameSignals.OPEN_LIBRARY_DETAILS;
            zoneOpenSignalMap[ZoneType.RECYCLING_ZONE.Id] = GameSignals.OPEN_RECYCLING_ZONE_DETAILS;
            zoneOpenSignalMap[ZoneType.SCHOOL_PARK_ZONE.Id] = GameSignals.OPEN_SCHOOL_PARK_ZONE_DETAILS;
            zoneOpenSignalMap[ZoneType.ACTIVITY_HALL_ZONE.Id] = GameSignals.OPEN_ACTIVITY_HALL_DETAILS;

            zoneCloseSignalList.Add(GameSignals.CLOSE_CAFETERIA_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_CLINIC_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_CLASSROOM_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_BUS_STOP_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_KITCHEN_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_DELIVERY_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_COUNSELOR_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_TOILET_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_ACCOUNTANT_OFFICE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_COURT_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_SCIENCE_LAB_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_POOL_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_TRACK_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_GARBAGE_ZONE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_PRINCIPAL_ZONE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_AV_ROOM_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_STAFF_LOUNGE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_ART_ROOM_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_COMMON_AREA_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_COMPUTER_LAB_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_FACULTY_LOUNGE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_LAWYER_OFFICE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_MUSIC_ROOM_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_FIELD_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_LIBRARY_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_RECYCLING_ZONE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_SCHOOL_PARK_ZONE_DETAILS);
            zoneCloseSignalList.Add(GameSignals.CLOSE_ACTIVITY_HALL_DETAILS);

            // The lock state comes from signals, so any dispatcher can block or allow zone clicks.
            GameSignals.LOCK_SELECTED_ZONE.AddListener(parameters => locked = true);
            GameSignals.UNLOCK_SELECTED_ZONE.AddListener(parameters => locked = false);
        }

        public override void Start()
        {
            if (GRID == null)
            {
                // Resolved only once; later instances skip this step and share the first grid.
                GRID = TileUtils.Grid;
            }

            GameSignals.ZONE_EDIT_STARTED.Dispatch();
        }

        public override void Process()
        {
            // Hover tinting runs every frame, before any click handling and whether or not a click
            // happened.
            ResolveCurrentZone();

            if (Input.GetMouseButtonDown(0))
            {
                Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
                position.z = 0;

                // The null-conditional gives null both for a position off the grid and for a tile
                // without a "Zones" item.
                TileItem zoneItem = GRID.ResolveTileAtWorld(position)?.GetItem("Zones");
                if (zoneItem == null)
                {
                    return;
                }

                // Checked before ProcessZone, so a click while locked returns without dispatching
                // UI_CLICKED.
                if (locked)
                {
                    return;
                }

                ProcessZone(zoneItem);

                // Dispatched for every unlocked click on a tile with a zones item, even when no
                // panel opens.
                GameSignals.UI_CLICKED.Dispatch();
            }
        }

        private void ProcessZone(TileItem zoneItem)
        {
            // A tile can hold a "Zones" item without having a zone; such clicks do nothing here.
            if (zoneItem.Tile.Zone == null)
            {
                return;
            }

            selectedZone = Option<Zone>.AsOption(zoneItem.Tile.Zone);

            if(closeThenOpenDetailsMatcher == null)
                closeThenOpenDetailsMatcher = signal =>
                    {
                        CloseZoneDetails();
                        OpenZoneDetails(signal);
                    };

            if (processZonesButtonsMatcher == null)
            {
                processZonesButtonsMatcher = new DelegateOptionMatcher<Zone>(zone =>
                {
                    // Only zones whose requirements are completed open a panel.
                    if (zone.RequirementsCompleted == true)
                    {
                        Option<Signal> signalOption;
                        string zoneType = zone.Type;
                        if (zoneType == ZoneType.OFFICE.Id)
                        {
                            // Offices pick their panel by occupant, so an empty office, or one
                            // with an unlisted staff type, resolves to NONE and no panel opens.
                            signalOption = ResolveOfficeDetailsSignal(zone.GetComponent<Office>());
                        }
                        else
                        {
                            signalOption = zoneOpenSignalMap.FindAsOption(zoneType);
                        }

                        if (signalOption.IsSome)
                        {
                            // Example: clicking a completed library zone finds
                            // OPEN_LIBRARY_DETAILS. It dispatches all close signals, then the
                            // library open signal carrying the zone.
                            signalOption.Match(closeThenOpenDetailsMatcher);
                        }
                    }
                });
            }

            selectedZone.Match(processZonesButtonsMatcher);
        }

        private void CloseZoneDetails()
        {
            for (int i = 0; i < zoneCloseSignalList.Count; i++)
            {
                Signal signal = zoneCloseSignalList[i];
                signal.Dispatch();
            }
        }

        private void OpenZoneDetails(Signal openZoneDetailsSignal)
        {
            // The open signal carries the zone under the "Zone" parameter; parameters left from
            // earlier dispatches are cleared first.
            selectedZone.Match(new OpenZoneDetailsMatcher(openZoneDetailsSignal));

            // Reset so the selection lasts only for this one dispatch.
            selectedZone = Option<Zone>.NONE;
        }

        private readonly struct OpenZoneDetailsMatcher : IOptionMatcher<Zone>
        {
            private readonly Signal openZoneDetailsSignal;

            public OpenZoneDetailsMatcher(Signal openZoneDetailsSignal)
            {
                this.openZoneDetailsSignal = openZoneDetailsSignal;
            }

            public void OnSome(Zone zone)
            {
                Signal signal = openZoneDetailsSignal;
                signal.ClearParameters();
                signal.AddParameter("Zone", zone);
                signal.Dispatch();
            }

            public void OnNone() { }
        }

        private static Option<Signal> ResolveOfficeDetailsSignal(Office office)
        {
            // An office without an occupant has no details panel.
            if (!office.HasOccupant)
                return Option<Signal>.NONE;
                
            // Example: an office occupied by an accountant gives OPEN_ACCOUNTANT_OFFICE_DETAILS;
            // any staff type not listed below gives NONE.
            if (office.OccupantStaffType == StaffType.COUNSELOR)
            {
                return Option<Signal>.Some(GameSignals.OPEN_COUNSELOR_DETAILS);
            }
            else if (office.OccupantStaffType == StaffType.ACCOUNTANT)
            {
                return Option<Signal>.Some(GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS);
            }
            else if (office.OccupantStaffType == StaffType.PRINCIPAL)
            {
                return Option<Signal>.Some(GameSignals.OPEN_PRINCIPAL_ZONE_DETAILS);
            }
            else if (office.OccupantStaffType == StaffType.VICE_PRINCIPAL)
            {
                return Option<Signal>.Some(GameSignals.OPEN_VICE_PRINCIPAL_ZONE_DETAILS);
            }
            else if (office.OccupantStaffType == StaffType.LAWYER)
            {
                return Option<Signal>.Some(GameSignals.OPEN_LAWYER_OFFICE_DETAILS);
            }

            return Option<Signal>.NONE;
        }

        private void ResolveCurrentZone()
        {
            Vector3 position = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0;

            Tile tile = GRID.ResolveTileAtWorld(position);
            // Covers both an off-grid position and a tile outside any zone; each clears the tint.
            if (tile?.Zone == null)
            {
                ChangeCurrentZone(Option<Zone>.NONE);
                return;
            }

            ChangeCurrentZone(Option<Zone>.Some(tile.Zone));
        }

        private void ChangeCurrentZone(Option<Zone> newZone)
        {
            // When the hover target is unchanged, returning here avoids dispatching the colour
            // signals again every frame.
            if (currentZone.Equals(newZone))
            {
                return;
            }

            if(resetZoneColorMatcher == null)
                resetZoneColorMatcher = (Zone zone) => ZoneManager.RESET_ZONE_COLOR.Dispatch(new ResetZoneColor(zone));
            
            // The old zone is reset before currentZone is replaced. Example: moving from zone A to
            // zone B resets A and then tints B; moving off all zones resets B and leaves NONE.
            currentZone.Match(resetZoneColorMatcher);

            currentZone = newZone;

            if(setZoneColorMatcher == null)
                setZoneColorMatcher = (Zone zone) => ZoneManager.SET_ZONE_COLOR.Dispatch(new SetZoneColor(zone, editZoneColor));
            
            currentZone.Match(setZoneColorMatcher);
        }

        public override void Pause()
        {
            // Pausing clears the tint so no zone stays coloured while the process is paused.
            this.ChangeCurrentZone(Option<Zone>.NONE);
        }
    }
}
