/*
 * Builds the game's scene in code: the title screens and input, mods and languages, the running
 * game's managers and HUD, and achievements, with Load calling each part's loader in a fixed
 * order. The static tables at the top (loan tiers, day colours, hotkey actions, help rows,
 * credits) are copied into the data objects and components that the loaders make. Each loader
 * creates objects, adds components followed by field name and value pairs, hooks UI events to
 * handler methods with persistent listeners, and turns objects on with SetActive(true) once their
 * references are in place. Several parts depend on others' results, such as the world's camera and
 * the students' root, so the loader order matters.
 */
using System.Collections.Generic;
using Common;
using Game;
using Game.Console;
using Rewired;
using LapinerTools.Steam.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    /// <summary>
    /// The scene objects that the game's code expects to be there, with their serialized fields
    /// set as the scene sets them.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// SPLASH_DURATION goes to the splash's "duration". SECONDS_PER_GAME_MINUTE goes to the
        /// DayTimer: at 1, a game hour lasts 60 real seconds and a game day 24 × 60 = 1440 seconds.
        /// STARTING_FUNDS seeds the SchoolManager's "funds".
        /// </summary>
        public const float SPLASH_DURATION = 3f;
        public const float SECONDS_PER_GAME_MINUTE = 1f;
        public const int STARTING_FUNDS = 50000;

        /// <summary>The bank's loan tiers: amount, interest rate and prestige needed.</summary>
        public static readonly (int amount, float interestRate, int prestige)[] LOAN_TIERS =
        {
            (10000, 0.1f, 0),
            (25000, 0.12f, 50),
            (50000, 0.15f, 150),
        };

        /// <summary>
        /// The lot's tile grid size given to TileGridHandler: 160 columns by 100 rows, or 16000
        /// tiles.
        /// </summary>
        public const int LOT_COLUMNS = 160;
        public const int LOT_ROWS = 100;

        /// <summary>The day and night tint: the hour each colour applies from.</summary>
        public static readonly (int hour, Color color)[] TIME_COLORS =
        {
            (0, new Color(0.25f, 0.3f, 0.55f)),
            (6, new Color(0.85f, 0.75f, 0.7f)),
            (12, new Color(1f, 1f, 1f)),
            (18, new Color(0.9f, 0.6f, 0.45f)),
            (24, new Color(0.25f, 0.3f, 0.55f)),
        };

        /// <summary>The hotkey categories; an action names its category by its place here.</summary>
        public static readonly string[] ACTION_CATEGORIES = { "Time", "Camera", "Building" };

        /// <summary>The rebindable actions: name, category and default key.</summary>
        public static readonly (string action, int category, KeyCode key)[] ACTIONS =
        {
            ("NormalSpeed", 0, KeyCode.Alpha1),
            ("FastSpeed", 0, KeyCode.Alpha2),
            ("FasterSpeed", 0, KeyCode.Alpha3),
            ("ZoomIn", 1, KeyCode.Z),
            ("ZoomOut", 1, KeyCode.X),
            ("RotateObject", 2, KeyCode.R),
        };

        /// <summary>The help panel's rows: the key and the function it has.</summary>
        public static readonly (string key, string function)[] HELP_HOTKEYS =
        {
            ("1", "NormalSpeed"),
            ("2", "FastSpeed"),
            ("3", "FasterSpeed"),
            ("Q", "Remove"),
        };

        /// <summary>The credits: each section's heading term and its lines.</summary>
        public static readonly (string labelTermId, string[] items)[] CREDITS =
        {
            ("Development", new[] { "Developer One", "Developer Two" }),
            ("ArtAndDesign", new[] { "Artist One" }),
            ("SpecialThanks", new[] { "Our testers" }),
        };

        /// <summary>
        /// Runs the parts in this order: modals, then the title (which starts by building the input
        /// manager), mods and languages, the game, the new school screen, achievements, and
        /// persistence last.
        /// </summary>
        public static void Load()
        {
            ModalsScene.Load();
            LoadTitle();
            LoadModsAndLanguages();
            LoadGame();
            NewSchoolScene.Load();
            LoadAchievements();
            PersistenceScene.Load();
        }

        /// <summary>
        /// Copies TIME_COLORS into TimeColor objects in the table's order. The 24 row repeats the
        /// colour of the 0 row, so the list ends the day on the colour it began with; five rows
        /// give five entries.
        /// </summary>
        private static GameObject LoadLightMap()
        {
            var timeColors = new List<TimeColor>();
            foreach (var (hour, color) in TIME_COLORS)
            {
                // Each TimeColor is made with new and filled through Engine.SetField by its "hour"
                // and "color" field names.
                var timeColor = new TimeColor();
                Engine.SetField(timeColor, "hour", hour);
                Engine.SetField(timeColor, "color", color);
                timeColors.Add(timeColor);
            }
            var lightMap = Scene.Create("LightMap");
            // The overlay is a child sprite renderer; the handler gets it together with a material
            // named "LightMap" and the colour list built above.
            Scene.Add<LightMapHandler>(lightMap,
                "spriteHolder", Scene.Child<SpriteRenderer>(lightMap, "Overlay"),
                "material", new Material { name = "LightMap" },
                "timeColors", timeColors);
            // The light map is returned inactive; LoadGame turns it on in its activation loop.
            return lightMap;
        }

        /// <summary>
        /// Builds the clock, tile grid, school, managers, zones, objects, staff, loan screen and
        /// HUD, loads the other game parts, then turns every root on in one listed order.
        /// </summary>
        private static void LoadGame()
        {
            var dayTimer = Scene.Create("DayTimerRoot");
            Scene.Add<DayTimer>(dayTimer, "secondsPerGameMinute", SECONDS_PER_GAME_MINUTE);
            // The clock is an entity of the world too, for the systems that read it.
            Scene.Add<Unity.Entities.GameObjectEntity>(dayTimer);

            var tiles = Scene.Create("TileGrid");
            Scene.Add<TileGridHandler>(tiles, "columnCount", LOT_COLUMNS, "rowCount", LOT_ROWS);

            var school = Scene.Create("SchoolRoot");
            Scene.Add<SchoolManager>(school, "funds", STARTING_FUNDS);

            // One root for the game's managers; two of them sit on named children and are turned
            // on at once, while the others live on the root itself.
            var managers = Scene.Create("GameManagers");
            // The save system fetches these two by their objects' names.
            Scene.Add<VariableCashflowManager>(Scene.Create("VariableCashflowManager", managers.transform)).gameObject.SetActive(true);
            Scene.Add<ResearchHandler>(Scene.Create("ResearchHandler", managers.transform)).gameObject.SetActive(true);
            // TuitionHandler sits on the managers root, and "LeanTweenCustomization" is added by
            // its name string, so both wake only when the root is turned on later.
            Scene.Add<TuitionHandler>(managers);
            Scene.Add(managers, "LeanTweenCustomization");

            var zones = Scene.Create("ZoneRoot");
            Scene.Add<ZoneManager>(zones);
            var objects = Scene.Create("ObjectsRoot");
            Scene.Add<ObjectsManager>(objects);
            // Only the staff managers are made here; the staff panels are loaded after the
            // activation loop.
            var staff = StaffScene.LoadManagers();

            var emergencyLoan = Scene.Create("EmergencyLoanScreen");
            Scene.Add<EmergencyLoanHandler>(emergencyLoan, "text", Scene.Child<Text>(emergencyLoan, "Message"));

            var hud = Scene.Create("MainHud");
            // MainHudHandler is added by name, and its "rootView" is the HUD object it sits on.
            Scene.Add(hud, "MainHudHandler", "rootView", hud);
            var timerHotkeys = Scene.Create("TimerHotkeys", hud.transform);
            // Each hotkey manager gets its own InputProcessor on its own object, so the timer keys
            // and the tool keys do not share one.
            Scene.Add<TimerHotkeyManager>(timerHotkeys, "inputProcessor", Scene.Add<InputProcessor>(timerHotkeys));
            var toolHotkeys = Scene.Create("ToolHotkeys", hud.transform);
            // The three toolbars are separate ToggleGroups under the HUD, one each for build,
            // object and layout tools.
            Scene.Add<MainHudHotkeyManager>(toolHotkeys,
                "inputProcessor", Scene.Add<InputProcessor>(toolHotkeys),
                "buildToggleGroup", Toolbar(hud, "BuildToolbar"),
                "objectToggleGroup", Toolbar(hud, "ObjectToolbar"),
                "layoutToggleGroup", Toolbar(hud, "LayoutToolbar"));
            // The principal's toggle is locked until its grant completes.
            var principalToggle = Scene.Create("PrincipalToggle", hud.transform);
            var toggle = Scene.Add<Toggle>(principalToggle);
            toggle.interactable = false;
            // The handler gets the toggle, a tooltip dispatcher on the same object, and two
            // tooltip keys, one for the usable state and one for the unusable one, plus the two
            // notification messages.
            Scene.Add<MainHudButtonHandler>(principalToggle,
                "toggle", toggle,
                "tooltipDispatcher", Scene.Add<TooltipDispatcher>(principalToggle),
                "enabledTooltipLocalizedKey", "PrincipalOfficeTooltip",
                "disabledTooltipLocalizedKey", "PrincipalOfficeUnusableTooltip",
                "localizedNotificationMessage", "PrincipalOfficeUnlocked",
                "notificationMessage", "PrincipalOfficeUnusable");
            var feedback = Scene.Create("FeedbackPopup", hud.transform);
            Scene.Add<HudUserReportHandler>(feedback);
            // The HUD's children are turned on here; the HUD root itself only becomes active in
            // the loop below.
            timerHotkeys.SetActive(true);
            toolHotkeys.SetActive(true);
            principalToggle.SetActive(true);
            feedback.SetActive(true);
            ModalsScene.LoadFundsText(hud);

            // The world loads first because its camera is passed to CharactersScene and
            // TileContextScene, and the world object itself to BuildingScene and BodiesScene.
            var world = WorldScene.Load();
            var characters = CharactersScene.Load(world.GetComponentInChildren<Camera>());
            // The bodies' part (the objects' views) wakes right after the students', before the
            // trash containers' owners, which tell of a new container with its object's view.
            GameObject students;
            // Every loader call in this array runs, left to right, before the loop starts, so all
            // the parts are created first and then turned on in the array's order. The students
            // root is assigned inside the array so that BodiesScene.Load, which comes right after
            // it, receives it; moving BodiesScene before StudentsScene would not compile.
            foreach (var go in new[] { tiles, dayTimer, school, managers, zones, objects, staff, LoadBank(), emergencyLoan, hud, LoadLightMap(), EventsScene.Load(), TutorialScene.Load(), world, ReportsScene.Load(), ZoneDetailsScene.Load(), ScenarioScene.Load(), characters, BuildingScene.Load(world), ZoneLinksScene.Load(), students = StudentsScene.Load(), BodiesScene.Load(world, students), BasketballScene.Load(), VehiclesScene.Load(), FoodScene.Load(), TileContextScene.Load(world.GetComponentInChildren<Camera>()), HealthScene.Load(), SanitationScene.Load(), DelinquencyScene.Load() })
            {
                go.SetActive(true);
            }
            // The staff panels are loaded and turned on after all the game roots are active, then
            // the event pieces load last.
            StaffScene.LoadPanels().SetActive(true);
            EventPiecesScene.Load();
        }

        /// <summary>A HUD toolbar, closed until the player opens it.</summary>
        private static ToggleGroup Toolbar(GameObject hud, string name)
        {
            var toolbar = Scene.Create(name, hud.transform);
            // Returns the group rather than its object, since the hotkey manager takes ToggleGroup
            // fields.
            return toolbar.AddComponent<ToggleGroup>();
        }

        /// <summary>
        /// Fills a LoanData asset from LOAN_TIERS, one LoanItem per tier in the same order; for
        /// example the second item lends 25000 at a rate of 0.12 and needs 50 prestige.
        /// </summary>
        private static GameObject LoadBank()
        {
            var loanData = ScriptableObject.CreateInstance<LoanData>();
            var items = new LoanItem[LOAN_TIERS.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // Held as object: if LoanItem is a value type, the field writes through this
                // reference change the one boxed copy, which the cast then reads back, whereas a
                // struct passed by value would lose them.
                object item = new LoanItem();
                Engine.SetField(item, "amount", LOAN_TIERS[i].amount);
                Engine.SetField(item, "interestRate", LOAN_TIERS[i].interestRate);
                Engine.SetField(item, "prestigeRequirement", LOAN_TIERS[i].prestige);
                items[i] = (LoanItem)item;
            }
            Engine.SetField(loanData, "items", items);

            var bank = Scene.Create("BankLoanRoot");
            // The pool's only prefab is the loan row, from which the handler's loans grid is
            // filled.
            var pool = Scene.Add<PrefabManager>(bank, "prefabs", new[] { LoanSelectablePrefab() });
            // The bank has two parts: the active loan part with its balance, pay slider and pay
            // field, and the choices part with the grid, amount, interest and borrow button; the
            // handler gets them as its active and inactive object lists.
            var active = Scene.Create("ActiveLoan", bank.transform);
            var inactive = Scene.Create("LoanChoices", bank.transform);
            var grid = Scene.Create("LoansGrid", inactive.transform);
            Scene.Add<LoanHandler>(bank,
                "loanData", loanData,
                "pool", pool,
                "loansGrid", (RectTransform)grid.transform,
                "loanSelectionGroup", grid.AddComponent<ToggleGroup>(),
                "loanAmountValue", Scene.Child<Text>(inactive, "LoanAmount"),
                "interestValue", Scene.Child<Text>(inactive, "Interest"),
                "amountOwedValue", Scene.Child<Text>(bank, "AmountOwed"),
                "dailyPaymentValue", Scene.Child<Text>(bank, "DailyPayment"),
                "loanBalanceValue", Scene.Child<Text>(active, "LoanBalance"),
                "paySlider", Scene.Child<Slider>(active, "PaySlider"),
                "payAmountField", Scene.Child<InputField>(active, "PayAmount"),
                "borrowButton", Scene.Child<Button>(inactive, "Borrow"),
                "loanActiveObjects", new[] { active },
                "loanInactiveObjects", new[] { inactive });
            // Only the grid is turned on here; the bank root is turned on by LoadGame's loop.
            grid.SetActive(true);
            return bank;
        }

        /// <summary>A loan tier row: its toggle tells the row and its colour setter.</summary>
        private static GameObject LoanSelectablePrefab()
        {
            // A row's toggle drives both the LoanSelectable and its colour setter, which paints
            // the background white when on and grey (0.6) when off.
            var prefab = Scene.Create("LoanSelectable");
            var toggle = prefab.AddComponent<Toggle>();
            var background = Scene.Child<Image>(prefab, "Background");
            var colorSetter = Scene.Add<SetGraphicColorOnToggle>(prefab, "graphic", background, "onColor", Color.white, "offColor", new Color(0.6f, 0.6f, 0.6f));
            var selectable = Scene.Add<LoanSelectable>(prefab,
                "amountLabel", Scene.Child<Text>(prefab, "Amount"),
                "toggle", toggle,
                "colorSetter", colorSetter,
                "tooltipDispatcher", prefab.AddComponent<PointerFollowingTooltipDispatcher>());
            // Both listeners sit on the same onValueChanged event, so one toggle change reaches
            // the row and its colour setter alike.
            toggle.onValueChanged.AddPersistentListener(selectable, "ToggleValue");
            toggle.onValueChanged.AddPersistentListener(colorSetter, "ToggleValue");
            return prefab;
        }

        /// <summary>
        /// The title's language selection, workshop browsers, subscribed mods, mod development,
        /// uploads and the mods installer.
        /// </summary>
        private static void LoadModsAndLanguages()
        {
            // The translation loader and the language dropdown, which reads its languages from the
            // "BaseGame/Data/Languages" streaming assets folder.
            var localization = Scene.Create("Localization");
            Scene.Add<TranslationLoader>(localization);
            var languages = Scene.Create("LanguageSelection");
            Scene.Add<LanguageSelectionHandler>(languages,
                "dropdown", Scene.Child<Dropdown>(languages, "Dropdown"),
                "languagesStreamingAssetsFolder", "BaseGame/Data/Languages");

            // Each of the three workshop browsers gets its own SteamWorkshopUIBrowse on its own
            // object.
            var browser = Scene.Create("ModsBrowser");
            Scene.Add<ModsBrowserPanel>(browser, "steamWorkshopBrowse", browser.AddComponent<SteamWorkshopUIBrowse>());
            var languageBrowser = Scene.Create("LanguageModsBrowser");
            Scene.Add<LanguageModsBrowserPanel>(languageBrowser,
                "steamWorkshopBrowse", languageBrowser.AddComponent<SteamWorkshopUIBrowse>(),
                "localizationPromptPanel", Scene.Create("LocalizationPrompt", languageBrowser.transform));
            var schoolsBrowser = Scene.Create("SchoolsBrowser");
            // The schools browser opens on the OPEN_SCHOOLS_BROWSER signal, uses the
            // "WorkshopSchools" header term, and filters by the single "School" tag.
            Scene.Add<CustomTagModsBrowserPanel>(schoolsBrowser,
                "steamWorkshopBrowse", schoolsBrowser.AddComponent<SteamWorkshopUIBrowse>(),
                "signalName", GameSignals.OPEN_SCHOOLS_BROWSER.Name,
                "headerText", Scene.Child<Text>(schoolsBrowser, "Header"),
                "header", "WorkshopSchools",
                "tagList", new List<string> { "School" });

            var mods = Scene.Create("SubscribedMods");
            // This one SubscribedModsManager is shared by the mods panel and the installer below.
            var modsManager = Scene.Add<SubscribedModsManager>(mods);
            var languageMods = Scene.Create("LanguageMods", mods.transform);
            // The language list is internal to the game: it is added by name, as the scene does.
            var languageItems = Scene.Add(languageMods, "SubscribedLanguagesPanelHandler",
                "pool", Scene.Add<PrefabManager>(languageMods, "prefabs", new[] { ModEntryPrefab("LanguageModEntry") }),
                "selectionToggleGroup", SwitchOffGroup(languageMods),
                "loadToggleGroup", SwitchOffGroup(ActiveChild(languageMods, "LoadGroup")),
                "entriesRoot", ActiveChild(languageMods, "Entries").transform);
            var details = Scene.Create("ModDetails", mods.transform);
            var updateButton = Scene.Child<Button>(details, "Update");
            // The image is bounded by a 320 by 180 box, a 16:9 frame.
            var modsPanel = Scene.Add<SubscribedModsPanelHandler>(mods,
                "modsManager", modsManager,
                "languageItemsHandler", languageItems,
                "pool", Scene.Add<PrefabManager>(mods, "prefabs", new[] { ModEntryPrefab("ModEntry") }),
                "toggleGroup", SwitchOffGroup(mods),
                "entriesRoot", ActiveChild(mods, "Entries").transform,
                "modDetailsRoot", details,
                "modImage", Scene.Child<RawImage>(details, "Image"),
                "modName", Scene.Child<Text>(details, "Name"),
                "modAuthor", Scene.Child<Text>(details, "Author"),
                "modDescription", Scene.Child<Text>(details, "Description"),
                "downloadingLabel", Scene.Child<Text>(details, "Downloading"),
                "updateButton", updateButton,
                "maxImageWidth", 320,
                "maxImageHeight", 180);
            // The Update button calls the panel's UpdateMod.
            updateButton.onClick.AddPersistentListener(modsPanel, "UpdateMod");
            // The language list's object is turned on here; the mods root itself is turned on in
            // the loop at the end.
            languageMods.SetActive(true);

            var installer = Scene.Create("ModsInstaller");
            var installerUi = Scene.Create("InstallLog", installer.transform);
            var continueButton = Scene.Child<Button>(installerUi, "Continue");
            // The installer writes to a log text through its LogManager, and its Continue button
            // calls DoContinue.
            var modsInstaller = Scene.Add<ModsInstaller>(installer,
                "modsManager", modsManager,
                "uiRoot", installerUi,
                "logManager", Scene.Add<LogManager>(installerUi, "logText", Scene.Child<Text>(installerUi, "Log")),
                "continueButton", continueButton);
            continueButton.onClick.AddPersistentListener(modsInstaller, "DoContinue");

            // LoadModDevelopment runs as part of this array, before any of these objects are
            // turned on.
            foreach (var go in new[] { localization, languages, browser, languageBrowser, schoolsBrowser, mods, installer, LoadModDevelopment() })
            {
                go.SetActive(true);
            }
        }

        /// <summary>The mod development panel, with its upload handler.</summary>
        private static GameObject LoadModDevelopment()
        {
            // The development panel lists entries from a pooled entry prefab whose Select toggle
            // calls SelectToggleValue.
            var development = Scene.Create("ModDevelopment");
            Scene.Add<ModUploadHandler>(development);
            var entryPrefab = Scene.Create("ModDevelopmentEntryView");
            entryPrefab.AddComponent<SwarmItem>();
            var entryToggle = Scene.Child<Toggle>(entryPrefab, "Select");
            var entry = Scene.Add<ModDevelopmentEntryView>(entryPrefab,
                "selectionToggle", entryToggle,
                "nameLabel", Scene.Child<Text>(entryPrefab, "Name"));
            entryToggle.onValueChanged.AddPersistentListener(entry, "SelectToggleValue");

            var details = Scene.Create("Details", development.transform);
            // The arrays' order (Name, Description, Tags and Subscribe, Upload, Update) is the
            // order in which the handler's fields and listeners below index them.
            var fields = new[] { Scene.Child<InputField>(details, "Name"), Scene.Child<InputField>(details, "Description"), Scene.Child<InputField>(details, "Tags") };
            var buttons = new[] { Scene.Child<Button>(details, "Subscribe"), Scene.Child<Button>(details, "Upload"), Scene.Child<Button>(details, "Update") };
            var handler = Scene.Add<ModDevelopmentHandler>(development,
                "pool", Scene.Add<PrefabManager>(development, "prefabs", new[] { entryPrefab }),
                "modsDevFolderField", Scene.Child<InputField>(development, "Folder"),
                "modListRoot", ActiveChild(development, "ModList").transform,
                "toggleGroup", development.AddComponent<ToggleGroup>(),
                "detailsRoot", details,
                "previewImage", Scene.Child<RawImage>(details, "Preview"),
                "nameField", fields[0],
                "descriptionField", fields[1],
                "tagsField", fields[2],
                "subscribeButton", buttons[0],
                "uploadButton", buttons[1],
                "updateButton", buttons[2]);
            // Each text field reports its edits to the handler method of the same name.
            fields[0].onValueChanged.AddPersistentListener(handler, "ModName");
            fields[1].onValueChanged.AddPersistentListener(handler, "ModDescription");
            fields[2].onValueChanged.AddPersistentListener(handler, "Tags");
            buttons[0].onClick.AddPersistentListener(handler, "Subscribe");
            buttons[1].onClick.AddPersistentListener(handler, "Upload");
            // The Update button calls the same Upload method as the Upload button.
            buttons[2].onClick.AddPersistentListener(handler, "Upload");
            return development;
        }

        /// <summary>A subscribed mod's row: its toggles select it and mark it for loading.</summary>
        private static GameObject ModEntryPrefab(string name)
        {
            // Called twice, for "LanguageModEntry" and "ModEntry", making a separate prefab for
            // each list.
            var prefab = Scene.Create(name);
            prefab.AddComponent<SwarmItem>();
            var selector = Scene.Child<Toggle>(prefab, "Select");
            var load = Scene.Child<Toggle>(prefab, "Load");
            var entry = Scene.Add<ModEntry>(prefab,
                "nameLabel", Scene.Child<Text>(prefab, "Name"),
                "selectorToggle", selector,
                "loadToggle", load);
            // The Select toggle selects the row and the Load toggle marks it for loading; the two
            // buttons move it up or down the list.
            selector.onValueChanged.AddPersistentListener(entry, "SelectToggleValue");
            load.onValueChanged.AddPersistentListener(entry, "LoadToggleValue");
            Scene.Child<Button>(prefab, "MoveUp").onClick.AddPersistentListener(entry, "MoveUp");
            Scene.Child<Button>(prefab, "MoveDown").onClick.AddPersistentListener(entry, "MoveDown");
            return prefab;
        }

        /// <summary>A toggle group whose toggles may all be off.</summary>
        private static ToggleGroup SwitchOffGroup(GameObject go)
        {
            var group = go.AddComponent<ToggleGroup>();
            group.allowSwitchOff = true;
            return group;
        }

        /// <summary>
        /// Creates the named child under its parent and turns it on at once; it is used for entry
        /// roots and the load group.
        /// </summary>
        private static GameObject ActiveChild(GameObject parent, string name)
        {
            var child = Scene.Create(name, parent.transform);
            child.SetActive(true);
            return child;
        }

        /// <summary>The game's achievements and their Steam side.</summary>
        private static void LoadAchievements()
        {
            // The AchievementsHandler is enabled and handed to the Steam achievements handler on
            // the same object.
            var achievements = Scene.Create("AchievementsHandler");
            Scene.Add<SteamAchievementsHandler>(achievements,
                "achievementsHandler", Scene.Add<AchievementsHandler>(achievements, "achievementsEnabled", true));
            achievements.SetActive(true);
        }

        /// <summary>
        /// Builds the input manager first, then the splash, loading screen, title video, calendar
        /// and fade transitions and the title's managers.
        /// </summary>
        private static void LoadTitle()
        {
            LoadInput();

            var splash = Scene.Create("DevSplash");
            Scene.Add(splash, "DevSplash", "inputLayerName", "DevSplash", "duration", SPLASH_DURATION);

            var loading = Scene.Create("LoadingScreen");
            Scene.Add(loading, "LoadingScreenHandler",
                "progressBar", Scene.Child<Slider>(loading, "ProgressBar"),
                "progressLabel", Scene.Child<Text>(loading, "ProgressLabel"));

            var title = Scene.Create("TitleScreen");
            Scene.Add(title, "TitleScreenHandler", "videoPlayer", Scene.Child<VideoPlayer>(title, "TitleVideo"));

            var calendar = Scene.Create("CalendarTransition");
            var calendarRoot = Scene.Create("Root", calendar.transform);
            var animation = calendarRoot.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = "NextCalendar", length = 1.5f };
            // The calendar handler is added by name and gets the animated root and the previous
            // and next year and day labels.
            Scene.Add(calendar, "CalendarTransitionHandler",
                "root", calendarRoot,
                "nextCalendarAnimation", animation,
                "previousCalendarEntryYear", Scene.Child<Text>(calendarRoot, "PreviousYear"),
                "previousCalendarEntryDay", Scene.Child<Text>(calendarRoot, "PreviousDay"),
                "nextCalendarEntryYear", Scene.Child<Text>(calendarRoot, "NextYear"),
                "nextCalendarEntryDay", Scene.Child<Text>(calendarRoot, "NextDay"));

            var fade = Scene.Create("FadeTransition");
            // The fade handler finds the calendar's handler with GetComponent, so the calendar
            // object must have its handler added above before this line runs.
            Scene.Add(fade, "FadeTransitionHandler",
                "calendarTransition", calendar.GetComponent<CalendarTransitionHandler>(),
                "fadeCover", Scene.Child<Image>(fade, "FadeCover"),
                "inputLayerName", "FadeTransition");

            // The load timer, startup loading and console commands installer share one managers
            // object.
            var managers = Scene.Create("Managers");
            Scene.Add<GameLoadTimer>(managers);
            Scene.Add<StartupLoadingHandler>(managers);
            Scene.Add<ConsoleCommandsInstaller>(managers);

            // The help, credits, user report and tutorial menu loaders run in this array before
            // any of these objects are turned on.
            foreach (var go in new[] { splash, loading, title, calendar, fade, managers, LoadHelp(), LoadCredits(), LoadUserReport(), TutorialScene.LoadMenu() })
            {
                go.SetActive(true);
            }
        }

        /// <summary>Rewired's input manager: the actions, their default keys, and rotation on the right mouse button too.</summary>
        private static void LoadInput()
        {
            // Each category's place in ACTION_CATEGORIES is its id, and each action's id is its
            // place in ACTIONS; for example ZoomIn gets id 3, category 1 ("Camera") and the key Z.
            var categories = new InputCategory[ACTION_CATEGORIES.Length];
            for (int i = 0; i < categories.Length; i++)
            {
                categories[i] = new InputCategory { descriptiveName = ACTION_CATEGORIES[i] };
            }
            var actions = new InputAction[ACTIONS.Length];
            var keys = new ActionBinding[ACTIONS.Length];
            for (int i = 0; i < actions.Length; i++)
            {
                var (name, category, key) = ACTIONS[i];
                actions[i] = new InputAction { id = i, name = name, descriptiveName = name, type = InputActionType.Button, categoryId = category };
                // The keyboard map has one binding per action with its default key, named like the
                // action.
                keys[i] = new ActionBinding(name, key);
            }
            var input = Scene.Create("Rewired Input Manager");
            Scene.Add<InputManager>(input,
                "actionCategories", categories,
                "actions", actions,
                "keyboardMap", keys,
                "mouseMap", new[] { new ActionBinding("RotateObject", KeyCode.Mouse1) });
            input.SetActive(true);
        }

        /// <summary>The help panel: the hotkey list, and under it the rebindable keys.</summary>
        private static GameObject LoadHelp()
        {
            // The row prefab sits under a "Prefabs" object and is turned on; its function label
            // gets a localizer component.
            var prefabs = Scene.Create("Prefabs");
            var row = Scene.Create("HotkeyRow", prefabs.transform);
            var function = Scene.Child<Text>(row, "Function");
            Scene.Add<HotkeyRowDisplay>(row,
                "keyLabel", Scene.Child<Text>(row, "Key"),
                "functionLabel", function,
                "localize", function.gameObject.AddComponent<LocalizerUguiText>());
            row.SetActive(true);

            // Each help entry copies a HELP_HOTKEYS row; for example key "1" with function
            // "NormalSpeed".
            var entries = new HelpHotkeyEntry[HELP_HOTKEYS.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i] = new HelpHotkeyEntry { Key = HELP_HOTKEYS[i].key, Function = HELP_HOTKEYS[i].function };
            }
            var help = Scene.Create("HelpPanel");
            Scene.Add<HelpPanelHandler>(help, "contentParent", Content(help), "rowPrefab", row, "entries", entries);

            var category = Scene.Create("RewiredCategorySubHeader");
            Scene.Child<Text>(category, "Label");
            var item = Scene.Create("RewiredActionKeyItem");
            var primary = Scene.Child<Button>(item, "PrimaryKey");
            var secondary = Scene.Child<Button>(item, "SecondaryKey");
            Scene.Add<RewiredActionKeyItem>(item,
                "actionLabel", Scene.Child<Text>(item, "Action"),
                "primaryKey", primary,
                "primaryKeyText", Scene.Child<Text>(primary.gameObject, "Label"),
                "secondaryKey", secondary,
                "secondaryKeyText", Scene.Child<Text>(secondary.gameObject, "Label"));
            var hotkeys = Scene.Create("Hotkeys", help.transform);
            // The rebindable keys' pool holds two prefabs, the category sub header and the action
            // key item, in that order.
            Scene.Add<RewiredHotkeyHandler>(hotkeys,
                "pool", Scene.Add<PrefabManager>(hotkeys, "prefabs", new[] { category, item }),
                "contentParent", Content(hotkeys));
            hotkeys.SetActive(true);
            return help;
        }

        private static GameObject LoadCredits()
        {
            // One 1 by 1 texture sprite, centred on its pivot, serves as the icon of every credits
            // section.
            var icon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            var sections = new CreditsSection[CREDITS.Length];
            // One CreditsSection per CREDITS row, in order; for example "Development" with its two
            // lines.
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i] = new CreditsSection();
                Engine.SetField(sections[i], "labelTermId", CREDITS[i].labelTermId);
                Engine.SetField(sections[i], "icon", icon);
                Engine.SetField(sections[i], "items", CREDITS[i].items);
            }
            var creditsData = ScriptableObject.CreateInstance<CreditsData>();
            Engine.SetField(creditsData, "sections", sections);

            var sectionRow = Scene.Create("CreditsSectionRow");
            Scene.Add<CreditsSectionRow>(sectionRow, "icon", Scene.Child<Image>(sectionRow, "Icon"), "label", Scene.Child<Text>(sectionRow, "Label"));
            var itemRow = Scene.Create("CreditsItemRow");
            Scene.Add<CreditsItemRow>(itemRow, "label", Scene.Child<Text>(itemRow, "Label"));
            var credits = Scene.Create("CreditsPanel");
            // The credits handler builds its rows from the section and item row prefabs under the
            // panel's content.
            Scene.Add<CreditsHandler>(credits,
                "creditsData", creditsData,
                "pool", Scene.Add<PrefabManager>(credits, "prefabs", new[] { sectionRow, itemRow }),
                "contentRoot", Content(credits));
            return credits;
        }

        /// <summary>The bug report panel with the reporting SDK's script, and the data privacy button.</summary>
        private static GameObject LoadUserReport()
        {
            var report = Scene.Create("UserReportPanel");
            // The report handler uses the reporting SDK's script on the same object and reads the
            // attachments, email, name and subscribe fields.
            Scene.Add<UserReportHandler>(report,
                "userReportingScript", Scene.Add<UserReportingScript>(report),
                "attachmentLabel", Scene.Child<Text>(report, "Attachments"),
                "email", Scene.Child<Text>(report, "Email"),
                "name", Scene.Child<Text>(report, "Name"),
                "subscribeToggle", Scene.Child<Toggle>(report, "Subscribe"));
            var privacy = Scene.Create("DataPrivacyButton", report.transform);
            Scene.Add<DataPrivacyHandler>(privacy);
            // The privacy button is turned on here; the report root is turned on by LoadTitle's
            // loop.
            privacy.SetActive(true);
            return report;
        }

        /// <summary>A panel's content: the parent of the rows it makes.</summary>
        private static RectTransform Content(GameObject panel)
        {
            // The content child is turned on at once; the cast needs its transform to be a
            // RectTransform, or it throws InvalidCastException.
            var content = Scene.Create("Content", panel.transform);
            content.SetActive(true);
            return (RectTransform)content.transform;
        }
    }
}
