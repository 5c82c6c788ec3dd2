using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The staff (principal, vice principal, accountants and lawyers) hired into their
    /// offices, at work through their day, fired and taken off the lot; the mass firing toggle;
    /// teachers hired from the hire panel's candidates and fired; the class schedule: the
    /// sections' timetables with their teachers by department, breaks that move, the teacher
    /// switch rule, the classes without a teacher, and the teachers and students who follow it;
    /// learning in class; teacher training and its results.
    /// </summary>
    public class StaffTests : World
    {
        /// <summary>A step of a second for the long waits of the clock (a game minute each).</summary>
        private const float LONG_STEP = 1f;

        public StaffTests()
        {
            PassSplash();
        }

        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        private static int Funds => GameQueries.GET_FUNDS.Execute();

        private static Tile Tile(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y);

        private static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

        private static void Dispatch(Signal signal, params object[] parameters)
        {
            signal.ClearParameters();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        /// <summary>A usable office over the tiles from (x, y) to (x + 4, y + 4).</summary>
        private static Zone BuildOffice(int x, int y)
        {
            Execute($"zone OfficeZone {x} {y} {x + 4} {y + 4}", $"object AdminTable {x} {y}", $"object Fax {x + 2} {y}", $"object FileCabinet {x} {y + 2}");
            Zone office = Tile(x, y).Zone;
            Assert.True(office.IsUsable);
            return office;
        }

        /// <summary>A click of the hire tool on the tile.</summary>
        private static void Hire(string mode, int x, int y) => Execute("mode " + mode, $"drag {x} {y} {x} {y}");

        /// <summary>
        /// Runs the clock, a game minute a frame, to the minutes past the hour (a quarter by
        /// default: the staff finish what they were doing as it strikes).
        /// </summary>
        private static void RunUntilHour(int hour, int minutes = 15)
        {
            Time.fixedStep = LONG_STEP;
            while (GameQueries.GET_HOUR.Execute() != hour)
            {
                Engine.Frame();
            }
            Engine.RunFor(minutes);
            Time.fixedStep = Host.Program.STEP;
        }

        private static string Action(Component staff) => staff.GetComponent<Character>().ActionDescription;

        private static Zone ZoneOf(Component staff) => staff.transform.position.ResolveTile().Zone;

        [Fact]
        public void AccountantsAndLawyersAreHiredIntoFreeOfficesAndWorkThereThroughTheirDay()
        {
            Zone office = BuildOffice(10, 10);
            Execute("zone CafeteriaZone 18 10 21 13");
            int funds = Funds;
            Hire("HireAccountant", 11, 11);
            Hire("HireLawyer", 12, 12);
            Execute("drag 40 40 40 40");
            Assert.Equal(1, GameQueries.GET_ACCOUNTANT_COUNT.Execute());
            Assert.Equal(2, GameQueries.GET_LAWYER_COUNT.Execute());
            // Each hire pays a year's salary, and a day's share of it each day.
            Assert.Equal(funds - 12000 - 2 * 14000, Funds);
            Assert.Equal(-(300 + 2 * 350), GameQueries.GET_DAILY_CASHFLOW.Execute());

            // The accountant has the office; the lawyer hired there after it has none.
            var accountant = Engine.FindObjectOfType<Accountant>();
            Lawyer[] lawyers = Engine.FindObjectsOfType<Lawyer>();
            Assert.Same(accountant.GetComponent<OfficeOccupant>(), office.GetComponent<Office>().Occupant.MatchExplicit(new DelegateFuncOptionMatcher<OfficeOccupant, OfficeOccupant>(occupant => occupant)));
            Assert.Equal(StaffType.ACCOUNTANT, office.GetComponent<Office>().OccupantStaffType);
            Assert.All(lawyers, lawyer => Assert.False(lawyer.GetComponent<OfficeOccupant>().HasOffice));
            Assert.False(string.IsNullOrEmpty(accountant.GetComponent<Character>().CharacterName));

            // The zone edit tool opens the accountant's office, which shows their number and pay.
            Execute("mode ZoneEdit", "drag 11 11 11 11");
            Engine.Frame();
            Assert.Equal("$300/day", Label("AccountantSalary"));
            Assert.Equal("1", Label("AccountantPopulation"));

            // From seven the accountant works in its office; the lawyers wait for one.
            RunUntilHour(7);
            Assert.Equal("Work", Action(accountant));
            Assert.All(lawyers, lawyer => Assert.Equal("WaitForOffice", Action(lawyer)));

            // At one they go to the cafeteria for lunch, at two the accountant goes back to work,
            // and after four it rests.
            RunUntilHour(13);
            Assert.Equal("HaveLunch", Action(accountant));
            Engine.RunFor(30f);
            Assert.Equal("CafeteriaZone", ZoneOf(accountant).Type);
            RunUntilHour(15);
            Assert.Equal("Work", Action(accountant));
            Assert.Same(office, ZoneOf(accountant));
            RunUntilHour(16);
            Assert.Equal("Rest", Action(accountant));
        }

        [Fact]
        public void FiredOrRemovedStaffLeaveTheLotAndAGoneOfficeLeavesItsOccupantWithout()
        {
            Zone office = BuildOffice(10, 10);
            Zone lawyersOffice = BuildOffice(20, 10);
            Hire("HireAccountant", 11, 11);
            Hire("HireLawyer", 21, 11);
            Execute("drag 40 40 40 40");
            var accountant = Engine.FindObjectOfType<Accountant>();

            Execute("fire Accountant");
            Assert.Equal(0, GameQueries.GET_ACCOUNTANT_COUNT.Execute());
            Assert.False(accountant.gameObject.activeSelf);
            Assert.False(office.GetComponent<Office>().HasOccupant);

            // A removed office leaves its lawyer without one; random removals take the lawyers
            // there are.
            var officeLawyer = Engine.FindObjectsOfType<Lawyer>().Single(lawyer => lawyer.GetComponent<OfficeOccupant>().HasOffice);
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(lawyersOffice.Id, lawyersOffice.Type));
            Assert.False(officeLawyer.GetComponent<OfficeOccupant>().HasOffice);
            GameSignals.REMOVE_RANDOM_LAWYERS.Dispatch(5);
            Assert.Equal(0, GameQueries.GET_LAWYER_COUNT.Execute());
            Assert.Empty(Engine.FindObjectsOfType<Lawyer>());

            // A new hire takes a recycled character, again into the free office.
            Execute("AddFunds 20000");
            Hire("HireAccountant", 12, 12);
            Assert.Same(accountant, Engine.FindObjectOfType<Accountant>());
            Assert.Equal(StaffType.ACCOUNTANT, office.GetComponent<Office>().OccupantStaffType);
        }

        private static List<TeacherData> Candidates => TeachersPool.GetAvailableTeachers();

        [Fact]
        public void TheHirePanelHiresTheChosenCandidateItsSalaryPaidAndFindsMoreForAFee()
        {
            Execute("zone EnterExitZone 150 5 155 8", "mode OpenHireTeacher");
            Assert.True(GameObject.Find("HireTeacher"));
            Assert.Equal(3, Candidates.Count);
            Assert.Equal(Candidates.Select(CharacterName), new[] { 1, 2, 3 }.Select(i => Label($"TeacherCandidate{i}Name")));
            // The first candidate is chosen; a click on the second chooses it.
            Assert.Equal(Label("TeacherCandidate1Name"), Label("SelectedTeacherThumbnailName"));
            Execute("pointer click TeacherCandidate2");
            TeacherData chosen = Candidates[1];
            Assert.Equal(CharacterName(chosen), Label("SelectedTeacherThumbnailName"));
            Assert.Equal(chosen.Degree.LocalizedDescription, Label("TeacherDegree"));
            Assert.Equal($"${chosen.ScaledYearlySalary:N0}", Label("TeacherSigningBonus"));
            Assert.Equal($"${chosen.DailySalary}/Day", Label("TeacherSalary"));
            Assert.Equal(chosen.Abilities[1].PointWithBonus.ToString(), Label("TeacherSubjectPoints2"));

            int funds = Funds;
            Execute("pointer click HireSelectedTeacher");
            Teacher teacher = Engine.FindObjectOfType<Teacher>();
            Assert.Same(chosen, teacher.Data);
            Assert.Equal(CharacterName(chosen), teacher.CharacterName);
            Assert.Equal("EnterExitZone", ZoneOf(teacher).Type);
            Assert.Equal(funds - chosen.ScaledYearlySalary, Funds);
            Assert.Equal(-chosen.DailySalary, GameQueries.GET_DAILY_CASHFLOW.Execute());
            Assert.Equal(1, GameQueries.GET_DEPARTMENT_POPULATION.Execute(teacher.AssignedDepartment));
            Assert.DoesNotContain(chosen, Candidates);

            // The pool tab shows the school's teachers.
            Execute("pointer click TeacherPoolTab");
            Assert.Equal(CharacterName(chosen), Label("PoolTeacher1Name"));
            Assert.False(GameObject.Find("PoolTeacher2"));

            // Finding more costs its fee, halved by the Gregslist research, and replaces the
            // candidates; without the fee nothing happens.
            List<ShowFundsText> messages = Record(GameSignals.SHOW_FUNDS_TEXT);
            List<TeacherData> before = Candidates.ToList();
            Execute("pointer click TeacherPoolTab", "CompleteResearch \"Gregslist\"", "mode OpenHireTeacher");
            funds = Funds;
            Execute("pointer click FindMoreTeachers");
            Assert.Equal(funds - 250, Funds);
            Assert.Equal(3, Candidates.Count);
            Assert.Empty(Candidates.Intersect(before));
            Assert.Equal(CharacterName(Candidates[0]), Label("TeacherCandidate1Name"));
            GameSignals.SET_FUNDS.Dispatch(100);
            Execute("pointer click FindMoreTeachers", "pointer click HireSelectedTeacher");
            Assert.Equal(100, Funds);
            Assert.Equal(new[] { "Can't afford finding more teachers: it costs $250.", "Not enough funds!" }, messages.Select(message => message.text));
            Assert.Single(Engine.FindObjectsOfType<Teacher>());
        }

        [Fact]
        public void FiredTeachersLeaveTheLotAndTheirDepartmentsCountThemNoMore()
        {
            Execute("mode OpenHireTeacher", "pointer click HireSelectedTeacher", "mode OpenHireTeacher", "pointer click HireSelectedTeacher");
            Teacher[] teachers = Engine.FindObjectsOfType<Teacher>();
            Assert.Equal(2, GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute());
            // Without an enter/exit zone they come at the lot's corner.
            Assert.Same(Tile(0, 6), teachers[0].transform.position.ResolveTile());

            teachers[0].AssignedDepartment = "Math";
            teachers[1].AssignedDepartment = "Math";
            Execute("fire " + teachers[0].gameObject.name);
            Assert.False(teachers[0].gameObject.activeSelf);
            Assert.Equal(1, GameQueries.GET_DEPARTMENT_POPULATION.Execute("Math"));
            Execute("FireTeacherInDepartment 3 \"Science\"");
            Assert.Equal(1, GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute());
            Execute("FireTeacherInDepartment 3 \"Math\"");
            Assert.Equal(0, GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute());
            Assert.Null(TeachersManager.GetTeacherWithId(teachers[1].Id));
        }

        /// <summary>
        /// A usable classroom over the tiles, with that many chairs on its first row, its table and
        /// its chalkboard.
        /// </summary>
        private static Classroom BuildClassroom(int x, int y, int chairs)
        {
            Execute($"zone ClassroomZone {x} {y} {x + 5} {y + 5}");
            for (int i = 0; i < chairs; i++)
            {
                Execute($"object StudentChair {x + i} {y}");
            }
            Execute($"object OfficeTable {x} {y + 3}", $"object Chalkboard {x} {y + 5}");
            return ClassroomManager.GetClassroomWithZoneId(Tile(x, y).Zone.Id);
        }

        /// <summary>The hire panel's first candidate, hired, teaching the department.</summary>
        private static Teacher HireTeacher(string department)
        {
            Execute("mode OpenHireTeacher", "pointer click HireSelectedTeacher");
            Teacher teacher = Engine.FindObjectsOfType<Teacher>().OrderBy(t => t.Id).Last();
            teacher.AssignedDepartment = department;
            GameSignals.UPDATE_SCHEDULE.Dispatch();
            Engine.Frame();
            return teacher;
        }

        private static ScheduleSet ClassroomSchedule(Classroom classroom)
        {
            GetClassroomSchedule.INSTANCE.ClassroomId = classroom.ZoneId;
            return Common.QueryManager.Query<GetClassroomSchedule, ScheduleSet>(GetClassroomSchedule.INSTANCE);
        }

        private static IEnumerable<ScheduleEntry> Entries(Schedule schedule) => Enumerable.Range(0, schedule.EntryCount).Select(schedule.GetEntry);

        [Fact]
        public void EachClassGetsTheTeachersOfItsSubjectsDepartmentsWhoTeachItInItsClassroom()
        {
            // The game loaded, its entrance at the lot's right edge, a classroom near it.
            NewGame();
            Classroom classroom = BuildClassroom(150, 8, 2);
            Teacher math = HireTeacher("Math");
            Teacher science = HireTeacher("Science");
            Execute("AddStudents 1 1");
            Engine.Frame();

            // The freshmen's section shows its teachers with their rating in the subject.
            Execute("signal OPEN_SCHEDULE_PANEL");
            Assert.Equal(classroom.Name, Label("SectionName"));
            Assert.Equal(math.CharacterName, Label("MathTeacher"));
            Assert.Equal(math.Abilities.GetAbility("Math").PointWithBonus.ToString(), Label("MathRating"));
            Assert.Equal(science.CharacterName, Label("ScienceTeacher"));
            Assert.Equal("No teacher", Label("LanguageTeacher"));
            Assert.Equal("Dismissal", Label("DismissalSubject"));

            // Its timetable runs from eight, an hour a subject; the teachers and the student follow
            // theirs (a teacher's has the breaks of the year levels it teaches).
            ScheduleSet timetable = ClassroomSchedule(classroom);
            Assert.Equal(Host.StaffScene.DAY, Enumerable.Range(0, timetable.Count).Select(i => timetable.GetAt(i).SubjectId));
            Assert.Equal(new[] { 8, 9, 10 }, Enumerable.Range(0, 3).Select(i => timetable.GetAt(i).TimeFrom));
            Assert.Equal(new[] { "Math", "Recess", "Lunch" }, Entries(math.Schedule).Select(entry => entry.SubjectId));
            Assert.Same(math, TeachersManager.FindTeacher(Entries(math.Schedule).First()));
            Student student = Engine.FindObjectOfType<Student>();
            Assert.Equal(8, student.Schedule.EntryCount);

            // At nine the math teacher goes to teach in the classroom, the science teacher rests,
            // and the student is in class.
            RunUntilHour(9, 45);
            Assert.Equal("Teach", Action(math));
            Assert.Same(classroom.Zone, ZoneOf(math));
            Assert.Equal("Rest", Action(science));
            Assert.True(student.Schedule.IsInSchool);
            Assert.True(student.Schedule.IsCurrentScheduleRequiresClass());
            RunUntilHour(10);
            Assert.False(student.Schedule.IsCurrentScheduleRequiresClass());

            // A teacher who no longer teaches the freshmen (on its card in the math department)
            // leaves their classes.
            Dispatch(GameSignals.DEPARTMENT_SUBJECT_SELECTED, "Subject", "Math");
            Assert.Equal("Math", GameQueries.GET_CURRENT_SELECTED_DEPARTMENT.Execute());
            var card = TeacherAdminDepartmentManager.GetTeacherStaffInPoolWithTeacher(math.Id);
            GameObject.Find("StaffTeachesFreshmen").GetComponent<Toggle>().isOn = false;
            Engine.Frame();
            Assert.Equal("No teacher", Label("MathTeacher"));
            Assert.False(card.TeachesCurrentYear(1));
        }

        [Fact]
        public void StudentsAttendTheirClassesLearnAndFeelTheTeachersTraitAtEachTenMinuteMarkButTruantsDoNot()
        {
            NewGame();
            UnityEngine.Random.InitState(2);
            Execute("signal START_SCHOOL_YEAR");
            BuildClassroom(150, 8, 2);
            Teacher teacher = HireTeacher("Math");
            teacher.TraitData = TeacherTrait.STRICT;
            Execute("AddStudents 1 2");
            Student[] students = Engine.FindObjectsOfType<Student>();
            students[1].Delinquency.SetType(DelinquencyType.TRUANT);
            float[] discipline = students.Select(student => student.Discipline.ComputedValue).ToArray();

            RunUntilHour(9, 45);
            Assert.Equal("AttendClass", Action(students[0]));
            Assert.Same(Tile(150, 8).Zone, ZoneOf(students[0]));
            RunUntilHour(10, 0);
            // Each mark a student passes its check (motivation, the teacher's ability and the
            // room's bonus) it learns a fifth of a day's points; the truant learns nothing.
            float math = Points(students[0], "Math");
            Assert.InRange(math, 2f, 10f);
            Assert.Equal(0f, math % 2f);
            Assert.Equal(0f, Points(students[0], "Science"));
            Assert.All(Subject.ALL, subject => Assert.Equal(0f, Points(students[1], subject.textId)));

            // The strict teacher's trait, at the marks it acts, raised its student's discipline by
            // two each time; the truant's stays.
            float raised = students[0].Discipline.ComputedValue - discipline[0];
            Assert.InRange(raised, 2f, 10f);
            Assert.Equal(0f, raised % 2f);
            Assert.Equal(discipline[1], students[1].Discipline.ComputedValue);
        }

        /// <summary>The next morning, as the clock starts it.</summary>
        private static void NextDay()
        {
            GameSignals.DAY_CHANGED.Dispatch();
            Engine.Frame();
        }

        private static Toggle ToggleNamed(string name) => GameObject.Find(name).GetComponent<Toggle>();

        [Fact]
        public void ASeminarTakesTheTeacherAwayForItsDaysAfterAWarningAndItsResultIsReviewed()
        {
            NewGame();
            BuildClassroom(150, 8, 2);
            Teacher teacher = HireTeacher("Math");
            Execute("signal START_SCHOOL_YEAR");
            NextDay();
            Execute($"train {teacher.gameObject.name}", "pointer click SeminarTab", "pointer click NextSubject", "pointer click IncreaseDays");
            Assert.Equal(teacher.CharacterName, Label("TrainingName"));
            Assert.Equal("Math", Label("TrainingSubject"));
            Assert.Equal("2 days", Label("TrainingDuration"));
            // Two days of five points, no room of the subject, a point for each ten it knows.
            int knowledge = teacher.Abilities.GetAbility("Math").Points / 10;
            Assert.Equal(new[] { "10", "+0", "+" + knowledge, (10 + knowledge).ToString() }, new[] { "BaseEffect", "ZoneBonus", "KnowledgeBonus", "TrainingEffect" }.Select(Label));
            Assert.Equal("Train $1,000", Label("TrainLabel"));

            // The teacher has a class: the training starts once the warning is confirmed.
            List<string> started = Record(GameSignals.TEACHER_TRAINING_STARTED, GameSignals.TEACHER_TRAINING_REVIEWED);
            int funds = Funds;
            int points = teacher.Abilities.GetAbility("Math").Points;
            Execute("pointer click Train");
            Assert.Equal(teacher.CharacterName + "'s classes will have no teacher during the training.", Label("TrainingWarningMessage"));
            Assert.Empty(started);
            Execute("pointer click ConfirmTraining");
            Assert.Equal(funds - 1000, Funds);
            Assert.False(teacher.gameObject.activeSelf);
            Assert.False(GameObject.Find("TeacherTraining"));
            Engine.Frame();
            Assert.Equal("No teacher", Label("MathTeacher"));

            NextDay();
            Assert.False(teacher.gameObject.activeSelf);
            NextDay();
            Assert.True(teacher.gameObject.activeSelf);
            Assert.Equal(points + 10 + knowledge, teacher.Abilities.GetAbility("Math").Points);
            Assert.Equal(teacher.CharacterName, Label("MathTeacher"));

            // The notice opens the result; Continue marks it reviewed.
            List<AchievementRequirementParams> achievements = Record(GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT);
            Assert.Equal(teacher.CharacterName + " is back from training.", NotificationManager.Notifications.Last().text);
            Execute("notification");
            Assert.Equal("+" + (10 + knowledge), Label("PointsAddedMath"));
            Assert.Equal("", Label("PointsAddedScience"));
            Assert.True(ToggleNamed("ResultSeminar").isOn);
            Assert.True(GameObject.Find("NoTraitChange"));
            Execute("pointer click ContinueTrainingResults");
            Assert.Equal(new[] { "TeacherTrainingStarted", "TeacherTrainingReviewed" }, started);
            Assert.Equal("UseTeacherSeminar", achievements.Single().RequirementId);
            Assert.True(teacher.GetComponent<TeacherTraining>().TrainingInstance.IsNone);
        }

        [Fact]
        public void AReviewRaisesEverySubjectAndARandomTraitCanChangeButNotBeforeTheYearStarts()
        {
            NewGame();
            UnityEngine.Random.InitState(3);
            Teacher teacher = HireTeacher("Math");
            // In the build phase the train button stays off, even as the tabs change.
            Execute($"train {teacher.gameObject.name}", "pointer click SeminarTab", "pointer click ReviewTab");
            var train = GameObject.Find("Train").GetComponent<Button>();
            Assert.False(train.interactable);
            Assert.Equal("Teachers train once the school year has started.", train.GetComponent<PointerFollowingTooltipDispatcher>().Title);

            Execute("signal START_SCHOOL_YEAR");
            NextDay();
            Assert.Equal("Train $200", Label("TrainLabel"));
            Assert.Equal("2", Label("TrainingEffect"));
            ToggleNamed("AddRandomTrait").isOn = true;
            Assert.Equal("Train $1,200", Label("TrainLabel"));
            int[] before = Subject.ALL.Select(subject => teacher.Abilities.GetAbility(subject.textId).Points).ToArray();
            TeacherTrait trait = teacher.TraitData;
            // Without classes it goes at once.
            Execute("pointer click Train");
            Assert.False(teacher.gameObject.activeSelf);
            NextDay();

            Assert.Equal(before.Select(points => points + 2), Subject.ALL.Select(subject => teacher.Abilities.GetAbility(subject.textId).Points));
            TeacherTrainingResult result = teacher.GetComponent<TeacherTraining>().Result.MatchExplicit(new DelegateFuncOptionMatcher<TeacherTrainingResult, TeacherTrainingResult>(value => value));
            Assert.Equal(Subject.ALL.Length, result.SubjectsResultMap.Count);
            Execute("notification");
            Assert.True(ToggleNamed("ResultReview").isOn);
            switch (result.TraitResultType)
            {
                case TeacherTrainingTraitResultType.NO_CHANGE:
                    Assert.Same(trait, teacher.TraitData);
                    break;
                case TeacherTrainingTraitResultType.POSITIVE_CHANGE:
                    Assert.Same(result.Trait, teacher.TraitData);
                    Assert.Equal("+", Label("TraitChangeSign"));
                    Assert.Equal(result.Trait.Name, Label("ChangedTraitName"));
                    break;
                default:
                    Assert.Same(TeacherTrait.NONE, teacher.TraitData);
                    Assert.Same(trait, result.Trait);
                    Assert.Equal("-", Label("TraitChangeSign"));
                    break;
            }
        }

        private static float Points(Student student, string subject) => student.SubjectLearning.Subjects.Single(learning => learning.Subject == subject).Points;

        [Fact]
        public void BreaksMoveAndSwapTheTeacherSwitchIsSetAndClassesWithoutTeachersAreReported()
        {
            NewGame();
            Classroom classroom = BuildClassroom(20, 20, 2);
            Execute("signal OPEN_SCHEDULE_PANEL");
            Engine.Frame();
            Assert.True(GameObject.Find("ScheduleTabFreshmen").GetComponent<Toggle>().isOn);

            // Recess moves down an hour, then swaps with lunch.
            Execute("pointer click MoveDownRecess");
            Engine.Frame();
            Assert.True(GameQueries.IS_RECESS_AT_HOUR.Execute(11));
            Assert.False(GameQueries.IS_RECESS_AT_HOUR_FOR_YEAR_LEVEL.Execute(new YearLevelAndHour(1, 10)));
            Execute("pointer click MoveDownRecess");
            Engine.Frame();
            Assert.True(GameQueries.IS_LUNCH_AT_HOUR_FOR_YEAR_LEVEL.Execute(new YearLevelAndHour(1, 11)));
            Assert.True(GameQueries.IS_RECESS_AT_HOUR.Execute(12));
            Assert.Equal(new[] { "Language", "Math", "Science", "Lunch", "Recess" }, Enumerable.Range(0, 5).Select(i => ClassroomSchedule(classroom).GetAt(i).SubjectId));

            // The teachers switch after two sections.
            Execute("pointer click IncreaseTeacherSwitchFreshmen");
            Assert.Equal("2", Label("TeacherSwitchFreshmen"));
            GetScheduleRuleSwitch.INSTANCE.YearLevel = 1;
            Assert.Equal(2, Common.QueryManager.Query<GetScheduleRuleSwitch, int>(GetScheduleRuleSwitch.INSTANCE));
            // The sophomores keep their own.
            GetScheduleRuleSwitch.INSTANCE.YearLevel = 2;
            Assert.Equal(1, Common.QueryManager.Query<GetScheduleRuleSwitch, int>(GetScheduleRuleSwitch.INSTANCE));

            // A new day finds the freshmen's class without teachers: a notice that focuses on it,
            // and a to-do task.
            List<OtherTasksParameter> tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            Execute("AddStudents 1 1", "signal CLOSE_SCHEDULE_PANEL");
            GameSignals.DAY_CHANGED.Dispatch();
            Assert.Equal("Some Freshmen classes have no teacher.", NotificationManager.Notifications.Last().text);
            Assert.Equal("ClassesWithNoTeacherTask", tasks.Last().id);
            Assert.True(tasks.Last().active);
            NotificationManager.Notifications.Last().focusResolver.Focus();
            Engine.Frame();
            Assert.True(GameObject.Find("Schedule"));
        }

        private static string CharacterName(TeacherData data) => data.FirstName + " " + data.LastName;

        [Fact]
        public void ThePrincipalThenTheVicePrincipalAreHiredIntoTheOfficeAndUnlockMassFiring()
        {
            var massFiring = Engine.FindObjectOfType<MassFiringHandler>();
            var toggle = GameObject.Find("MassFiringToggle").GetComponent<Toggle>();
            Assert.False(toggle.interactable);

            // No vice principal without a principal.
            Hire("HireVicePrincipal", 30, 30);
            Assert.Equal(0, GameQueries.GET_VICE_PRINCIPAL_COUNT.Execute());

            Zone office = BuildOffice(10, 10);
            int funds = Funds;
            Hire("HirePrincipal", 11, 11);
            var principal = Engine.FindObjectOfType<Principal>();
            Assert.Equal(1, GameQueries.GET_PRINCIPAL_COUNT.Execute());
            Assert.Equal(office.Id, GameQueries.GET_PRINCIPAL_OFFICE_ZONE_ID.Execute());
            Assert.Contains(principal.GetComponent<CharacterView>().BodySet.Id, new[] { "PrincipalMaleBody", "PrincipalFemaleBody" });
            Assert.Equal(funds - 20000, Funds);

            // The principal in a usable office unlocks mass firing, which the toggle turns on.
            Assert.True(toggle.interactable);
            Assert.False(GameObject.Find("MassFiringLock"));
            toggle.isOn = true;
            Assert.True(GameQueries.IS_MASS_FIRING_ENABLED.Execute());

            Hire("HireVicePrincipal", 30, 30);
            Assert.Equal(1, GameQueries.GET_VICE_PRINCIPAL_COUNT.Execute());
            Assert.Equal(funds - 20000 - 15000, Funds);
            Dispatch(GameSignals.HIRE_PRINCIPAL, "Tile", Tile(31, 30));
            Assert.Equal(2, Engine.FindObjectsOfType<Principal>().Length);

            // Without the office the toggle locks and turns off.
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(office.Id, office.Type));
            Assert.False(toggle.interactable);
            Assert.False(GameQueries.IS_MASS_FIRING_ENABLED.Execute());
            Assert.True(GameObject.Find("MassFiringLock"));
        }

        private static void RemoveAtRandom(string staffTypeId, int count)
        {
            new RemoveStaff { staffTypeId = new NamedString("staffTypeId", staffTypeId), removeCount = new NamedInt("removeCount", count) }.Apply();
        }

        [Fact]
        public void WorkersCooksJanitorsAndMonitorsAreHiredByTheirToolsPaidDailyAndACookHiredInAKitchenWorksThere()
        {
            NewGame();
            Execute("zone KitchenZone 10 10 13 13", "object Refrigerator 10 10", "zone CafeteriaZone 20 10 24 14");
            int funds = Funds;
            int cashflow = GameQueries.GET_DAILY_CASHFLOW.Execute();
            Hire("HireCook", 11, 11);
            Hire("HireCook", 30, 30);
            Hire("HireWorker", 30, 30);
            Hire("HireJanitor", 30, 30);
            Hire("HireMonitor", 30, 30);
            Assert.Equal(funds - 2 * 5000 - 6000 - 4000 - 4500, Funds);
            Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { StaffType.COOK.Count, StaffType.WORKER.Count, StaffType.JANITOR.Count, StaffType.MONITOR.Count });
            int salaries = 2 * StaffType.COOK.DailySalary + StaffType.WORKER.DailySalary + StaffType.JANITOR.DailySalary + StaffType.MONITOR.DailySalary;
            Assert.Equal(cashflow - salaries, GameQueries.GET_DAILY_CASHFLOW.Execute());

            // The kitchen's link panel counts the cook hired in it.
            Execute("mode KitchenToCafeteriaLink", "drag 22 12 22 12");
            Assert.Equal("1", Label("Cooks"));

            // Both cooks taken off at random: the kitchen's with them.
            RemoveAtRandom("Cook", 3);
            Assert.Equal(0, StaffType.COOK.Count);
            Assert.Equal(0, KitchenZoneManager.GET_KITCHEN.Execute(Tile(10, 10).Zone).StaffCount);
        }

        [Fact]
        public void AnEventHiresCounselorsAtTheEntranceWhoAreCountedAndRemovedAtRandomAsNursesAre()
        {
            NewGame();
            Execute("zone EnterExitZone 150 5 155 8");
            new HireStaffCost { staffTypeId = new NamedString("staffTypeId", "Counselor"), hireCount = new NamedInt("hireCount", 2) }.Pay();
            Counselor[] counselors = Engine.FindObjectsOfType<Counselor>();
            Assert.Equal(2, counselors.Length);
            Assert.All(counselors, counselor => Assert.Equal(ZoneType.ENTER_EXIT.Id, ZoneOf(counselor).Type));
            Assert.Equal(2, StaffType.COUNSELOR.Count);

            Hire("HireNurse", 30, 30);
            Hire("HireNurse", 30, 30);
            RemoveAtRandom("Counselor", 1);
            RemoveAtRandom("Nurse", 1);
            Assert.Equal(1, GameQueries.GET_COUNSELOR_COUNT.Execute());
            Assert.Single(Engine.FindObjectsOfType<Counselor>());
            Assert.Equal(1, StaffType.NURSE.Count);
        }

        [Fact]
        public void AWalkToClassThatThePeriodOvertakesGoesOnToTheRoomOfTheClassThatFollows()
        {
            NewGame();
            Classroom classroom = BuildClassroom(150, 8, 2);
            Teacher teacher = HireTeacher("History");
            Execute("zone ArtRoomZone 110 8 114 12", "object Easel 110 8", "object Easel 112 8");

            // Students who come during Art set out for the far art room; History begins on their
            // way, and they take it in their classroom with its teacher.
            RunUntilHour(13, 40);
            Execute("AddStudents 1 2");
            RunUntilHour(14, 45);
            Assert.All(Engine.FindObjectsOfType<Student>(), student => Assert.Same(classroom.Zone, ZoneOf(student)));
            Assert.Same(classroom.Zone, ZoneOf(teacher));
        }

        [Fact]
        public void ClassesOfASubjectThatASpecialRoomServesAreHeldThereTheSectionsTakingTheRoomsInTurn()
        {
            NewGame();
            Classroom first = BuildClassroom(150, 8, 2);
            Classroom second = BuildClassroom(150, 20, 2);
            Teacher teacher = HireTeacher("PE");
            Execute("AddStudents 1 4",
                "zone CourtZone 130 8 136 12", "object BasketballCourt 133 10", "object DrinkingFountain 130 8",
                "zone OvalTrackZone 120 20 128 28", "object OvalTrack 124 24", "object DrinkingFountain 120 20",
                "zone ArtRoomZone 142 8 146 12", "object Easel 142 8", "object Easel 144 8");
            Engine.Frame();
            Zone court = Tile(130, 8).Zone;
            Zone track = Tile(120, 20).Zone;
            Zone artRoom = Tile(142, 8).Zone;
            ScheduleEntry Entry(Classroom classroom, string subject) => Entries(Engine.FindObjectsOfType<Student>().First(student => student.ClassroomZoneId == classroom.ZoneId).Schedule).Single(entry => entry.SubjectId == subject);
            ScheduleEntry PE(Classroom classroom) => Entry(classroom, "PE");
            Student[] StudentsOf(Classroom classroom) => Engine.FindObjectsOfType<Student>().Where(student => student.ClassroomZoneId == classroom.ZoneId).ToArray();

            // The first section has PE at the court, the second at the oval track, both Art in
            // the art room; the other subjects stay in their classrooms.
            Assert.Same(court, PE(first).SpecialZone);
            Assert.Same(track, PE(second).SpecialZone);
            Assert.Same(artRoom, Entry(second, "Art").SpecialZone);
            Assert.All(Entries(StudentsOf(first)[0].Schedule).Where(entry => entry.SubjectId != "PE" && entry.SubjectId != "Art"), entry => Assert.Null(entry.SpecialZone));

            // At Art the students attend it in the art room.
            RunUntilHour(Entry(first, "Art").TimeFrom, 40);
            Assert.All(StudentsOf(first), student => Assert.Same(artRoom, ZoneOf(student)));
            Assert.All(StudentsOf(first), student => Assert.Equal("AttendClass", Action(student)));

            // At the first section's PE its students play basketball at the court, and their
            // teacher is there with them.
            RunUntilHour(PE(first).TimeFrom, 40);
            Assert.All(StudentsOf(first), student => Assert.Same(court, ZoneOf(student)));
            Assert.All(StudentsOf(first), student => Assert.Contains("Basketball", Action(student)));
            Assert.Same(court, ZoneOf(teacher));

            // At the second's, its teacher instructs at the track where its students jog.
            RunUntilHour(PE(second).TimeFrom, 40);
            Assert.Equal("InstructAtOvalTrack", Action(teacher));
            Assert.All(StudentsOf(second), student => Assert.Equal("JogAtOvalTrack", Action(student)));

            // Without the track both sections take the court.
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(track.Id, track.Type));
            Assert.Same(court, PE(second).SpecialZone);
        }
    }
}
