/*
 * Tests the authored requirements, costs and effects of pool events: events are opened from the
 * events browser the way the host opens them, an option is picked, and then funds, staff counts,
 * need and learning bars, broken objects, pets, students and notifications are checked. Unlike the
 * delinquency tests' helper, Execute runs the engine for SECONDS_AFTER_LINE after every line, so
 * the UI has answered each click before the next one. After Choose, a test clicks Open again to
 * bring the same event back and pick another option. Pieces can also be built on their own with
 * Data, from a type name and named values, and checked without any event; Save writes a manager's
 * element for load tests.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The events' pieces on staff, learning, needs, durability and students: the events of the pool
    /// that carry them, opened from the events browser as the host opens them.
    /// </summary>
    public class EventPiecesTests : World
    {
        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                // The engine runs after each line, not once at the end, so a click that opens a
                // panel is handled before the next line clicks inside it.
                Host.Program.Execute(line);
                Engine.RunFor(Host.Program.SECONDS_AFTER_LINE);
            }
        }

        /// <summary>Opens the event through the browser's search and its row's Open button.</summary>
        private static void OpenEvent(string id)
        {
            // Typing the id into the browser handler narrows its list to that event, whose row's
            // Open button then opens it.
            Execute("pointer click EventsBrowserButton", "wait 1", "type GameEventsBrowserHandler " + id, "pointer click Open");
        }

        /// <summary>Picks the option of the open event and lets its resolution play out.</summary>
        private static void Choose(int option)
        {
            // The three-second wait lets the option's resolution finish before the caller asserts
            // anything.
            Execute($"pointer click Option{option}/Select", "wait 3");
        }

        /// <summary>
        /// The Select button's interactable flag is how the tests read whether an option's
        /// requirements and costs are met.
        /// </summary>
        private static bool OptionEnabled(int option) => GameObject.Find($"Option{option}/Select").GetComponent<Button>().interactable;

        /// <summary>The labels of the cost or effect rows of the open event's option card.</summary>
        private static string[] Rows(int option, string parent)
        {
            // Options are numbered from one in the tests, so the card is at option - 1 in the
            // handler's optionDisplays array.
            var card = Get<EventOptionDisplay[]>(Find<GameEventUiHandler>(), "optionDisplays")[option - 1];
            Transform rows = Get<Transform>(card, parent);
            // Inactive rows are skipped, and each row's label is the first Text found among its
            // children.
            return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i)).Where(row => row.gameObject.activeSelf)
                .Select(row => row.GetComponentInChildren<Text>().text).ToArray();
        }

        /// <summary>
        /// The number behind a bar on the selected student's profile, such as a subject's learning
        /// points or a need.
        /// </summary>
        private static float Bar(string name) => GameObject.Find(name).GetComponent<ColoredValueBar>().Value;

        [Fact]
        public void LearningEffectsChangeTheStudentsPointsThatTheProfileShows()
        {
            PassSplash();
            // Student1 gets the freshmen's science bonus below and Student2 does not, so Student1
            // is the freshman.
            Execute("AddStudents 1 1", "AddStudents 2 1");
            OpenEvent("StudyWeek");
            Assert.Equal(new[] { "+10 Math learning for every student", "+5 Science learning for the Freshmen" }, Rows(1, "effectsParent"));
            Choose(1);
            Execute("select Student1");
            // Subject4Bar takes the +10 that every student gets and Subject6Bar the +5 for the
            // freshmen only.
            Assert.Equal(10, Bar("Subject4Bar"));
            Assert.Equal(5, Bar("Subject6Bar"));
            Execute("select Student2");
            Assert.Equal(10, Bar("Subject4Bar"));
            Assert.Equal(0, Bar("Subject6Bar"));
        }
        [Fact]
        public void FundsPerStudentMoveTheFundsByTheAmountTimesTheStudents()
        {
            PassSplash();
            Execute("AddStudents 1 3");
            // Three students: option 1 costs $150 and gives $80 each ($240); option 2 takes $20
            // each ($60).
            OpenEvent("StudentFees");
            Assert.Equal(new[] { "-$150" }, Rows(1, "costsParent"));
            Assert.Equal(new[] { "+$240" }, Rows(1, "effectsParent"));
            Assert.Equal(new[] { "-$60" }, Rows(2, "effectsParent"));
            Choose(1);
            // 50000 - 150 + 240 = 50090, then option 2 takes 60 more, leaving 50030.
            Assert.Equal(50090, GameQueries.GET_FUNDS.Execute());
            Execute("pointer click Open");
            Choose(2);
            Assert.Equal(50030, GameQueries.GET_FUNDS.Execute());

            // The cost gates the option by what the school has.
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(50000, "Test"));
            Execute("pointer click Open");
            Assert.False(OptionEnabled(1));
            Assert.True(OptionEnabled(2));
        }

        [Fact]
        public void NeedEffectsChangeTheStudentsNeedsThatTheProfileShows()
        {
            PassSplash();
            Execute("AddStudents 1 1", "AddStudents 2 1");
            OpenEvent("CampusFair");
            // The bars below are read after both options have been applied, so they show the
            // combined result for each student.
            Assert.Equal(new[] { "-30 Energy for every student", "-10 Fun for the Freshmen" }, Rows(1, "effectsParent"));
            Choose(1);
            Execute("pointer click Open");
            Choose(2);
            Execute("select Student1");
            Assert.Equal(90, Bar("EnergyNeedBar"));
            Assert.Equal(95, Bar("FunNeedBar"));
            Execute("select Student2");
            Assert.Equal(90, Bar("EnergyNeedBar"));
            Assert.Equal(100, Bar("FunNeedBar"));
        }

        [Fact]
        public void BrokenObjectsAreBrokenFromTheDurableOnesAndCounted()
        {
            PassSplash();
            // Counts every durability view resolved, one per broken object, as checked below.
            var views = Record(GameSignals.RESOLVE_DURABILITY_VIEW);
            OpenEvent("PowerSurge");
            // Nothing on the lot can break yet.
            Assert.False(OptionEnabled(1));
            Assert.False(OptionEnabled(2));
            // The fax, computer and projector can break and the easel cannot; the event is opened
            // again afterwards so its options see the new objects.
            Execute("object Fax 10 10", "object Computer 12 10", "object Projector 14 10", "object Easel 16 10", "pointer click Open");
            Assert.False(OptionEnabled(3));
            Choose(1);
            Assert.Equal(1, GameQueries.GET_BROKEN_OBJECTS_COUNT.Execute());
            Execute("pointer click Open");
            Choose(2);
            // The easel has no durability: every durable object is broken now, and nothing more can break.
            Assert.Equal(3, GameQueries.GET_BROKEN_OBJECTS_COUNT.Execute());
            // Three breaks in all: one from option 1 and two from option 2.
            Assert.Equal(3, views.Count);
            Execute("pointer click Open");
            Assert.False(OptionEnabled(1));
            Assert.False(OptionEnabled(2));
            Assert.True(OptionEnabled(3));
            // The requirement is built on its own from its named value and agrees with the count
            // of three.
            Assert.True(Data<HasBrokenObjectsEqualTo>(new NamedInt("valueToCompare", 3)).IsMet());
        }

        [Fact]
        public void DurabilityAndTheSpecialPrincipalAreKeptWithTheSave()
        {
            PassSplash();
            Execute("object Fax 10 10", "object Fax 12 10");
            // The second fax in the durability list is the one at 12,10, as the check after the
            // load shows.
            DurabilityManager.GET_OBJECTS_WITH_DURABILITY.Execute("Fax").Value[1].ForceBreak();
            Execute("click SpecialPrincipalHandler.SelectNext");
            var durability = Find<DurabilityManager>();
            var principals = Find<SpecialPrincipalHandler>();
            // Both managers are saved after the break and the first principal change; the extra
            // SelectNext below moves the principal on, so the load must bring it back.
            string durabilitySave = Save(durability), principalSave = Save(principals);
            principals.SelectNext();

            // A load reads the durability, then places the objects again.
            foreach (var tile in new[] { TileUtils.ResolveTile(10, 10), TileUtils.ResolveTile(12, 10) })
            {
                // Parameters are cleared before each dispatch so the previous tile's object data
                // is not sent again.
                GameSignals.REMOVE_OBJECT.ClearParameters();
                GameSignals.REMOVE_OBJECT.AddParameter("ObjectData", tile.GetItem("Objects").ObjectData);
                GameSignals.REMOVE_OBJECT.Dispatch();
            }
            Assert.Equal(0, GameQueries.GET_BROKEN_OBJECTS_COUNT.Execute());
            // As in a real load, durability is read while the faxes are gone, and placing them
            // again, in the opposite order, must still find the broken state for the fax at 12,10.
            durability.Deserialize(SimpleXmlReader.Read(durabilitySave).Children[0]);
            principals.Deserialize(SimpleXmlReader.Read(principalSave).Children[0]);
            Execute("object Fax 12 10", "object Fax 10 10");
            Assert.Equal(1, GameQueries.GET_BROKEN_OBJECTS_COUNT.Execute());
            Assert.Equal(DurabilityState.BROKEN, TileUtils.ResolveTile(12, 10).GetItem("Objects").ObjectData.GetComponent<Durability>().BrokenState);
            Assert.Equal("Strict", GameQueriesSpecialPrincipal.GET_SPECIAL_PRINCIPAL_ITEM.Execute().PrincipalName);
            // The easel was never placed here, so the query returns no value for it.
            Assert.False(DurabilityManager.GET_OBJECTS_WITH_DURABILITY.Execute("Easel").HasValue);
        }

        [Fact]
        public void OptionsAskForAMaleStudentThePrincipalTypeAndATeachersKnowledge()
        {
            PassSplash();
            OpenEvent("SchoolVisit");
            Assert.All(new[] { 1, 2, 3 }, option => Assert.False(OptionEnabled(option)));
            // Picks a principal, adds six students, sets an entrance zone and hires a teacher,
            // then opens the event again so the options are checked against the new state.
            Execute("click SpecialPrincipalHandler.SelectNext", "AddStudents 1 6", "zone EnterExitZone 150 5 155 8", "mode OpenHireTeacher", "pointer click HireSelectedTeacher", "pointer click Open");
            Assert.True(OptionEnabled(1));
            // Whether any student is male depends on the generated students, so option 2 is
            // compared with that fact instead of a fixed value.
            Assert.Equal(GameObject.FindObjectsOfType<Student>().Any(student => student.Character.Gender == Gender.MALE), OptionEnabled(2));

            Teacher teacher = Find<Teacher>();
            string department = teacher.AssignedDepartment;
            int points = teacher.Abilities.GetAbility(department).Points;
            // Option 3 asks for a math teacher with at least one point, so it follows the hired
            // teacher's department and points.
            Assert.Equal(department == "Math" && points >= 1, OptionEnabled(3));
            Assert.True(Knowledge<HasTeacherWithKnowledgeEqualTo>(department, points).IsMet());
            Assert.True(Knowledge<HasTeacherWithKnowledgeLesserThanOrEqual>(department, points).IsMet());
            Assert.False(Knowledge<HasTeacherWithKnowledgeGreaterThanOrEqual>(department, points + 1).IsMet());
            // Only the teachers of the subject's department count.
            string other = Subject.ALL.First(subject => subject.textId != department).textId;
            // No teacher belongs to another subject's department, so even a limit of 1000 points
            // is not met, and the unmet text names that limit.
            Assert.False(Knowledge<HasTeacherWithKnowledgeLesserThanOrEqual>(other, 1000).IsMet());
            Assert.EndsWith(" teacher with at most 1000 points.", Knowledge<HasTeacherWithKnowledgeLesserThanOrEqual>(other, 1000).UnmetText);
        }

        [Fact]
        public void StaffCostsAndEffectsHireAndRemoveThroughTheTypesSignals()
        {
            PassSplash();
            OpenEvent("StaffReview");
            // The costs card lists the $24,000 and the two accountants hired by option 1.
            Assert.Equal(new[] { "-$24,000", "+2 Accountant" }, Rows(1, "costsParent"));
            Assert.False(OptionEnabled(3));
            Choose(1);
            Assert.Equal(2, GameQueries.GET_ACCOUNTANT_COUNT.Execute());
            // Hiring two accountants takes 24,000 from the starting 50,000, leaving 26,000.
            Assert.Equal(26000, GameQueries.GET_FUNDS.Execute());
            Execute("pointer click Open");
            Choose(2);
            Assert.Equal(1, GameQueries.GET_ACCOUNTANT_COUNT.Execute());
            Assert.Equal(1, GameQueries.GET_LAWYER_COUNT.Execute());
            Execute("pointer click Open");
            Assert.False(OptionEnabled(2));
            Choose(3);
            Assert.Equal(0, GameQueries.GET_ACCOUNTANT_COUNT.Execute());
            Assert.Equal(0, GameQueries.GET_LAWYER_COUNT.Execute());

            // Removing what the school does not have cannot be paid; hiring more than the funds allow neither.
            Execute("pointer click Open");
            Assert.False(OptionEnabled(2));
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(2000, "Test"));
            Assert.False(Data<FundsPerStaffHiringCost>(new NamedString("staffTypeId", "Accountant"), new NamedInt("hireCount", 2)).CanAfford);
            var janitors = Record(GameSignals.REMOVE_RANDOM_JANITORS);
            // Removing janitors dispatches REMOVE_RANDOM_JANITORS once with the count of 3.
            Data<RemoveStaff>(new NamedString("staffTypeId", "Janitor"), new NamedInt("removeCount", 3)).Apply();
            Assert.Equal(new[] { 3 }, janitors);
            Assert.True(Data<HasStaffEqualTo>(new NamedString("staffType", "Accountant"), new NamedInt("valueToCompare", 0)).IsMet());
            Assert.Equal("Needs at least 1 Accountant.", Data<HasStaffGreaterThanOrEqual>(new NamedString("staffType", "Accountant"), new NamedInt("valueToCompare", 1)).UnmetText);
        }

        [Fact]
        public void StaffBuildButtonShowsTheSpecialPrincipalsPortraitOrImage()
        {
            PassSplash();
            var button = Find<StaffBuildSelector>();
            GameObject portrait = Get<CharacterUiPortrait>(button, "characterUiPortrait").gameObject;
            // The portrait stays hidden until a game has started and a principal is shown.
            Assert.False(portrait.activeSelf);
            NewGame();
            Assert.True(portrait.activeSelf);
            Assert.Equal(new[] { "PrincipalMaleBodyDown", "TeacherMaleHeadDown", "GenericMaleFaceDown" }, Sprites(portrait));
            Execute("click SpecialPrincipalHandler.SelectNext");
            // Head and face sprites are null here; Sprites passes that through as null instead of
            // failing.
            Assert.Equal(new[] { "PrincipalFemaleBodyDown", null, null }, Sprites(portrait));
            Execute("click SpecialPrincipalHandler.SelectNext");
            // The third principal has no portrait; the button shows its image on the raw image
            // instead.
            Assert.False(portrait.activeSelf);
            Assert.Equal("CelebrityPrincipal", Get<RawImage>(button, "selectorRawImage").texture.name);

            // The button picks the principal's hire tool, priced at the salary.
            var modes = new System.Collections.Generic.List<object>();
            // The listener is added just before the toggle, so the one recorded mode is the one
            // this button chose.
            GameSignals.CHANGE_POINTER_BEHAVIOUR.AddListener(p => modes.Add(p.GetParameter("InputMode")));
            button.GetComponent<Toggle>().isOn = true;
            Assert.Equal(new object[] { "HirePrincipal" }, modes);
            Assert.Equal("$20,000", button.GetComponent<PointerFollowingTooltipDispatcher>().Body);
        }

        private static string[] Sprites(GameObject portrait)
        {
            // The ?. gives null for a part with no sprite, so the array still has three entries.
            return new[] { "Body", "Head", "Face" }.Select(part => GameObject.Find("SpecialPrincipalButton/Portrait/" + part).GetComponent<Image>().sprite?.name).ToArray();
        }

        private static T Knowledge<T>(string subject, int value) where T : GameEvent.Requirement
        {
            // Builds a teacher knowledge requirement from the subject's id and the points to
            // compare with.
            return Data<T>(new NamedString("subject", subject), new NamedInt("valueToCompare", value));
        }

        /// <summary>An authored requirement, cost or effect with its named values.</summary>
        private static T Data<T>(params NamedVariable[] variables) where T : class
        {
            // The class data names the type by its full name, and the named values fill in the
            // piece's fields as authored events would.
            return TypeUtils.Instantiate<T>(new ClassData(typeof(T).FullName, variables));
        }

        /// <summary>The manager's element of a save, as the persistence manager writes it.</summary>
        private static string Save(AcademiaComponent manager)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                // The element is named after the manager's runtime type, so SimpleXmlReader's
                // Children[0] is this manager's element when it is read back.
                writer.WriteStartElement(manager.GetType().Name);
                manager.Serialize(writer);
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        private static int Funds => GameQueries.GET_FUNDS.Execute();

        [Fact]
        public void PoolEffectsOnFundsPetsDelinquentsAndStudentsDoWhatTheySay()
        {
            PassSplash();
            NewGame();
            // Four students and one fax in an office, so the utility bills below can be worked out
            // from these objects.
            Execute("AddStudents 1 4", "zone OfficeZone 10 10 14 14", "object Fax 11 11");
            int funds = Funds;
            // $100 a fax and $10 an electric object (the fax); no water objects.
            OpenEvent("UtilityBills");
            Choose(1);
            Assert.Equal(funds + 110, Funds);
            Execute("pointer click Open");
            Choose(3);
            // Option 3 takes 20, 5 and 100 from what option 1 added, for a net of 110 - 125 = -15.
            Assert.Equal(funds + 110 - 20 - 5 - 100, Funds);

            OpenEvent("StrayDog");
            Choose(1);
            Assert.True(PetsManager.HAS_PET.Execute());
            Execute("pointer click Open");
            // Option 1, which takes the dog in, is not offered again once there is a pet.
            Assert.False(OptionEnabled(1));
            Choose(2);
            // One frame is run so the pet's removal has taken effect before it is checked.
            Engine.Frame();
            Assert.False(PetsManager.HAS_PET.Execute());

            OpenEvent("BadCrowd");
            Choose(1);
            // All four students become delinquents.
            Assert.Equal(4, GameQueries.GET_DELINQUENTS_COUNT.Execute());
            OpenEvent("ParentsComplain");
            Choose(2);
            // Option 2 expels one of the four students.
            Assert.Equal(3, GameQueries.GET_STUDENT_COUNT.Execute());
        }

        [Fact]
        public void PoolCostsPayInFundsObjectsPrestigeAndStudents()
        {
            PassSplash();
            NewGame();
            Execute("AddStudents 1 2", "zone OfficeZone 10 10 14 14", "object Fax 11 11");
            int funds = Funds;
            OpenEvent("UtilityBills");
            Choose(2);
            // Option 2 costs 50 and 5 with the one fax, 55 in all.
            Assert.Equal(funds - 50 - 5, Funds);

            int prestige = GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute();
            OpenEvent("Sponsor");
            // No math teacher to let go.
            Assert.False(OptionEnabled(2));
            Choose(1);
            Assert.Equal("Fountain", TileUtils.Grid.GetTile(30, 30).GetItem("Objects").Data.Id);
            // The sponsor puts a fountain at 30,30 and adds 1000 to the funds left after the
            // bills.
            Assert.Equal(funds - 55 + 1000, Funds);
            Assert.Equal(prestige + 2, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            OpenEvent("ParentsComplain");
            Choose(3);
            // Option 3 removes one of the two students.
            Assert.Equal(1, GameQueries.GET_STUDENT_COUNT.Execute());
        }

        [Fact]
        public void PoolRequirementsFollowFundsZonesDirtAndResearch()
        {
            PassSplash();
            NewGame();
            Execute("AddStudents 1 1");
            OpenEvent("BudgetAndCampus");
            // Option 1 is offered only while the funds are exactly 50000, so the first check
            // compares with the funds as they stand.
            Assert.Equal(new[] { Funds == 50000, false, false }, new[] { OptionEnabled(1), OptionEnabled(2), OptionEnabled(3) });
            // One dollar more turns option 1 off, and the new office zone turns option 2 on.
            Execute("AddFunds 1", "zone OfficeZone 10 10 14 14");
            OpenEvent("BudgetAndCampus");
            Assert.Equal(new[] { false, true }, new[] { OptionEnabled(1), OptionEnabled(2) });

            OpenEvent("ResearchGrant");
            Assert.Equal(new[] { true, false }, new[] { OptionEnabled(1), OptionEnabled(2) });
            // Completing the research swaps which of the two options can be picked.
            Execute("CompleteResearch \"Counseling\"");
            OpenEvent("ResearchGrant");
            Assert.Equal(new[] { false, true }, new[] { OptionEnabled(1), OptionEnabled(2) });
        }

        /// <summary>
        /// The option card's tooltip body holds the text of its unmet requirement.
        /// </summary>
        private static string Unmet(int option) => GameObject.Find($"Option{option}").GetComponent<PointerFollowingTooltipDispatcher>().Body;

        [Fact]
        public void PoolOptionsFollowAverageLearningAndWornObjectsAndRemoveNursesAndCounselors()
        {
            PassSplash();
            NewGame();
            // Two students, a counselor hired in the office and two drags of the nurse hire tool,
            // then the pointer mode is cleared.
            Execute("AddStudents 1 2", "CompleteResearch \"Counseling\"", "zone OfficeZone 10 10 14 14", "object AdminTable 10 10", "object Fax 12 10",
                "object FileCabinet 10 12", "mode HireCounselor", "drag 11 11 11 11", "mode HireNurse", "drag 30 30 30 30", "drag 30 30 30 30", "mode Nothing");
            OpenEvent("StudyWeek");
            Assert.Equal("Needs an average Math learning of at least 10 for the Seniors.", Unmet(3));
            // Option 1 raises math learning enough that option 3's average requirement is met when
            // the event is opened again.
            Choose(1);
            Execute("pointer click Open");
            Assert.True(OptionEnabled(3));

            // Nothing is worn; then the surge breaks the fax.
            OpenEvent("Maintenance");
            Assert.Equal(new[] { false, true, false }, new[] { OptionEnabled(1), OptionEnabled(2), OptionEnabled(3) });
            OpenEvent("PowerSurge");
            Choose(1);
            OpenEvent("Maintenance");
            // With the fax broken, Maintenance's options flip: only option 3 can be picked, and
            // option 2 reports its broken-object limit.
            Assert.Equal(new[] { false, false, true }, new[] { OptionEnabled(1), OptionEnabled(2), OptionEnabled(3) });
            Assert.Equal("Needs at most 0 broken objects.", Unmet(2));

            OpenEvent("BudgetCuts");
            Choose(1);
            // The budget cuts leave no nurses and no counselors.
            Assert.Equal(new[] { 0, 0 }, new[] { StaffType.NURSE.Count, StaffType.COUNSELOR.Count });
        }

        [Fact]
        public void AnEventsExpulsionAndAStudentInClassReadAsText()
        {
            PassSplash();
            NewGame();
            // A classroom with two chairs, two students, a started year and a math period, then
            // 420 time units so the students are in class.
            Execute("zone ClassroomZone 20 20 25 25", "object StudentChair 20 20", "object StudentChair 21 20", "object OfficeTable 20 23", "object Chalkboard 20 25",
                "AddStudents 1 2", "signal OPEN_ADMISSIONS_PANEL", "pointer click StartSchoolYear", "period Math 6 16 22 22", "wait 420");
            OpenEvent("ParentsComplain");
            Choose(2);
            // The notification gives the count as a number followed by the same fixed text even
            // when one student is expelled.
            Assert.Equal("1 students were expelled.", NotificationManager.Notifications.Last().text);
            Execute("select Student1");
            // The selected student's status label shows the class it is attending.
            Assert.Equal("Attending class", GameObject.Find("SelectedStatus").GetComponent<Text>().text);
        }
    }
}
