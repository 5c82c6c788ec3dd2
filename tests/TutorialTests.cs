/*
 * Drives the tutorial screens through signals, pointer lines sent to the host program and frame
 * steps, then checks the state the tutorials leave behind. A test reaches a tutorial through Play,
 * which picks a menu row and waits for START_TUTORIAL. PlayUntil then replays entries of
 * PLAYER_MOVES, keyed by the sequence's current state id, until the wanted state is current.
 * Dispatch packs name and value pairs onto a shared signal before sending it, and CreateZone and
 * Place build their zone and object requests through it. Rectangle, OfficeTiles, WallRing and
 * CountOnLayer read the grid so a test can count guides, outlines and placed items over the office
 * area. Many tests record a signal before the action that should send it, so the order of
 * recording and acting matters.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial menu, the basics and camera tutorials with their scripted-sequence
    /// actions, the interface objects that tutorials show by id, and the pointer-hover helpers.
    /// </summary>
    public class TutorialTests : World
    {
        /// <summary>The tutorials start from the title screen, which opens once the start has loaded.</summary>
        public TutorialTests()
        {
            PassSplash();
        }

        /// <summary>The player's move that ends each state of the basics tutorial, as the panels and tools would send it.</summary>
        private static readonly Dictionary<string, Action> PLAYER_MOVES = new Dictionary<string, Action>
        {
            ["Welcome"] = () => Point("click", "Continue"),
            ["SelectAdmin"] = () => Dispatch(GameSignals.REFRESH_ZONES_PANEL, "Name", "Admin"),
            ["SelectOfficeZone"] = () => Dispatch(GameSignals.CHANGE_POINTER_BEHAVIOUR, "InputMode", "Zones", "TileItemId", "OfficeZone"),
            ["CreateOfficeZone"] = () => CreateZone(Host.TutorialScene.OFFICE_MIN, Host.TutorialScene.OFFICE_MAX),
            ["OfficeCreated"] = () => Point("click", "Continue"),
            ["SelectWalls"] = () => Dispatch(GameSignals.REFRESH_BUILD_PANEL, "Name", "Walls"),
            ["BuildWalls"] = () => WallRing().ForEach(position => Place("BrickWallTask", position.x, position.y)),
            ["SelectDoors"] = () => Dispatch(GameSignals.REFRESH_BUILD_PANEL, "Name", "Doors"),
            ["BuildDoor"] = () => Place("DoorTask", Host.TutorialScene.DOOR.x, Host.TutorialScene.DOOR.y),
            ["SelectFloors"] = () => Dispatch(GameSignals.REFRESH_BUILD_PANEL, "Name", "Floors"),
            ["BuildFloors"] = () => OfficeTiles().ForEach(position => Place("ConcreteTileTask", position.x, position.y)),
            ["SelectOfficeObjects"] = () => Dispatch(GameSignals.REFRESH_OBJECTS_PANEL, "Name", "Office"),
            ["PlaceOfficeObjects"] = () =>
            {
                // These three tiles match the single-tile drags that PlayBasics makes for the same
                // three objects.
                Place("AdminTableTask", 59, 26);
                Place("FaxTask", 63, 26);
                Place("FileCabinetTask", 59, 22);
            },
            ["WatchTheBuild"] = () => Point("click", "Continue"),
            ["TimeControls"] = () => Point("click", "Continue"),
        };

        /// <summary>
        /// Turns flat name and value pairs into signal parameters, so ("Name", "Admin") becomes one
        /// parameter Name set to Admin. The list must hold an even count: with three items the
        /// second pass reads index 3 and throws.
        /// </summary>
        private static void Dispatch(Signal signal, params object[] parameters)
        {
            // The signal object is shared, so parameters left from an earlier dispatch are cleared
            // before the new ones are added.
            signal.ClearParameters();
            // Steps by two. Each even index is cast to the parameter name, and the odd index after
            // it is that parameter's value.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        /// <summary>The pointer entering, leaving or clicking an object, through the host's pointer line.</summary>
        private static void Point(string kind, string objectName) => Host.Program.Execute("pointer " + kind + " " + objectName);

        /// <summary>
        /// Always asks for an office zone, and only the two inclusive corners vary. This lets a
        /// test request a zone larger than the guided office.
        /// </summary>
        private static void CreateZone(IntVector2 min, IntVector2 max)
        {
            Dispatch(GameSignals.CREATE_ZONE, "ZoneType", "OfficeZone", "MinTilePosition", min, "MaxTilePosition", max);
        }

        /// <summary>
        /// Resolves the item id to its static data and places it with its lowest corner at (x, y),
        /// facing down on every call.
        /// </summary>
        private static void Place(string item, int x, int y)
        {
            Dispatch(GameSignals.ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(x, y), "Orientation", ObjectOrientation.DOWN);
        }

        /// <summary>
        /// The grid lookup that the counting helpers below rely on to read items per layer.
        /// </summary>
        private static Tile TileAt(int x, int y) => TileUtils.Grid.GetTile(x, y);

        /// <summary>
        /// The office rectangle with both corners included, in the row order that Rectangle gives.
        /// </summary>
        private static List<IntVector2> OfficeTiles() => Rectangle(Host.TutorialScene.OFFICE_MIN, Host.TutorialScene.OFFICE_MAX);

        /// <summary>The ring one tile outside the office, less the door's gap.</summary>
        private static List<IntVector2> WallRing()
        {
            // Takes every tile of the wall rectangle and drops the office tiles and the door tile.
            // For a 7 by 7 wall rectangle around a 5 by 5 office, 49 tiles less 25 office tiles
            // less the door leave 23 walls.
            return Rectangle(Host.TutorialScene.WALLS_MIN, Host.TutorialScene.WALLS_MAX)
                .Where(p => !OfficeTiles().Contains(p) && !p.Equals(Host.TutorialScene.DOOR)).ToList();
        }

        /// <summary>
        /// Lists every tile between two corners, both included, row by row with y as the outer
        /// loop. For example, (0,0) to (1,1) gives (0,0), (1,0), (0,1), (1,1). If min is past max
        /// on either axis, the list is empty.
        /// </summary>
        private static List<IntVector2> Rectangle(IntVector2 min, IntVector2 max)
        {
            var positions = new List<IntVector2>();
            for (int y = min.y; y <= max.y; y++)
            {
                for (int x = min.x; x <= max.x; x++)
                {
                    positions.Add(new IntVector2(x, y));
                }
            }
            return positions;
        }

        private static int CountOnLayer(List<IntVector2> positions, string layer, string itemId)
        {
            // Counts positions whose item on the named layer has the given id. A tile with nothing
            // on that layer yields null through ?. and so never matches.
            return positions.Count(p => TileAt(p.x, p.y).GetItem(layer)?.Data.Id == itemId);
        }

        /// <summary>Whether the tutorial message of that id is showing.</summary>
        private static bool Shown(string id) => GameObject.Find(id + "Message").transform.GetChild(0).gameObject.activeSelf;

        /// <summary>
        /// Reads the scripted sequence's current state id through the flow's ssm field. PlayUntil,
        /// the tests and the keys of PLAYER_MOVES all compare against this id.
        /// </summary>
        private static string CurrentState() => Get<Ssm>(Find<TutorialSequenceFlow>(), "ssm").Current.Id;

        /// <summary>The tutorial menu's Play on the tutorial of that row (from 1), run until the tutorial starts.</summary>
        private static void Play(int row)
        {
            // A frame runs before the menu is used, as the menu tests below also do.
            Engine.Frame();
            Host.Program.Execute("choose TutorialMenuEntry " + row);
            // Recording starts before the click, so a START_TUTORIAL sent during the click itself
            // is still caught.
            var started = Record(GameSignals.START_TUTORIAL);
            Host.Program.Execute("click TutorialMenuHandler.Play");
            // Runs at most 3000 frames. If the tutorial never starts, Play returns without
            // failing, and the test's later checks are the ones that fail.
            for (int i = 0; i < 3000 && started.Count == 0; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>Starts the basics tutorial from the menu and makes the player's moves until the state is reached.</summary>
        private static void PlayUntil(string stateId)
        {
            // Always row 1, the basics tutorial, because the dictionary only holds that tutorial's
            // states.
            Play(1);
            // If the start state is already the target, no move is made. A current state with no
            // entry in PLAYER_MOVES throws KeyNotFoundException, so only states reached through
            // the dictionary's moves can be targets.
            while (CurrentState() != stateId)
            {
                // The guides appear one tile per frame.
                Engine.RunFor(1f);
                // The move is looked up by the state that is current after the wait and made once.
                // The loop condition checks the state again on the next pass.
                PLAYER_MOVES[CurrentState()]();
            }
        }

        [Fact]
        public void NewGamePromptShowsAfterStartHidesOnItsButtonsAndContinueRunsTheBasicsOnTheNewLot()
        {
            // Taken before the new game so the zoom can be compared while the prompt is up and
            // after it.
            Camera camera = GameObject.Find("WorldCamera").GetComponent<Camera>();
            NewGame();
            float size = camera.orthographicSize;
            // While the prompt is showing, scrolling leaves the zoom unchanged.
            Host.Program.Execute("scroll 0.5");
            Engine.Frame();
            Assert.Equal(size, camera.orthographicSize);
            Point("click", "Skip");
            // After Skip, a scroll of 0.5 shrinks the orthographic size by 0.5, compared to four
            // decimals.
            Host.Program.Execute("scroll 0.5");
            Engine.Frame();
            Assert.Equal(size - 0.5f, camera.orthographicSize, 4);
            Assert.Null(GameObject.Find("Skip"));

            // A second new game shows the prompt again. Continue also removes it and leads
            // straight into the scripted basics run.
            NewGame();
            Point("click", "Continue");
            Assert.Null(GameObject.Find("Skip"));
            PlayBasics();
        }

        [Fact]
        public void TutorialMovesOnlyOnItsStatesSignalAndIsUndoneAtTheTitleScreen()
        {
            Play(1);
            // Time controls are locked as soon as the tutorial starts.
            Assert.True(GameQueries.IS_TIME_CONTROLS_LOCKED.Execute());
            // ADMIN_SELECTED belongs to a later state, so sending it during Welcome leaves the
            // state unchanged.
            GameSignals.ADMIN_SELECTED.Dispatch();
            Assert.Equal("Welcome", CurrentState());

            Point("click", "Continue");
            Assert.False(Shown("Welcome"));
            Assert.True(Shown("SelectAdmin"));

            // Recorded before the title screen opens, since opening it is what undoes the
            // tutorial's locks.
            var undone = Record(GameSignals.UNLOCK_ALL_ITEMS);
            var camera = Record(GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM);
            GameSignals.OPEN_TITLE_SCREEN.Dispatch();
            Assert.Single(undone);
            // Camera pan and zoom is allowed again, sent once with true.
            Assert.Equal(new[] { true }, camera);
            Assert.False(GameQueries.IS_TIME_CONTROLS_LOCKED.Execute());
            // The stopped state no longer listens for its signal.
            GameSignals.ADMIN_SELECTED.Dispatch();
            Assert.Equal("SelectAdmin", CurrentState());
        }

        [Fact]
        public void WelcomeLocksTheGameFocusesTheCameraAndTurnsHotkeysOff()
        {
            // Before any tutorial runs, Escape sends CLOSE_ALL_PANELS once.
            var closes = Record(GameSignals.CLOSE_ALL_PANELS);
            Input.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.Single(closes);

            var locks = Record(GameSignals.LOCK_ALL_ITEMS);
            var focus = Record(GameSignals.SET_CAMERA_FOCUS);
            // The four switches are listened to directly so their values are kept in dispatch
            // order.
            var switches = new List<bool>();
            foreach (var signal in new[] { GameSignals.SET_CAMERA_WASD_ENABLED, GameSignals.SET_ALLOW_CHARACTER_SELECTION, GameSignals.SET_ALLOW_NOTIFICATION_ACTIONS, GameSignals.SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED })
            {
                signal.AddListener(switches.Add);
            }
            Play(1);
            Assert.Single(locks);
            // Welcome turns each of the four off, sending false once for each.
            Assert.Equal(new[] { false, false, false, false }, switches);
            // The camera focus is sent once, to (61, 24) with an orthographic size of 6.
            Assert.Equal(new Vector3(61, 24, 0), focus.Single().position);
            Assert.Equal(6f, focus.Single().orthoSize.Value);

            // Once the tutorial runs, Escape adds no further CLOSE_ALL_PANELS.
            int closed = closes.Count;
            Input.Press(KeyCode.Escape);
            Engine.Frame();
            Assert.Equal(closed, closes.Count);
        }

        [Fact]
        public void OfficeZoneStepGuidesTheZoneOneTilePerFrameThenBlinksTheOffice()
        {
            PlayUntil("CreateOfficeZone");
            List<IntVector2> office = OfficeTiles();
            // PlayUntil waits one second per move, and that is not yet the whole zone guide, so
            // fewer guides than office tiles show it still growing.
            Assert.True(CountOnLayer(office, "WorldUi", "TutorialZoneGuide") < office.Count);
            // One more second completes the guide over every office tile.
            Engine.RunFor(1f);
            Assert.Equal(office.Count, CountOnLayer(office, "WorldUi", "TutorialZoneGuide"));

            var locks = Record(GameSignals.LOCK_UI_ITEM);
            var colors = Record(ZoneManager.SET_ZONE_COLOR);
            // The exact office zone locks the Zones button, clears every guide tile and moves the
            // sequence to OfficeCreated.
            CreateZone(Host.TutorialScene.OFFICE_MIN, Host.TutorialScene.OFFICE_MAX);
            Assert.Equal("Zones", locks.Single().id);
            Assert.Equal(0, CountOnLayer(office, "WorldUi", "TutorialZoneGuide"));
            Assert.Equal("OfficeCreated", CurrentState());

            // After 1.1 seconds the blink has sent two colours: the fixed yellow (1, 224/255,
            // 102/255), then the zone's own static colour.
            Engine.RunFor(1.1f);
            Color officeColor = colors[0].zone.StaticData.Color;
            Assert.Equal(new[] { new Color(1f, 224 / 255f, 102 / 255f), officeColor }, colors.Select(c => c.color));
            // After Continue, the last colour sent is the office's own.
            Point("click", "Continue");
            Assert.Equal(officeColor, colors.Last().color);
        }

        [Fact]
        public void WallDoorAndFloorStepsWaitForEveryPieceInItsPlace()
        {
            PlayUntil("BuildWalls");
            // One second after BuildWalls is reached, every ring tile shows a WallOutline.
            Engine.RunFor(1f);
            List<IntVector2> ring = WallRing();
            Assert.Equal(ring.Count, CountOnLayer(ring, "WorldUi", "WallOutline"));
            // Every wall but the last keeps the state at BuildWalls, and the last one moves it on.
            foreach (IntVector2 position in ring.Take(ring.Count - 1))
            {
                Place("BrickWallTask", position.x, position.y);
            }
            Assert.Equal("BuildWalls", CurrentState());
            Place("BrickWallTask", ring.Last().x, ring.Last().y);
            // The outline stays after its step.
            Assert.Equal(ring.Count, CountOnLayer(ring, "WorldUi", "WallOutline"));

            // The doors panel is selected by hand so the test can check the door guide and try a
            // wrong tile first.
            PLAYER_MOVES["SelectDoors"]();
            IntVector2 door = Host.TutorialScene.DOOR;
            Assert.Equal("TutorialDoorGuide", TileAt(door.x, door.y).GetItem("WorldUi").Data.Id);
            // A door one tile left of the guide does not complete the step.
            Place("DoorTask", door.x - 1, door.y);
            Assert.Equal("BuildDoor", CurrentState());
            // On the guided tile the door completes the step, and the guide leaves the WorldUi
            // layer.
            Place("DoorTask", door.x, door.y);
            Assert.Null(TileAt(door.x, door.y).GetItem("WorldUi"));

            PLAYER_MOVES["SelectFloors"]();
            Engine.RunFor(1f);
            List<IntVector2> office = OfficeTiles();
            Assert.Equal(office.Count, CountOnLayer(office, "WorldUi", "TutorialFloorGuide"));
            // A plain ConcreteTile goes at (59, 22), then ConcreteTileTask on each office tile
            // except Rectangle's first. The step still ends and every floor guide goes.
            Place("ConcreteTile", 59, 22);
            foreach (IntVector2 position in office.Skip(1))
            {
                Place("ConcreteTileTask", position.x, position.y);
            }
            Assert.Equal("SelectOfficeObjects", CurrentState());
            Assert.Equal(0, CountOnLayer(office, "WorldUi", "TutorialFloorGuide"));
        }

        [Fact]
        public void OfficeObjectsAndTimeStepsEndTheTutorialBackAtTheMenu()
        {
            PlayUntil("SelectOfficeObjects");
            var locks = Record(GameSignals.LOCK_UI_ITEM);
            // Selecting the office panel locks Zones at once and Build one frame later, so the
            // second lock needs the Engine.Frame below.
            PLAYER_MOVES["SelectOfficeObjects"]();
            Assert.Equal(new[] { "Zones" }, locks.Select(l => l.id));
            Engine.Frame();
            Assert.Equal(new[] { "Zones", "Build" }, locks.Select(l => l.id));

            // An object outside the office does not count, one inside does.
            Place("AdminTableTask", 62, 26);
            Place("FaxTask", 63, 26);
            // The file cabinet at (70, 70) is outside the office, so the state stays at
            // PlaceOfficeObjects until a cabinet is placed inside.
            Place("FileCabinetTask", 70, 70);
            Assert.Equal("PlaceOfficeObjects", CurrentState());
            Place("FileCabinetTask", 59, 22);
            Assert.Equal("WatchTheBuild", CurrentState());
            // WatchTheBuild sets the clock to a third of a second per game minute, compared to
            // four decimals.
            Assert.Equal(1f / 3f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute(), 4);

            // TimeControls then sets 0.5 seconds per game minute, keeps the time controls locked
            // and turns the key handler off.
            Point("click", "Continue");
            Assert.Equal(0.5f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());
            Assert.True(GameQueries.IS_TIME_CONTROLS_LOCKED.Execute());
            var keyHandler = Find<DispatchSignalOnKeyDown>();
            Assert.False(keyHandler.ProcessEnabled);

            // Recorded before the Continue that restores normal speed, unlocks the time controls
            // and hotkeys and shows TutorialComplete.
            var menu = Record(GameSignals.CLOSE_ALL_PANELS, GameSignals.OPEN_TITLE_SCREEN, GameSignals.OPEN_TUTORIAL_MENU);
            Point("click", "Continue");
            Assert.Equal(1f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());
            Assert.False(GameQueries.IS_TIME_CONTROLS_LOCKED.Execute());
            Assert.True(keyHandler.ProcessEnabled);
            Assert.True(Shown("TutorialComplete"));

            // Dismissing TutorialComplete and waiting three seconds sends two panel closes, then
            // the title screen, then the tutorial menu, in that order.
            Point("click", "Continue");
            Engine.RunFor(3f);
            Assert.Equal(new[] { "CloseAllPanels", "CloseAllPanels", "OpenTitleScreen", "OpenTutorialMenu" }, menu);
        }

        [Fact]
        public void StepDetectorTellsTheGuidedOfficeAndTheDepartmentsApart()
        {
            Play(1);
            var created = Record(GameSignals.OFFICE_ZONE_CREATED);
            // A zone that covers the office but is larger is not the office asked for.
            CreateZone(new IntVector2(58, 22), new IntVector2(63, 26));
            Assert.Empty(created);
            // The larger zone is removed by the tutorial's office zone id before the exact zone is
            // made, which then sends OFFICE_ZONE_CREATED once.
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(Host.TutorialScene.OFFICE_ZONE_ID, "OfficeZone"));
            CreateZone(Host.TutorialScene.OFFICE_MIN, Host.TutorialScene.OFFICE_MAX);
            Assert.Single(created);

            var departments = Record(GameSignals.MATH_DEPARTMENT_SELECTED, GameSignals.SCIENCE_DEPARTMENT_SELECTED);
            // Math and Science each map to their own signal and Art to none, so two names are
            // recorded.
            foreach (string subject in new[] { "Math", "Science", "Art" })
            {
                Dispatch(GameSignals.DEPARTMENT_SUBJECT_SELECTED, "Subject", subject);
            }
            Assert.Equal(new[] { "MathDepartmentSelected", "ScienceDepartmentSelected" }, departments);
        }

        [Fact]
        public void CameraControlsFromTheMenusPlayRunsTheCameraTutorialToItsEnd()
        {
            var highlights = Record(GameSignals.TURN_ON_UI_HIGHLIGHT);
            Play(2);
            // Grants is locked until the step that asks for it.
            var applied = Record(GameSignals.APPLY_GRANT);
            Point("click", "Grants");
            Assert.Empty(applied);
            var grants = Record(GameSignals.TOGGLE_GRANTS_ON);
            // The camera tutorial's scene brings its own flow: the basics sequence does not run.
            Assert.False(Shown("Welcome"));
            // Each of the three messages shows in turn, and its Continue hides it before the next
            // one appears.
            foreach (string message in new[] { "Zoom", "PanCamera", "MiddleMousePan" })
            {
                Assert.True(Shown(message));
                Point("click", "Continue");
                Assert.False(Shown(message));
            }
            Assert.True(Shown("MoreGrants"));
            Assert.Equal("Todo", highlights.Single().id);
            Assert.True(GameObject.Find("TodoButton").GetComponent<UiHighlightItem>().Highlighted);
            Assert.Single(grants);

            var unlocks = Record(GameSignals.UNLOCK_UI_ITEM);
            Point("click", "TodoButton");
            Assert.True(Shown("ApplyGrant"));
            Assert.Equal("Grants", unlocks.Single().id);

            var order = Record(GameSignals.UNLOCK_ALL_ITEMS);
            // The listener adds lock ids to the same list, so order holds signal names and ids in
            // the order they are sent.
            GameSignals.LOCK_UI_ITEM.AddListener(item => order.Add(item.id));
            Point("click", "Grants");
            Assert.False(Shown("ApplyGrant"));
            // Clicking the now unlocked Grants unlocks everything first, then locks BankLoan and
            // Cashflow again.
            Assert.Equal(new[] { "UnlockAllItems", "BankLoan", "Cashflow" }, order);
            var bank = Record(GameSignals.OPEN_BANK_LOAN);
            // BankLoan is locked again, so its click opens nothing.
            Point("click", "BankLoan");
            Assert.Empty(bank);

            // Back at the title screen the tutorial's scene goes with its flow.
            GameSignals.OPEN_TITLE_SCREEN.Dispatch();
            // The flow is looked for one frame after the title screen opens.
            Engine.Frame();
            Assert.Null(Find<CameraTutorialFlow>());
        }

        /// <summary>The player's lines from the welcome to the basics tutorial's last state.</summary>
        private static void PlayBasics()
        {
            // Each line is a host command: a pointer click, a wait in seconds, or a drag between
            // two inclusive tile corners. The five wall drags cover rows y 21 and 27 and columns x
            // 58 and 64, leaving (61, 21) for the single-tile door drag: 3 + 3 + 6 + 6 + 5 = 23
            // walls.
            string[] lines =
            {
                // The camera flies to the office while the welcome shows.
                "wait 3", "pointer click Continue", "pointer click Zones", "pointer click OfficeZone", "wait 1", "drag 59 22 63 26", "wait 2", "pointer click Continue",
                "pointer click Build", "pointer click Walls", "pointer click BrickWallTask",
                "drag 58 21 60 21", "drag 62 21 64 21", "drag 58 22 58 27", "drag 64 22 64 27", "drag 59 27 63 27",
                "pointer click Doors", "pointer click DoorTask", "drag 61 21 61 21",
                "pointer click Floors", "pointer click ConcreteTileTask", "wait 1", "drag 59 22 63 26",
                "pointer click Objects", "pointer click Office",
                "pointer click AdminTableTask", "drag 59 26 59 26", "pointer click FaxTask", "drag 63 26 63 26", "pointer click FileCabinetTask", "drag 59 22 59 22",
                "pointer click Continue", "pointer click Continue",
            };
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
                // Half a second after each line lets the game act on it before the next line runs.
                Engine.RunFor(0.5f);
            }
            Assert.Equal(Host.TutorialScene.COMPLETE_MESSAGE, CurrentState());
            Assert.True(Shown(Host.TutorialScene.COMPLETE_MESSAGE));
            // The door task at (61, 21) and the admin table task at (59, 26) come from the
            // single-tile drags above.
            Assert.Equal("DoorTask", TileAt(61, 21).GetTaskItem("Structures").Data.Id);
            Assert.Equal("AdminTableTask", TileAt(59, 26).GetTaskItem("Objects").Data.Id);
        }

        /// <summary>Each run's office is the zone that the blink asks for; the ended tutorial's flow leaves with its scene.</summary>
        [Fact]
        public void BasicsFromTheMenusPlayRunsToItsLastStateTwiceThenCameraControlsRunsAlone()
        {
            // Each pass dismisses the complete message and waits three seconds, so the next Play
            // starts from the menu again.
            for (int run = 0; run < 2; run++)
            {
                Play(1);
                PlayBasics();
                Point("click", "Continue");
                Engine.RunFor(3f);
            }
            // The camera tutorial that follows shows no basics message and leaves the time
            // controls unlocked. Its first Continue leads to PanCamera.
            Play(2);
            Assert.False(Shown("Welcome"));
            Assert.False(GameQueries.IS_TIME_CONTROLS_LOCKED.Execute());
            Point("click", "Continue");
            Assert.True(Shown("PanCamera"));
            Assert.False(Shown("SelectAdmin"));
        }

        [Fact]
        public void ALockedHudButtonCannotBePickedUntilTheSequenceUnlocksIt()
        {
            Play(1);
            // A click on Zones during Welcome is ignored.
            Point("click", "Zones");
            Assert.Equal("Welcome", CurrentState());
            // After Welcome, Zones is highlighted while Build stays locked, so clicking Build
            // opens no Walls entry.
            Point("click", "Continue");
            Assert.True(GameObject.Find("Zones").GetComponent<UiHighlightItem>().Highlighted);
            Point("click", "Build");
            Assert.Null(GameObject.Find("Walls"));
            // Zones is then accepted: the sequence reaches SelectOfficeZone and the highlight goes
            // off.
            Point("click", "Zones");
            Assert.Equal("SelectOfficeZone", CurrentState());
            Assert.False(GameObject.Find("Zones").GetComponent<UiHighlightItem>().Highlighted);
        }

        [Fact]
        public void VisibilityItemsAreShownAndHiddenByIdUntilTheyAreDestroyed()
        {
            // Shows two messages by id, and a single HIDE_ALL_VISIBILITY_ITEMS then hides both.
            GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("Zoom", true));
            GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("PanCamera", true));
            GameSignals.HIDE_ALL_VISIBILITY_ITEMS.Dispatch();
            Assert.False(Shown("Zoom"));
            Assert.False(Shown("PanCamera"));

            GameObject zoom = GameObject.Find("ZoomMessage");
            // Registering an id that is already registered fails an assertion.
            Assert.Throws<AssertionException>(() => GameSignals.REGISTER_UI_VISIBILITY.Dispatch(new RegisterUiVisibility("Zoom", zoom)));
            // Once the object is destroyed and a frame passes, its id is no longer known, and
            // showing it fails an assertion too.
            UnityEngine.Object.Destroy(zoom);
            Engine.Frame();
            Assert.Throws<AssertionException>(() => GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("Zoom", true)));
        }

        [Fact]
        public void TutorialMenuListsTheTutorialsAndShowsTheChosenOnesLessonsAndMap()
        {
            // A frame first so the menu handler and its rows can be found.
            Engine.Frame();
            var handler = Find<TutorialMenuHandler>();
            var entries = Get<RectTransform>(handler, "entriesParent");
            var lessons = Get<RectTransform>(handler, "lessonsParent");
            // The first row is selected at the start, so the lessons and map are the basics ones.
            Assert.Equal(new[] { "Basics", "Camera Controls" }, Children(entries).Select(e => Get<Text>(e.GetComponent<TutorialMenuEntry>(), "label").text));
            Assert.Equal(new[] { "Zones", "Walls", "Doors", "Floors", "Office Objects" }, Children(lessons).Select(LessonLabel));
            Assert.Equal("BaseGame/Tutorial/MapImages/Basics.jpg", Get<RawImage>(handler, "mapImage").texture.name);

            // Selecting the second row swaps the lessons and the map and turns the first row's
            // toggle off.
            Children(entries)[1].GetComponent<TutorialMenuEntry>().Select();
            Assert.Equal(new[] { "Zoom", "Pan the Camera", "Middle Mouse Pan", "Grants" }, Children(lessons).Select(LessonLabel));
            Assert.False(Children(entries)[0].GetComponent<Toggle>().isOn);
            Assert.Equal("BaseGame/Tutorial/MapImages/CameraControls.jpg", Get<RawImage>(handler, "mapImage").texture.name);
        }

        /// <summary>
        /// Returns the child objects in sibling order, which the label lists compared above depend
        /// on.
        /// </summary>
        private static List<GameObject> Children(Transform parent)
        {
            var children = new List<GameObject>();
            for (int i = 0; i < parent.childCount; i++)
            {
                children.Add(parent.GetChild(i).gameObject);
            }
            return children;
        }

        /// <summary>
        /// Reads a lesson row's text through its label field.
        /// </summary>
        private static string LessonLabel(GameObject lesson) => Get<Text>(lesson.GetComponent<TutorialLessonEntry>(), "label").text;

        [Fact]
        public void PlayLoadsTheTutorialsSaveAndStartsItOrShowsTheMissingFilesError()
        {
            Engine.Frame();
            var modal = new List<string>();
            // Header and body are joined with a colon, giving one string per modal message.
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => modal.Add(p.GetParameter("HeaderText") + ": " + p.GetParameter("BodyText")));
            var loads = Record(GameSignals.LOAD_GAME_FILE);
            string assets = Application.streamingAssetsPath;
            // Play is clicked with streaming assets pointed at a folder under persistent data that
            // holds no tutorial save. The path is restored right after the click, before the
            // checks.
            Application.streamingAssetsPath = Path.Combine(Application.persistentDataPath, "NoAssets");
            Host.Program.Execute("click TutorialMenuHandler.Play");
            Application.streamingAssetsPath = assets;
            // The single error names the missing .xml file, and no load is sent.
            Assert.StartsWith("Error: Could not find", Assert.Single(modal));
            Assert.EndsWith(".xml'.", modal[0]);
            Assert.Empty(loads);

            var started = Record(GameSignals.START_TUTORIAL, GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION);
            Host.Program.Execute("click TutorialMenuHandler.Play");
            // With the real path, up to 3000 frames run until both the start and the finished load
            // are recorded, in that order.
            for (int i = 0; i < 3000 && started.Count < 2; i++)
            {
                Engine.Frame();
            }
            Assert.Equal(new[] { "StartTutorial", "LoadGameFileDoneAfterTransition" }, started);
        }

        [Fact]
        public void BuildingGuideOpensOnNewGamesUntilShowAgainIsUnticked()
        {
            // Opening and closing are recorded into one list so their order can be checked.
            var panel = Record(GameSignals.OPEN_BUILDING_FLOW_PANEL, GameSignals.CLOSE_BUILDING_FLOW_PANEL);
            var handler = Find<BuildingFlowHandler>();
            var showAgain = Get<Toggle>(handler, "showAgainToggle");
            // The new school's load closes the guide and raises its canvas over the title screen's.
            NewGame();
            // Show again is ticked by default.
            Assert.True(showAgain.isOn);
            Assert.Equal(new[] { "CloseBuildingFlowPanel", "OpenBuildingFlowPanel" }, panel);
            var canvas = Get<Canvas>(handler, "canvas");
            Assert.Equal(2, canvas.sortingOrder);
            // Unticking show again makes the next new game only close the guide, and it stores 0
            // in the guide's preference.
            showAgain.isOn = false;
            NewGame();
            Assert.Equal(new[] { "CloseBuildingFlowPanel", "OpenBuildingFlowPanel", "CloseBuildingFlowPanel" }, panel);
            Assert.Equal(0, PlayerPrefs.GetInt("VelbeNix.Academia.ShowBuildingFlow"));

            GameSignals.OPEN_TITLE_SCREEN.Dispatch();
            // Opening the title screen puts the canvas back to sorting order 1.
            Assert.Equal(1, canvas.sortingOrder);
        }

        [Fact]
        public void PointerOverAMessagePausesTheClockUnlessItsButtonIsDisabled()
        {
            // The Zoom message is shown so its Panel can be hovered.
            GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility("Zoom", true));
            // Entering the panel pauses the clock, and leaving it resumes the clock.
            Point("enter", "Panel");
            Assert.True(GameQueries.IS_PAUSED.Execute());
            Point("exit", "Panel");
            Assert.False(GameQueries.IS_PAUSED.Execute());

            var dismissed = Record(GameSignals.TUTORIAL_MESSAGE_DISMISSED);
            // With Continue not interactable, hovering does not pause the clock and a click does
            // not dismiss the message.
            GameObject.Find("Continue").GetComponent<Button>().interactable = false;
            Point("enter", "Panel");
            Point("click", "Continue");
            Assert.False(GameQueries.IS_PAUSED.Execute());
            Assert.Empty(dismissed);
        }

        [Fact]
        public void PlayButtonLightsUpAndShowsItsHintOnlyWhileItCanBePressed()
        {
            GameObject play = GameObject.Find("PlayButton");
            // Child 0 is the label and child 1 the hint, by sibling order.
            var label = play.transform.GetChild(0).GetComponent<Text>();
            var hint = play.transform.GetChild(1).gameObject;
            // Hovering the enabled button turns the label to the hover colour (1, 0.85, 0.3) and
            // shows the hint.
            Point("enter", "PlayButton");
            Assert.Equal(new Color(1f, 0.85f, 0.3f), label.color);
            Assert.True(hint.activeSelf);

            // The button is disabled before the pointer leaves it.
            play.GetComponent<Button>().interactable = false;
            Point("exit", "PlayButton");
            // The colour stays as it was, but the hint always hides.
            Assert.Equal(new Color(1f, 0.85f, 0.3f), label.color);
            Assert.False(hint.activeSelf);
            // A disabled button does not show its hint on hover.
            Point("enter", "PlayButton");
            Assert.False(hint.activeSelf);
        }

        [Fact]
        public void TutorialRowKeepsItsHoverColourWhileItIsSelected()
        {
            // A frame first so the menu rows exist.
            Engine.Frame();
            var rows = Children(Get<RectTransform>(Find<TutorialMenuHandler>(), "entriesParent"));
            // One event object is reused for enter and exit on every row.
            var data = new PointerEventData();
            foreach (GameObject row in rows)
            {
                ExecuteEvents.Execute(row, data, ExecuteEvents.pointerEnterHandler);
                ExecuteEvents.Execute(row, data, ExecuteEvents.pointerExitHandler);
            }
            // Only the first row, which is selected, keeps the hover colour after the pointer leaves.
            var hover = new Color(1f, 0.85f, 0.3f);
            // Child 1 of each row holds the image whose colour is checked.
            Assert.Equal(new[] { hover, Color.white }, rows.Select(r => r.transform.GetChild(1).GetComponent<Image>().color));
        }
    }
}
