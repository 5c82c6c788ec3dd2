/*
 * Integration tests that drive the game through host command lines, signals and queries, then
 * check the save files on disk and the state restored after a load. Execute runs each command and
 * advances the engine after it, and Dispatch fills a signal's named parameters before sending it.
 * RunLoad steps frames until a load's transition has finished, and Saved compares two save files
 * with their volatile attributes removed. Several tests reload the scene and pass the splash again
 * before loading, so the state they check can only have come from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Saving through the save panel, loading through the load panel and Continue,
    /// autosaves and quick saves, and the loader's rules.
    /// </summary>
    public class SaveLoadTests : World
    {
        /// <summary>
        /// Each test instance starts past the splash screen; tests that need a fresh scene later
        /// call LoadScene and PassSplash again themselves.
        /// </summary>
        public SaveLoadTests()
        {
            PassSplash();
        }

        /// <summary>
        /// Tests write, backdate and delete files in this folder directly, next to the files the
        /// game writes there.
        /// </summary>
        private static string SavesFolder => Application.persistentDataPath + "/Saves";

        /// <summary>
        /// Lines run strictly in order, and the engine advances after each one so its effects
        /// settle before the next; a "mode" line therefore takes effect before the "drag" that
        /// follows it.
        /// </summary>
        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
                Engine.RunFor(Host.Program.SECONDS_AFTER_LINE);
            }
        }

        /// <summary>
        /// Parameters are read as alternating name and value, so ("Name", "School") adds one
        /// parameter Name = School, and the count must be even. Clearing first drops anything left
        /// on the signal object by an earlier dispatch.
        /// </summary>
        private static void Dispatch(Signal signal, params object[] parameters)
        {
            signal.ClearParameters();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        /// <summary>
        /// A save as the panel writes it, without its time stamp and the events' ignore damage,
        /// which a load raises to its setting, as the events' handler has it.
        /// </summary>
        private static string Saved(string name) => Regex.Replace(File.ReadAllText(SavesFolder + "/" + name + ".xml"), "(Timestamp|CurrentIgnoreDamage)=\"[^\"]*\"", string.Empty);

        /// <summary>Runs the player loop until the load's transition has ended.</summary>
        private static void RunLoad()
        {
            // Recording starts before any frame runs, so a done signal sent on the first frame is
            // still caught.
            var done = Record(GameSignals.LOAD_GAME_FILE_DONE_AFTER_TRANSITION);
            // The loop gives up after 3000 frames, and Assert.Single then fails if the signal
            // never came or came more than once.
            for (int i = 0; i < 3000 && done.Count == 0; i++)
            {
                Engine.Frame();
            }
            Assert.Single(done);
        }

        [Fact]
        public void ThePanelSavesUnderTheTypedNameAndAsksBeforeOverwriting()
        {
            // Every save request is recorded, so the test can tell that a save with no name was
            // never requested at all.
            var saves = Record(GameSignals.PROCESS_SAVE);

            // The type line gives no text, so the panel has an empty name; the next assert expects
            // no save to be processed.
            Execute("signal OPEN_SAVE_PANEL", "type SavePanelHandler", "click SavePanelHandler.DoSave");
            Assert.Empty(saves);

            // The typed name has ':' and '?' in it, while the file read back is MySchool.xml, so
            // those characters are dropped from the file name.
            Execute("AddFunds 500", "type SavePanelHandler My:School?", "click SavePanelHandler.DoSave");
            var root = SimpleXmlReader.Read(File.ReadAllText(SavesFolder + "/MySchool.xml")).FindFirstNodeInChildren("AcademiaSave");
            Assert.Equal(BuildNumber.BuildNumberAsInt, root.GetAttributeAsInt("Build"));
            Assert.True(root.HasAttribute("Timestamp"));
            // One element per manager, in the order they were registered.
            Assert.Equal(new[] { "ScenarioHandler", "PackedTextureManager", "SchoolManager", "AchievementsHandler", "FlagpoleHandler", "ResearchHandler" }, root.Children.Take(6).Select(c => c.TagName));
            // 50500 expects funds of 50000 before the 500 added on the previous line.
            Assert.Equal("50500", root.FindFirstNodeInChildren("SchoolManager").GetAttribute("Funds"));

            // The confirmation modal asks before overwriting: No leaves the file, Yes overwrites it.
            Execute("AddFunds 500", "type SavePanelHandler MySchool", "click SavePanelHandler.DoSave", "click ConfirmationModalHandler.DoNo");
            Assert.Contains("50500", File.ReadAllText(SavesFolder + "/MySchool.xml"));
            // The panel still holds the typed name, so DoSave asks again, and Yes writes the
            // current 51000.
            Execute("click SavePanelHandler.DoSave", "click ConfirmationModalHandler.DoYes");
            Assert.Contains("51000", File.ReadAllText(SavesFolder + "/MySchool.xml"));
        }

        [Fact]
        public void ASchoolComesBackTheSameAfterALoadIntoAnotherGame()
        {
            // Builds a school that touches many managers: funds, prestige and a loan, an art room,
            // a cafeteria linked to a classroom, three offices for an accountant, a lawyer and a
            // principal, a hired teacher, a pet, and a janitor route whose last point returns to
            // its first.
            Execute("AddFunds 500", "AddPrestige 30", "signal OPEN_BANK_LOAN", "signal APPLY_LOAN",
                "zone ArtRoomZone 30 10 34 14", "object Easel 31 11",
                "zone CafeteriaZone 10 10 12 12", "zone ClassroomZone 20 10 24 14",
                "object StudentChair 21 11", "object StudentChair 22 11", "object OfficeTable 21 13", "object Chalkboard 23 13",
                "AddStudents 1 3", "mode CafeteriaToClassroomLink", "drag 22 12 22 12", "mode Nothing",
                "zone OfficeZone 40 10 43 13", "object AdminTable 40 10", "object Fax 42 10", "object FileCabinet 40 11",
                "zone OfficeZone 50 10 53 13", "object AdminTable 50 10", "object Fax 52 10", "object FileCabinet 50 11",
                "zone OfficeZone 70 10 73 13", "object AdminTable 70 10", "object Fax 72 10", "object FileCabinet 70 11",
                "mode HireAccountant", "drag 41 11 41 11", "mode HireLawyer", "drag 51 11 51 11", "mode HirePrincipal", "drag 71 11 71 11", "mode Nothing",
                "mode OpenHireTeacher", "pointer click HireSelectedTeacher",
                "zone GarbageZone 60 10 61 11", "signal CREATE_RANDOM_PET",
                "mode AddJanitorRoute", "drag 60 60 60 60", "drag 64 60 64 60", "drag 64 63 64 63", "drag 60 60 60 60", "mode Nothing", "wait 30");
            // A student's needs, learning and satisfaction changed, it sick at home, two students a couple, the third expelled, a teacher away training.
            var students = Common.Query.QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents");
            (Student student, int studentId, int partnerId) = (students.GetAt(0), students.GetAt(0).StudentId, students.GetAt(1).StudentId);
            // Values that no simulation step would produce are set by hand, so finding them after
            // the load shows they came from the file.
            student.Needs.GetNeedAt(0).Value = 12.5f;
            student.SubjectLearning.AddPoints(Subject.MATH.textId, 3.25f);
            student.Satisfaction.AddSatisfactionValueById(1, -40.5f);
            StudentRelationshipActorComponent.SetRelationship(student.StudentRelationshipActor, students.GetAt(1).StudentRelationshipActor);
            student.Health.TriggerSickness();
            student.Health.StartRecoveryAtHome();
            // Expelling the third student leaves two, which are the counts checked after the load.
            StudentUtils.LeaveSchool(students.GetAt(2), false, LeaveType.EXPEL);
            // A teacher away on a seminar is expected to come back inactive; the assert at 141
            // checks activeSelf is false.
            Common.Query.QuerySystem.Query<IReadOnlyList<Teacher>>("GetAllTeachers")[0].GetRequiredComponent<TeacherTraining>().StartTraining(TeacherTrainingInstance.Seminar(3, true, Subject.MATH, 12));
            // This save is written without the panel; the load later chooses row 1 from the load
            // panel.
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "School");
            int funds = GameQueries.GET_FUNDS.Execute();
            int principalsOffice = GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.Execute();
            // These not-equal checks make sure the values compared after the load are real ones,
            // not defaults that a fresh game would also have.
            Assert.NotEqual(OfficeOccupant.NO_OFFICE, principalsOffice);
            int teachers = GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute();
            Assert.NotEqual(0, teachers);

            // A fresh scene drops all in-memory state before the load.
            LoadScene();
            PassSplash();
            // Progress updates are recorded from here so their labels and the final value can be
            // checked.
            var progress = Record(GameSignals.UPDATE_LOADING_PROGRESS);
            // Saved again once every manager is restored, before the game plays on from there.
            GameSignals.PROCESS_LOADED_ACHIEVEMENTS.AddListener(p => Dispatch(GameSignals.PROCESS_SAVE, "Name", "Loaded"));
            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad");
            RunLoad();

            // The managers are restored in their order, one a step, up to the whole.
            Assert.Equal(new[] { "Loading the scenario...", "Loading the textures...", "Loading the school..." }, progress.Take(3).Select(p => p.label));
            // The last progress report is the whole load, 1.
            Assert.Equal(1f, progress.Last().progress);
            Assert.Equal(funds, GameQueries.GET_FUNDS.Execute());
            Assert.True(GameQueries.HAS_ACTIVE_LOAN.Execute());
            Assert.Equal((1, 1), (GameQueries.GET_ACCOUNTANT_COUNT.Execute(), GameQueries.GET_LAWYER_COUNT.Execute()));
            Assert.True(PetsManager.HAS_PET.Execute());
            Assert.Equal(principalsOffice, GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.Execute());
            Assert.Equal(teachers, GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute());
            // A class size of 2 is the three students added less the one expelled.
            Assert.Equal(2, ClassroomManager.GetClassroomWithZoneId(3).ClassSize);
            // (62, 60) lies on the route's first leg, between (60, 60) and (64, 60); the route
            // loops because its last point was dragged back to (60, 60).
            Assert.True(Common.Query.QuerySystem.Query<RouteManager>("GetRouteManager").GetRouteAt(RouteType.JANITOR, new Common.Math.IntVector2(62, 60)).Looping);
            Student loaded = Common.Query.QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").Find(studentId);
            Assert.Equal((12.5f, 3.25f, partnerId, false), (loaded.Needs.GetNeedAt(0).Value, loaded.SubjectLearning.GetLearningData(Subject.MATH.textId).Points,
                loaded.StudentRelationshipActor.OtherParty.Student.StudentId, Common.Query.QuerySystem.Query<IReadOnlyList<Teacher>>("GetAllTeachers")[0].gameObject.activeSelf));
            // Two students remain, one of them sick at home in year 1, one freshman is expelled,
            // and none is left unassigned.
            Assert.Equal((true, 1, 1, 2, 1, 0), (loaded.Health.RecoverAtHomeStarted, GameQueries.GET_TOTAL_SICK_COUNT.Execute(), GameQueries.GET_SICK_COUNT_BY_YEAR_LEVEL.Execute(1),
                GameQueries.GET_STUDENT_COUNT.Execute(), GameQueries.GET_EXPELLED_FRESHMEN_COUNT.Execute(), GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute()));
            // Both files are written by the same save code; with time stamps and ignore damage
            // stripped, equality means the load restored everything the save writes.
            Assert.Equal(Saved("School"), Saved("Loaded"));
        }

        [Fact]
        public void AnOldSaveIsRefusedAndLeavesTheGameAsItWas()
        {
            // Build 90 is below the threshold named in the refusal message at 161.
            File.WriteAllText(SavesFolder + "/Old.xml", "<AcademiaSave Build=\"90\"><SchoolManager Funds=\"1\" Prestige=\"0\" /></AcademiaSave>");
            var started = Record(GameSignals.DESERIALIZATION_STARTED);
            // The refusal is thrown directly from the dispatch, before any deserialization signal
            // is sent.
            Assert.Throws<SaveNoLongerSupportedException>(() => Dispatch(GameSignals.PROCESS_LOAD, "Name", "Old"));
            Assert.Empty(started);
            // Funds still equal the starting value, so nothing from the file's Funds="1" was
            // applied.
            Assert.Equal(Host.GameScene.STARTING_FUNDS, GameQueries.GET_FUNDS.Execute());

            // Through the panel the player is told so, back at the title screen.
            var modals = new List<object>();
            // Each modal's body text is collected so exactly one message can be expected.
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => modals.Add(p.GetParameter("BodyText")));
            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad", "wait 5");
            // Through the panel the exception becomes a modal message instead of reaching the
            // test.
            Assert.Equal("Saves from before Build 91 are no longer supported.", Assert.Single(modals));
            Assert.Empty(started);
        }

        [Fact]
        public void AManagerThatFailsToLoadStopsTheLoadWithTheLoadersError()
        {
            // Build 91 passes the version check, but "many" is not an integer, so the school
            // manager fails while reading it.
            File.WriteAllText(SavesFolder + "/Broken.xml", "<AcademiaSave Build=\"91\"><SchoolManager Funds=\"many\" /></AcademiaSave>");
            // Neither the done signal nor play may be sent after the failure.
            var done = Record(GameSignals.DESERIALIZATION_DONE, GameSignals.PLAY);
            var modals = new List<object>();
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => modals.Add(p.GetParameter("BodyText")));
            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad", "wait 5");
            Assert.Equal("The file could not be loaded.", Assert.Single(modals));
            Assert.Empty(done);
            // The game stays in the deserializing state: the load stops where the manager failed
            // and is not rolled back.
            Assert.True(GameQueries.IS_DESERIALIZING.Execute());
        }

        [Fact]
        public void AMissingFileShowsTheLoadersError()
        {
            var modals = new List<object>();
            GameSignals.SHOW_MODAL_MESSAGE.AddListener(p => modals.Add(p.GetParameter("BodyText")));
            // The loader is given a path that does not exist; the other three arguments are null.
            GameSignals.LOAD_GAME_FILE.Dispatch(new LoadingParameter(SavesFolder + "/Gone.xml", null, null, null));
            // Waiting lets the failed load reach the modal.
            Execute("wait 5");
            Assert.Equal("The file could not be loaded.", Assert.Single(modals));
            // Funds are unchanged, so the failed load left the running game as it was.
            Assert.Equal(Host.GameScene.STARTING_FUNDS, GameQueries.GET_FUNDS.Execute());
        }

        [Fact]
        public void ContinueLoadsTheNewestSave()
        {
            // The Continue button is read from the handler's private field so its interactable
            // state can be checked.
            var button = Get<Button>(Find<ContinueGameHandler>(), "continueGame");
            var loads = Record(GameSignals.PROCESS_LOADED_ACHIEVEMENTS);
            PassSplash();
            // The assertions that follow expect Continue to be disabled and to start no load at
            // this point.
            Execute("click ContinueGameHandler.DoContinueGame", "wait 3");
            Assert.False(button.interactable);
            Assert.Empty(loads);

            Execute("AddFunds 100");
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "Older");
            // Older is backdated by an hour, so Newer has the latest write time even though both
            // are written within the same second.
            File.SetLastWriteTime(SavesFolder + "/Older.xml", DateTime.Now.AddHours(-1));
            Execute("AddFunds 100");
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "Newer");
            // Back at the title screen, Continue is offered.
            Execute("AddFunds 100", "signal OPEN_TITLE_SCREEN");
            Assert.True(button.interactable);
            Execute("click ContinueGameHandler.DoContinueGame");
            RunLoad();
            // +200 is what Newer holds; Older would give +100 and the unsaved state +300.
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 200, GameQueries.GET_FUNDS.Execute());
        }

        [Fact]
        public void AutosavesAndQuickSavesKeepTheirNewestFilesEachSetApart()
        {
            // The quick save name has two spaces between its prefix and the year and day.
            Dispatch(GameSignals.QUICK_SAVE);
            // The school is in year 0 before its first school year.
            Assert.True(File.Exists(SavesFolder + "/QUICKSAVE  Y0 D1.xml"));
            // Three older autosaves: the oldest goes when the count is reached.
            for (int day = 1; day <= 3; day++)
            {
                // Three autosaves with a distinct year are written with minimal content.
                File.WriteAllText(SavesFolder + $"/AUTOSAVE  Y9 D{day}.xml", "<AcademiaSave Build=\"91\" />");
                // day - 10 backdates D1, D2 and D3 by 9, 8 and 7 days, so their ages differ.
                File.SetLastWriteTime(SavesFolder + $"/AUTOSAVE  Y9 D{day}.xml", DateTime.Now.AddDays(day - 10));
            }
            // A scenario autosave has a different prefix; the expected list keeps it next to the
            // plain autosaves.
            File.WriteAllText(SavesFolder + "/AUTOSAVE Scenario  Y0 D1.xml", "<AcademiaSave Build=\"91\" />");
            Dispatch(GameSignals.AUTO_SAVE);
            // Both autosaves fall on the same game day and so share one name, which is why only
            // one new file appears.
            Dispatch(GameSignals.AUTO_SAVE);
            // Names are sorted so the expected order does not depend on the order the directory
            // lists them in.
            var names = Directory.GetFiles(SavesFolder, "AUTOSAVE*").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n);
            Assert.Equal(new[] { "AUTOSAVE  Y0 D1", "AUTOSAVE  Y9 D1", "AUTOSAVE  Y9 D3", "AUTOSAVE Scenario  Y0 D1" }, names);
        }

        [Fact]
        public void AnUploadedSchoolIsInstalledListedAndLoadedAsAWorkshopSave()
        {
            // +300 marks this save, so funds after the later load show which file was used.
            Execute("AddFunds 300");
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "Campus");
            // Uploading puts the saved school into the local Steam workshop folder as one item
            // directory.
            Execute("signal OPEN_UPLOAD_MAP_PANEL", "click UploadMapHandler.OnUploadButtonClick", "wait 1");
            string item = Assert.Single(Directory.GetDirectories(Path.Combine(Steamworks.LocalSteam.folder, "Workshop")));
            Assert.True(File.Exists(Path.Combine(item, "Campus.xml")));
            // The item info lists the School tag, so the browser opened later can show the item as
            // a school.
            Assert.Contains("<string>School</string>", File.ReadAllText(Path.Combine(item, "WorkshopItemInfo.xml")));

            // A fresh scene makes the later load depend only on the installed workshop copy.
            LoadScene();
            PassSplash();
            GameSignals.OPEN_SCHOOLS_BROWSER.Dispatch();
            var schools = Get<List<LapinerTools.Steam.Data.WorkshopItem>>(Find<CustomTagModsBrowserPanel>().GetComponent<LapinerTools.Steam.UI.SteamWorkshopUIBrowse>(), "items");
            // The browser's item list must hold exactly one school, and that one is subscribed.
            LapinerTools.Steam.SteamWorkshopMain.Instance.Subscribe(Assert.Single(schools), null);
            Engine.RunFor(0.5f);
            // Refreshing lists the new subscription, and its entry is then marked to load before
            // installing.
            Find<SubscribedModsManager>().RefreshWithPopup();
            var entry = Get<List<ModEntry>>(Find<SubscribedModsPanelHandler>(), "entries")[0];
            Get<Toggle>(entry, "loadToggle").isOn = true;
            GameSignals.INSTALL_MODS.Dispatch();
            Engine.RunFor(1f);

            // The installed school list must have exactly one row; its toggle is selected and the
            // load started from it.
            var installed = Find<InstalledSchoolHandler>();
            var rows = Get<Transform>(installed, "itemRoot");
            Assert.Equal(1, rows.childCount);
            var row = rows.GetChild(0).GetComponent<Toggle>();
            row.isOn = true;
            installed.DoLoad();
            RunLoad();
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 300, GameQueries.GET_FUNDS.Execute());
            // The save is flagged as a workshop save because it was loaded from the installed
            // item.
            Assert.True(GameQueries.IS_WORKSHOP_SAVE_FILE.Execute());
        }

        /// <summary>What the message or confirmation modal shows: its header and body, or null while it is closed.</summary>
        private static (string header, string body)? Modal<T>() where T : Component
        {
            // The first handler of type T found is used, and its panel's active state decides
            // between null and the texts.
            var handler = Engine.FindObjectOfType<T>();
            return Get<GameObject>(handler, "panel").activeSelf ? (Get<Text>(handler, "headerText").text, Get<Text>(handler, "bodyText").text) : null;
        }

        [Fact]
        public void ASaveThatHasGoneShowsTheLoadErrorInTheMessageModalUntilOk()
        {
            // Saving through the panel shows a message modal naming the save.
            Execute("signal OPEN_SAVE_PANEL", "type SavePanelHandler Gone", "click SavePanelHandler.DoSave");
            Assert.Equal(("Save Game", "Gone was saved."), Modal<MessageModalHandler>());
            Execute("click MessageModalHandler.DoOk", "signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1");
            // The file is deleted after the row is chosen, so the panel still offers a save that
            // is no longer on disk.
            File.Delete(SavesFolder + "/Gone.xml");

            Execute("click LoadPanelHandler.DoLoad", "wait 5");
            Assert.Equal(("Load Game", "The file could not be loaded."), Modal<MessageModalHandler>());
            Execute("click MessageModalHandler.DoOk");
            // OK closes the modal, so Modal returns null.
            Assert.Null(Modal<MessageModalHandler>());
        }

        [Fact]
        public void ASaveIsDeletedFromTheLoadPanelOnceTheConfirmationModalSaysYes()
        {
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "Old");
            // Asking to delete opens the confirmation modal with the selected save's name.
            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.AskDeleteSelectedFile");
            Assert.Equal(("Delete Save File", "Delete Old?"), Modal<ConfirmationModalHandler>());
            Execute("click ConfirmationModalHandler.DoNo");
            Assert.Null(Modal<ConfirmationModalHandler>());
            // No closes the modal and keeps the file.
            Assert.True(File.Exists(SavesFolder + "/Old.xml"));

            Execute("click LoadPanelHandler.AskDeleteSelectedFile", "click ConfirmationModalHandler.DoYes");
            Assert.False(File.Exists(SavesFolder + "/Old.xml"));
            // Once Yes deletes the file, no row of that name is found, so the list no longer
            // offers it.
            Assert.Null(GameObject.Find("PersistenceItemRow"));
        }
    

        /// <summary>Saves the game and loads the save back into it through the load panel.</summary>
        private static void SaveAndLoadIntoTheRunningGame()
        {
            // The scene is not reloaded here, so the load replaces a game that is still running.
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "School");
            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad");
            RunLoad();
        }

        /// <summary>An accountant, a lawyer and a counselor hired, each into an office of its own.</summary>
        private static readonly string[] HIRE_OFFICE_STAFF = { "zone OfficeZone 40 10 43 13", "object AdminTable 40 10", "object Fax 42 10", "object FileCabinet 40 11",
            "zone OfficeZone 50 10 53 13", "object AdminTable 50 10", "object Fax 52 10", "object FileCabinet 50 11",
            "zone OfficeZone 70 10 73 13", "object AdminTable 70 10", "object Fax 72 10", "object FileCabinet 70 11", "CompleteResearch \"Counseling\"",
            "mode HireAccountant", "drag 41 11 41 11", "mode HireLawyer", "drag 51 11 51 11", "mode HireCounselor", "drag 71 11 71 11", "mode Nothing" };

        [Fact]
        public void ALoadIntoARunningGameReplacesItsAccountantsLawyersAndPet()
        {
            // Each of these tests starts a new game before setting anything up.
            NewGame();
            Execute(HIRE_OFFICE_STAFF);
            // The garbage zone and the wait are expected to bring a pet, which the next assert
            // requires.
            Execute("zone GarbageZone 60 10 61 11", "wait 6");
            (int cashflow, int pets) = (GameQueries.GET_DAILY_CASHFLOW.Execute(), Find<PetsManager>().CharacterCount);
            Assert.NotEqual(0, pets);

            SaveAndLoadIntoTheRunningGame();
            Execute("wait 6");
            // Counts of one, not two, show the load replaced the running game's staff and pets
            // instead of adding to them.
            Assert.Equal((1, 1, pets, cashflow), (GameQueries.GET_ACCOUNTANT_COUNT.Execute(), GameQueries.GET_LAWYER_COUNT.Execute(),
                Find<PetsManager>().CharacterCount, GameQueries.GET_DAILY_CASHFLOW.Execute()));
            // Exactly one accountant object exists, so the old accountant was removed as well.
            Assert.Single(Engine.FindObjectsOfType<Accountant>());
            // A counselor's session row in the delinquency report.
            Transform rows = Get<Transform>(Find<CounselorSessionDisplay>(), "contentRoot");
            // The counselor is restored and exactly one session row in the report is active.
            Assert.Equal((1, 1), (GameQueries.GET_COUNSELOR_COUNT.Execute(), Enumerable.Range(0, rows.childCount).Count(i => rows.GetChild(i).gameObject.activeSelf)));
        }

        [Fact]
        public void ASaveWithACounselorContinuedFromTheTitleBringsBackEveryStaffMember()
        {
            NewGame();
            Execute(HIRE_OFFICE_STAFF);
            // This save goes through the panel, so Continue later has a file to pick.
            Execute("signal OPEN_SAVE_PANEL", "type SavePanelHandler School", "click SavePanelHandler.DoSave");

            LoadScene();
            PassSplash();
            Execute("click ContinueGameHandler.DoContinueGame");
            RunLoad();
            Assert.Equal((1, 1, 1), (GameQueries.GET_COUNSELOR_COUNT.Execute(), GameQueries.GET_ACCOUNTANT_COUNT.Execute(), GameQueries.GET_LAWYER_COUNT.Execute()));
        }

        [Fact]
        public void TheDirtOnATileAndTheTrashInACanAndADumpsterSurviveALoad()
        {
            NewGame();
            // Places a concrete tile with dirt on it, a trash can, and a dumpster inside a garbage
            // zone.
            Execute("object ConcreteTile 20 20", "mode AddDirt", "drag 20 20 20 20", "mode Nothing", "object TrashCan 25 25",
                "zone GarbageZone 60 10 62 12", "object TrashDumpster 60 10");
            // A container is found through the object on the tile's objects layer.
            TrashContainer Container(int x, int y) => TileUtils.ResolveTile(x, y).GetItem(TileLayers.OBJECTS).ObjectData.GetComponent<TrashContainer>();
            Container(25, 25).Content = 3;
            Container(60, 10).Content = 40;

            SaveAndLoadIntoTheRunningGame();
            // Moving the pointer off the tile and back makes the debug display show (20, 20)
            // again.
            Execute("mouse 20 21", "mouse 20 20");
            // The label shows 100 dirt on the tile after the load.
            Assert.Equal("(20, 20); Dirt: 100)", Get<Text>(Find<PointerDebugDisplay>(), "label").text);
            Assert.Equal((1, 3, 40), (GameQueries.GET_DIRT_COUNT.Execute(), Container(25, 25).Content, Container(60, 10).Content));
        }

        [Fact]
        public void TheCompletedResearchAndTheTeacherCandidatesComeBackWithASave()
        {
            // Completing this research raises the population cap, and FindMore fills the pool of
            // teacher candidates.
            Execute("CompleteResearch \"StudentLimitLevel2\"", "mode OpenHireTeacher", "click HireTeacherPanelHandler.FindMore", "mode Nothing");
            Assert.Equal(200, GameQueries.GET_POPULATION_CAP.Execute());
            // Each candidate is recorded by name, degree and first ability's points, so order and
            // content can be compared after the load.
            string[] candidates = TeachersPool.GetAvailableTeachers().Select(t => t.FullName + " " + t.Degree.IntValue + " " + t.Abilities[0].Points).ToArray();
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "School");

            LoadScene();
            PassSplash();
            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad");
            RunLoad();
            Assert.Equal(200, GameQueries.GET_POPULATION_CAP.Execute());
            // The candidates come back in the same order with the same values.
            Assert.Equal(candidates, TeachersPool.GetAvailableTeachers().Select(t => t.FullName + " " + t.Degree.IntValue + " " + t.Abilities[0].Points));
            Execute("mode OpenHireTeacher");
            // The hire panel shows the restored first candidate.
            Assert.Equal(TeachersPool.GetAvailableTeachers()[0].FullName, GameObject.Find("TeacherCandidate1Name").GetComponent<Text>().text);
        }

        [Fact]
        public void AfterALoadIntoAGameWhoseAmbulanceIsOutItTakesTheSickHomeAndLeaves()
        {
            NewGame();
            Execute("zone ClassroomZone 150 8 155 13", "object StudentChair 150 8", "object StudentChair 151 8", "object OfficeTable 150 11",
                "object Chalkboard 150 13", "AddStudents 1 2");
            // A step of one per frame makes the clock reach 9 in fewer frames; the host step is
            // restored at 393 so later commands run at the usual speed.
            Time.fixedStep = 1f;
            while (GameQueries.GET_HOUR.Execute() != 9)
            {
                Engine.Frame();
            }
            Time.fixedStep = Host.Program.STEP;
            foreach (Student student in Engine.FindObjectsOfType<Student>())
            {
                student.Health.TriggerSickness();
            }
            // The save is written while both students are sick in school and before any ambulance
            // is called.
            Dispatch(GameSignals.PROCESS_SAVE, "Name", "School");
            string[] callTheAmbulance = { "signal OPEN_CLINIC_REPORT", "signal OPEN_AMBULANCE_PANEL", "type SickStudentsReportHandler 2", "click SickStudentsReportHandler.CallAmbulance" };
            Execute(callTheAmbulance);
            Execute("wait 8");
            // The ambulance is parked when the save is loaded back into the running game.
            Assert.True(GameQueries.IS_AMBULANCE_PARKED.Execute());

            Execute("signal OPEN_LOAD_PANEL", "choose PersistenceItemRow 1", "click LoadPanelHandler.DoLoad");
            RunLoad();
            var report = Find<SickStudentsReportHandler>();
            var left = Record(GameSignals.AMBULANCE_LEFT);
            Execute("signal OPEN_CLINIC_REPORT");
            // After the load the call button is enabled again, so a new ambulance can be called.
            Assert.True(Get<Button>(report, "openCallAmbulanceButton").interactable);
            Execute(callTheAmbulance);
            Engine.RunFor(60f);
            // Both sick students end up at home and none in school.
            Assert.Equal(("2", "0"), (Get<Text>(report, "sickAtHomeCount").text, Get<Text>(report, "sickInSchoolCount").text));
            // Exactly one departure is recorded, for the ambulance called after the load.
            Assert.Single(left);
        }

        [Fact]
        public void ANewGameKeepsNoStaffDefaultGroupIgnoreDamageTeacherSwitchBreakSlotOpenedEventOrReturningStudentsOfTheLastGame()
        {
            NewGame();
            // Hires each kind of staff, makes counseling the rowdy group's default, builds a
            // classroom, changes the teacher switch and recess slot, adds students and starts the
            // school year.
            Execute("mode HireWorker", "drag 30 30 30 30", "mode HireCook", "drag 30 30 30 30", "mode HireJanitor", "drag 30 30 30 30", "mode HireMonitor", "drag 30 30 30 30",
                "mode HireNurse", "drag 30 30 30 30", "mode Nothing", "CompleteResearch \"Counseling\"", "pointer click OpenGroupRowdy", "pointer click DefaultCounseling",
                "zone ClassroomZone 20 20 25 25", "object StudentChair 20 20", "object OfficeTable 20 23", "object Chalkboard 20 25",
                "signal OPEN_SCHEDULE_PANEL", "pointer click IncreaseTeacherSwitchFreshmen", "pointer click IncreaseTeacherSwitchFreshmen", "pointer click MoveDownRecess",
                "signal CLOSE_SCHEDULE_PANEL", "AddStudents 1 5", "object Easel 11 11", "signal OPEN_ADMISSIONS_PANEL", "pointer click StartSchoolYear");
            // One day's event (the school visit) is accepted, the next day's is ignored.
            var popups = Record(GameSignals.OPEN_EVENT_POPUP);
            // A step of one per frame brings each day's event sooner; the host step is restored at
            // 437.
            Time.fixedStep = 1f;
            foreach (string[] answer in new[] { new[] { "click GameEventPopupHandler.Accept", "pointer click Option2/Select" }, new[] { "click GameEventPopupHandler.Ignore" } })
            {
                popups.Clear();
                // Frames run until a popup opens, for at most 20000.
                for (int i = 0; i < 20000 && popups.Count == 0; i++)
                {
                    Engine.Frame();
                }
                Execute(answer);
            }
            Time.fixedStep = Host.Program.STEP;
            // A delinquent student is added after all settings are in place, so its group
            // assignment is part of the state compared below.
            Execute("AddDelinquentStudents 1 1 1");
            var schedule = Find<ScheduleHandler>();
            // The opened-events set is read from the events handler's private fields.
            var opened = Get<HashSet<int>>(Get<OpenedEventsHandler>(Find<GameEventsHandler>(), "openedEvents"), "openedEvents");
            int[] State() => new[] { GameQueries.GET_DAILY_CASHFLOW.Execute(), GameQueries.GET_DELINQUENTS_GROUP_COUNT.Execute(DelinquencyGroupType.UNASSIGNED.Id),
                GameEventsHandler.GET_IGNORE_DAMAGE.Execute(), schedule.SwitchEvery, schedule.RecessIndex, schedule.LunchIndex, opened.Count };
            // Against the fresh game at 448: ignore damage 20 not 10, teacher switch every 3 not
            // 1, recess at 3 not 2, lunch at 4 in both, one opened event not none, and no
            // unassigned delinquent against one.
            Assert.Equal(new[] { -662, 0, 20, 3, 3, 4, 1 }, State());

            // Only notifications raised after this count are checked at 449.
            int seen = NotificationManager.Notifications.Count;
            NewGame();
            Execute("AddDelinquentStudents 1 1 1");
            Assert.Equal(new[] { 0, 1, 10, 1, 2, 4, 0 }, State());
            // None of the new game's notifications mention seats.
            Assert.DoesNotContain(NotificationManager.Notifications.Skip(seen), notification => notification.text.Contains("seats"));
        }
    }
}
