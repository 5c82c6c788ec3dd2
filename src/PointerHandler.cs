/*
 * Routes pointer input to one active input process chosen by a mode name. Awake maps each name to
 * a single reused process, starts the idle "Nothing" process, hands DoInputProcess to the input
 * processor and subscribes to the pointer-behaviour signals; Start adds the staff-hiring modes. A
 * CHANGE_POINTER_BEHAVIOUR signal configures the named process, pauses the old one, starts the new
 * one and announces the change. DoInputProcess pauses the process while the pointer is over UI,
 * turns a right click into a switch to task cancelling that PopBehaviour can undo, and otherwise
 * forwards input. The tile-rectangle callbacks here turn selections into demolish, erase and
 * priority signals.
 */
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace Game
{
    internal class PointerHandler : AcademiaComponent
    {
        [SerializeField] private SignalIntegrityHandler signalIntegrity;
        [SerializeField] private InputProcessor inputProcessor;
        [SerializeField] private string referenceCameraName;
        [SerializeField] private TileSelector tileSelector;
        [SerializeField] private TileSelector demolishTileSelector;
        [SerializeField] private TileSelector cancelTileSelector;
        [SerializeField] private TileSelector routingTileSelector;
        [SerializeField] private RoutePositionView routePositionView;
        [SerializeField] private ZoneSelector zoneSelector;
        [SerializeField] private ObjectTilesSelector objectTilesSelector;
        [SerializeField] private MultipleObjectTilesSelector multipleObjectSelector;
        [SerializeField] private PriorityTileSelector priorityTileSelector;
        [SerializeField] private PointerInfoDisplay pointerInfo;
        [SerializeField] private RouteLineView[] lineViews;
        [SerializeField] private Color demolishColor = ColorUtils.WHITE;
        [SerializeField] private Color cancelColor = ColorUtils.YELLOW;
        [SerializeField] private Color removeZoneColor = new Color32(255, 42, 0, 255);
        /// <summary>
        /// Tint passed to the ZoneEdit process; unlike the colours above it is fixed in code, not
        /// set in the inspector.
        /// </summary>
        private static readonly Color EDIT_ZONE_COLOR = new Color32(0, 255, 42, 255);

        /// <summary>
        /// Modes in which a right click only cancels the current action and does not switch to
        /// CancelTasks. Every name here is also registered in Awake, so CanCancelTasks can index
        /// modeMap without hitting a missing key.
        /// </summary>
        private static readonly string[] INVALID_CANCEL_TASKS_MODES = {
            "AddJanitorRoute",
            "CloseJanitorRoute",
            "EditJanitorRoute",
            "DeleteJanitorRoute",
            "AddMonitorRoute",
            "CloseMonitorRoute",
            "EditMonitorRoute",
            "DeleteMonitorRoute",
            "AddWorkerRoute",
            "CloseWorkerRoute",
            "EditWorkerRoute",
            "DeleteWorkerRoute",
            "BuildPriorityJanitor",
            "BuildPriorityWorker",
            "BuildPriorityJanitorEraser",
            "BuildPriorityWorkerEraser"
        };

        /// <summary>
        /// Holds one instance per mode name, reused on every activation. Properties set in
        /// ChangeBehaviour therefore stay on the instance until the next activation overwrites
        /// them.
        /// </summary>
        private readonly Dictionary<string, InputProcess> modeMap = new Dictionary<string, InputProcess>();
        /// <summary>
        /// Holds the process that was active when a right click switched to CancelTasks;
        /// PopBehaviour restores it and resets this to NONE.
        /// </summary>
        private Option<InputProcess> savedProcess;
        private InputProcess current;
        private EventSystem eventSystem;
        private Camera referenceCamera;

        private SignalDispatcherInputProcess hireTeacherInputProcess;

        private const string HIRE_STAFF = "HireStaff";

        /// <summary>
        /// True while the current process is paused because the pointer is over UI, so that Pause
        /// and Resume are each called once per hover rather than on every call.
        /// </summary>
        private bool paused;

        /// <summary>
        /// Checks the inspector references, resolves the camera by name and builds the mode map
        /// before any signal handler is registered. The hire modes that depend on staff salaries
        /// are added later, in Start.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(signalIntegrity);
            Assertion.AssertNotNull(inputProcessor);
            Assertion.AssertNotEmpty(referenceCameraName);
            Assertion.AssertNotNull(tileSelector);
            Assertion.AssertNotNull(routingTileSelector);
            Assertion.AssertNotNull(routePositionView);
            Assertion.AssertNotNull(demolishTileSelector);
            Assertion.AssertNotNull(cancelTileSelector);
            Assertion.AssertNotNull(zoneSelector);
            Assertion.AssertNotNull(objectTilesSelector);
            Assertion.AssertNotNull(multipleObjectSelector);
            Assertion.AssertNotNull(pointerInfo);
            // The three EditRouteProcess instances below share this array, and at least two views
            // are required here.
            Assertion.Assert(lineViews.Length >= 2);

            referenceCamera = UnityUtils.GetRequiredComponent<Camera>(referenceCameraName);

            modeMap["Nothing"] = NothingInputProcess.INSTANCE;
            modeMap["Zones"] = new ZoneCreationProcess(tileSelector, zoneSelector, pointerInfo);
            modeMap["ZoneEdit"] = new ZoneEditProcess(referenceCamera, EDIT_ZONE_COLOR);
            modeMap["RemoveZone"] = new RemoveZoneProcess(referenceCamera, removeZoneColor);
            modeMap["Objects"] = new ObjectInputProcess(referenceCamera,
                objectTilesSelector, pointerInfo, multipleObjectSelector);
            modeMap["Linear"] = new LinearInputProcess(tileSelector, zoneSelector, pointerInfo);
            modeMap["Rectangular"] = new RectangularInputProcess(
                tileSelector, zoneSelector, pointerInfo);
            modeMap["OpenHireTeacher"] = new HireStaffPanelInputProcess(GameSignals.OPEN_HIRE_TEACHER_PANEL);
            // Demolish, Dismantle and Erase share the demolish selector, the signal name and the
            // colour, and differ only in the callback that is run on the selected rectangle.
            modeMap["Demolish"] = new RectangularBoundsProcess(demolishTileSelector,
                zoneSelector, GameSignals.DEMOLISH_DIMENION_CHANGED.Name, demolishColor, DoDemolish);
            modeMap["Dismantle"] = new RectangularBoundsProcess(demolishTileSelector,
                zoneSelector, GameSignals.DEMOLISH_DIMENION_CHANGED.Name, demolishColor, DoDismantle);
            modeMap["Erase"] = new RectangularBoundsProcess(demolishTileSelector,
                zoneSelector, GameSignals.DEMOLISH_DIMENION_CHANGED.Name, demolishColor, DoErase);
            modeMap["CancelTasks"] = new CancelTasksProcess(cancelTileSelector,
                zoneSelector, GameSignals.DEMOLISH_DIMENION_CHANGED.Name, cancelColor);
            // Each priority mode gets the build callback and the tile check for its actor. The
            // eraser variants below take only the actor id.
            modeMap["BuildPriorityJanitor"] = new PriorityInputProcess(referenceCamera,
                priorityTileSelector, DoPrioritizeBuildForJanitor,
                JanitorTaskManager.IsValidTile,
                TaskPriorityActor.JANITOR.Id);
            modeMap["BuildPriorityWorker"] = new PriorityInputProcess(referenceCamera,
                priorityTileSelector, DoPrioritizeBuildForWorker,
                WorkerTaskManager.IsValidTile,
                TaskPriorityActor.WORKER.Id);
            modeMap["BuildPriorityJanitorEraser"] = new PriorityEraserProcess(referenceCamera,
                priorityTileSelector, TaskPriorityActor.JANITOR.Id);
            modeMap["BuildPriorityWorkerEraser"] = new PriorityEraserProcess(referenceCamera,
                priorityTileSelector, TaskPriorityActor.WORKER.Id);
            // This instance is also kept in a field. The hire-teacher mode dispatches with a price
            // of 0, while the other hire modes get a salary in PopulateHireStaffModeMap.
            hireTeacherInputProcess = new SignalDispatcherInputProcess(
                tileSelector, GameSignals.HIRE_TEACHER, pointerInfo, 0);
            modeMap["HireTeacher"] = hireTeacherInputProcess;
            // The trailing numbers 1 to 5 are passed to each bus stop process unchanged; the
            // classroom zones below use 1 to 4 in the same position.
            modeMap["FreshmenBusStopZone"] = new BusStopCreationProcess(tileSelector,
                zoneSelector, pointerInfo, 1);
            modeMap["SophomoreBusStopZone"] = new BusStopCreationProcess(tileSelector,
                zoneSelector, pointerInfo, 2);
            modeMap["JuniorBusStopZone"] = new BusStopCreationProcess(tileSelector,
                zoneSelector, pointerInfo, 3);
            modeMap["SeniorBusStopZone"] = new BusStopCreationProcess(tileSelector,
                zoneSelector, pointerInfo, 4);
            modeMap["AllBusStopZone"] = new BusStopCreationProcess(tileSelector,
                zoneSelector, pointerInfo, 5);
            modeMap["ClassroomSubPanel"] =
                new ToggleSignalInputProcess(GameSignals.OPEN_CLASSROOM_SUBPANEL, null);
            modeMap["FreshmanZone"] = new ClassroomZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, 1);
            modeMap["SophomoreZone"] = new ClassroomZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, 2);
            modeMap["JuniorZone"] = new ClassroomZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, 3);
            modeMap["SeniorZone"] = new ClassroomZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, 4);
            modeMap["ToiletSubPanel"] =
                new ToggleSignalInputProcess(GameSignals.OPEN_TOILET_SUBPANEL, null);
            // ToiletStaff is the only toilet mode with the last flag set. CafeteriaStaff likewise
            // differs from Cafeteria only by that flag.
            modeMap["ToiletFemale"] = new ToiletZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, Gender.FEMALE, false);
            modeMap["ToiletMale"] = new ToiletZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, Gender.MALE, false);
            modeMap["ToiletAny"] = new ToiletZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, Gender.ANY, false);
            modeMap["ToiletStaff"] = new ToiletZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, Gender.ANY, true);
            modeMap["Cafeteria"] = new CafeteriaZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, false);
            modeMap["CafeteriaStaff"] = new CafeteriaZoneInputProcess(tileSelector,
                zoneSelector, pointerInfo, true);
            modeMap["JanitorRoutingSubpanel"] = new ToggleRoutingInputProcess(
                GameSignals.OPEN_JANITOR_ROUTING_SUBPANEL, null,
                RouteType.JANITOR);
            modeMap["AddJanitorRoute"] = new AddRoutePositionProcess(routingTileSelector,
                routePositionView, RouteType.JANITOR);
            modeMap["CloseJanitorRoute"] = new CloseRouteProcess(routingTileSelector,
                routePositionView, RouteType.JANITOR);
            modeMap["EditJanitorRoute"] = new EditRouteProcess(routingTileSelector,
                routePositionView, lineViews, RouteType.JANITOR);
            modeMap["DeleteJanitorRoute"] = new DeleteRouteProcess(routingTileSelector,
                RouteType.JANITOR);
            modeMap["MonitorRoutingSubpanel"] = new ToggleRoutingInputProcess(
                GameSignals.OPEN_MONITOR_ROUTING_SUBPANEL, null,
                RouteType.MONITOR);
            modeMap["AddMonitorRoute"] = new AddRoutePositionProcess(routingTileSelector,
                routePositionView, RouteType.MONITOR);
            modeMap["CloseMonitorRoute"] = new CloseRouteProcess(routingTileSelector,
                routePositionView, RouteType.MONITOR);
            modeMap["EditMonitorRoute"] = new EditRouteProcess(routingTileSelector,
                routePositionView, lineViews, RouteType.MONITOR);
            modeMap["DeleteMonitorRoute"] = new DeleteRouteProcess(routingTileSelector,
                RouteType.MONITOR);
            modeMap["WorkerRoutingSubpanel"] = new ToggleRoutingInputProcess(
                GameSignals.OPEN_WORKER_ROUTING_SUBPANEL, null,
                RouteType.WORKER);
            modeMap["AddWorkerRoute"] = new AddRoutePositionProcess(routingTileSelector,
                routePositionView, RouteType.WORKER);
            modeMap["CloseWorkerRoute"] = new CloseRouteProcess(routingTileSelector,
                routePositionView, RouteType.WORKER);
            modeMap["EditWorkerRoute"] = new EditRouteProcess(routingTileSelector,
                routePositionView, lineViews, RouteType.WORKER);
            modeMap["DeleteWorkerRoute"] = new DeleteRouteProcess(routingTileSelector,
                RouteType.WORKER);
            modeMap["Ruler"] = new RulerInputProcess(tileSelector, zoneSelector, pointerInfo);

            modeMap["KitchenToCafeteriaLink"] = new ZoneLinkInputProcess(ZoneAssignmentType.KITCHEN_TO_CAFETERIA);
            modeMap["CafeteriaToClassroomLink"] = new ZoneLinkInputProcess(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA);
            modeMap["CommonAreaToClassroomLink"] = new ZoneLinkInputProcess(ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA);
            modeMap["PrincipalsOfficeToClassroomLink"] = new ZoneLinkInputProcess(ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE);
            modeMap["AddDirt"] = new AddDirtInputProcess(tileSelector);
            modeMap["RemoveAllDirt"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.REMOVE_ALL_DIRT, pointerInfo, 0);
            modeMap["AddLitter"] = new AddLitterInputProcess(tileSelector);

            // Starts the idle process so that current is set before the first input call and
            // before any handler calls Pause on it.
            current = modeMap["Nothing"];
            current.Start();
            // The provider compares against the ZoneEdit instance on every query, so the answer
            // reflects the mode at the moment of the query.
            GameQueries.IS_ZONE_EDIT_MODE.RegisterProvider(_ => current == modeMap["ZoneEdit"]);

            inputProcessor.SetInputProcess(DoInputProcess);

            signalIntegrity.Add(GameSignals.CHANGE_POINTER_BEHAVIOUR, ChangeBehaviour);
            signalIntegrity.Add(GameSignals.POP_POINTER_BEHAVIOUR, PopBehaviour);
            signalIntegrity.Add(GameSignals.CLOSE_ALL_PANELS, OnCloseAllPanels);
            signalIntegrity.Add(GameSignals.TRANSITION_TO_NEXT_DAY, OnTransitionToNextDay);
            signalIntegrity.Add(GameSignals.CHANGE_TO_DEFAULT_POINTER_BEHAVIOUR, ChangeToDefaultPointerBehaviour);
        }

        /// <summary>
        /// Adds the hire modes, each priced at its staff type's scaled yearly salary. This runs
        /// from Start, so until then a CHANGE_POINTER_BEHAVIOUR that names one of these modes fails
        /// the lookup assertion in ChangeBehaviour. HirePrincipal and HireVicePrincipal both
        /// dispatch HIRE_PRINCIPAL.
        /// </summary>
        private void PopulateHireStaffModeMap()
        {
            modeMap["HireWorker"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_WORKER, pointerInfo, StaffType.WORKER.ScaledYearlySalary);
            modeMap["HireCook"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_COOK, pointerInfo, StaffType.COOK.ScaledYearlySalary);
            modeMap["HireJanitor"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_JANITOR, pointerInfo, StaffType.JANITOR.ScaledYearlySalary);
            modeMap["HireNurse"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_NURSE, pointerInfo, StaffType.NURSE.ScaledYearlySalary);
            modeMap["HirePrincipal"] = new HirePrincipalInputProcess(tileSelector,
                GameSignals.HIRE_PRINCIPAL, pointerInfo, StaffType.PRINCIPAL.ScaledYearlySalary);
            modeMap["HireVicePrincipal"] = new HireVicePrincipalInputProcess(tileSelector,
                GameSignals.HIRE_PRINCIPAL, pointerInfo, StaffType.VICE_PRINCIPAL.ScaledYearlySalary);
            modeMap["HireMonitor"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_MONITOR, pointerInfo, StaffType.MONITOR.ScaledYearlySalary);
            modeMap["HireCounselor"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_COUNSELOR, pointerInfo, StaffType.COUNSELOR.ScaledYearlySalary);
            modeMap["HireAccountant"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_ACCOUNTANT, pointerInfo, StaffType.ACCOUNTANT.ScaledYearlySalary);
            modeMap["HireLawyer"] = new SignalDispatcherInputProcess(tileSelector,
                GameSignals.HIRE_LAWYER, pointerInfo, StaffType.LAWYER.ScaledYearlySalary);
        }
        private void Start()
        {
            // DoInputProcess uses this event system for its over-UI check, so the field stays
            // unset for any input processed before Start.
            eventSystem = QuerySystem.Query<EventSystem>("GetEventSystem");
            PopulateHireStaffModeMap();
        }

        /// <summary>
        /// Switches to the process named by the InputMode parameter. The processes are shared
        /// instances, so each optional parameter is copied onto the process when present and reset
        /// to null when absent; otherwise a value from an earlier activation would stay on it.
        /// After the switch, POINTER_BEHAVIOUR_CHANGED is dispatched with the same mode name.
        /// </summary>
        private void ChangeBehaviour(ISignalParameters parameters)
        {
            var inputMode = parameters.GetParameter("InputMode") as string;
            InputProcess newProcess = modeMap.Find(inputMode);
            Assertion.AssertNotNull(newProcess, inputMode);

            if (parameters.HasParameter("TileItemId"))
            {
                var tileItemId = parameters.GetParameter("TileItemId") as string;
                newProcess.TileItemId = tileItemId;
            }
            else
            {
                newProcess.TileItemId = null;
            }

            if (parameters.HasParameter("SourceTileItem"))
            {
                var sourceTileItem = parameters.GetParameter("SourceTileItem") as TileItem;
                newProcess.SourceTileItem = sourceTileItem;
            }
            else
            {
                newProcess.SourceTileItem = null;
            }

            if (parameters.HasParameter("Requestor"))
            {
                var requestor = parameters.GetParameter("Requestor") as GameObject;
                newProcess.Requestor = requestor;
            }
            else
            {
                newProcess.Requestor = null;
            }

            // --- --- --- --- --- --- --- --- --- ---
            // BEGIN Only used for HireStaff category
            // --- --- --- --- --- --- --- --- --- ---
            if (parameters.HasParameter("BuildSelectorObject"))
            {
                // For HireStaff buttons, the target mode's price is refreshed from the salary of
                // the staff type named by the button, replacing the value captured in Start.
                // Processes that are not SignalDispatcherInputProcess, and names that
                // TryConvertFromId rejects, are left unchanged.
                var bso = parameters.GetParameter("BuildSelectorObject") as BuildSelectorObject;
                if (bso != null && bso.Category.EqualsFast(HIRE_STAFF))
                {
                    var proc = modeMap[bso.InputMode] as SignalDispatcherInputProcess;
                    if (proc != null && StaffType.TryConvertFromId(bso.Name, out StaffType st))
                    {
                        proc.Price = st.ScaledYearlySalary;
                    }
                }
            }
            // --- --- --- --- --- --- --- --- --- ---
            // END Only used for HireStaff category
            // --- --- --- --- --- --- --- --- --- ---

            ChangeProcess(newProcess);

            // The signal object is shared, so its parameters are cleared before this dispatch's
            // mode name is added.
            Signal s = GameSignals.POINTER_BEHAVIOUR_CHANGED;
            s.ClearParameters();
            s.AddParameter("InputMode", inputMode);
            s.Dispatch();
        }

        /// <summary>
        /// Cancels the current process and then switches to the idle one; ChangeProcess then also
        /// pauses the cancelled process. Unlike ChangeBehaviour, this sends no
        /// POINTER_BEHAVIOUR_CHANGED and leaves savedProcess as it is.
        /// </summary>
        private void ChangeToDefaultPointerBehaviour(ISignalParameters parameters)
        {
            current.Cancel();
            ChangeProcess(NothingInputProcess.INSTANCE);
        }

        /// <summary>
        /// Pauses the outgoing process rather than cancelling it, then starts the incoming one. The
        /// sub-panel check reads the incoming process's flag, so the routing sub-panels close
        /// before it starts.
        /// </summary>
        private void ChangeProcess(InputProcess newProcess)
        {
            current.Pause();
            current = newProcess;
            if (current.CloseSubPanelsBeforeStart)
            {
                CloseSubPanels();
            }

            if (current != null && current != newProcess)
            {
                current = newProcess;
            }
            current.Start();
        }

        /// <summary>
        /// Restores the process saved when a right click entered CancelTasks. The assertion expects
        /// a saved process. Clearing it afterwards means a second pop without a new right click
        /// hits the assertion, and with NONE the matcher does nothing.
        /// </summary>
        private void PopBehaviour(ISignalParameters parameters)
        {
            Assertion.Assert(savedProcess.IsSome);
            savedProcess.Match(new PopBehaviourMatcher(this));
            savedProcess = Option<InputProcess>.NONE;
        }

        private static void CloseSubPanels()
        {
            GameSignals.CLOSE_JANITOR_ROUTING_SUBPANEL.Dispatch();
            GameSignals.CLOSE_MONITOR_ROUTING_SUBPANEL.Dispatch();
            GameSignals.CLOSE_WORKER_ROUTING_SUBPANEL.Dispatch();
        }

        /// <summary>
        /// Option callback that pauses the current process and starts the saved one. It skips the
        /// sub-panel check and the change signal that ChangeProcess and ChangeBehaviour perform.
        /// </summary>
        private readonly struct PopBehaviourMatcher : IOptionMatcher<InputProcess>
        {
            private readonly PointerHandler owner;
            public PopBehaviourMatcher(PointerHandler owner) => this.owner = owner;
            public void OnSome(InputProcess process)
            {
                owner.current.Pause();
                owner.current = process;
                owner.current.Start();
            }
            public void OnNone() { }
        }

        /// <summary>
        /// One input step. While the current process asks to be suspended over UI and the pointer
        /// is over a UI object, the process is paused on the first such call and later calls return
        /// early. The first call with the pointer off UI resumes it, and only then are right clicks
        /// and Process handled.
        /// </summary>
        private void DoInputProcess()
        {
            if (current.SuspendIfOverUi && eventSystem.IsPointerOverGameObject())
            {
                if (paused)
                {
                    return;
                }

                current.Pause();
                paused = true;
                return;
            }

            if (paused)
            {
                current.Resume();
                paused = false;
            }

            // Right mouse button (index 1) cancels the current action. Outside the route and
            // priority modes it also saves the current process and requests CancelTasks, which
            // PopBehaviour later undoes. Process below runs on whatever current is after that
            // request.
            if (Input.GetMouseButtonDown(1))
            {
                current.Cancel();
                if (CanCancelTasks())
                {
                    savedProcess = Option<InputProcess>.AsOption(current);
                    Signal s = GameSignals.CHANGE_POINTER_BEHAVIOUR;
                    s.ClearParameters();
                    s.AddParameter("InputMode", "CancelTasks");
                    s.Dispatch();
                }
            }

            current.Process();
        }

        /// <summary>
        /// Returns false when the current process is one of the listed modes, compared by instance.
        /// For example, in AddJanitorRoute the first entry matches, so a right click only cancels.
        /// </summary>
        private bool CanCancelTasks()
        {
            for (int i = 0; i < INVALID_CANCEL_TASKS_MODES.Length; i++)
            {
                if (current == modeMap[INVALID_CANCEL_TASKS_MODES[i]])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces the current process with the idle one directly, without the sub-panel check or
        /// the change signal that ChangeBehaviour uses.
        /// </summary>
        private void OnCloseAllPanels(ISignalParameters parameters)
        {
            current.Pause();
            current = modeMap["Nothing"];
            current.Start();
        }

        /// <summary>
        /// Cancels the action in progress at a day change but leaves the selected mode in place.
        /// </summary>
        private void OnTransitionToNextDay(ISignalParameters parameters)
        {
            current.Cancel();
        }

        /// <summary>
        /// Demolish and Dismantle send the same bounds request and differ only in the category
        /// string, "Build" versus "Objects".
        /// </summary>
        private void DoDemolish(IntVector2 min, IntVector2 max)
        {
            RequestDemolish(min, max, "Build");
        }

        private void DoDismantle(IntVector2 min, IntVector2 max)
        {
            RequestDemolish(min, max, "Objects");
        }

        /// <summary>
        /// Walks every tile in the inclusive rectangle and requests removal of the object data held
        /// by each tile's Outline item. For example, min (2,3) to max (4,5) visits 3 x 3 = 9 tiles.
        /// Tiles without such an item or data are skipped.
        /// </summary>
        private void DoErase(IntVector2 min, IntVector2 max)
        {
            TileGrid world = TileUtils.ResolveTileGrid();
            for (int x = min.x; x <= max.x; ++x)
            {
                for (int y = min.y; y <= max.y; ++y)
                {
                    TileItem outline = world.GetTile(x, y).GetItem("Outline");
                    if (outline != null && outline.ObjectData != null)
                    {
                        // The signal is shared, so its parameters are cleared and each dispatch
                        // carries only this tile's object data.
                        Signal removeSignal = GameSignals.REMOVE_OBJECT;
                        removeSignal.ClearParameters();
                        removeSignal.AddParameter("ObjectData", outline.ObjectData);
                        removeSignal.Dispatch();
                    }
                }
            }
        }

        /// <summary>
        /// Packs the inclusive tile rectangle and the category into the shared
        /// DEMOLISH_WITHIN_BOUNDS signal, clearing any earlier parameters first.
        /// </summary>
        private void RequestDemolish(IntVector2 min, IntVector2 max, string category)
        {
            Signal s = GameSignals.DEMOLISH_WITHIN_BOUNDS;
            s.ClearParameters();
            s.AddParameter("MinTilePosition", min);
            s.AddParameter("MaxTilePosition", max);
            s.AddParameter("CATEGORY", category);
            s.Dispatch();
        }

        private void DoPrioritizeBuildForJanitor(IntVector2 min, IntVector2 max)
        {
            DoPrioritizeBuild(min, max, TaskPriorityActor.JANITOR);
        }

        private void DoPrioritizeBuildForWorker(IntVector2 min, IntVector2 max)
        {
            DoPrioritizeBuild(min, max, TaskPriorityActor.WORKER);
        }

        /// <summary>
        /// Wraps the actor and the selected rectangle in a new TaskPriorityActor and dispatches it
        /// as the payload of PRIORITIZE_WITHIN_BOUNDS.
        /// </summary>
        private void DoPrioritizeBuild(IntVector2 min, IntVector2 max, TaskPriorityActor actor)
        {
            GameSignals.PRIORITIZE_WITHIN_BOUNDS.Dispatch(new TaskPriorityActor(actor, min, max));
        }
    }
}
