using System.Collections.Generic;
using Common;
using Common.Math;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The tutorials' part of the scene: the tutorial menu on the title screen, and in the game the
    /// interface objects that tutorials show by id, the basics tutorial's sequence and its step
    /// detector, the camera tutorial, the tutorial prompt after a new game, the building guide and
    /// the tutorial-complete message.
    /// </summary>
    public static class TutorialScene
    {
        /// <summary>The office that the basics tutorial has the player build: zone, walls, door and floors.</summary>
        public static readonly IntVector2 OFFICE_MIN = new IntVector2(59, 22);
        public static readonly IntVector2 OFFICE_MAX = new IntVector2(63, 26);
        public static readonly IntVector2 WALLS_MIN = new IntVector2(58, 21);
        public static readonly IntVector2 WALLS_MAX = new IntVector2(64, 27);
        public static readonly IntVector2 DOOR = new IntVector2(61, 21);

        /// <summary>The messages that the camera tutorial shows and hides by id.</summary>
        public static readonly string[] CAMERA_MESSAGES = { "Zoom", "PanCamera", "MiddleMousePan", "MoreGrants", "ApplyGrant" };

        /// <summary>The tutorials of the menu and their lessons; each one's map image, save file and scene are named after it.</summary>
        public static readonly (string id, string[] lessons)[] TUTORIALS =
        {
            ("Basics", new[] { "Zones", "Walls", "Doors", "Floors", "OfficeObjects" }),
            ("CameraControls", new[] { "Zoom", "PanCamera", "MiddleMousePan", "Grants" }),
        };

        public const string TEST_TUTORIAL = "TestTutorial";

        /// <summary>The message that ends the basics tutorial; its button goes back to the tutorial menu.</summary>
        public const string COMPLETE_MESSAGE = "TutorialComplete";

        /// <summary>The zone that the basics tutorial blinks: the office, the second zone of the game after the entrance that the lot makes as its save loads.</summary>
        public const int OFFICE_ZONE_ID = 2;

        /// <summary>The tutorial menu of the title screen.</summary>
        public static GameObject LoadMenu()
        {
            var menu = Scene.Create("TutorialMenu");
            var pool = Scene.Add<PrefabManager>(Scene.Create("TutorialMenuPool", menu.transform), "prefabs", new[] { MenuEntryPrefab(), LessonEntryPrefab() });
            pool.gameObject.SetActive(true);
            var entries = Scene.Create("Tutorials", menu.transform);
            var lessons = Scene.Create("Lessons", menu.transform);
            entries.SetActive(true);
            lessons.SetActive(true);
            var production = new List<TutorialItemData>();
            foreach (var (id, lessonIds) in TUTORIALS)
            {
                production.Add(Tutorial(id, lessonIds));
            }
            var handler = Scene.Add<TutorialMenuHandler>(menu,
                "objectPool", pool,
                "productionDataPool", Pool<TutorialItemDataPool, TutorialItemData>(production),
                "testDataPool", Pool<TutorialItemDataPool, TutorialItemData>(new List<TutorialItemData> { Tutorial(TEST_TUTORIAL, new[] { "Zones" }) }),
                "entriesParent", (RectTransform)entries.transform,
                "lessonsParent", (RectTransform)lessons.transform,
                "toggleGroup", entries.AddComponent<ToggleGroup>(),
                "mapImage", Scene.Child<RawImage>(menu, "MapImage"));

            // Play: its label lights up and its hint shows while the pointer is over it.
            var play = Scene.Create("PlayButton", menu.transform);
            var button = Scene.Add<Button>(play);
            button.onClick.AddPersistentListener(handler, "Play");
            Scene.Add<SetColorOnPointerEnterOrExit>(play,
                "enterColor", new Color(1f, 0.85f, 0.3f),
                "exitColor", Color.white,
                "target", Scene.Child<Text>(play, "Label"),
                "uiElement", button);
            Scene.Add<SetEnableOnPointerEnterOrExit>(play, "target", Scene.Child<Text>(play, "Hint").gameObject, "uiElement", button);
            play.SetActive(true);
            return menu;
        }

        private static TutorialItemData Tutorial(string id, string[] lessons)
        {
            var item = new TutorialItemData { Id = id, MapImageFileName = id, SaveFileName = id, TutorialSceneName = id + "Tutorial" };
            foreach (string lesson in lessons)
            {
                item.AddLesson(lesson);
            }
            return item;
        }

        /// <summary>A row of the tutorial list: its toggle selects the tutorial and keeps the hover colour while on.</summary>
        private static GameObject MenuEntryPrefab()
        {
            var prefab = Scene.Create("TutorialMenuEntry");
            var toggle = Scene.Add<Toggle>(prefab);
            var entry = Scene.Add<TutorialMenuEntry>(prefab, "label", Scene.Child<Text>(prefab, "Label"), "toggle", toggle);
            toggle.onValueChanged.AddPersistentListener(entry, "ToggleValue");
            Scene.Add<SetToggleColorOnPointerEnterOrExit>(prefab,
                "enterColor", new Color(1f, 0.85f, 0.3f),
                "exitColor", Color.white,
                "target", Scene.Child<Image>(prefab, "Background"),
                "toggle", toggle);
            return prefab;
        }

        private static GameObject LessonEntryPrefab()
        {
            var prefab = Scene.Create("TutorialLessonEntry");
            prefab.AddComponent<SwarmItem>();
            Scene.Add<TutorialLessonEntry>(prefab, "label", Scene.Child<Text>(prefab, "Label"));
            return prefab;
        }

        /// <summary>The game's tutorial objects; the visibility system comes first so that the items can register.</summary>
        public static GameObject Load()
        {
            var root = Scene.Create("Tutorials");
            Scene.Add<UiVisibilitySystem>(root);
            List<TutorialStateData> basics = BasicsStates();

            var messages = Scene.Create("TutorialMessages", root.transform);
            foreach (string id in CAMERA_MESSAGES)
            {
                Message(messages, id);
            }
            foreach (TutorialStateData state in basics)
            {
                foreach (ClassData action in state.Actions)
                {
                    if (action.ClassName == "Game.ShowUi")
                    {
                        Message(messages, ((NamedString)action.Variables[0]).Value);
                    }
                }
            }
            messages.SetActive(true);

            // The to-do button: the camera tutorial waits for it to be opened.
            var todo = Scene.Create("TodoButton", root.transform);
            Scene.Add<DispatchSignalOnPointerClick>(todo, "signalName", GameSignals.OPEN_TODO_PANEL.Name, "uiElement", Scene.Add<Button>(todo));
            Ids(todo, "Todo", false);
            todo.SetActive(true);

            var hotkey = Scene.Create("CloseAllPanelsHotkey", root.transform);
            Scene.Add<DispatchSignalOnKeyDown>(hotkey, "key", KeyCode.Escape, "signalName", GameSignals.CLOSE_ALL_PANELS.Name);
            hotkey.SetActive(true);

            // Each tutorial's additive scene brings its flow: the basics sequence with its step
            // detector, or the camera tutorial, which a one-state sequence starts. A new game's load
            // brings the basics one too, for the tutorial prompt.
            UnityEngine.SceneManagement.SceneManager.Register("BasicsTutorial", () =>
            {
                var flows = Scene.Create("TutorialFlows");
                Scene.Add<TutorialSequenceFlow>(flows, "sequenceData", Pool<TutorialSequenceData, TutorialStateData>(basics));
                Scene.Add<BasicsTutorialHandler>(flows);
                flows.SetActive(true);
                return flows;
            });
            UnityEngine.SceneManagement.SceneManager.Register("CameraControlsTutorial", () =>
            {
                var flows = Scene.Create("TutorialFlows");
                Scene.Add<CameraTutorialFlow>(flows);
                // Grants stays locked until the camera tutorial's ApplyGrant step unlocks it.
                var start = new List<TutorialStateData> { new TutorialStateData { Id = "StartCameraTutorial" } };
                start[0].Actions.Add(Action("LockUiItem", new NamedString("id", "Grants")));
                start[0].Actions.Add(Action("DispatchSignalSsmAction", new NamedString("signalName", GameSignals.START_CAMERA_TUTORIAL.Name)));
                Scene.Add<TutorialSequenceFlow>(flows, "sequenceData", Pool<TutorialSequenceData, TutorialStateData>(start));
                flows.SetActive(true);
                return flows;
            });
            BuildMenu(root);

            // The prompt shows on its open signal and hides on its close signal.
            var opt = Scene.Create("TutorialOpt", root.transform);
            var prompt = Scene.Create("Prompt", opt.transform);
            var optHandler = Scene.Add<TutorialOptHandler>(opt);
            Scene.Add<GuiPanelHandler>(opt, "root", prompt, "openSignal", GameSignals.OPEN_TUTORIAL_OPT.Name, "closeSignal", GameSignals.CLOSE_TUTORIAL_OPT.Name);
            Scene.Child<Button>(prompt, "Continue").onClick.AddPersistentListener(optHandler, "OnContinue");
            Scene.Child<Button>(prompt, "Skip").onClick.AddPersistentListener(optHandler, "OnSkip");
            opt.SetActive(true);

            var buildingFlow = Scene.Create("BuildingFlow", root.transform);
            var showAgain = Scene.Child<Toggle>(buildingFlow, "ShowAgain");
            var buildingFlowHandler = Scene.Add<BuildingFlowHandler>(buildingFlow, "canvas", Scene.Add<Canvas>(buildingFlow), "showAgainToggle", showAgain);
            showAgain.onValueChanged.AddPersistentListener(buildingFlowHandler, "SetShowAgainKey");
            buildingFlow.SetActive(true);

            return root;
        }

        /// <summary>
        /// The basics tutorial: each state shows its message and waits for its signal, the player
        /// building the office step by step with the interface locked but for the next tool.
        /// </summary>
        private static List<TutorialStateData> BasicsStates()
        {
            const string DISMISSED = "TutorialMessageDismissed";
            return new List<TutorialStateData>
            {
                State("Welcome", DISMISSED,
                    Action("DisableEverything"),
                    Action("SetAllowCharacterSelection", new NamedBool("allow", false)),
                    Action("SetAllowNotificationActions", new NamedBool("Allow", false)),
                    Action("SetCafeteriaToClassroomUnlinkEnabled", new NamedBool("enabled", false)),
                    Action("SetDispatchSignalOnKeyDownEnabled", new NamedBool("enabled", false)),
                    Action("SetCameraFocusSsmAction", new NamedVector3("position", new Vector3(61, 24, 0)), new NamedFloat("orthoSize", 6f))),
                State("SelectAdmin", "AdminSelected",
                    Action("UnlockUiItem", new NamedString("id", "Zones")),
                    Action("TurnOnUiHighlight", new NamedString("id", "Zones"))),
                State("SelectOfficeZone", "ZoneOfficeSelected",
                    Action("TurnOnUiHighlight", new NamedString("id", "OfficeZone"))),
                State("CreateOfficeZone", "OfficeZoneCreated",
                    Action("CreateZoneGuide", new NamedIntVector2("minZonePos", OFFICE_MIN), new NamedIntVector2("maxZonePos", OFFICE_MAX)),
                    Action("LockUiItemOnExit", new NamedString("id", "Zones"))),
                State("OfficeCreated", DISMISSED,
                    Action("BlinkZoneColor", new NamedString("zoneType", "OfficeZone"), new NamedInt("zoneId", OFFICE_ZONE_ID),
                        new NamedString("originalColorHex", ""), new NamedString("highlightColorHex", "FFE066"))),
                State("SelectWalls", "WallsTabSelected",
                    Action("UnlockUiItem", new NamedString("id", "Build")),
                    Action("TurnOnUiHighlight", new NamedString("id", "Walls"))),
                State("BuildWalls", "TutorialWallsBuilt",
                    Action("CreateWallGuide", new NamedIntVector2("minCoord", WALLS_MIN), new NamedIntVector2("maxCoord", WALLS_MAX))),
                State("SelectDoors", "DoorsTabSelected",
                    Action("TurnOnUiHighlight", new NamedString("id", "Doors"))),
                State("BuildDoor", "TutorialDoorBuilt",
                    Action("CreateDoorGuide", new NamedIntVector2("position", DOOR))),
                State("SelectFloors", "FloorsTabSelected",
                    Action("TurnOnUiHighlight", new NamedString("id", "Floors"))),
                State("BuildFloors", "TutorialFloorsBuilt",
                    Action("CreateFloorsGuide", new NamedIntVector2("minPosition", OFFICE_MIN), new NamedIntVector2("maxPosition", OFFICE_MAX))),
                State("SelectOfficeObjects", "ObjectsOfficeTabSelected",
                    Action("UnlockUiItem", new NamedString("id", "Objects")),
                    Action("LockUiUtemOneFrameLater", new NamedString("id", "Build"))),
                State("PlaceOfficeObjects", "OfficeObjectsCompleted",
                    Action("LockUiItem", new NamedString("id", "Zones"))),
                State("WatchTheBuild", DISMISSED,
                    Action("PlayFasterForward")),
                State("TimeControls", DISMISSED,
                    Action("PlayForward"),
                    Action("DispatchSignalOnExit", new NamedString("signalName", "UnlockTimeControls"))),
                State(COMPLETE_MESSAGE, null,
                    Action("DispatchSignalSsmAction", new NamedString("signalName", "CloseAllPanels")),
                    Action("UnlockAllItems"),
                    Action("SetAllowCameraPanAndZoom", new NamedBool("enabled", true)),
                    Action("SetCameraWasdEnabled", new NamedBool("enabled", true)),
                    Action("SetAllowCharacterSelection", new NamedBool("allow", true)),
                    Action("SetAllowNotificationActions", new NamedBool("Allow", true)),
                    Action("SetCafeteriaToClassroomUnlinkEnabled", new NamedBool("enabled", true)),
                    Action("SetDispatchSignalOnKeyDownEnabled", new NamedBool("enabled", true))),
            };
        }

        /// <summary>A state that shows the message of its own id while it runs, then its other actions.</summary>
        private static TutorialStateData State(string id, string transitionSignal, params ClassData[] actions)
        {
            var state = new TutorialStateData { Id = id, TransitionSignal = transitionSignal };
            state.Actions.Add(Action("ShowUi", new NamedString("id", id)));
            state.Actions.AddRange(actions);
            return state;
        }

        private static ClassData Action(string className, params NamedVariable[] variables)
        {
            return new ClassData("Game." + className, variables);
        }

        /// <summary>
        /// A tutorial message, hidden until a tutorial shows it by id. Its Continue button dismisses
        /// it, and the clock stands still while the pointer rests on the message.
        /// </summary>
        private static void Message(GameObject parent, string id)
        {
            var holder = Scene.Create(id + "Message", parent.transform);
            var panel = Scene.Create("Panel", holder.transform);
            Scene.Child<Text>(panel, "Text").text = id;
            var continueButton = Scene.Child<Button>(panel, "Continue");
            if (id == COMPLETE_MESSAGE)
            {
                var complete = Scene.Add<TutorialCompleteHandler>(panel);
                continueButton.onClick.AddPersistentListener(complete, "TransitionToTutorialMenu");
            }
            else
            {
                Scene.Add<DispatchSignalOnPointerClick>(continueButton.gameObject, "signalName", GameSignals.TUTORIAL_MESSAGE_DISMISSED.Name, "uiElement", continueButton);
            }
            Scene.Add<DispatchSignalOnPointerEnter>(panel, "signalName", GameSignals.PAUSE.Name, "uiElement", continueButton);
            Scene.Add<DispatchSignalOnPointerExit>(panel, "signalName", GameSignals.PLAY.Name, "uiElement", continueButton);
            panel.SetActive(true);
            Scene.Add<UiVisibilityItem>(holder, "id", id, "targetRootObject", panel, "hiddenByDefault", true);
            holder.SetActive(true);
        }

        /// <summary>
        /// The HUD's menus as the tutorials name them: a menu button opens its panel, a tab shows
        /// its tools (the panel's refresh with the tab's name) and a tool picks its pointer mode.
        /// Each carries its id, so a tutorial locks, unlocks and highlights it.
        /// </summary>
        private static void BuildMenu(GameObject root)
        {
            var hud = Scene.Create("TutorialHud", root.transform);
            var tools = hud.AddComponent<ToggleGroup>();
            GameObject zones = Menu(hud, "Zones", GameSignals.REFRESH_ZONES_PANEL, "Admin", true);
            Tool(zones, tools, "OfficeZone", "Zones");
            GameObject build = Menu(hud, "Build", null, null, true);
            Tool(Menu(build, "Walls", GameSignals.REFRESH_BUILD_PANEL, "Walls"), tools, "BrickWallTask", "Linear");
            Tool(Menu(build, "Doors", GameSignals.REFRESH_BUILD_PANEL, "Doors"), tools, "DoorTask", "Objects");
            Tool(Menu(build, "Floors", GameSignals.REFRESH_BUILD_PANEL, "Floors"), tools, "ConcreteTileTask", "Rectangular");
            GameObject office = Menu(Menu(hud, "Objects", null, null, true), "Office", GameSignals.REFRESH_OBJECTS_PANEL, "Office");
            foreach (string item in new[] { "AdminTableTask", "FaxTask", "FileCabinetTask" })
            {
                Tool(office, tools, item, "Objects");
            }
            // The camera tutorial's: the grants panel's apply (no grants panel in the game's sources) and the bank.
            Signal(hud, "Grants", GameSignals.APPLY_GRANT);
            Signal(hud, "BankLoan", GameSignals.OPEN_BANK_LOAN);
            hud.SetActive(true);
        }

        /// <summary>A button that opens its panel (closed until then) and tells which it opened.</summary>
        private static GameObject Menu(GameObject parent, string id, Common.Signal.Signal refresh, string name, bool lockable = false)
        {
            var button = Scene.Create(id, parent.transform);
            var panel = Scene.Create(id + "Panel", parent.transform);
            Scene.Add<Button>(button).onClick.AddListener(() =>
            {
                panel.SetActive(true);
                if (refresh != null)
                {
                    refresh.ClearParameters();
                    refresh.AddParameter("Name", name);
                    refresh.Dispatch();
                }
            });
            Ids(button, id, lockable);
            button.SetActive(true);
            return panel;
        }

        private static void Signal(GameObject parent, string id, Common.Signal.Signal signal)
        {
            var button = Scene.Create(id, parent.transform);
            Scene.Add<DispatchSignalOnPointerClick>(button, "signalName", signal.Name, "uiElement", Scene.Add<Button>(button));
            Ids(button, id);
            button.SetActive(true);
        }

        private static void Tool(GameObject panel, ToggleGroup group, string item, string inputMode)
        {
            var tool = Scene.Create(item, panel.transform);
            var selector = Scene.Add<BuildSelector>(tool, "toggle", Scene.Add<Toggle>(tool), "selectorRawImage", Scene.Child<RawImage>(tool, "Icon"));
            Ids(tool, item, false);
            tool.SetActive(true);
            selector.Init(new BuildSelectorObject(item, panel.name, inputMode), group);
        }

        /// <summary>The item's id for highlights, and for locks where it is one of the HUD's own buttons (the tabs and tools inside stay free).</summary>
        private static void Ids(GameObject item, string id, bool lockable = true)
        {
            if (lockable)
            {
                var lockItem = item.AddComponent<UiLockItem>();
                lockItem.Id = id;
                lockItem.Register();
            }
            var highlight = item.AddComponent<UiHighlightItem>();
            highlight.Id = id;
            highlight.Register();
        }

        private static TPool Pool<TPool, TItem>(List<TItem> items) where TPool : DataPool<TItem>, new() where TItem : class, IDataPoolItem
        {
            var pool = ScriptableObject.CreateInstance<TPool>();
            Engine.SetField(pool, "dataList", items);
            return pool;
        }
    }
}
