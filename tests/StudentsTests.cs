/*
 * Drives the game through console lines, dispatched signals and simulated clicks, then checks what
 * the students', classrooms' and delinquents' owners expose through their UI labels, game queries
 * and console output. Execute hands each line to the host program in order, so a zone must exist
 * before objects are placed in it. Run swaps the fixed time step for one stretch of simulated time
 * and then puts back the host's step. NextDay and BuildClassroom build on those two. Each test
 * calls Record on a signal before the action it observes, so only that action's dispatches are
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Signal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Areas H1 and H2: admissions and transferees, students without a classroom, classroom
    /// transfers and the classroom's panel, expelling a student, the student profile, and the
    /// delinquents' report and tint, on the students', classrooms' and delinquents' owners.
    /// </summary>
    public class StudentsTests : World
    {
        /// <summary>A step of ten seconds for the long waits of the clock (ten game minutes each).</summary>
        private const float LONG_STEP = 10f;

        /// <summary>A step of a quarter of a second for the transitions behind the calendar.</summary>
        private const float TRANSITION_STEP = 0.25f;

        public StudentsTests()
        {
            // Each test body starts after one frame has already run, so commands never meet a
            // scene that has not updated once.
            Engine.Frame();
        }

        private static void Execute(params string[] lines)
        {
            // Lines run one after another, and each sees the effects of the lines before it.
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        private static void Run(float seconds, float step)
        {
            // A coarse step covers long stretches of game time in few updates. With LONG_STEP,
            // Run(660, LONG_STEP) takes 66 steps.
            Time.fixedStep = step;
            Engine.RunFor(seconds);
            // Putting the host's step back means later Engine.Frame and RunFor calls are not left
            // on a coarse step.
            Time.fixedStep = Host.Program.STEP;
        }

        /// <summary>The next morning, behind the calendar.</summary>
        private static void NextDay()
        {
            Execute("signal TRANSITION_TO_NEXT_DAY");
            // Five seconds at a quarter second each is 20 fixed steps, enough for the calendar's
            // transition to finish.
            Run(5f, TRANSITION_STEP);
        }

        /// <summary>The text of the active label or field of that name.</summary>
        private static string Label(string name)
        {
            // GameObject.Find only returns active objects, so a hidden panel's label fails the
            // NotNull check instead of reading stale text.
            GameObject label = GameObject.Find(name);
            Assert.NotNull(label);
            // A Text component is preferred, and an object without one is read as an InputField.
            // This lets typed fields such as the admissions count be checked the same way.
            return label.GetComponent<Text>()?.text ?? label.GetComponent<InputField>().text;
        }

        /// <summary>
        /// A usable classroom over the tiles, with a chair on each tile of its first row from the
        /// left, its table and its chalkboard.
        /// </summary>
        private static Classroom BuildClassroom(int x, int y, int chairs)
        {
            // The zone spans x to x+5 and y to y+5, a 6 by 6 zone of 36 tiles, as the console test
            // later prints.
            Execute($"zone ClassroomZone {x} {y} {x + 5} {y + 5}");
            for (int i = 0; i < chairs; i++)
            {
                // Chairs fill the bottom row from the left, so BuildClassroom(20, 20, 2) puts
                // chairs on (20, 20) and (21, 20).
                Execute($"object StudentChair {x + i} {y}");
            }
            Execute($"object OfficeTable {x} {y + 3}", $"object Chalkboard {x} {y + 5}");
            // Tile (x, y) lies inside the new zone, so its zone id identifies the classroom just
            // built.
            return ClassroomManager.GetClassroomWithZoneId(TileUtils.ResolveTileGrid().GetTile(x, y).Zone.Id);
        }

        private static Student StudentNamed(string objectName) => GameObject.Find(objectName).GetComponent<Student>();

        [Fact]
        public void AdmissionsSplitTheInterestedStudentsAcrossTheYearLevelsWithinTheCap()
        {
            // Recorded before the panel opens, so the later Single check counts only the dispatch
            // caused by this test's clicks.
            var allAdmitted = Record(GameSignals.ALL_YEAR_LEVELS_ADMITTED);
            // A new sandbox school before its first year: the level-3 cap of 400 interested, the
            // same share for each level.
            NewGame(true);
            Execute("signal OPEN_ADMISSIONS_PANEL");
            Assert.True(GameQueries.IS_ADMISSION_OPENED.Execute());
            // With the cap at 400, each of the four levels shows a quarter, 100 interested
            // students.
            Assert.Equal(new[] { "100", "100", "100", "100" }, new[] { "Freshmen", "Sophomore", "Junior", "Senior" }.Select(level => Label("Interested" + level)));

            // The freshmen take all 100 places under the cap, so the sophomores' AddAll finds no
            // room left.
            Execute("pointer click AddAllFreshmen", "pointer click AddAllSophomore");
            // The cap of 100 stops the sophomores at 0; the increase buttons close at the cap.
            Assert.Equal("0", Label("StudentsSophomore"));
            Assert.Equal("100", Label("InterestedSophomore"));
            Assert.Equal("100/100", Label("TotalStudents"));
            Assert.False(GameObject.Find("IncreaseSenior").GetComponent<Button>().interactable);
            // Clicking the disabled button still dispatches the pointer event, and the count stays
            // 0.
            Execute("pointer click IncreaseSenior");
            Assert.Equal("0", Label("StudentsSenior"));

            // Typing a count takes students back to the interested pool, one at a time.
            Execute("type AdmissionsRow 10", "pointer click AddAllSophomore", "pointer click AddAllJunior");
            Assert.Equal("10", Label("StudentsFreshmen"));
            Assert.Equal("90", Label("InterestedFreshmen"));
            Assert.Equal("90", Label("StudentsSophomore"));
            Assert.Equal("0", Label("StudentsJunior"));
            // At 1,000 a freshman and 1,100 a sophomore, 10 × 1,000 + 90 × 1,100 = 109,000.
            Assert.Equal("+$109,000", Label("TotalTuition"));
            // 100 admitted students at 100 each give 10,000 a day, the same rate as the two
            // transferees' +200 later.
            Assert.Equal("+10,000 / day", Label("TotalSubsidy"));
            // A lone minus sign changes nothing and shows the count again.
            Execute("type AdmissionsRow -");
            Assert.Equal("10", Label("StudentsFreshmen"));

            // The student limit research raises the cap; a student in each level is reported.
            Execute("pointer click DecreaseSophomore", "CompleteResearch \"StudentLimitLevel2\"", "pointer click IncreaseJunior", "pointer click IncreaseSenior");
            Assert.Equal(200, GameQueries.GET_POPULATION_CAP.Execute());
            Assert.Equal("101/200", Label("TotalStudents"));
            Assert.Single(allAdmitted);
            // RemoveAll returns the 89 sophomores, so 100 are interested again. Decrease at zero
            // changes nothing.
            Execute("pointer click RemoveAllSophomore", "pointer click DecreaseSophomore");
            Assert.Equal("100", Label("InterestedSophomore"));
            // The incoming count is 10 freshmen, 1 junior and 1 senior, which makes 12.
            Assert.Equal(12, GameQueries.GET_TOTAL_INCOMING_STUDENT.Execute());
        }

        [Fact]
        public void StartingTheYearAdmitsTheStudentsSeatsThemAndBooksTheirTuitionWarningOfMissingSeats()
        {
            NewGame();
            // The five-chair classroom counts only for freshmen, as the seat labels show.
            Classroom classroom = BuildClassroom(20, 20, 5);
            Execute("signal OPEN_ADMISSIONS_PANEL");
            Execute("pointer click IncreaseFreshmen", "pointer click IncreaseFreshmen");
            Execute("pointer click IncreaseSophomore", "pointer click IncreaseSophomore", "pointer click IncreaseSophomore");
            // Seats stand against the students of their own level only.
            Assert.Equal("2/5", Label("SeatsFreshmen"));
            // Three sophomores against zero sophomore seats; the red colour marks the shortfall.
            Assert.Equal("3/0", Label("SeatsSophomore"));
            Assert.Equal(Color.red, GameObject.Find("SeatsSophomore").GetComponent<Text>().color);

            // All three recorders are set before the start so that they catch the start's own
            // dispatches.
            var funds = Record(GameSignals.ADD_FUNDS);
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            var finished = Record(GameSignals.FINISHED_ADDING_NEW_STUDENTS);
            Execute("pointer click StartSchoolYear");
            // The school start plays a transition, so simulated time must pass before the year
            // counts as started.
            Run(5f, TRANSITION_STEP);

            Assert.True(GameQueries.IS_SCHOOL_STARTED.Execute());
            Assert.Equal(5, GameQueries.GET_STUDENT_COUNT.Execute());
            // Only the two freshmen get chairs; the three sophomores have none of their level's
            // seats.
            Assert.Equal(2, classroom.ClassSize);
            Assert.Equal(3, GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute());
            // Day 1 at six: two freshmen at 1,000 and three sophomores at 1,100.
            Assert.Equal(new[] { "TuitionIncome 5300" }, funds.Select(f => f.itemId + " " + f.amount));
            Assert.Single(finished);
            // 55,300 less the 5,300 tuition means the new game had 50,000 in funds.
            Assert.Equal(55300, GameQueries.GET_FUNDS.Execute());
            Assert.Contains("Notification: There are more students than classroom seats.", Output);
            // The to-do task's first parameter is the number of students left without a chair,
            // here the three sophomores.
            OtherTasksParameter seatTask = tasks.Last(task => task.id == "NoStudentChairsTask");
            Assert.True(seatTask.active);
            Assert.Equal("3", seatTask.parameters[0]);
            Assert.False(Engine.FindObjectOfType<AdmissionsPanelHandler>().GetComponent<GuiPanelHandler>().Opened);
        }

        [Fact]
        public void TransfereesArriveOnTheirDayAndPayTheirTuition()
        {
            // No NewGame here: the year starts on the scene the test was built with.
            Execute("signal START_SCHOOL_YEAR");
            Run(5f, TRANSITION_STEP);
            // The first day of school counts towards the arrival.
            Execute("signal OPEN_TRANSFEREE_ADMISSIONS");
            Assert.Equal("4 days", Label("TransfereesArrival"));
            // The first sophomore is added and then removed. The second remove at zero leaves the
            // count at 0, so only the two freshmen remain.
            Execute("pointer click AddTransfereeFreshmen", "pointer click AddTransfereeFreshmen", "pointer click AddTransfereeSophomore", "pointer click RemoveTransfereeSophomore", "pointer click RemoveTransfereeSophomore");
            Assert.Equal("2", Label("TransfereesFreshmen"));
            Assert.Equal("0", Label("TransfereesSophomore"));
            // The subsidy is 100 a day for each freshman transferee, and their tuition is the same
            // 1,000 each as admitted freshmen.
            Assert.Equal("+200 / day", Label("TransfereeSubsidyFreshmen"));
            Assert.Equal("+2,000", Label("TransfereesTuition"));

            // Three mornings, days 2 to 4, bring the arrival from "4 days" down to "Tomorrow".
            for (int day = 2; day <= 4; day++)
            {
                NextDay();
            }
            Assert.Equal("Tomorrow", Label("TransfereesArrival"));
            // The evening before, the player is told; the morning after, at seven, they come.
            Run(11 * 60f, LONG_STEP);
            Assert.Contains("Notification: 2 transferees come tomorrow.", Output);

            var funds = Record(GameSignals.ADD_FUNDS);
            var added = Record(GameSignals.TRANSFEREE_STUDENTS_ADDED);
            NextDay();
            // Seventy seconds is seventy game minutes past the new day's start, enough for the
            // seven o'clock arrival.
            Run(70f, LONG_STEP);
            // A year level a frame.
            Run(0.2f, Host.Program.STEP);
            Assert.Contains("Notification: 2 transferees arrived.", Output);
            Assert.Equal(2, YearLevel.FRESHMEN.StudentCount);
            Assert.Equal(new[] { "TuitionIncome 2000" }, funds.Select(f => f.itemId + " " + f.amount));
            Assert.Single(added);
            Assert.Equal("0", Label("TransfereesFreshmen"));
            // Once the transferees arrive, the count clears and the next arrival is set five days
            // away.
            Assert.Equal("5 days", Label("TransfereesArrival"));
        }

        [Fact]
        public void StudentsWithoutAClassroomAreTransferredAndDistributedToSeats()
        {
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            // Three freshmen with no classroom yet, as the query and the to-do task both report.
            Execute("AddStudents 1 3");
            Assert.Equal(3, GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute());
            Assert.Equal("3", tasks.Last(task => task.id == "UnassignedStudentsTask").parameters[0]);
            // The classroom is built after the students, so they stay without a classroom until
            // they are moved.
            Classroom classroom = BuildClassroom(20, 20, 2);

            // The classroom report shows the levels that have students without a classroom.
            Execute("signal OPEN_CLASSROOM_REPORT");
            Assert.Equal("3", Label("UnassignedFreshmen"));
            // Levels without unassigned students get no row, so GameObject.Find returns null.
            Assert.Null(GameObject.Find("UnassignedSophomore"));

            Execute("pointer click TransferFreshmen");
            Assert.Equal("3", Label("TopUnassignedRowCount"));
            Assert.Equal(classroom.Name, Label("ClassName"));
            Assert.Equal("2", Label("Seats"));
            // Moving one student down seats them and brings the unassigned row from 3 to 2.
            Execute("pointer click MoveStudentDown");
            Assert.Equal(1, classroom.ClassSize);
            Assert.Equal("2", Label("TopUnassignedRowCount"));
            Assert.Equal("1", Label("ClassSize"));

            // The distribution is confirmed in the confirmation modal, whose Yes runs it.
            Execute("pointer click OpenDistributionConfirmation", "click ConfirmationModalHandler.DoYes");
            Assert.Equal(2, classroom.ClassSize);
            Assert.Equal(1, GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute());
            Assert.Equal("1", Label("TopUnassignedRowCount"));

            // Moving a student back up frees a seat and makes two unassigned.
            Execute("pointer click MoveStudentUp");
            Assert.Equal(1, classroom.ClassSize);
            Assert.Equal(2, GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute());

            // A student whose chair is taken away has no classroom any more; nor has a classroom
            // whose zone is removed.
            ObjectData chair = classroom.Zone.GetObjects(Classroom.CHAIR)[1];
            // Parameters are cleared first, so REMOVE_OBJECT carries only this chair and nothing
            // left over from an earlier dispatch.
            GameSignals.REMOVE_OBJECT.ClearParameters();
            GameSignals.REMOVE_OBJECT.AddParameter("ObjectData", chair);
            GameSignals.REMOVE_OBJECT.Dispatch();
            Assert.Equal(1, classroom.SlotCount);
            Assert.Equal(0, classroom.ClassSize);
            Assert.Equal(3, GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute());
            var removed = Record(GameSignals.CLASSROOM_REMOVED);
            // Recorded before the zone goes, so exactly one CLASSROOM_REMOVED belongs to this
            // removal.
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(classroom.ZoneId, classroom.Zone.Type));
            Assert.Null(ClassroomManager.GetClassroomWithZoneId(classroom.ZoneId));
            Assert.Single(removed);
            Assert.True(tasks.Last(task => task.id == "UnassignedStudentsTask").active);
        }

        [Fact]
        public void ExpellingAStudentCostsGrowingPrestigeAndTheStudentLeavesAtTheDaysEnd()
        {
            NewGame();
            // 50 prestige covers the two expulsions that follow, which cost 10 and 15.
            Execute("AddPrestige 50", "AddStudents 1 2", "select Student1");
            Assert.True(GameQueries.IS_STUDENT_PROFILE_OPENED.Execute());
            // Without a principal in a usable office the expel button shows its lock; the office
            // staff unlock it.
            Assert.NotNull(GameObject.Find("ExpelLock"));
            // The office zone and its table, fax and cabinet are placed before the principal is
            // hired on tile (11, 12), which lies inside the office.
            Execute("zone OfficeZone 10 10 13 13", "object AdminTable 10 10", "object Fax 12 10", "object FileCabinet 10 11");
            GameSignals.HIRE_PRINCIPAL.ClearParameters();
            GameSignals.HIRE_PRINCIPAL.AddParameter("Tile", TileUtils.ResolveTileGrid().GetTile(11, 12));
            GameSignals.HIRE_PRINCIPAL.Dispatch();
            Assert.Null(GameObject.Find("ExpelLock"));

            string name = StudentNamed("Student1").Character.LocalizedName;
            Execute("pointer click Expel");
            Assert.True(GameObject.Find("ExpelStudentHandler").GetComponent<Canvas>().enabled);
            // The first expulsion costs the base of 10.
            Assert.Equal("-10", GameObject.Find("ExpelPenalty").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal($"Expel {name}? The school loses prestige.", Label("ExpelWarning"));
            Execute("pointer click ConfirmExpel");
            Assert.Contains($"Notification: {name} was expelled.", Output);
            // 50 - 10 = 40.
            Assert.Equal(40, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
            Assert.False(GameQueries.IS_STUDENT_PROFILE_OPENED.Execute());
            Assert.False(GameObject.Find("ExpelStudentHandler").GetComponent<Canvas>().enabled);
            Assert.Equal(1, GameQueries.GET_EXPELLED_STUDENTS_COUNT.Execute());
            Assert.Equal(1, GameQueries.GET_EXPELLED_FRESHMEN_COUNT.Execute());
            Assert.Equal(1, GameQueries.GET_STUDENT_COUNT.Execute());

            // A student who has left cannot be expelled again; each expulsion costs half the base more.
            Execute("select Student1");
            Assert.False(GameObject.Find("Expel").GetComponent<Button>().interactable);
            Execute("select Student2", "pointer click Expel");
            // The second expulsion costs the base plus half of it, 10 + 5 = 15.
            Assert.Equal("-15", GameObject.Find("ExpelPenalty").GetComponent<TextMeshProUGUI>().text);
            Execute("pointer click ConfirmExpel");
            // 40 - 15 = 25.
            Assert.Equal(25, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            // Both students still count as present until NextDay, and then none remain.
            Assert.Equal(2, GameQueries.GET_TOTAL_STUDENT_COUNT.Execute());
            NextDay();
            Assert.Equal(0, GameQueries.GET_TOTAL_STUDENT_COUNT.Execute());
            Assert.Equal(0, GameQueries.GET_EXPELLED_FRESHMEN_COUNT.Execute());
            Assert.Null(GameObject.Find("Student1"));
        }

        [Fact]
        public void TheSchoolSendsStudentsAwayAndMakesDelinquentsAndTheAdmissionsCountThemOut()
        {
            // Of four sophomores, one is expelled and one is sent away. That leaves 2 in school,
            // and both leavers count as expelled sophomores.
            Execute("AddStudents 2 4", "ExpelNumberOfStudents 1 \"true\"", "FlagNumberOfStudentsToLeave 1");
            Assert.Contains(" was expelled.", Output);
            Assert.Contains(" was sent away from the school.", Output);
            Assert.Equal(2, GameQueries.GET_STUDENT_COUNT.Execute());
            Assert.Equal(2, GameQueries.GET_EXPELLED_SOPHOMORE_COUNT.Execute());
            // Only the students still in school can become delinquents.
            Execute("SetDelinquents \"Bully\" 5");
            Assert.Equal(2, GameQueries.GET_DELINQUENTS_COUNT.Execute());

            // The students who leave do not return next year, as a load counts them.
            SaveAndLoad();
            // Get reads private fields: the row with yearLevel 2 shows 2 returning sophomores, the
            // 4 added less the 2 who leave.
            Assert.Equal("2", Get<Text>(Engine.FindObjectsOfType<AdmissionsRow>().First(row => Get<int>(row, "yearLevel") == 2), "returning").text);
            NextDay();
            Assert.Equal(2, GameQueries.GET_TOTAL_STUDENT_COUNT.Execute());
            Assert.Equal(0, GameQueries.GET_EXPELLED_SOPHOMORE_COUNT.Execute());
        }

        [Fact]
        public void TheStudentProfileShowsTheStudentsNeedsClassesAndTraits()
        {
            PassSplash();
            Classroom classroom = BuildClassroom(20, 20, 1);
            // The classroom's one chair goes to Student1, so Student2, the delinquent, is left
            // unassigned.
            Execute("AddStudents 1 1", "AddDelinquentStudents 1 1 2");
            var achievements = Record(GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT);

            Execute("select Student2");
            Student bully = StudentNamed("Student2");
            // A delinquent lists the delinquency trait first, then the academic and personality
            // traits, using translated names.
            Assert.Equal(new[] { "Bully", LocalizationCenter.GetTranslation(bully.GetStudentTrait(Traits.StudentTraitType.ACADEMIC)), LocalizationCenter.GetTranslation(bully.GetStudentTrait(Traits.StudentTraitType.PERSONALITY)) },
                Engine.FindObjectsOfType<SwarmItem>().Where(item => item.name == "TraitText" && item.gameObject.activeInHierarchy).Select(item => item.GetComponent<Text>().text));
            Assert.Equal("Unassigned", Label("Classroom"));
            Assert.Equal("Student2", Label("ObjectName"));
            Assert.Equal(bully.Character.LocalizedName, Label("StudentName"));
            Assert.Equal("Hunger", Label("HungerNeedLabel"));
            Assert.Equal("Physical Education", Label("Subject5Label"));
            Assert.Equal(40f, GameObject.Find("Discipline").GetComponent<ColoredValueBar>().Value);
            Assert.Equal(80f, GameObject.Find("Motivation").GetComponent<ColoredValueBar>().Value);
            Assert.Equal(100f, GameObject.Find("HealthBar").GetComponent<ColoredValueBar>().Value);
            Assert.Equal("Health", GameObject.Find("Health").GetComponent<PointerFollowingTooltipDispatcher>().Title);
            Assert.Equal("YearLevel1", GameObject.Find("Year").GetComponent<Image>().sprite.name);
            // The portrait is drawn from the packed atlas, at the place of its face's sprite.
            RawImage face = GameObject.Find("Face").GetComponent<RawImage>();
            Assert.Same(GameQueries.GET_PACKED_ATLAS.Execute(), face.texture);
            // The face's uvRect is the packed entry of the face set's down sprite, so the portrait
            // shows the student facing down.
            Assert.Equal(PackedTextureManager.GetPackedTextureEntry(bully.View.FaceSet.DownSpriteId).UvRect, face.uvRect);
            Assert.Same(bully.transform, GameObject.Find("SelectionIndicator").transform.parent);

            Execute("select Student1");
            Assert.Equal(classroom.Name, Label("Classroom"));
            // A student who is not delinquent shows only the two traits, academic and personality.
            Assert.Equal(2, Engine.FindObjectsOfType<SwarmItem>().Count(item => item.name == "TraitText" && item.gameObject.activeInHierarchy));
            Assert.Equal(StudentNamed("Student1").Character.LocalizedName, Label("SelectedName"));
            Assert.Equal("", Label("SelectedStatus"));
            // Typing into the profile renames the student, and the rename reports the
            // ChangeCharacterName achievement requirement once.
            Execute("type StudentProfileHandler Zed Tan");
            Assert.Equal("Zed Tan", StudentNamed("Student1").Character.CharacterName);
            Assert.Equal(new[] { "ChangeCharacterName" }, achievements.Select(a => a.RequirementId));

            Execute("signal CLEAR_BLOCKING_UI");
            Assert.False(GameQueries.IS_STUDENT_PROFILE_OPENED.Execute());
            Assert.Null(GameObject.Find("SelectionIndicator"));

            // The selected character's display tells what a character is doing.
            Execute("zone CommonAreaZone 40 40 42 42", "signal CREATE_RANDOM_PET");
            Engine.Frame();
            Execute("select Pet");
            Assert.Equal("Going to hang out", Label("SelectedStatus"));
        }

        [Fact]
        public void AClassroomsPanelSetsItsYearLevelAndLetsItsClassGo()
        {
            Classroom classroom = BuildClassroom(20, 20, 2);
            // Two freshmen fill the two seats, and the single sophomore has no classroom.
            Execute("AddStudents 1 2", "AddStudents 2 1", "signal OPEN_CLASSROOM_DETAILS 20 20");
            Assert.Equal("Freshmen", Label("ClassroomYearLevel"));
            Assert.Equal("2", Label("ClassroomClassSize"));
            Assert.Equal("2", Label("ClassroomSeats"));

            // A classroom of another level lets its students go; its seats count for the new level.
            var moved = Record(GameSignals.MOVE_SCHEDULE_CLASSROOM_YEAR);
            // Switching to sophomores empties the class. Its two seats move to the sophomore
            // count, and all three students end up unassigned.
            Execute("pointer click NextYearLevel");
            Assert.Equal("Sophomores", Label("ClassroomYearLevel"));
            Assert.Equal("0", Label("ClassroomClassSize"));
            Assert.Single(moved);
            Assert.Equal(0, classroom.ClassSize);
            Assert.Equal(3, GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.Execute());
            Assert.Equal(2, YearLevel.SOPHOMORE.SeatCount);
            Assert.Equal(0, YearLevel.FRESHMEN.SeatCount);
            // Two steps back from Sophomores pass Freshmen and wrap to Seniors.
            Execute("pointer click PreviousYearLevel", "pointer click PreviousYearLevel");
            Assert.Equal("Seniors", Label("ClassroomYearLevel"));

            // Detention rooms wait for their research.
            Assert.NotNull(GameObject.Find("DetentionLock"));
            Assert.Equal("Detention needs the Detention Rooms research.", GameObject.Find("DetentionLock").GetComponent<PointerFollowingTooltipDispatcher>().Body);
            Execute("type ClassroomDetailsPanel Room A");
            Assert.Equal("Room A", classroom.Name);
        }

        [Fact]
        public void TheDelinquencyReportListsTheDelinquentsWhoAreTintedWithTheirSmoke()
        {
            // Student2 and Student3 are the bullies; Student1 is an ordinary student.
            Execute("AddStudents 1 1", "AddDelinquentStudents 1 2 2");
            Student bully = StudentNamed("Student2");
            // Delinquents are tinted, with smoke over their heads; other students are not.
            Assert.Equal(new Color32(255, 130, 81, 255), (Color32)bully.View.HeadTransform.GetComponent<SpriteRenderer>().color);
            Assert.Equal(Color.white, StudentNamed("Student1").View.HeadTransform.GetComponent<SpriteRenderer>().color);
            VisualEffect smoke = null;
            // Match runs the callback only when an effect is held; if none is held, smoke stays
            // null and the Playing check throws.
            bully.View.VisualEffect.Match(effect => smoke = effect);
            Assert.True(smoke.Playing);
            Assert.Same(bully.View.HeadTransform, smoke.transform.parent);

            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("2", Label("BullyCount"));
            // Two delinquents out of three students.
            Assert.Equal("2 / 3", Label("TotalDelinquents"));
            var items = Engine.FindObjectsOfType<DelinquentStudentItem>().Where(item => item.gameObject.activeInHierarchy).ToArray();
            Assert.Equal(2, items.Length);
            Assert.All(items, item => Assert.Equal(1f, item.GetComponentInChildren<Slider>().value));

            // A click on a delinquent's portrait takes the camera to the student.
            var focus = Record(GameSignals.SET_CAMERA_FOCUS);
            // The click goes straight to the focus setter through the event system, without
            // routing a simulated pointer.
            UnityEngine.EventSystems.ExecuteEvents.Execute(items[0].GetComponentInChildren<CharacterCameraFocusSetter>().gameObject, new UnityEngine.EventSystems.PointerEventData(), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
            Assert.Single(focus);

            // A delinquent who leaves is off the report.
            StudentUtils.LeaveSchool(bully, false, LeaveType.EXPEL);
            // The leaving bully's item disappears at once, while the totals change only when the
            // report is reopened.
            Assert.Single(Engine.FindObjectsOfType<DelinquentStudentItem>().Where(item => item.gameObject.activeInHierarchy));
            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("1 / 2", Label("TotalDelinquents"));

            var groups = Record(GameSignals.OPEN_DELINQUENCY_GROUP);
            var types = Record(GameSignals.TOGGLE_DELINQUENCY_TYPE_IN_DELINQUENCY_GROUP);
            Execute("pointer click OpenGroupBully");
            Assert.Single(groups);
            Assert.Equal(new[] { DelinquencyType.BULLY.Id }, types);
        }

        [Fact]
        public void TheDelinquencyReportCountsTheStudentsInDetentionAndTheDetentionRoomsSeats()
        {
            // The three classrooms have 2, 3 and 4 chairs. Only the first two become detention
            // rooms, which gives 2 rooms and 2 + 3 = 5 seats.
            Classroom small = BuildClassroom(2, 2, 2);
            Classroom large = BuildClassroom(10, 2, 3);
            BuildClassroom(18, 2, 4);
            // Without detention seats yet, the bullies stay unassigned.
            Execute("AddStudents 1 1", "AddDelinquentStudents 1 3 2");
            small.IsDetentionRoom = true;
            large.IsDetentionRoom = true;
            // Only delinquents moved into the detention group count; a bully left unassigned does not.
            DelinquencyManager.Instance.SetSingleDelinquencyGroupType(DelinquencyType.BULLY, DelinquencyGroupType.UNASSIGNED.Id, DelinquencyGroupType.DETENTION.Id);
            DelinquencyManager.Instance.SetSingleDelinquencyGroupType(DelinquencyType.BULLY, DelinquencyGroupType.UNASSIGNED.Id, DelinquencyGroupType.DETENTION.Id);
            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("2", Label("DetentionStudents"));
            Assert.Equal("2", Label("DetentionRooms"));
            Assert.Equal("5", Label("DetentionSeats"));

            // Counts are refreshed only when the report opens; moving them all back empties detention.
            DelinquencyManager.Instance.SetAllDelinquencyGroupType(DelinquencyType.BULLY, DelinquencyGroupType.DETENTION.Id, DelinquencyGroupType.UNASSIGNED.Id);
            // The label keeps its old value until OPEN_DELINQUENCY_REPORT refreshes it.
            Assert.Equal("2", Label("DetentionStudents"));
            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("0", Label("DetentionStudents"));
        }

        [Fact]
        public void TheConsolePrintsTheClassroomsOfAYearLevelAndTheSickStudents()
        {
            NewGame();
            // The first classroom has 2 chairs and the second has 1; the two freshmen fill the
            // first.
            Classroom classroom = BuildClassroom(150, 8, 2);
            BuildClassroom(150, 20, 1);
            Execute("AddStudents 1 2");
            Student sick = StudentNamed("Student1");
            // Sickness is triggered before recovery at home starts, and only that student is
            // printed as sick.
            sick.Health.TriggerSickness();
            sick.Health.StartRecoveryAtHome();

            Execute("PrintClassrooms 1", "PrintClassrooms 2", "PrintSickStudents");
            // Both classrooms are freshmen's; the first seats the two students.
            Assert.Contains($"{classroom.Name} (zone {classroom.ZoneId}): year 1, 2/2 students, usable", Output);
            Assert.Contains(": year 1, 0/1 students, usable", Output);
            Assert.Contains($"{sick.Character.CharacterName} ({sick.StudentId}): year 1, recovering at home", Output);
            Assert.DoesNotContain(StudentNamed("Student2").Character.CharacterName + " (", Output);
        }

        [Fact]
        public void TheConsolePrintsTheStudentsTheZoneTilesAndTheClassroomsStates()
        {
            NewGame();
            Classroom first = BuildClassroom(150, 8, 3);
            Classroom second = BuildClassroom(150, 20, 2);
            // The art room spans 130 to 134 in both directions, a 5 by 5 zone of 25 tiles.
            Execute("zone ArtRoomZone 130 8 134 12", "AddStudents 1 5", "PrintStudents", "PrintZoneTileCount", "PrintClassroomsStates");
            for (int id = 1; id <= 5; id++)
            {
                Student student = StudentNamed("Student" + id);
                // Each student's line names the zone id of their own classroom; the five students
                // fill the 3 and 2 chairs.
                Assert.Contains($"{student.Character.CharacterName} ({id}): year 1, Classroom {student.ClassroomZoneId}", Output);
            }
            Assert.Contains($"ClassroomZone (zone {second.ZoneId}): 36 tiles", Output);
            // The new lot's entrance is zone 1, of one tile.
            Assert.Contains("ArtRoomZone (zone 4): 25 tiles", Output);
            // 36 + 36 + 25 + 1 = 98: two classrooms, the art room and the one-tile entrance.
            Assert.Contains("Zone tiles: 98", Output);
            Assert.Contains($"{first.Name} (zone {first.ZoneId}): year 1, 3/3 students, usable", Output);
            Assert.Contains($"{second.Name} (zone {second.ZoneId}): year 1, 2/2 students, usable", Output);
        }
    }
}
