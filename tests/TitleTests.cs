/*
 * Runs the program from its start through the splash, loading screen and title, and checks scene
 * transitions, the title video, quitting, saves, a new game's setup and the developer console.
 * Most tests advance simulated time with Engine.RunFor or run console lines, then compare the
 * signals recorded in dispatch order. For the console, RecordAllSignals listens on every public
 * GameSignals field and writes each dispatch as a name followed by its parameters, the form used
 * by the COMMANDS table. The quit test runs the program as its own dotnet process, and the
 * continue test writes save files first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Common.Query;
using Common.Signal;
using Game.Console;
using RTC.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start, the title screen, scene transitions and the developer console.
    /// </summary>
    public class TitleTests : World
    {
        [Fact]
        public void StartRunsTheSplashThenAsksForTheLoadingScreenAndStandsAtTheTitle()
        {
            var dispatched = Record(GameSignals.OPEN_LOADING_ANIMATION_SCREEN, GameSignals.START_TEXTURE_PACKING_PROCESS);
            // Running 0.2 seconds short of the splash's length shows that nothing is asked for
            // early and that input stays off until the splash ends.
            Engine.RunFor(Host.GameScene.SPLASH_DURATION - 0.2f);
            Assert.Empty(dispatched);
            Assert.False(InputLayerUtils.IsActive(null));

            PassSplash();

            // The splash scene is the only scene unloaded.
            Assert.Equal(new[] { "DevSplash" }, SceneManager.Unloaded);
            // The loading screen is asked for before texture packing starts.
            Assert.Equal(new[] { "OpenLoadingAnimationScreen", "StartTexturePackingProcess" }, dispatched);
            Assert.True(GameQueries.IS_SCENE_TRANSITION_IDLE.Execute());
            Assert.True(InputLayerUtils.IsActive(null));
            var loading = Find<LoadingScreenHandler>();
            // The loading screen starts with its progress bar hidden while the title video plays.
            Assert.False(Get<Slider>(loading, "progressBar").gameObject.activeSelf);
            Assert.True(Find<VideoPlayer>().isPlaying);
        }

        [Fact]
        public void LoadingScreenShowsProgressAndLabel()
        {
            PassSplash();
            var loading = Find<LoadingScreenHandler>();
            GameSignals.UPDATE_LOADING_PROGRESS.Dispatch(new UpdateLoadingProgress(0.4f, "Packing"));
            Assert.Equal(0.4f, Get<Slider>(loading, "progressBar").value);
            // UPDATE_LOADING_LABEL changes only the label: its progress of 0.9 leaves the bar at
            // 0.4, and the label text is shown.
            GameSignals.UPDATE_LOADING_LABEL.Dispatch(new UpdateLoadingProgress(0.9f, "Loading school"));

            Assert.Equal(0.4f, Get<Slider>(loading, "progressBar").value);
            Assert.Equal("Loading school", Get<Text>(loading, "progressLabel").text);
            Assert.True(Get<Text>(loading, "progressLabel").gameObject.activeSelf);
        }

        [Fact]
        public void GameLoadTimerLogsTheTimeSinceStart()
        {
            Signal signal = GameSignals.SHOW_TIME_SINCE_START;
            // The shared signal's parameters are cleared before Label is set; the logged line
            // starts with the label, as in LoadSchool - Time since start.
            signal.ClearParameters();
            signal.AddParameter("Label", "LoadSchool");
            signal.Dispatch();
            Assert.Contains("LoadSchool - Time since start: ", Output);
        }

        [Fact]
        public void NewGameAndSandboxRunThroughATransitionAndAskForTheLogoPanel()
        {
            PassSplash();
            var title = Find<TitleScreenHandler>();
            var schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            var dispatched = Record(GameSignals.CLOSE_TITLE_SCREEN, GameSignals.OPEN_CUSTOM_LOGO_PANEL);

            // Nothing is dispatched at once. After 1.2 seconds of transition the title closes, the
            // logo panel is asked for and sandbox mode is on.
            title.StartSandboxMode();
            Assert.Empty(dispatched);
            Engine.RunFor(1.2f);
            Assert.True(schoolData.SandboxMode);
            Assert.Equal(new[] { "CloseTitleScreen", "OpenCustomLogoPanel" }, dispatched);

            // Three more seconds let the first transition finish before StartGame, which adds the
            // same two signals, four in all, and turns sandbox mode off.
            Engine.RunFor(3f);
            title.StartGame();
            Engine.RunFor(1.2f);
            Assert.False(schoolData.SandboxMode);
            Assert.Equal(4, dispatched.Count);
        }

        [Fact]
        public void TransitionRequestsQueueAndRunOneByOne()
        {
            PassSplash();
            var steps = new List<string>();
            // Each request carries one action for the middle of its transition and one for its
            // end.
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(() => steps.Add("first"), () => steps.Add("first done")));
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(() => steps.Add("second"), () => steps.Add("second done")));
            // While requests wait, the transition is busy and the input layer is off.
            Assert.False(GameQueries.IS_SCENE_TRANSITION_IDLE.Execute());
            Assert.False(InputLayerUtils.IsActive(null));

            // Timing traced: at 1.2 s the first action has run, by 3.2 s its end has run, and the
            // second request takes another 3.2 s, reaching 6.4 s in all.
            Engine.RunFor(1.2f);
            Assert.Equal(new[] { "first" }, steps);
            Engine.RunFor(2f);
            Assert.Equal(new[] { "first", "first done" }, steps);
            Engine.RunFor(3.2f);

            Assert.Equal(new[] { "first", "first done", "second", "second done" }, steps);
            Assert.True(GameQueries.IS_SCENE_TRANSITION_IDLE.Execute());
            Assert.True(InputLayerUtils.IsActive(null));
            // Once the transitions are idle, the fade image is hidden again.
            Assert.False(Host.Program.FindComponent(Host.Scene.ResolveType("FadeTransitionHandler")).GetComponentInChildren<Image>().gameObject.activeSelf);
        }

        [Fact]
        public void TitleVideoIsRemovedAndRestored()
        {
            var video = Find<VideoPlayer>();
            // Removing the video stops it and hides its object; restoring it plays it again.
            GameSignals.REMOVE_TITLE_VIDEO.Dispatch();
            Assert.False(video.isPlaying);
            Assert.False(video.gameObject.activeSelf);

            GameSignals.RESTORE_TITLE_VIDEO.Dispatch();
            Assert.True(video.isPlaying);
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            // The host assembly runs as a separate dotnet process so that quitting ends that
            // process rather than the test run; its input and output are redirected so the test
            // can script it and read it.
            var start = new ProcessStartInfo("dotnet", typeof(Host.Program).Assembly.Location)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using var process = Process.Start(start);
            // The Test line is written after the quit, and the absence of its echo in the output
            // shows the program stopped before reading it.
            process.StandardInput.WriteLine("click TitleScreenHandler.DoQuit");
            process.StandardInput.WriteLine("Test");
            // Closing input lets the program see end of input rather than wait for more lines.
            process.StandardInput.Close();
            // Output is read to its end before waiting, so a full output pipe cannot stall the
            // child while the test waits up to 30 seconds for it to exit.
            string printed = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(30000));

            Assert.Contains("> click TitleScreenHandler.DoQuit", printed);
            Assert.DoesNotContain("> Test", printed);
            // A quit through DoQuit ends with a nonzero exit code.
            Assert.NotEqual(0, process.ExitCode);
        }

        /// <summary>Each command line and what it hands to the game.</summary>
        private static readonly (string line, string dispatched)[] COMMANDS =
        {
            ("PrintStudents", "PrintStudents"),
            ("PrintSickStudents", "PrintSickStudents"),
            ("PrintClassrooms 2", "PRINT_CLASSROOMS yearLevel=2"),
            ("AddFunds 500", "ADD_FUNDS amount=500 itemId=ConsoleCommand"),
            ("CompleteAllResearch", "CompleteAllResearch"),
            ("CompleteResearch \"Math\"", "CompleteResearch ResearchCategory=Math"),
            ("CompleteResearchWithParents \"Math\"", "CompleteResearchWithParents ResearchCategory=Math"),
            ("UncompleteResearch \"Math\"", "UncompleteResearch ResearchCategory=Math"),
            ("UncompleteResearchWithChildren \"Math\"", "UncompleteResearchWithChildren ResearchCategory=Math"),
            ("LockResearch \"Math\"", "LockResearch ResearchCategory=Math"),
            ("PrintAllAchievements", "ACHIEVEMENT_CONSOLE_COMMAND Command=PrintAllAchievements AchievementIdToChange= NewProgressValue=0"),
            ("PrintAchievementProgress \"A1\"", "ACHIEVEMENT_CONSOLE_COMMAND Command=PrintAchievementProgress AchievementIdToChange=A1 NewProgressValue=0"),
            ("ResetAchievements", "ACHIEVEMENT_CONSOLE_COMMAND Command=ResetAchievements AchievementIdToChange= NewProgressValue=0"),
            ("DeleteAchievements", "ACHIEVEMENT_CONSOLE_COMMAND Command=DeleteAchievements AchievementIdToChange= NewProgressValue=0"),
            ("SetAchievement \"A1\" 3", "ACHIEVEMENT_CONSOLE_COMMAND Command=SetAchievement AchievementIdToChange=A1 NewProgressValue=3"),
            ("LockAchievement \"A1\"", "STEAM_ACHIEVEMENT_SIGNAL Command= AchievementIdToChange=A1 NewProgressValue=0"),
            ("IsAchievementDone \"A1\"", "ACHIEVEMENT_CONSOLE_COMMAND Command=IsAchievementDone AchievementIdToChange=A1 NewProgressValue=0"),
            ("PrintZoneTileCount", "PrintZoneTileCount"),
            ("PrintClassroomsStates", "PrintClassroomsStates"),
            ("PrintFinishedAchievementsCount", "ACHIEVEMENT_CONSOLE_COMMAND Command=PrintFinishedAchievementsCount AchievementIdToChange= NewProgressValue=0"),
            ("ResetSingleAchievement \"A1\"", "ACHIEVEMENT_CONSOLE_COMMAND Command=ResetSingleAchievement AchievementIdToChange=A1 NewProgressValue=0"),
            ("CompleteAllAchievements", "ACHIEVEMENT_CONSOLE_COMMAND Command=CompleteAllAchievements AchievementIdToChange= NewProgressValue=0"),
            ("AddStudents 1 5", "ADD_TRANSFEREE_STUDENTS yearLevel=1 studentCount=5 isDelinquent=False delinquencyType=0 useSpawnPosition=False spawnPosition="),
            ("AddDelinquentStudents 2 3 1", "ADD_TRANSFEREE_STUDENTS yearLevel=2 studentCount=3 isDelinquent=True delinquencyType=1 useSpawnPosition=True spawnPosition=(0, 0)"),
            ("RemoveNonRoadObjects", "RemoveNonRoadObjects"),
            ("ExpelNumberOfStudents 3 \"true\"", "EXPEL_RANDOM_NUMBER_OF_STUDENTS count=3 shouldDispatchNotification=True"),
            ("FlagNumberOfStudentsToLeave 2", "FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE count=2 shouldDispatchNotification=True"),
            ("AddPrestige 10", "ADD_PRESTIGE amount=10"),
            ("DeductPrestige 5", "SUBTRACT_PRESTIGE amount=5"),
            ("StopGarbageCollection 3", "STOP_TRASH_COLLECTION_BY_DAYS 3"),
            ("SetGangMemberVisitChanceMultiplier 1.5", "SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER 1.5"),
            ("SetFlagVisibility false", "SET_FLAGS_VISIBILITY False"),
            ("PrintSchoolCost", "PrintSellSchoolPrice"),
            ("FireTeacherInDepartment 2 Math", "FIRE_TEACHER_IN_DEPARTMENT number=2 department=Math"),
            ("SetDelinquents \"Bully\" 4", "SET_DELINQUENTS delinquencyType=2 count=4"),
            ("ForceDropOut", "ForceDropOutAStudent"),
            ("PrintScenarioIds", "PrintScenarioIds"),
            ("MarkScenarioCompleted \"S1\"", "MarkScenarioCompleted ScenarioId=S1"),
            ("MarkScenarioIncomplete \"S1\"", "MarkScenarioIncomplete ScenarioId=S1"),
        };

        [Fact]
        public void EveryConsoleCommandParsesItsArgumentsAndHandsThemToTheGame()
        {
            // Recording is set up once for all lines, and the list is cleared for each line so its
            // last entry belongs to that line. Plain signals appear under their own Name
            // (PrintStudents). Typed signals appear under their GameSignals field name (ADD_FUNDS
            // amount=500 itemId=ConsoleCommand). A primitive payload is written as its value alone
            // (STOP_TRASH_COLLECTION_BY_DAYS 3), and an empty field as its name followed by an
            // equals sign.
            var dispatched = RecordAllSignals();
            foreach (var (line, expected) in COMMANDS)
            {
                dispatched.Clear();
                RTConsole.Instance.Execute(line);
                // The command's own signal is recorded last: the owners that handle it (the
                // students' manager, say) dispatch theirs while it is handled.
                Assert.Equal(expected, dispatched[^1]);
            }
            // MarkScenarioCompleted also prints what it marked.
            Assert.Contains("Marked completed: S1", Output);
            // Counts the public methods of ConsoleCommands that carry CommandAttribute, so a new
            // command with no table entry breaks the count.
            int commands = typeof(ConsoleCommands).GetMethods().Count(m => m.GetCustomAttribute<RTC.Base.CommandAttribute>() != null);
            // PrintSchoolGrades reads the grade queries and dispatches nothing.
            Assert.Equal(commands - 1, COMMANDS.Length);
        }

        [Fact]
        public void ConsoleAnswersUsageOnWrongArgumentsAndSaysWhenAnAliasIsUnknown()
        {
            var dispatched = RecordAllSignals();
            // Calling AddFunds with no argument, or with a word where a number belongs, prints its
            // usage each time, so the usage is counted twice below. An extra argument to
            // SetAchievement prints its usage, and an unknown name is reported. None of the four
            // lines dispatches a signal.
            RTConsole.Instance.Execute("AddFunds");
            RTConsole.Instance.Execute("AddFunds many");
            RTConsole.Instance.Execute("SetAchievement \"A1\" 3 4");
            RTConsole.Instance.Execute("Teleport 3");

            Assert.Empty(dispatched);
            Assert.Equal(2, CountOf(Output, "Usage: Type 'AddFunds X' where X is the amount to add."));
            Assert.Contains("Usage: Type 'SetAchievement \"ID\" Value'", Output);
            Assert.Contains("Unknown command: Teleport", Output);
        }

        [Fact]
        public void TestInstallerLimitsTheConsoleToItsOwnCommand()
        {
            // Once an object holding the installer is activated, the console knows its Test
            // command, which prints Hello Dev Console, while AddFunds becomes unknown.
            var installer = Host.Scene.Create("TestConsole");
            Host.Scene.Add<TestConsoleCommandsInstaller>(installer);
            installer.SetActive(true);

            RTConsole.Instance.Execute("Test");
            RTConsole.Instance.Execute("AddFunds 5");

            Assert.Contains("Hello Dev Console", Output);
            Assert.Contains("Unknown command: AddFunds", Output);
        }

        /// <summary>
        /// Splitting on part yields one more piece than there are matches: a,b,c split on the comma
        /// gives three pieces and two matches.
        /// </summary>
        private static int CountOf(string text, string part) => text.Split(part).Length - 1;

        /// <summary>
        /// Adds a listener to the value of each public field of GameSignals and returns the list
        /// they append to, so the caller can clear it between lines.
        /// </summary>
        private static List<string> RecordAllSignals()
        {
            var dispatched = new List<string>();
            foreach (FieldInfo field in typeof(GameSignals).GetFields())
            {
                object signal = field.GetValue(null);
                // A plain Signal carries named parameters, which Describe writes after the
                // signal's Name.
                if (signal is Signal plain)
                {
                    plain.AddListener(p => dispatched.Add(plain.Name + Describe(plain)));
                }
                else
                {
                    // Any other field is taken as a generic signal whose first type argument is
                    // the payload type. RecordTyped is closed over that type by reflection,
                    // because the type is known only at run time, and is called with the field's
                    // name.
                    Type type = signal.GetType().GetGenericArguments()[0];
                    typeof(TitleTests).GetMethod(nameof(RecordTyped), BindingFlags.Static | BindingFlags.NonPublic)
                        .MakeGenericMethod(type).Invoke(null, new[] { signal, field.Name, dispatched });
                }
            }
            return dispatched;
        }

        private static void RecordTyped<T>(TypedSignal<T> signal, string name, List<string> dispatched)
        {
            // A primitive payload is written on its own in the invariant culture, so 1.5 keeps its
            // decimal point in any locale and a bool gives True or False. Any other payload is
            // written as name=value for each public field.
            signal.AddListener(value => dispatched.Add(name + " " + (typeof(T).IsPrimitive
                ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
                // A filter the console leaves unset (an Option that is none) is not shown.
                : string.Join(" ", typeof(T).GetFields().Where(f => !(f.GetValue(value) is Common.Option<int> option && option.IsNone)).Select(f => f.Name + "=" + f.GetValue(value))))));
        }

        private static string Describe(Signal signal)
        {
            // Each parameter becomes a space and key=value; with no parameters the signal shows as
            // its name alone, as PrintStudents does in the table.
            var parameters = Get<Dictionary<string, object>>(signal, "parameters");
            return string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value));
        }

        [Fact]
        public void AnExceptionWhileALineIsHandledIsLoggedAndTheNextLineRuns()
        {
            var errors = new System.IO.StringWriter();
            var originalError = System.Console.Error;
            // Standard error is swapped for a writer so that the logged exception can be read, and
            // it is put back in finally even if Execute throws.
            System.Console.SetError(errors);
            try
            {
                // Subscribing with no mod in development selected fails its assertion.
                Host.Program.Execute("click ModDevelopmentHandler.Subscribe");
                // The funds check below shows this line still ran after the first one failed,
                // leaving the starting funds plus 5.
                Host.Program.Execute("AddFunds 5");
            }
            finally
            {
                System.Console.SetError(originalError);
            }
            Assert.StartsWith("Exception: UnityEngine.Assertions.AssertionException", errors.ToString());
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 5, GameQueries.GET_FUNDS.Execute());
        }

        [Fact]
        public void TheStartLoadsToTheTitleScreenWhereContinueLoadsTheNewestSaveAndTheBugFormWritesNoAutosave()
        {
            string saves = Application.persistentDataPath + "/Saves/";
            // Two saves that differ in funds and name; the older one's write time is set an hour
            // back, so Newer.xml is the newest.
            System.IO.File.WriteAllText(saves + "Older.xml", "<AcademiaSave Build=\"91\"><SchoolManager Funds=\"100\" Prestige=\"0\" Name=\"Old\" SandboxMode=\"False\" /></AcademiaSave>");
            System.IO.File.SetLastWriteTime(saves + "Older.xml", DateTime.Now.AddHours(-1));
            System.IO.File.WriteAllText(saves + "Newer.xml", "<AcademiaSave Build=\"91\"><SchoolManager Funds=\"200\" Prestige=\"0\" Name=\"New\" SandboxMode=\"False\" /></AcademiaSave>");
            // The program started again, with the two saves.
            LoadScene();
            // Recorded after the restart and before the splash ends, so the startup's own order is
            // caught.
            var steps = Record(GameSignals.TILED_TEXTURE_POOL_LOADED, GameSignals.INSTALL_MODS, GameSignals.MODS_INSTALLED, GameSignals.OPEN_TITLE_SCREEN);
            var autosaves = Record(GameSignals.AUTO_SAVE);
            PassSplash();
            // Each is recorded once its listeners are done: the title opens on MODS_INSTALLED, which
            // the install sends.
            Assert.Equal(new[] { "TiledTexturePoolLoaded", "OpenTitleScreen", "ModsInstalled", "InstallMods" }, steps);
            Assert.True(GameQueries.ARE_SPRITES_PACKED.Execute());

            // Opening the bug form must not lead to an AUTO_SAVE.
            Host.Program.Execute("click HudUserReportHandler.DoOpenBugForm");
            Assert.Empty(autosaves);
            var loaded = Record(GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION);
            Host.Program.Execute("click ContinueGameHandler.DoContinueGame");
            // Ten seconds cover the load and its transition; the funds of 200 and the name New
            // come from Newer.xml, not Older.xml.
            Engine.RunFor(10f);
            Assert.Single(loaded);
            Assert.Equal(200, GameQueries.GET_FUNDS.Execute());
            Assert.Equal("New", GameQueries.GET_SCHOOL_NAME.Execute());
        }

        [Fact]
        public void NewGameNamesTheSchoolTakesItsPetAndLoadsItsEmptyLotBeforeTheFirstSchoolYear()
        {
            PassSplash();
            var loaded = Record(GameSignals.NEW_GAME_LOADED);
            // The console lines script the setup: wait 1.5 lets the title's transition end before
            // the customization fields are typed into, one SelectNextPet press picks the cat, and
            // wait 10 covers the load.
            foreach (string line in new[] { "click TitleScreenHandler.StartGame", "wait 1.5", "type SchoolCustomizationHandler.SchoolName Hill High", "type SchoolCustomizationHandler.SchoolMotto Learning together", "pointer click SelectNextPet", "click SchoolCustomizationHandler.StartGame", "wait 10" })
            {
                Host.Program.Execute(line);
            }
            Assert.Single(loaded);
            Assert.Equal(PetType.CAT, Find<Pet>().Type);
            // Year 0 means the first school year has not begun.
            Assert.Equal(0, GameQueries.GET_YEAR.Execute());
            Assert.False(GameQueries.IS_SANDBOX_MODE.Execute());
            // The evaluation report card shows the name and motto typed above.
            Host.Program.Execute("signal OPEN_GAMEPLAY_EVALUATION_PANEL");
            var card = Find<GameplayEvaluationReportCard>();
            Assert.Equal("Hill High", Get<Text>(card, "schoolName").text);
            Assert.Equal("Learning together", Get<Text>(card, "schoolMotto").text);

            // Another new game: Randomize picks the pet, the old one goes, and the funds start anew.
            foreach (string line in new[] { "AddFunds 500", "click TitleScreenHandler.StartSandboxMode", "wait 1.5", "click SchoolCustomizationHandler.Randomize", "click SchoolCustomizationHandler.StartGame", "wait 10" })
            {
                Host.Program.Execute(line);
            }
            // A second NEW_GAME_LOADED arrives. One Pet remains, the name is empty, and funds are
            // back to the start, so the 500 added before is not carried over.
            Assert.Equal(2, loaded.Count);
            Assert.Single(Engine.FindObjectsOfType<Pet>());
            Assert.True(GameQueries.IS_SANDBOX_MODE.Execute());
            Assert.Equal(string.Empty, QuerySystem.Query<SchoolData>("GetSchoolData").Name);
            Assert.Equal(Host.GameScene.STARTING_FUNDS, GameQueries.GET_FUNDS.Execute());
        }
    }
}
