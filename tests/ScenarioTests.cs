/*
 * Drives the scenario feature through its screen, console commands and signals, then checks the
 * results. It covers the scenario list and goal rows the screen builds, loading a scenario's map
 * template through the save loader, goals judged on the live school, completion kept in the
 * player's progress, cost modifiers, and saving and loading a running scenario. The private
 * helpers read the screen's private fields by name, dispatch signals with name-value parameter
 * pairs, and build goals from named variables. Several tests call PlayAndLoad so the scenario's
 * map load runs to the end of its transition before they act on the school.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Game.Tests
{
    /// <summary>
    /// Choosing and starting scenarios, their goals on the school's state, their
    /// completion and the player's progress, and their cost modifiers.
    /// </summary>
    public class ScenarioTests : World
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts here at the scenario
        /// screen.
        /// </summary>
        public ScenarioTests()
        {
            // The scenario screen lists the scenarios when it starts; the player comes to it from
            // the title screen.
            PassSplash();
        }

        /// <summary>
        /// This is an expression-bodied property, so it looks the handler up again on each use.
        /// </summary>
        private static ScenarioHandler Handler => Find<ScenarioHandler>();

        /// <summary>
        /// The parameters are name-value pairs: even indices are names cast to string, odd ones are
        /// their values. An odd count throws when it reads the missing value, and a name that is
        /// not a string throws on the cast. For example, ("Zone", court) adds one parameter named
        /// Zone.
        /// </summary>
        private static void Dispatch(Signal signal, params object[] parameters)
        {
            // The same signal object is used by every dispatch of that signal, so this clears what
            // an earlier dispatch left on it before the new pairs are added.
            signal.ClearParameters();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        /// <summary>A drag of the zone tool; returns the new zone.</summary>
        private static Zone CreateZone(string type, int x1, int y1, int x2, int y2)
        {
            Dispatch(GameSignals.CREATE_ZONE, "ZoneType", type, "MinTilePosition", new IntVector2(x1, y1), "MaxTilePosition", new IntVector2(x2, y2));
            // The zone is read back from the drag's first corner tile, so the result is whatever
            // zone covers that tile after the dispatch.
            return TileUtils.ResolveTileGrid().GetTile(x1, y1).Zone;
        }

        /// <summary>A click of the object tool.</summary>
        private static void AddObject(string item, int x, int y)
        {
            // The item goes out as the static data resolved from its name, not as the name string.
            Dispatch(GameSignals.ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(x, y));
        }

        /// <summary>The library that the first scenario asks for: a zone with its two bookshelves.</summary>
        private static void BuildLibrary()
        {
            // A 5 by 5 zone with shelves at (11,11) and (12,12). The tile (13,13), which later
            // tests use for a third shelf, is also inside it.
            CreateZone("LibraryZone", 10, 10, 14, 14);
            AddObject("Bookshelf", 11, 11);
            AddObject("Bookshelf", 12, 12);
        }

        /// <summary>
        /// Plays the chosen scenario: the save system's loader loads its map and runs the
        /// scenario's actions around the load, to the end of its transition.
        /// </summary>
        private static void PlayAndLoad()
        {
            // Recording starts before the click, so a done signal raised during the click itself
            // is not missed.
            var done = Record(GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION);
            Host.Program.Execute("click ScenarioHandler.PlayScenario");
            // The loop is capped at 3000 frames, so a load that never finishes ends the loop and
            // the test fails on the count instead of looping forever.
            for (int i = 0; i < 3000 && done.Count == 0; i++)
            {
                Engine.Frame();
            }
            // Exactly one done signal is required; a second one fails the test too.
            Assert.Single(done);
        }

        /// <summary>
        /// Only the child's own activeSelf flag counts, so rows switched off under the parent are
        /// left out, and their order is the child order.
        /// </summary>
        private static List<GameObject> ActiveChildren(Transform parent)
        {
            var children = new List<GameObject>();
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).gameObject.activeSelf)
                {
                    children.Add(parent.GetChild(i).gameObject);
                }
            }
            return children;
        }

        /// <summary>
        /// One entry for each active row under the handler's scenariosParent, in the order the list
        /// shows them.
        /// </summary>
        private static List<ScenarioEntry> Entries() => ActiveChildren(Get<RectTransform>(Handler, "scenariosParent")).Select(go => go.GetComponent<ScenarioEntry>()).ToList();

        /// <summary>
        /// The names of the active icons. The first test shows DifficultyStar for each star while
        /// the scenario is not completed, and one CompletedCheck for each star once it is.
        /// </summary>
        private static IEnumerable<string> Indicators(ScenarioEntry entry) => ActiveChildren(Get<RectTransform>(entry, "difficultyStarsParent")).Select(go => go.name);

        private static IEnumerable<string> GoalRows()
        {
            var display = Get<ScenarioGoalsDisplayHandler>(Handler, "goalsDisplay");
            // Each row's label text keeps its rich-text color tags, which is why the expected
            // strings contain them.
            return ActiveChildren(Get<Transform>(display, "entriesParent")).Select(go => Get<Text>(go.GetComponent<ScenarioGoalItem>(), "label").text);
        }

        private static string Description => Get<Text>(Handler, "scenarioDescriptionLabel").text;

        /// <summary>
        /// A new handler reads the progress back with Load, so the answer comes from what was
        /// stored rather than from the screen's own state.
        /// </summary>
        private static bool IsCompletedForThePlayer(int scenarioId)
        {
            var progress = new ScenarioPlayerDataHandler();
            progress.Load();
            return progress.IsCompleted(scenarioId);
        }

        private static T Goal<T>(params NamedVariable[] variables) where T : ScenarioGoal
        {
            // Builds the goal from a ClassData that names its type by full name and carries the
            // named variables. The goal gets its settings only from those variables, for example
            // target for CashflowReached.
            return TypeUtils.Instantiate<T>(new ClassData(typeof(T).FullName, variables));
        }

        /// <summary>
        /// The order is object price, water, electricity, teacher salary; the loaded scenario gives
        /// 1.25, 1.5, 2 and 0.8 in that order.
        /// </summary>
        private static float[] Modifiers() => new[]
        {
            GameQueries.GET_SCENARIO_OBJECT_PRICE_MODIFIER.Execute(), GameQueries.GET_SCENARIO_WATER_COST_MODIFIER.Execute(),
            GameQueries.GET_SCENARIO_ELECTRICITY_COST_MODIFIER.Execute(), GameQueries.GET_SCENARIO_TEACHER_SALARY_MODIFIER.Execute(),
        };

        private static List<string> Notifications() => NotificationManager.Notifications.Select(n => n.text).ToList();

        [Fact]
        public void ChoosingAScenarioShowsItsGoalsAndItsCompletionIsKeptForThePlayer()
        {
            var entries = Entries();
            Assert.Equal(new[] { "Pay the Bank", "A Profitable School", "Proud Graduates", "Recycling Drive" }, entries.Select(e => Get<Text>(e, "nameLabel").text));
            // Star counts follow the list order: Pay the Bank has 1, A Profitable School 3, Proud
            // Graduates 2, Recycling Drive 1.
            Assert.Equal(new[] { 1, 3, 2, 1 }, entries.Select(e => Indicators(e).Count()));
            // The first scenario is chosen at the start.
            Assert.Equal("A small school starts deep in debt. Pay the bank back and open a library.", Description);
            Assert.Equal("SmallLot.png", Get<RawImage>(Handler, "scenarioMapImage").texture.name);
            Assert.Equal(new[] { "Pay off the <color=#339933>bank loan</color>", "Build <color=#1A73CC>1</color> usable Library", "Build <color=#1A73CC>2</color> Bookshelf" }, GoalRows());
            var stamp = Get<StudentExamDetailsStamp>(Handler, "stamp");
            // The first scenario is not completed, so its stamp is hidden.
            Assert.False(stamp.gameObject.activeSelf);

            // Entries are chosen by position starting at 1, so 2 is A Profitable School.
            Host.Program.Execute("choose ScenarioEntry 2");
            Assert.Equal("Run the school at a profit and serve the best food in town.", Description);
            Assert.Equal("LargeLot.png", Get<RawImage>(Handler, "scenarioMapImage").texture.name);
            Assert.Equal(new[] { "Reach a daily cashflow of <color=#339933>$1,000</color>", "Serve <color=#1A73CC>superior</color> food" }, GoalRows());

            var achievements = Record(GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT);
            Host.Program.Execute("MarkScenarioCompleted \"ProfitableSchool\"");
            // Completion swaps each of the entry's three stars for a check, so the number of icons
            // still matches the difficulty.
            Assert.Equal(new[] { "CompletedCheck", "CompletedCheck", "CompletedCheck" }, Indicators(entries[1]));
            // The achievement update reports the number of completed scenarios, here 1.
            Assert.Equal(1, Get<Dictionary<string, int>>(Assert.Single(achievements), "intParameters")["CompletedScenarioCount"]);
            // The player data identifies scenarios by number: ProfitableSchool is 2 and PayTheBank
            // is 1.
            Assert.True(IsCompletedForThePlayer(2));
            Assert.False(IsCompletedForThePlayer(1));
            Host.Program.Execute("choose ScenarioEntry 1");
            // Choosing another entry and then coming back refreshes the stamp, which now shows
            // Passed for the completed scenario.
            Host.Program.Execute("choose ScenarioEntry 2");
            Assert.True(stamp.gameObject.activeSelf);
            Assert.Equal("Passed", Get<Text>(stamp, "label").text);

            Host.Program.Execute("MarkScenarioIncomplete \"ProfitableSchool\"");
            Assert.Equal(new[] { "DifficultyStar", "DifficultyStar", "DifficultyStar" }, Indicators(entries[1]));
            Assert.False(IsCompletedForThePlayer(2));
            // An id that no scenario has marks nothing.
            Host.Program.Execute("MarkScenarioCompleted \"NoSuchScenario\"");
            // Still a single record, so the unknown id also raised no achievement update.
            Assert.Single(achievements);

            // A new language relabels the list and chooses the first scenario again.
            Find<LanguageSelectionHandler>().Apply();
            Assert.StartsWith("A small school", Description);
        }

        [Fact]
        public void StartingAScenarioHandsItsMapToTheLoaderAndSetsTheSchoolUpAroundTheLoad()
        {
            var modal = new List<string>();
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => modal.Add(p.GetParameter("HeaderText") + ": " + p.GetParameter("BodyText")));
            var loads = Record(GameSignals.LOAD_GAME_FILE);
            // Without its map's template the scenario cannot start.
            string assets = Application.streamingAssetsPath;
            // Streaming assets are pointed at a folder under persistent data where the template is
            // not found. The path is restored right after the click, before any assertion runs.
            Application.streamingAssetsPath = Path.Combine(Application.persistentDataPath, "NoAssets");
            Host.Program.Execute("click ScenarioHandler.PlayScenario");
            Application.streamingAssetsPath = assets;
            // The modal's header and body are joined with a colon, so Error is the header and no
            // load was dispatched.
            Assert.StartsWith("Error: Could not find", Assert.Single(modal));
            Assert.Empty(loads);

            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            // Sandbox mode is turned on here so a later check can see that starting the scenario
            // turns it off.
            schoolData.SandboxMode = true;
            var signals = Record(GameSignals.CLOSE_SCENARIOS_SCREEN, GameSignals.PLAY, GameSignals.TOGGLE_ON_TODO_PANEL);
            var todoMode = Record(GameSignals.TOGGLE_TODO_SCENARIO_MODE);
            var saves = new List<object>();
            GameSignals.PROCESS_SAVE.AddListener(p => saves.Add(p.GetParameter("Name")));
            Host.Program.Execute("click ScenarioHandler.PlayScenario");
            LoadingParameter load = Assert.Single(loads);
            // The map's template is copied to the saves folder, for the loader to load.
            Assert.Equal(Application.persistentDataPath + "/Saves/TempScenario (System Generated).xml", load.Path);
            Assert.Equal(File.ReadAllText(Path.Combine(assets, "BaseGame/Scenario/SaveTemplates/SmallLot.xml")), File.ReadAllText(load.Path));
            Assert.True(GameQueries.IS_SCENARIO_GAME.Execute());

            // The map's own record of the scenario does not replace the one being started.
            File.WriteAllText(load.Path, "<AcademiaSave Build=\"91\"><ScenarioHandler LoadedScenario=\"ProfitableSchool\" CompletedPanelShown=\"True\" /></AcademiaSave>");
            var done = Record(GameSignals.LOAD_GAME_FILE_DONE);
            while (done.Count == 0)
            {
                Engine.Frame();
            }
            Assert.Equal(Host.ScenarioScene.PAY_THE_BANK, Handler.LoadedScenario);
            Assert.False(Handler.CompletedPanelShown);
            // The tuition override is set for each year level: 900 for year 1 and 1200 for year 4.
            // Reverting it gives 1000 for year 1.
            Assert.Equal(900, GameQueries.GET_TUITION.Execute(1));
            Assert.Equal(1200, GameQueries.GET_TUITION.Execute(4));
            // The loader takes any earlier scenario's overrides back before the scenario's begin.
            Assert.Equal(new[] { false, true }, todoMode);
            Assert.Equal(20000, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(20, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
            Assert.Equal(10000, GameQueries.GET_REMAINING_UNPAID_LOAN_AMOUNT.Execute());
            Assert.Equal(-500, GameQueries.GET_DAILY_CASHFLOW.Execute());
            Assert.False(ResearchUtils.IsLocked("Library"));
            Assert.True(ResearchUtils.IsLocked("ReducePrestigeLoss"));
            Assert.False(schoolData.SandboxMode);
            // The screen closes behind the fade, the scenario's finish turns the to-do panel on
            // and plays, and so does the loader.
            Assert.Equal(new[] { "CloseScenariosScreen", "ToggleOnTodoPanel", "Play", "Play" }, signals);
            // The first save, under the scenario's name, follows once the school has settled.
            Assert.Empty(saves);
            // After 0.6 seconds the first save has been made, named after the scenario.
            Engine.RunFor(0.6f);
            Assert.Equal(new object[] { "Pay the Bank" }, saves);

            // Loading another school takes the scenario's overrides back.
            GameSignals.REVERT_SCENARIO_OVERRIDES.Dispatch();
            Assert.Equal(1000, GameQueries.GET_TUITION.Execute(1));
            // Reverting also switches to-do scenario mode off, which adds a third entry.
            Assert.Equal(new[] { false, true, false }, todoMode);
        }

        [Fact]
        public void GoalsAreTrackedOnTheSchoolAndTheScenarioCompletesOnce()
        {
            var tasks = Record(GameSignals.UPDATE_SCENARIO_TASK_IN_TODO_PANEL);
            var completion = Record(GameSignals.SCENARIO_COMPLETED, GameSignals.OPEN_SCENARIO_COMPLETE_PANEL);
            PlayAndLoad();
            Engine.RunFor(1.1f);
            // Each task text is paired with its completed flag. After the first check all three
            // goals are unmet and nothing is built yet.
            Assert.Equal(new[] { "Pay off the bank loan False", "Build 1 usable Library (0 built) False", "Build 2 Bookshelf (0 built) False" }, tasks.Select(t => t.text + " " + t.completed));

            tasks.Clear();
            BuildLibrary();
            Assert.Empty(tasks);
            // Checks come at most once a second.
            Engine.RunFor(1.1f);
            Assert.Equal(new[] { "Pay off the bank loan False", "Build 1 usable Library (1 built) True", "Build 2 Bookshelf (2 built) True" }, tasks.Select(t => t.text + " " + t.completed));
            // One notice for each newly met goal, two in all; the loan goal is still unmet, so
            // nothing completes.
            Assert.Equal(new[] { "A scenario goal is met.", "A scenario goal is met." }, Notifications());
            Assert.Empty(completion);

            // Paying the bank back meets the last goal.
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            var slider = Get<Slider>(Find<LoanHandler>(), "paySlider");
            // Moving the slider to its maximum pays the whole remaining loan.
            slider.value = slider.maxValue;
            GameSignals.PAY_LOAN.Dispatch();
            Engine.RunFor(1.1f);
            // Completion is signalled first, then the panel opens.
            Assert.Equal(new[] { "ScenarioCompleted", "OpenScenarioCompletePanel" }, completion);
            Assert.True(IsCompletedForThePlayer(1));
            Assert.Equal(new[] { "CompletedCheck" }, Indicators(Entries()[0]));
            AddObject("Bookshelf", 13, 13);
            Engine.RunFor(1.1f);
            // A third shelf and another check do not complete the scenario again, so the count
            // stays at 2.
            Assert.Equal(2, completion.Count);

            // A new loan unmeets the debt goal; the scenario stays completed for the player.
            GameSignals.APPLY_LOAN.Dispatch();
            Engine.RunFor(1.1f);
            Assert.Equal("A scenario goal is no longer met.", Notifications().Last());
            // The panel flag reads false here, yet the player's record keeps the completion.
            Assert.False(Handler.CompletedPanelShown);
            Assert.True(IsCompletedForThePlayer(1));

            // The complete panel's button goes back to the scenario list.
            var screens = Record(GameSignals.OPEN_TITLE_SCREEN, GameSignals.OPEN_SCENARIOS_SCREEN);
            Handler.TransitionToScenarioSelection();
            // Three seconds give the transition time to reach the scenario list through the title
            // screen.
            Engine.RunFor(3f);
            Assert.Equal(new[] { "OpenTitleScreen", "OpenScenariosScreen" }, screens);
        }

        [Fact]
        public void CompletePanelWaitsWhileTheExamsAreProcessed()
        {
            var opened = Record(GameSignals.OPEN_SCENARIO_COMPLETE_PANEL);
            // With nothing holding it back, a try opens the panel at once.
            GameSignals.TRY_OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
            Assert.Single(opened);
            // Exam processing puts tries on hold: the two tries that follow open nothing.
            GameSignals.PROCESS_EXAMS.Dispatch();
            GameSignals.TRY_OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
            GameSignals.TRY_OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
            Assert.Single(opened);
            GameSignals.CHECK_OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
            GameSignals.CHECK_OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
            // The first check opens the held panel once and the second adds nothing, so the total
            // goes from 1 to 2.
            Assert.Equal(2, opened.Count);
        }

        [Fact]
        public void GoalsAreMetOnTheSchoolStateTheyName()
        {
            // A target of 0 is met by the starting cashflow; after a loan the cashflow no longer
            // reaches it.
            var cashflow = Goal<CashflowReached>(new NamedInt("target", 0));
            Assert.True(cashflow.IsMet);
            Assert.Equal("Reach a daily cashflow of $0", cashflow.TodoText);
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            GameSignals.APPLY_LOAN.Dispatch();
            Assert.False(cashflow.IsMet);

            var artRooms = Goal<ZonesBuilt>(new NamedString("zoneType", "ArtRoomZone"), new NamedInt("targetCount", 1));
            CreateZone("ArtRoomZone", 10, 10, 12, 12);
            AddObject("Easel", 11, 11);
            // One easel does not make the art room usable; the second one does, which meets a
            // target of 1.
            Assert.False(artRooms.IsMet);
            AddObject("Easel", 12, 11);
            Assert.True(artRooms.IsMet);
            Assert.Equal("Build 1 usable Art Room (1 built)", artRooms.TodoText);
            var moonBases = Goal<ZonesBuilt>(new NamedString("zoneType", "MoonBase"), new NamedInt("targetCount", 1));
            // MoonBase is no known zone type, so building the to-do text hits a Unity assertion.
            Assert.Throws<AssertionException>(() => moonBases.TodoText);

            // Built without variables, this goal is already met by a fresh school.
            Assert.True(Goal<FoodQualitySetToSuperior>().IsMet);
        }

        [Fact]
        public void GoalsOnStateWhoseOwnerIsMissingWaitForIt()
        {
            var goals = new ScenarioGoal[]
            {
                Goal<DelinquentsLessThanOrEqual>(new NamedInt("countToCompare", 2)),
                Goal<DirtLessThanOrEqual>(new NamedInt("countToCompare", 40)),
                Goal<LitterLessThanOrEqual>(new NamedInt("countToCompare", 10)),
                Goal<GraduatedStudentCountReached>(new NamedInt("studentCount", 100)),
                Goal<FundsEarnedFromRecycling>(new NamedInt("goalFundsToEarn", 12500)),
                Goal<FundsEarnedFromDismantledOrDemolishedObjects>(new NamedInt("goalFundsToEarn", 12500)),
                Goal<ObjectsDismantledOrDemolished>(new NamedInt("goalCount", 1500)),
                Goal<OverallEvaluationGrade>(new NamedString("targetGrade", "B")),
                Goal<RankReached>(new NamedInt("targetRank", 10)),
                Goal<ReachStudentCountInEliteSchool>(new NamedString("universitySubject", "Math"), new NamedInt("minStudentCount", 3)),
                Goal<MaximumClassSize>(new NamedInt("maxSize", 30)),
                Goal<MinimumClassSize>(new NamedInt("minSize", 10)),
            };
            foreach (ScenarioGoal goal in goals)
            {
                // The students', classrooms', dirt's and litter's owners answer for delinquents, class
                // sizes, dirt and litter: a school without students, classrooms or mess meets those goals.
                if (goal is DelinquentsLessThanOrEqual or MaximumClassSize or MinimumClassSize or DirtLessThanOrEqual or LitterLessThanOrEqual)
                {
                    Assert.True(goal.IsMet);
                    continue;
                }
                // The evaluation's and the ranking's owners answer for the grade and the rank: a
                // new school starts last, with no exams passed; the graduates', the take-downs' and
                // the recycling's owners for what they count: none yet.
                if (goal is OverallEvaluationGrade or RankReached or GraduatedStudentCountReached or FundsEarnedFromRecycling
                    or FundsEarnedFromDismantledOrDemolishedObjects or ObjectsDismantledOrDemolished)
                {
                    Assert.False(goal.IsMet);
                    continue;
                }
                // Of the goals listed, only ReachStudentCountInEliteSchool reaches this line; its
                // IsMet throws a Unity assertion on a fresh school.
                Assert.Throws<AssertionException>(() => goal.IsMet);
            }
            // Selection texts carry color tags and thousands separators, so 12500 shows as $12,500
            // and 1500 as 1,500.
            Assert.Equal(new[]
            {
                "Have at most <color=#1A73CC>2</color> delinquents",
                "Keep the dirt at <color=#1A73CC>40</color> or less",
                "Keep the litter at <color=#1A73CC>10</color> or less",
                "Graduate <color=#1A73CC>100</color> students",
                "Earn <color=#339933>$12,500</color> from recycling",
                "Earn <color=#339933>$12,500</color> from dismantling or demolishing objects",
                "Dismantle or demolish <color=#1A73CC>1,500</color> objects",
                "Get an overall evaluation of <color=#1A73CC>B</color> or better",
                "Reach rank <color=#1A73CC>10</color>",
                "Have <color=#1A73CC>3</color> graduates pass into the Institute of Mathematics",
                "Keep every class at <color=#1A73CC>30</color> students or fewer",
                "Keep every class at <color=#1A73CC>10</color> students or more",
            }, goals.Select(g => g.SelectionText));
            // Index 9 is the elite-school goal, whose icon is its subject.
            Assert.Equal("Math", goals[9].IconId);
            // Each goal has its own task in the to-do panel.
            Assert.Equal(goals.Length, goals.Select(g => g.TodoId).Distinct().Count());
        }

        [Fact]
        public void CostModifiersFollowTheLoadedScenario()
        {
            Assert.Equal(new[] { 1f, 1f, 1f, 1f }, Modifiers());
            Zone court = CreateZone("CourtZone", 10, 10, 15, 15);
            AddObject("BasketballCourt", 11, 11);
            AddObject("DrinkingFountain", 12, 12);
            AddObject("DrinkingFountain", 13, 12);
            var panel = Find<CourtDetailsPanel>();
            Dispatch(GameSignals.OPEN_COURT_DETAILS, "Zone", court);
            Assert.Equal("$5/day", Get<Text>(panel, "electricityCostLabel").text);
            // Base costs with one court and two fountains: electricity $5 and water $4 a day.
            Assert.Equal("$4/day", Get<Text>(panel, "waterCostLabel").text);

            // A click without waiting for the load already sets the modifiers.
            Host.Program.Execute("click ScenarioHandler.PlayScenario");
            Assert.Equal(new[] { 1.25f, 1.5f, 2f, 0.8f }, Modifiers());
            Dispatch(GameSignals.OPEN_COURT_DETAILS, "Zone", court);
            Assert.Equal("$10/day", Get<Text>(panel, "electricityCostLabel").text);
            // The panel applies the modifiers: 5 × 2 = 10 for electricity and 4 × 1.5 = 6 for
            // water.
            Assert.Equal("$6/day", Get<Text>(panel, "waterCostLabel").text);

            // A new game leaves the scenario, and its goals leave the to-do panel.
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            GameSignals.NEW_GAME_STARTED.Dispatch();
            Assert.False(GameQueries.IS_SCENARIO_GAME.Execute());
            Assert.Equal(new[] { 1f, 1f, 1f, 1f }, Modifiers());
            Assert.Equal(new[] { "Scanario.PaidDebt", "Scenario.ZonesBuilt.LibraryZone.1", "Scenario.ObjectsBuilt.Bookshelf.2" }, tasks.Select(t => t.id));
            // The scenario's three goal tasks are sent again with active false, which takes them
            // off the panel.
            Assert.All(tasks, t => Assert.False(t.active));
        }

        [Fact]
        public void ScenarioAndItsMetGoalsAreSavedWithTheSchoolAndLoadedBack()
        {
            PlayAndLoad();
            BuildLibrary();
            Engine.RunFor(1.1f);
            var builder = new StringBuilder();
            // With the declaration left out, the string starts at the ScenarioHandler element,
            // which the reader later finds by name.
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("ScenarioHandler");
                Handler.Serialize(writer);
                writer.WriteEndElement();
            }
            string save = builder.ToString();
            Assert.Contains("LoadedScenario=\"PayTheBank\"", save);

            // Loading a save from the load panel leaves the scenario, until the save brings it back.
            GameSignals.LOADING_FILE_FROM_LOAD_PANEL_STARTED.Dispatch();
            Assert.False(GameQueries.IS_SCENARIO_GAME.Execute());
            // Overrides are reverted before the restore, so the 900 that follows must come from
            // the deserialized scenario.
            GameSignals.REVERT_SCENARIO_OVERRIDES.Dispatch();
            Handler.Deserialize(SimpleXmlReader.Read(save).FindFirstNodeInChildren("ScenarioHandler"));
            Assert.True(GameQueries.IS_SCENARIO_GAME.Execute());
            Assert.Equal(900, GameQueries.GET_TUITION.Execute(1));
            // The goals met before the save are not announced again.
            int notices = NotificationManager.Notifications.Count;
            AddObject("Bookshelf", 13, 13);
            Engine.RunFor(1.1f);
            Assert.Equal(new string[0], Notifications().Skip(notices));

            // The second scenario's target universities are set for the graduates' pedigree.
            var universities = Record(GraduatePedigreeUniversitiesHandler.SET_TARGET_UNIVERSITIES);
            Handler.Deserialize(SimpleXmlReader.Read("<ScenarioHandler LoadedScenario=\"ProfitableSchool\" />").FindFirstNodeInChildren("ScenarioHandler"));
            var subjects = Get<SimpleList<Subject>>(Assert.Single(universities), "list");
            Assert.Equal(new[] { Subject.MATH, Subject.SCIENCE }, new[] { subjects[0], subjects[1] });
            // ProfitableSchool targets exactly two universities: Math first, then Science.
            Assert.Equal(2, subjects.Count);

            // A save whose scenario the game no longer has loads as a plain school.
            Handler.Deserialize(SimpleXmlReader.Read("<ScenarioHandler LoadedScenario=\"Gone\" />").FindFirstNodeInChildren("ScenarioHandler"));
            // An unknown scenario name leaves no scenario loaded.
            Assert.False(GameQueries.IS_SCENARIO_GAME.Execute());
        }

        [Fact]
        public void TheRecyclingScenarioCountsWhatTheTruckTakesAwayTowardItsGoal()
        {
            // Entry 4 is the Recycling Drive, whose single goal is $500 from recycling.
            Host.Program.Execute("choose ScenarioEntry 4");
            Assert.Equal(new[] { "Earn <color=#339933>$500</color> from recycling" }, GoalRows());
            PlayAndLoad();
            // Console lines build a garbage zone with a dumpster, a recycling zone with a bin and
            // two bags, then start the school year.
            foreach (string line in new[] { "zone GarbageZone 10 6 12 8", "object TrashDumpster 10 6", "zone RecyclingZone 14 6 16 8", "object RecyclingBin 14 6",
                "object RecyclablesBag 15 7", "object RecyclablesBag 16 8", "signal START_SCHOOL_YEAR" })
            {
                Host.Program.Execute(line);
            }
            var left = Record(GameSignals.TRASH_TRUCK_LEFT);
            // The wait is capped at 20000 frames for the truck to leave.
            for (int i = 0; i < 20000 && left.Count == 0; i++)
            {
                Engine.Frame();
            }
            // Two bags at 25 each; the goal wants 500.
            Assert.Equal(50, GameQueries.GET_FUNDS_EARNED_FROM_RECYCLING.Execute());
            var goal = Goal<FundsEarnedFromRecycling>(new NamedInt("goalFundsToEarn", 500));
            Assert.False(goal.IsMet);
            // The to-do text adds the amount so far and, unlike the selection text, has no color
            // tags.
            Assert.Equal("Earn $500 from recycling ($50 so far)", goal.TodoText);
        }

        [Fact]
        public void AScenarioPlayedAgainStartsFromItsTemplateNotFromTheLastGame()
        {
            Host.Program.Execute("choose ScenarioEntry 4");
            PlayAndLoad();
            // This run also places two easels and dismantles them with a drag, then starts the
            // year from the admissions panel.
            foreach (string line in new[] { "zone GarbageZone 10 6 12 8", "object TrashDumpster 10 6", "zone RecyclingZone 14 6 16 8", "object RecyclingBin 14 6",
                "object RecyclablesBag 15 7", "object Easel 20 20", "object Easel 22 20", "mode Dismantle", "drag 20 20 22 20", "mode Nothing",
                "signal OPEN_ADMISSIONS_PANEL", "pointer click StartSchoolYear" })
            {
                Host.Program.Execute(line);
            }
            var left = Record(GameSignals.TRASH_TRUCK_LEFT);
            for (int i = 0; i < 20000 && left.Count == 0; i++)
            {
                Engine.Frame();
            }
            int[] Counts() => new[] { GameQueries.GET_FUNDS_EARNED_FROM_RECYCLING.Execute(), GameQueries.GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT.Execute(),
                GameQueries.GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS.Execute(), GameQueries.GET_YEAR.Execute() };
            // One bag gives 25 from recycling, and the two easels dismantled give a count of 2 and
            // 150 earned, in year 1.
            Assert.Equal(new[] { 25, 2, 150, 1 }, Counts());

            // Back at the scenario screen, the same scenario again.
            Host.Program.Execute("signal OPEN_SCENARIOS_SCREEN");
            Host.Program.Execute("choose ScenarioEntry 4");
            PlayAndLoad();
            // All four counts, including the year, are back at 0 because the map comes again from
            // its template.
            Assert.Equal(new[] { 0, 0, 0, 0 }, Counts());
        }
    }
}
