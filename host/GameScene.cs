using System.Collections.Generic;
using Common;
using Game;
using Game.Console;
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

        public static void Load()
        {
            LoadTitle();
            LoadGame();
        }

        private static GameObject LoadLightMap()
        {
            var timeColors = new List<TimeColor>();
            foreach (var (hour, color) in TIME_COLORS)
            {
                var timeColor = new TimeColor();
                Engine.SetField(timeColor, "hour", hour);
                Engine.SetField(timeColor, "color", color);
                timeColors.Add(timeColor);
            }
            var lightMap = Scene.Create("LightMap");
            Scene.Add<LightMapHandler>(lightMap,
                "spriteHolder", Scene.Child<SpriteRenderer>(lightMap, "Overlay"),
                "material", new Material { name = "LightMap" },
                "timeColors", timeColors);
            return lightMap;
        }

        private static void LoadGame()
        {
            var dayTimer = Scene.Create("DayTimerRoot");
            Scene.Add<DayTimer>(dayTimer, "secondsPerGameMinute", SECONDS_PER_GAME_MINUTE);

            var tiles = Scene.Create("TileGrid");
            Scene.Add<TileGridHandler>(tiles, "columnCount", LOT_COLUMNS, "rowCount", LOT_ROWS);

            var school = Scene.Create("SchoolRoot");
            Scene.Add<SchoolManager>(school, "funds", STARTING_FUNDS);

            var managers = Scene.Create("GameManagers");
            Scene.Add<VariableCashflowManager>(managers);
            Scene.Add<ResearchHandler>(managers);
            Scene.Add<TuitionHandler>(managers);
            Scene.Add(managers, "LeanTweenCustomization");

            var zones = Scene.Create("ZoneRoot");
            Scene.Add<ZoneManager>(zones);
            var objects = Scene.Create("ObjectsRoot");
            Scene.Add<ObjectsManager>(objects);
            var principals = Scene.Create("PrincipalManager");
            Scene.Add<PrincipalManager>(principals);

            var emergencyLoan = Scene.Create("EmergencyLoanScreen");
            Scene.Add<EmergencyLoanHandler>(emergencyLoan, "text", Scene.Child<Text>(emergencyLoan, "Message"));

            var hud = Scene.Create("MainHud");
            Scene.Add(hud, "MainHudHandler", "rootView", hud);
            var timerHotkeys = Scene.Create("TimerHotkeys", hud.transform);
            Scene.Add<TimerHotkeyManager>(timerHotkeys, "inputProcessor", Scene.Add<InputProcessor>(timerHotkeys));
            var toolHotkeys = Scene.Create("ToolHotkeys", hud.transform);
            Scene.Add<MainHudHotkeyManager>(toolHotkeys,
                "inputProcessor", Scene.Add<InputProcessor>(toolHotkeys),
                "buildToggleGroup", Toolbar(hud, "BuildToolbar"),
                "objectToggleGroup", Toolbar(hud, "ObjectToolbar"),
                "layoutToggleGroup", Toolbar(hud, "LayoutToolbar"));
            // The principal's toggle is locked until its grant completes.
            var principalToggle = Scene.Create("PrincipalToggle", hud.transform);
            var toggle = Scene.Add<Toggle>(principalToggle);
            toggle.interactable = false;
            Scene.Add<MainHudButtonHandler>(principalToggle,
                "toggle", toggle,
                "tooltipDispatcher", Scene.Add<TooltipDispatcher>(principalToggle),
                "enabledTooltipLocalizedKey", "PrincipalOfficeTooltip",
                "disabledTooltipLocalizedKey", "PrincipalOfficeUnusableTooltip",
                "localizedNotificationMessage", "PrincipalOfficeUnlocked",
                "notificationMessage", "PrincipalOfficeUnusable");
            timerHotkeys.SetActive(true);
            toolHotkeys.SetActive(true);
            principalToggle.SetActive(true);

            foreach (var go in new[] { tiles, dayTimer, school, managers, zones, objects, principals, LoadBank(), emergencyLoan, hud, LoadLightMap(), EventsScene.Load(), ZoneDetailsScene.Load() })
            {
                go.SetActive(true);
            }
        }

        /// <summary>A HUD toolbar, closed until the player opens it.</summary>
        private static ToggleGroup Toolbar(GameObject hud, string name)
        {
            var toolbar = Scene.Create(name, hud.transform);
            return toolbar.AddComponent<ToggleGroup>();
        }

        private static GameObject LoadBank()
        {
            var loanData = ScriptableObject.CreateInstance<LoanData>();
            var items = new LoanItem[LOAN_TIERS.Length];
            for (int i = 0; i < items.Length; i++)
            {
                object item = new LoanItem();
                Engine.SetField(item, "amount", LOAN_TIERS[i].amount);
                Engine.SetField(item, "interestRate", LOAN_TIERS[i].interestRate);
                Engine.SetField(item, "prestigeRequirement", LOAN_TIERS[i].prestige);
                items[i] = (LoanItem)item;
            }
            Engine.SetField(loanData, "items", items);

            var bank = Scene.Create("BankLoanRoot");
            var pool = Scene.Add<PrefabManager>(bank, "prefabs", new[] { LoanSelectablePrefab() });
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
            grid.SetActive(true);
            return bank;
        }

        /// <summary>A loan tier row: its toggle tells the row and its colour setter.</summary>
        private static GameObject LoanSelectablePrefab()
        {
            var prefab = Scene.Create("LoanSelectable");
            var toggle = prefab.AddComponent<Toggle>();
            var background = Scene.Child<Image>(prefab, "Background");
            var colorSetter = Scene.Add<SetGraphicColorOnToggle>(prefab, "graphic", background, "onColor", Color.white, "offColor", new Color(0.6f, 0.6f, 0.6f));
            var selectable = Scene.Add<LoanSelectable>(prefab,
                "amountLabel", Scene.Child<Text>(prefab, "Amount"),
                "toggle", toggle,
                "colorSetter", colorSetter,
                "tooltipDispatcher", prefab.AddComponent<PointerFollowingTooltipDispatcher>());
            toggle.onValueChanged.AddPersistentListener(selectable, "ToggleValue");
            toggle.onValueChanged.AddPersistentListener(colorSetter, "ToggleValue");
            return prefab;
        }

        private static void LoadTitle()
        {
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
            Scene.Add(calendar, "CalendarTransitionHandler",
                "root", calendarRoot,
                "nextCalendarAnimation", animation,
                "previousCalendarEntryYear", Scene.Child<Text>(calendarRoot, "PreviousYear"),
                "previousCalendarEntryDay", Scene.Child<Text>(calendarRoot, "PreviousDay"),
                "nextCalendarEntryYear", Scene.Child<Text>(calendarRoot, "NextYear"),
                "nextCalendarEntryDay", Scene.Child<Text>(calendarRoot, "NextDay"));

            var fade = Scene.Create("FadeTransition");
            Scene.Add(fade, "FadeTransitionHandler",
                "calendarTransition", calendar.GetComponent<CalendarTransitionHandler>(),
                "fadeCover", Scene.Child<Image>(fade, "FadeCover"),
                "inputLayerName", "FadeTransition");

            var managers = Scene.Create("Managers");
            Scene.Add<GameLoadTimer>(managers);
            Scene.Add<ConsoleCommandsInstaller>(managers);

            foreach (var go in new[] { splash, loading, title, calendar, fade, managers })
            {
                go.SetActive(true);
            }
        }
    }
}
