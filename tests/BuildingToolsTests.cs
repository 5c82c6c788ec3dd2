/*
 * Tests the pointer modes and building tools by picking a mode through host commands and then
 * dragging or clicking on tiles. After each action they check tile items, zones, funds, routes and
 * recorded signals. Mode sends the same command as a HUD button. Drag and Click press the left
 * mouse over tile coordinates. AddObject and Dispatch skip the tools and send game signals
 * directly, to set up a scene or stand in for a UI event. A mode stays active until the next Mode
 * call, so each later drag or click in a test acts with the most recently picked tool.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The pointer modes and the building tools as the HUD picks them and the mouse uses
    /// them: zones, objects, walls and floors, routes, task priorities, the debug dirt and litter
    /// tools, the camera's zoom and the cursor.
    /// </summary>
    public class BuildingToolsTests : World
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts just past the splash.
        /// </summary>
        public BuildingToolsTests()
        {
            PassSplash();
        }

        /// <summary>A HUD tool button: picks the mode, with the item it places or zones.</summary>
        private static void Mode(string inputMode, string tileItemId = null)
        {
            // The item id, when one is given, is sent as the command's second argument, for
            // example "mode Zones ArtRoomZone".
            Host.Program.Execute(tileItemId == null ? "mode " + inputMode : "mode " + inputMode + " " + tileItemId);
        }

        /// <summary>
        /// Coordinates are sent as "x1 y1 x2 y2" with the left mouse button. Right-button drags
        /// call Host.Program.Drag directly.
        /// </summary>
        private static void Drag(int x1, int y1, int x2, int y2) => Host.Program.Drag($"{x1} {y1} {x2} {y2}", KeyCode.Mouse0);

        /// <summary>
        /// A click is a drag that starts and ends on the same tile.
        /// </summary>
        private static void Click(int x, int y) => Drag(x, y, x, y);

        private static Tile Tile(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y);

        /// <summary>
        /// Reads the current funds on every access, so a value saved in a local is a snapshot.
        /// </summary>
        private static int Funds => GameQueries.GET_FUNDS.Execute();

        /// <summary>The scene's component of a type that is internal to the game.</summary>
        private static Component Component(string typeName) => Host.Program.FindComponent(Host.Scene.ResolveType(typeName));

        private static void Dispatch(Signal signal, params object[] parameters)
        {
            signal.ClearParameters();
            // Parameters come in name and value pairs, so the array needs an even length. A name
            // must be a string, because it is cast before use.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        private static void AddObject(string item, int x, int y)
        {
            // Places the object whose minimum corner is at (x, y) without going through the object
            // tool.
            Dispatch(GameSignals.ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(x, y));
        }

        /// <summary>Whether the cursor of the named tile selector shows.</summary>
        private static bool SelectorShown(string name) => GameObject.Find(name).transform.GetChild(0).gameObject.activeSelf;

        [Fact]
        public void APickedModeRunsAloneAndPausesWhileThePointerIsOverTheInterface()
        {
            List<string> changed = Record(GameSignals.POINTER_BEHAVIOUR_CHANGED);
            List<string> subPanelsClosed = Record(GameSignals.CLOSE_JANITOR_ROUTING_SUBPANEL);
            Mode("Zones", "ArtRoomZone");
            Host.Program.MoveMouse(5, 5);
            Engine.Frame();
            // Picking a mode sends one behaviour-change signal and closes the janitor routing
            // sub-panel once.
            Assert.Single(changed);
            Assert.Single(subPanelsClosed);
            Assert.True(SelectorShown("TileSelector"));

            // Over a HUD button the tool pauses and the cursor shows the button can be clicked.
            Host.Program.Execute("pointer enter ZoneEditButton");
            Engine.Frame();
            Assert.False(SelectorShown("TileSelector"));
            // Over the button the cursor texture is "Interactable". After the pointer leaves it
            // returns to "Normal" and the selector shows again.
            Assert.Equal("Interactable", Cursor.texture.name);
            Host.Program.Execute("pointer exit ZoneEditButton");
            Engine.Frame();
            Assert.True(SelectorShown("TileSelector"));
            Assert.Equal("Normal", Cursor.texture.name);

            // The button's mode pauses the zone tool before it starts; a classroom tool keeps
            // the sub-panels open.
            List<string> zoneEdit = Record(GameSignals.ZONE_EDIT_STARTED);
            Host.Program.Execute("pointer click ZoneEditButton");
            Engine.Frame();
            Assert.False(SelectorShown("TileSelector"));
            Assert.Single(zoneEdit);
            Mode("FreshmanZone", "ClassroomZone");
            // Three changes so far: Zones, ZoneEdit and FreshmanZone. Only the first two closed
            // the sub-panel, so the close count is 2.
            Assert.Equal(3, changed.Count);
            Assert.Equal(2, subPanelsClosed.Count);

            // An unknown mode fails its assertion, which the host logs.
            var errors = new System.IO.StringWriter();
            var originalError = System.Console.Error;
            // Console.Error is restored before the assertion, so later output, even from a failing
            // check, goes back to the real stream.
            System.Console.SetError(errors);
            Mode("NoSuchTool");
            System.Console.SetError(originalError);
            Assert.Contains("Exception: UnityEngine.Assertions.AssertionException", errors.ToString());
        }

        [Fact]
        public void DraggingTheZoneToolCreatesTheZoneButNotOverAnotherKindOfZone()
        {
            List<string> created = Record(GameSignals.ZONE_CREATED);
            List<MusicIdParameter> sounds = Record(GameSignals.PLAY_SFX_BY_STRING);
            Mode("Zones", "ArtRoomZone");
            // The corners are given in reverse but cover the same 3 by 2 block from (10, 10) to
            // (12, 11), which gives the zone's six positions.
            Drag(12, 11, 10, 10);
            Zone zone = Tile(10, 10).Zone;
            Assert.Equal("ArtRoomZone", zone.Type);
            Assert.Equal(6, zone.Positions.Count);
            Assert.Same(zone, Tile(12, 11).Zone);
            Assert.Equal("ArtRoomZone", Tile(12, 11).GetItem("Zones").Data.Id);

            // A drag that covers the art room, and a press on it, make no library.
            Mode("Zones", "LibraryZone");
            Drag(13, 11, 11, 12);
            Click(11, 11);
            // The drag overlapping the art room and the click inside it are both refused. Each
            // refusal plays one "NoFundsUI" sound, and only the art room counted as created.
            Assert.Null(Tile(13, 12).Zone);
            Assert.Single(created);
            Assert.Equal(new[] { "NoFundsUI", "NoFundsUI" }, sounds.Select(sound => sound.id));

            // A drag over the same kind of zone is allowed.
            Mode("Zones", "ArtRoomZone");
            // This drag overlaps the art room too, yet (13, 12) becomes art room, because the
            // zones are of the same kind.
            Drag(13, 11, 12, 12);
            Assert.Equal("ArtRoomZone", Tile(13, 12).Zone.Type);
        }

        [Fact]
        public void ClassroomCafeteriaAndToiletToolsSetTheirZonesOptionsBeforeTheZone()
        {
            List<int> yearLevels = Record(GameSignals.CHANGE_AUTO_YEAR_LEVEL);
            List<bool> cafeteriaStaffOnly = Record(GameSignals.CHANGE_CAFETERIA_AUTO_STAFF_ONLY);
            List<bool> toiletStaffOnly = Record(GameSignals.CHANGE_TOILET_AUTO_STAFF_ONLY);
            var genders = new List<Gender>();
            GameSignals.CHANGE_TOILET_AUTO_GENDER.AddListener(parameters => genders.Add((Gender)parameters.GetParameter("Gender")));

            // Each tool sends its option once before the zone is made. JuniorZone gives year level
            // 3, CafeteriaStaff gives staff only true, and ToiletFemale gives staff only false
            // with gender FEMALE.
            Mode("JuniorZone", "ClassroomZone");
            Drag(20, 20, 22, 22);
            Mode("CafeteriaStaff", "CafeteriaZone");
            Drag(25, 20, 27, 22);
            Mode("ToiletFemale", "ToiletZone");
            Drag(30, 20, 31, 21);

            Assert.Equal(new[] { 3 }, yearLevels);
            Assert.Equal(new[] { true }, cafeteriaStaffOnly);
            Assert.Equal(new[] { false }, toiletStaffOnly);
            Assert.Equal(new[] { Gender.FEMALE }, genders);
            Assert.Equal(new[] { "ClassroomZone", "CafeteriaZone", "ToiletZone" }, new[] { Tile(21, 21).Zone.Type, Tile(26, 21).Zone.Type, Tile(31, 21).Zone.Type });
        }

        [Fact]
        public void ZoneEditTintsTheHoveredZoneAndAClickOpensTheDetailsOfAUsableZone()
        {
            Mode("Zones", "ArtRoomZone");
            Drag(10, 10, 12, 12);
            Zone artRoom = Tile(10, 10).Zone;
            Mode("Zones", "OfficeZone");
            Drag(20, 10, 22, 12);
            Zone office = Tile(20, 10).Zone;
            List<SetZoneColor> tints = Record(ZoneManager.SET_ZONE_COLOR);
            List<ResetZoneColor> resets = Record(ZoneManager.RESET_ZONE_COLOR);
            List<string> signals = Record(GameSignals.OPEN_ART_ROOM_DETAILS, GameSignals.CLOSE_ART_ROOM_DETAILS, GameSignals.OPEN_PRINCIPAL_ZONE_DETAILS, GameSignals.UI_CLICKED);

            Mode("ZoneEdit");
            // Without its easels the art room opens nothing; the click still counts.
            Click(11, 11);
            Assert.Equal(new[] { "UiClicked" }, signals);
            Assert.Same(artRoom, tints.Single().zone);
            Assert.Equal(new Color(0f, 1f, 42 / 255f), tints.Single().color);

            AddObject("Easel", 10, 10);
            AddObject("Easel", 11, 10);
            // With two easels in place the click closes any open art room details and then opens
            // them for this zone, after the UI click.
            Click(11, 11);
            Assert.Equal(new[] { "UiClicked", "CloseArtRoomDetails", "OpenArtRoomDetails", "UiClicked" }, signals);
            Assert.Same(artRoom, GameSignals.OPEN_ART_ROOM_DETAILS.GetParameter("Zone"));

            // An office opens the panel of the staff in it, here the principal.
            AddObject("AdminTable", 20, 10);
            AddObject("Fax", 22, 10);
            AddObject("FileCabinet", 20, 12);
            // The principal is hired onto (21, 11) through the signal, without the hire tool.
            Dispatch(GameSignals.HIRE_PRINCIPAL, "Tile", Tile(21, 11));
            Click(21, 11);
            // The office click opens the principal's panel as the second-to-last signal. The art
            // room's tint is reset once, when the hover moved off it.
            Assert.Equal("OpenPrincipalZoneDetails", signals[signals.Count - 2]);
            Assert.Same(artRoom, resets.Single().zone);

            // A locked selection opens nothing.
            GameSignals.LOCK_SELECTED_ZONE.Dispatch();
            Click(11, 11);
            // The click after the lock leaves seven signals in all.
            Assert.Equal(7, signals.Count);
        }

        [Fact]
        public void RemoveZoneToolTintsTheHoveredZoneAndRemovesTheClickedOne()
        {
            Mode("Zones", "ArtRoomZone");
            Drag(10, 10, 12, 12);
            Zone artRoom = Tile(10, 10).Zone;
            List<SetZoneColor> tints = Record(ZoneManager.SET_ZONE_COLOR);
            List<ZoneDetailsParameter> ambient = Record(GameSignals.REMOVE_AMBIENT_PLAYER);
            List<string> removed = Record(GameSignals.ZONE_REMOVED);

            Mode("RemoveZone");
            Click(11, 12);
            // The remove tool's tint is (1, 42/255, 0). Removal also sends the zone's id to stop
            // its ambient player and clears the zone item from every tile, including (10, 10).
            Assert.Equal(new Color(1f, 42 / 255f, 0f), tints.Single().color);
            Assert.Equal(artRoom.Id, ambient.Single().zoneId);
            Assert.Single(removed);
            Assert.Null(Tile(11, 12).Zone);
            Assert.Null(Tile(10, 10).GetItem("Zones"));
        }

        [Fact]
        public void ObjectToolPlacesOneOrADraggedRowAndPaysOnlyWhenTheSchoolCanAfford()
        {
            int funds = Funds;
            List<FundParameters> spent = Record(GameSignals.USE_FUNDS);
            Mode("Objects", "Easel");
            Click(20, 20);
            Assert.Equal("Easel", Tile(20, 20).GetItem("Objects").Data.Id);
            Drag(21, 20, 23, 20);
            Assert.Equal(new[] { "Easel", "Easel", "Easel" }, new[] { 21, 22, 23 }.Select(x => Tile(x, 20).GetItem("Objects")?.Data.Id));
            // One easel clicked and then three dragged cost 150 and 450, so each easel is 150
            // here.
            Assert.Equal(funds - 150 - 450, Funds);
            Assert.True(spent.Last().MultipleEntries);
            // An occupied tile takes no object.
            Click(23, 20);
            // Clicking the occupied tile (23, 20) sends no third USE_FUNDS.
            Assert.Equal(2, spent.Count);

            // The rotate key turns the table to stand across two rows.
            Mode("Objects", "AdminTable");
            // The pointer is moved and a frame run before the rotate press, and two frames after
            // it, so the rotation is picked up before the click.
            Host.Program.MoveMouse(30, 20);
            Engine.Frame();
            Rewired.ReInput.players.GetPlayer(0).Press("RotateObject");
            Engine.Frame();
            Engine.Frame();
            Click(30, 20);
            // Once rotated, the two-tile table covers (30, 21) instead of (31, 20).
            Assert.NotNull(Tile(30, 21).GetItem("Objects"));
            Assert.Null(Tile(31, 20).GetItem("Objects"));
            // With its far end past the lot's top edge, it can't be placed.
            Host.Program.MoveMouse(35, 98);
            Engine.Frame();
            Click(35, 99);
            Assert.Null(Tile(35, 99).GetItem("Objects"));

            // Short of funds, the cost shows in red and a drag places nothing.
            List<ShowFundsText> messages = Record(GameSignals.SHOW_FUNDS_TEXT);
            // 100 is less than one easel's 150. The cost label turns to (234, 86, 22), and the
            // click gives one "Not enough funds!" message while funds stay at 100.
            GameSignals.SET_FUNDS.Dispatch(100);
            Mode("Objects", "Easel");
            Assert.Equal((Color)new Color32(234, 86, 22, 255), Get<UnityEngine.UI.Text>(Find<PointerInfoDisplay>(), "costLabel").color);
            Click(40, 20);
            Assert.Null(Tile(40, 20).GetItem("Objects"));
            Assert.Equal("Not enough funds!", messages.Single().text);
            Assert.Equal(100, Funds);
        }

        [Fact]
        public void LineAndAreaToolsPlaceTasksAndPayAndTheRulerOnlyMeasures()
        {
            int funds = Funds;
            List<string> floorSizes = Record(GameSignals.FLOOR_DIMENSION_CHANGED);
            // A diagonal drag of the wall tool keeps to the row it first moved along.
            Mode("Linear", "BrickWallTask");
            Drag(40, 40, 44, 42);
            // The drag moves four columns but only two rows, so all five walls land on row 40 from
            // x 40 to 44, and (44, 42) gets none.
            Assert.Equal(5, Enumerable.Range(40, 5).Count(x => Tile(x, 40).GetTaskItem("Structures")?.Data.Id == "BrickWallTask"));
            Assert.Null(Tile(44, 42).GetTaskItem("Structures"));
            Mode("Rectangular", "ConcreteTileTask");
            Drag(40, 45, 42, 46);
            Assert.Equal(6, Enumerable.Range(40, 3).Sum(x => Enumerable.Range(45, 2).Count(y => Tile(x, y).GetTaskItem("Floor") != null)));
            // The wall tasks cost 5 × 20 = 100 and the 3 by 2 floor 6 × 5 = 30, so 130 leaves the
            // funds.
            Assert.Equal(funds - 5 * 20 - 6 * 5, Funds);
            Assert.NotEmpty(floorSizes);

            Mode("Ruler", "ConcreteTileTask");
            Host.Program.MoveMouse(50, 45);
            Engine.Frame();
            // The button is pressed and held across frames so the ruler can measure while the
            // pointer moves from (50, 45) to (52, 46), which shows "3 x 2".
            Input.Press(KeyCode.Mouse0);
            Input.Hold(KeyCode.Mouse0, true);
            Engine.Frame();
            Host.Program.MoveMouse(52, 46);
            Engine.Frame();
            Assert.Equal("3 x 2", Get<UnityEngine.UI.Text>(Find<PointerInfoDisplay>(), "dimensionLabel").text);
            Input.Hold(KeyCode.Mouse0, false);
            Engine.Frame();
            Assert.Null(Tile(50, 45).GetTaskItem("Floor"));
            // Funds are still the starting amount minus 130, so the ruler placed nothing and
            // charged nothing.
            Assert.Equal(funds - 130, Funds);
        }

        [Fact]
        public void DemolishAndDismantleSendTheirBoundsAndARightDragCancelsTasksThenReturns()
        {
            var requests = new List<string>();
            GameSignals.DEMOLISH_WITHIN_BOUNDS.AddListener(parameters => requests.Add(parameters.GetParameter("CATEGORY") + " " + parameters.GetParameter("MinTilePosition") + " " + parameters.GetParameter("MaxTilePosition")));
            GameSignals.CANCEL_TASKS_WITHIN_BOUNDS.AddListener(parameters => requests.Add("Cancel " + parameters.GetParameter("MinTilePosition") + " " + parameters.GetParameter("MaxTilePosition")));
            Mode("Demolish");
            Drag(52, 51, 50, 50);
            Mode("Dismantle");
            Drag(60, 60, 61, 60);
            // Reversed corners are sent as min (50, 50) and max (52, 51). Demolish sends category
            // "Build" and dismantle sends "Objects".
            Assert.Equal(new[] { "Build (50, 50) (52, 51)", "Objects (60, 60) (61, 60)" }, requests);

            List<PriorityTaskPosition> markers = Record(GameSignals.REMOVE_PRIORITY_MARKER);
            Mode("Objects", "Easel");
            Host.Program.Drag("55 55 57 56", KeyCode.Mouse1);
            // A right drag in the object tool cancels tasks in the box and removes the priority
            // marker ending at (57, 56). The next left click places an easel again.
            Assert.Equal("Cancel (55, 55) (57, 56)", requests.Last());
            Assert.Equal(new Vector2Int(57, 56), markers.Single().EndPosition);
            // Back to the object tool, which places on a click.
            Click(58, 58);
            Assert.NotNull(Tile(58, 58).GetItem("Objects"));

            // The priority tools keep the right button to themselves.
            Mode("BuildPriorityWorker");
            Host.Program.Drag("55 55 57 56", KeyCode.Mouse1);
            // With the worker priority tool, the same right drag sends no cancel, so the count
            // stays at three.
            Assert.Equal(3, requests.Count);
        }

        [Fact]
        public void RouteToolsAddCloseEditAndDeleteAPatrolRoute()
        {
            var routes = QuerySystem.Query<RouteManager>("GetRouteManager");
            List<string> closed = Record(GameSignals.JANITOR_ROUTE_CLOSED);
            AddObject("BrickWall", 66, 63);
            Mode("AddJanitorRoute");
            Click(60, 60);
            Click(64, 60);
            Click(64, 63);
            // A wall takes no waypoint.
            Click(66, 63);
            // The wall tile is refused, leaving three waypoints in the open route.
            Assert.Equal(3, routes.OpenRoute.WaypointCount);
            // Clicking the first waypoint closes the loop.
            Click(60, 60);
            // (62, 60) lies between the waypoints at (60, 60) and (64, 60), so the route is found
            // along its segment, not only at waypoint tiles.
            Route loop = routes.GetRouteAt(RouteType.JANITOR, new IntVector2(62, 60));
            Assert.True(loop.Looping);
            Assert.Equal(3, loop.WaypointCount);
            Assert.Equal(0, routes.OpenRoute.WaypointCount);
            Assert.Single(closed);

            // The close tool ends a route back and forth on the clicked tile.
            Click(70, 70);
            Click(74, 70);
            Mode("CloseJanitorRoute");
            // The close tool adds (74, 72) as a third waypoint and ends the route without looping
            // back.
            Click(74, 72);
            Route line = routes.GetRouteAt(RouteType.JANITOR, new IntVector2(74, 72));
            Assert.False(line.Looping);
            Assert.Equal(3, line.WaypointCount);

            Mode("EditJanitorRoute");
            // Dragging the waypoint at (64, 63) moves waypoint index 2 to (63, 64), and afterwards
            // the route is found at (62, 64).
            Drag(64, 63, 63, 64);
            Assert.Equal(new IntVector2(63, 64), loop.GetWaypoint(2));
            Assert.Same(loop, routes.GetRouteAt(RouteType.JANITOR, new IntVector2(62, 64)));

            Mode("DeleteJanitorRoute");
            // Clicking on the loop's segment deletes only that route, so the back-and-forth route
            // is still found at (74, 72).
            Click(62, 60);
            Assert.Null(routes.GetRouteAt(RouteType.JANITOR, new IntVector2(62, 60)));
            Assert.Same(line, routes.GetRouteAt(RouteType.JANITOR, new IntVector2(74, 72)));
        }

        [Fact]
        public void PriorityToolPaintsMarkersOnTaskTilesAndTheEraserTakesThemAway()
        {
            AddObject("BrickWallTask", 80, 80);
            AddObject("BrickWallTask", 81, 80);
            List<TaskPriorityActor> prioritized = Record(GameSignals.PRIORITIZE_WITHIN_BOUNDS);
            List<PriorityTaskPosition> erased = Record(GameSignals.REMOVE_PRIORITY_TASK);
            Component selector = Component("PriorityTileSelector");
            // ContainsPriority is reached through reflection because the selector's type is
            // internal to the game.
            bool Marked(int x) => (bool)selector.GetType().GetMethod("ContainsPriority").Invoke(selector, new object[] { Tile(x, 80) });

            Mode("BuildPriorityWorker");
            Drag(80, 80, 82, 80);
            TaskPriorityActor actor = prioritized.Single();
            Assert.Equal(TaskPriorityActor.WORKER.Id, actor.Id);
            Assert.Equal(new IntVector2(82, 80), actor.Max);
            // The drag spans (80, 80) to (82, 80) and reaches the signal with max (82, 80), yet
            // only the two tiles that hold wall tasks get markers.
            Assert.Equal(new[] { true, true, false }, new[] { 80, 81, 82 }.Select(Marked));

            Mode("BuildPriorityWorkerEraser");
            // Erasing at (80, 80) clears that marker only and leaves (81, 80) marked.
            Drag(80, 80, 80, 80);
            Assert.Equal(new[] { false, true }, new[] { 80, 81 }.Select(Marked));
            Assert.Equal(new Vector2Int(80, 80), erased.Single().StartPosition);
            Assert.Equal(new IntVector2(0, 0), IntVector2.ZERO);
        }

        [Fact]
        public void HireToolsSendTheHireForAFreeTileWhileTheSalaryIsAffordable()
        {
            List<string> hires = Record(GameSignals.HIRE_JANITOR, GameSignals.HIRE_PRINCIPAL);
            Mode("HireJanitor");
            // The janitor hire tool shows a cost of "$4,000".
            Assert.Equal("$4,000", Get<UnityEngine.UI.Text>(Find<PointerInfoDisplay>(), "costLabel").text);
            Click(100, 90);
            Assert.Same(Tile(100, 90), GameSignals.HIRE_JANITOR.GetParameter("Tile"));
            AddObject("Easel", 101, 90);
            // The easel now stands on (101, 90). The final hire list shows that this click, the
            // second principal click and the unaffordable click dispatched no hire.
            Click(101, 90);

            // A second principal cannot be hired.
            Mode("HirePrincipal");
            Click(102, 90);
            Click(103, 90);
            Assert.Equal(1, GameQueries.GET_PRINCIPAL_COUNT.Execute());

            List<ShowFundsText> messages = Record(GameSignals.SHOW_FUNDS_TEXT);
            // With funds of 1000, below the janitor's 4000, the hire click gives one funds message
            // instead.
            GameSignals.SET_FUNDS.Dispatch(1000);
            Mode("HireJanitor");
            Click(104, 90);
            Assert.Equal(new[] { "HireJanitor", "HirePrincipal" }, hires);
            Assert.Single(messages);
        }

        [Fact]
        public void DebugToolsAddDirtOnFloorsAndLitterThatRisesOnTheSameTile()
        {
            List<AddDirtParameters> dirt = Record(GameSignals.ADD_DIRT);
            AddObject("ConcreteTile", 90, 90);
            Mode("AddDirt");
            // Only the floor tile at (90, 90) takes dirt, with an amount of 100. The bare tile at
            // (91, 90) sends nothing.
            Click(90, 90);
            Click(91, 90);
            Assert.Equal(new IntVector2(90, 90), dirt.Single().position);
            Assert.Equal(100, dirt.Single().amount.Value);

            Mode("AddLitter");
            Click(92, 90);
            Click(92, 90);
            Assert.Equal("Litter", Tile(92, 90).GetItem("Items").Data.Id);
            // Each litter click on the same tile also sends ADD_DIRT, with level 1 and then 2.
            Assert.Equal(new[] { 1, 2 }, dirt.Skip(1).Select(parameters => parameters.level.Value));
        }

        [Fact]
        public void WheelAndZoomKeysZoomTheWorldCameraExceptOverTheInterface()
        {
            Camera camera = GameObject.Find("WorldCamera").GetComponent<Camera>();
            float size = camera.orthographicSize;
            List<string> moved = Record(GameSignals.ON_CAMERA_MOVE_AND_ZOOM);
            Host.Program.Execute("press ZoomOut");
            Engine.Frame();
            // The zoom-out key adds 0.05. Scrolling 0.5 then takes 0.5 off, so the size ends 0.45
            // below where it began.
            Assert.Equal(size + 0.05f, camera.orthographicSize, 4);
            Host.Program.Execute("scroll 0.5");
            Engine.Frame();
            Assert.Equal(size - 0.45f, camera.orthographicSize, 4);
            // Each change is told once, on the frame after it.
            Engine.Frame();
            Engine.Frame();
            // Two extra frames pass, and still only the two changes have been reported.
            Assert.Equal(2, moved.Count);

            Host.Program.Execute("pointer enter ZoneEditButton");
            Host.Program.Execute("scroll 0.5");
            Engine.Frame();
            // With the pointer over the button, the scroll leaves the size unchanged.
            Assert.Equal(size - 0.45f, camera.orthographicSize, 4);
        }

        [Fact]
        public void DismantleAndDemolishTakeDownAndSellWhatTheyCoverAndAreCountedThroughASave()
        {
            NewGame();
            AddObject("AdminTable", 60, 60);
            AddObject("Easel", 62, 60);
            AddObject("BrickWall", 61, 62);
            int funds = Funds;
            Mode("Dismantle");
            Drag(60, 60, 62, 62);
            // The objects go, the two-tile table once, sold at half their price; the wall stays.
            Assert.Null(Tile(61, 60).GetItem("Objects"));
            Assert.Null(Tile(62, 60).GetItem("Objects"));
            Assert.NotNull(Tile(61, 62).GetItem("Structures"));
            // The two-tile table is taken once. The refunds of 200 and 75 are half of 400 and of
            // the easel's 150.
            Assert.Equal(funds + 200 + 75, Funds);
            Mode("Demolish");
            Drag(61, 62, 61, 62);
            Assert.Null(Tile(61, 62).GetItem("Structures"));
            // The wall counts as a third removal, but the earned total stays at 275.
            Assert.Equal((3, 275), (GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.Execute(), GameQueries.GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS.Execute()));

            foreach (string line in new[] { "signal OPEN_SAVE_PANEL", "type SavePanelHandler Tools", "click SavePanelHandler.DoSave" })
            {
                Host.Program.Execute(line);
            }
            AddObject("Easel", 62, 60);
            Mode("Dismantle");
            Click(62, 60);
            // The easel dismantled after the save raises the count to 4. Loading should bring back
            // the saved 3 and 275.
            Assert.Equal(4, GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.Execute());
            var done = Record(GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION);
            foreach (string line in new[] { "signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad" })
            {
                Host.Program.Execute(line);
            }
            // The load finishes over later frames, so frames run until the done signal arrives,
            // for at most 3000 frames.
            for (int i = 0; i < 3000 && done.Count == 0; i++)
            {
                Engine.Frame();
            }
            Assert.Equal((3, 275), (GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.Execute(), GameQueries.GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS.Execute()));
        }

        [Fact]
        public void RemoveNonRoadObjectsAndTheRemoveAllDirtToolClearTheLot()
        {
            NewGame();
            AddObject("Easel", 62, 60);
            AddObject("TrashCan", 64, 60);
            GameSignals.ADD_DIRT.Dispatch(new AddDirtParameters(new IntVector2(70, 70), Maybe<int>.Nothing, new Maybe<int>(100), false));
            GameSignals.ADD_DIRT.Dispatch(new AddDirtParameters(new IntVector2(71, 70), Maybe<int>.Nothing, new Maybe<int>(100), false));
            Assert.Equal(2, GameQueries.GET_DIRT_COUNT.Execute());
            Mode("RemoveAllDirt");
            // One click anywhere clears every dirt tile, not only the clicked one.
            Click(90, 90);
            Assert.Equal(0, GameQueries.GET_DIRT_COUNT.Execute());
            Assert.Null(Tile(70, 70).GetItem("Dirt"));

            // The command removes both the easel and the trash can.
            Host.Program.Execute("RemoveNonRoadObjects");
            Assert.Null(Tile(62, 60).GetItem("Objects"));
            Assert.Equal(0, GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName("TrashCan")));
        }
    }
}
