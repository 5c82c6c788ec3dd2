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

        /// <summary>The zone that the basics tutorial blinks: the first zone of the game, the office.</summary>
        public const int OFFICE_ZONE_ID = 1;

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
            todo.SetActive(true);

            var hotkey = Scene.Create("CloseAllPanelsHotkey", root.transform);
            Scene.Add<DispatchSignalOnKeyDown>(hotkey, "key", KeyCode.Escape, "signalName", GameSignals.CLOSE_ALL_PANELS.Name);
            hotkey.SetActive(true);

            var flows = Scene.Create("TutorialFlows", root.transform);
            Scene.Add<CameraTutorialFlow>(flows);
            Scene.Add<TutorialSequenceFlow>(flows, "sequenceData", Pool<TutorialSequenceData, TutorialStateData>(basics));
            Scene.Add<BasicsTutorialHandler>(flows);
            flows.SetActive(true);

            var opt = Scene.Create("TutorialOpt", root.transform);
            var optHandler = Scene.Add<TutorialOptHandler>(opt);
            Scene.Child<Button>(opt, "Continue").onClick.AddPersistentListener(optHandler, "OnContinue");
            Scene.Child<Button>(opt, "Skip").onClick.AddPersistentListener(optHandler, "OnSkip");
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

        private static TPool Pool<TPool, TItem>(List<TItem> items) where TPool : DataPool<TItem>, new() where TItem : class, IDataPoolItem
        {
            var pool = ScriptableObject.CreateInstance<TPool>();
            Engine.SetField(pool, "dataList", items);
            return pool;
        }
    }
}
