/*
 * Tests for sickness and the ambulance, and for the clinic, toilet, lounge, activity hall and
 * office panels with their reports. Commands go through Host.Program.Execute, several at a time
 * through Execute, and zones are looked up from tiles they cover. Use raises the use counters of a
 * zone's objects so the daily usage figures have data. The tests read private fields of panels and
 * reports through Get<T> and check GameQueries results. The last test checks that medicine, toilet
 * paper, coffee choices and the nurse count come back with a load.
 */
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
    /// Health, toilets, lounges and the rooms' reports: sickness and the ambulance, the clinic,
    /// toilet, lounge, activity hall and principal's office panels, their reports and the zone's
    /// details row.
    /// </summary>
    public class HealthAndRoomsTests : World
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so every test starts past the splash screen.
        /// </summary>
        public HealthAndRoomsTests()
        {
            PassSplash();
        }

        /// <summary>
        /// Runs the command lines one after another in the given order.
        /// </summary>
        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        private static Zone Zone(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y).Zone;

        private static void Open(Signal signal, Zone zone)
        {
            signal.ClearParameters();
            signal.AddParameter("Zone", zone);
            signal.Dispatch();
        }

        private static string Label(Component panel, string field) => Get<Text>(panel, field).text;

        /// <summary>The uses of the objects of that kind in the zone, as the characters' actions count them.</summary>
        private static void Use(Zone zone, string objectName, int uses)
        {
            // Each matching object gets a UseCountTracker if it has none, then the tracker is
            // incremented uses times. For two beds and uses = 2 that is two counts on each bed.
            foreach (ObjectData objectData in zone.GetObjects(objectName))
            {
                var tracker = objectData.GetComponent<UseCountTracker>();
                if (tracker == null)
                {
                    tracker = new UseCountTracker();
                    objectData.AddComponent(tracker);
                }
                for (int i = 0; i < uses; i++)
                {
                    tracker.Increment();
                }
            }
        }

        [Fact]
        public void SickStudentsAreCountedAndTheAmbulanceTakesThoseItWasPaidFor()
        {
            NewGame();
            // Three first-year students and one second-year student, so four in all; the browser
            // search for FluSeason leaves the Open button on that event.
            Execute("AddStudents 1 3", "AddStudents 2 1", "wait 1", "zone CommonAreaZone 4 3 6 5", "period PE 6 14 4 3",
                "pointer click EventsBrowserButton", "wait 1", "type GameEventsBrowserHandler FluSeason", "pointer click Open");
            // The effect picks at random; this draw meets the newly sick again before the third.
            UnityEngine.Random.InitState(6);
            Execute("pointer click Option1/Select", "wait 3");
            Student[] students = Engine.FindObjectsOfType<Student>();
            // Three students are sick, and the totals by year levels 1 and 2 add up to the same 3.
            Assert.Equal(3, students.Count(s => s.Health.IsSick));
            Assert.Equal(3, GameQueries.GET_TOTAL_SICK_COUNT.Execute());
            Assert.Equal(3, GameQueries.GET_SICK_COUNT_BY_YEAR_LEVEL.Execute(1) + GameQueries.GET_SICK_COUNT_BY_YEAR_LEVEL.Execute(2));
            // Nobody is left to fall sick but the fourth.
            Execute("pointer click Open", "pointer click Option1/Select", "wait 3");
            // All four students are now sick.
            Assert.Equal(4, GameQueries.GET_TOTAL_SICK_COUNT.Execute());

            var report = Find<SickStudentsReportHandler>();
            Execute("signal OPEN_AMBULANCE_PANEL");
            // Six increases and one decrease leave 3, not 5: the increases stop at the four sick
            // at school, and one decrease brings it down to 3.
            for (int i = 0; i < 6; i++)
            {
                report.IncreaseAmbulanceStudents();
            }
            report.DecreaseAmbulanceStudents();
            Assert.Equal("3", Get<InputField>(report, "ambulanceStudentsInput").text);
            // Three students cost $600.
            Assert.Equal("$600", Label(report, "ambulanceStudentsCost"));
            int funds = GameQueries.GET_FUNDS.Execute();
            // A call that the funds no longer cover is refused and can be made again.
            GameSignals.SET_FUNDS.Dispatch(600);
            // With funds set to exactly 600, the call does not go through and its open button
            // stays enabled.
            report.CallAmbulance();
            Assert.True(Get<Button>(report, "openCallAmbulanceButton").interactable);
            GameSignals.SET_FUNDS.Dispatch(funds);
            // Recorded only after funds are restored, so just the accepted call's students are
            // counted.
            var listed = Record(GameSignals.ADD_STUDENT_TO_AMBULANCE);
            report.CallAmbulance();
            // The accepted call takes the $600 and adds the three chosen students to the
            // ambulance.
            Assert.Equal(funds - 600, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(3, listed.Count);
            Engine.RunFor(6f);
            Assert.True(GameQueries.IS_AMBULANCE_PARKED.Execute());

            // It takes them home to recover there and leaves; one of them is cured.
            Engine.RunFor(5f);
            Assert.False(GameQueries.IS_AMBULANCE_PARKED.Execute());
            // The three taken away count as sick at home, and the fourth is still sick at school.
            Assert.Equal("3", Label(report, "sickAtHomeCount"));
            Assert.Equal("1", Label(report, "sickInSchoolCount"));
            students.First(s => s.Health.StayAtHomeAfterAmbulance).Health.Cure();
            // Curing one of those at home brings the total from 4 to 3.
            Assert.Equal(3, GameQueries.GET_TOTAL_SICK_COUNT.Execute());
        }

        [Fact]
        public void AmbulanceTypedCountIsBoundedByTheSickAtSchool()
        {
            Execute("AddStudents 1 2");
            // The effect asks for 5 sick students, but there are only two students.
            TypeUtils.Instantiate<StudentsWillGetSick>(new ClassData(typeof(StudentsWillGetSick).FullName, new NamedVariable[] { new NamedInt("sickCount", 5), new NamedString("customTextId", "") })).Apply();
            var report = Find<SickStudentsReportHandler>();
            Execute("signal OPEN_AMBULANCE_PANEL", "type SickStudentsReportHandler 9");
            // A typed 9 is cut to the 2 sick students at school.
            Assert.Equal("2", Get<InputField>(report, "ambulanceStudentsInput").text);
            Execute("type SickStudentsReportHandler x");
            // Text that is not a number becomes 0, and a call for nobody cannot be made.
            Assert.Equal("0", Get<InputField>(report, "ambulanceStudentsInput").text);
            Assert.False(Get<Button>(report, "callAmbulanceButton").interactable);
        }
            [Fact]
        public void ClinicShowsUsageSickCountAndMedicineLockedUntilResearchAndItsReportRow()
        {
            Execute("zone ClinicZone 10 10 13 13", "object ClinicBed 10 10", "object ClinicBed 11 10", "object MedicineCabinet 12 12", "AddStudents 1 1");
            Zone clinic = Zone(10, 10);
            // Two uses on each of the two beds, which the panel shows as 4/day.
            Use(clinic, "ClinicBed", 2);
            TypeUtils.Instantiate<StudentsWillGetSick>(new ClassData(typeof(StudentsWillGetSick).FullName, new NamedVariable[] { new NamedInt("sickCount", 1), new NamedString("customTextId", "") })).Apply();
            var panel = Find<ClinicDetailsPanel>();
            // Before the research, Next leaves the medicine at Generic.
            Execute("signal OPEN_CLINIC_DETAILS 11 11", "pointer click NextMedicineQuality");
            Assert.Equal("4/day", Label(panel, "dailyUsageLabel"));
            Assert.Equal("1", Label(panel, "sickStudentsLabel"));
            Assert.Equal("Generic", Label(panel, "medicineQualitySelectionLabel"));
            // After the research, Next reaches Branded at $10 per use, and the choice is stored on
            // the clinic zone's ClinicMedicine.
            Execute("CompleteResearch \"MedicineOptions\"", "signal OPEN_CLINIC_DETAILS 11 11", "pointer click NextMedicineQuality");
            Assert.Equal("$10/use", Label(panel, "costPerUseLabel"));
            Assert.Equal(MedicineQuality.BRANDED.id, clinic.GetComponent<ClinicMedicine>().MedicineQualityId);

            // The report: a row per clinic, its totals and the nurses' salaries; a clinic made
            // after it was filled gets its row when its usage is asked.
            Execute("signal HIRE_NURSE", "signal HIRE_NURSE", "signal FIRE_NURSE", "signal HIRE_NURSE", "zone ClinicZone 20 10 23 13", "object ClinicBed 20 10");
            // Asking the new clinic's usage gives it a report row, with 0 usage.
            Assert.Equal(0, GameQueries.GET_CLINIC_DAILY_USAGE.Execute(Zone(20, 10).Id));
            var report = Find<ClinicReportHandler>();
            Execute("signal OPEN_CLINIC_REPORT");
            // Three beds across both clinics, the one cabinet, and the first clinic's 4 daily
            // uses.
            Assert.Equal("3", Label(report, "totalClinicBed"));
            Assert.Equal("1", Label(report, "totalCabinet"));
            Assert.Equal("4", Label(report, "totalDailyUsage"));
            Assert.Equal("$350/day", Label(report, "salaryCost"));
            var rows = Get<System.Collections.Generic.List<ClinicReportGridRow>>(report, "RowList");
            // The first click puts the Generic row first; a second click on the same sort reverses
            // the order.
            Execute("pointer click SortByBed");
            Assert.Equal(new[] { "Generic", "Branded" }, rows.Select(row => row.MedicineQualityName));
            Execute("pointer click SortByBed");
            Assert.Equal(new[] { "Branded", "Generic" }, rows.Select(row => row.MedicineQualityName));
        }

        [Fact]
        public void ToiletShowsGenderPaperCostAndStainsAndTellsOfAChange()
        {
            // The mode picks a female toilet zone and the drag draws it over 20..22 by 10..12.
            Execute("mode ToiletFemale ToiletZone", "drag 20 10 22 12", "object ToiletCubicle 20 10", "object ToiletCubicle 21 10", "object ToiletCubicle 22 10");
            var panel = Find<ToiletDetailsPanel>();
            var changes = Record(GameSignals.TOILET_OPTION_CHANGED);
            // Before the research, Next leaves the paper at Basic, at $6/day and a 30% stain
            // chance.
            Execute("signal OPEN_TOILET_DETAILS 21 11", "pointer click NextToiletPaperQuality");
            Assert.Equal("Female", Label(panel, "genderLabel"));
            Assert.Equal("Basic", Label(panel, "toiletPaperQualitySelectionLabel"));
            Assert.Equal("$6/day", Label(panel, "costPerDayLabel"));
            Assert.Equal("30%", Label(panel, "poopStainsChanceValueLabel"));
            // The gender switch turns the zone to male; after the research, Next reaches Soft
            // paper at $12/day.
            Execute("pointer click SelectNextGender", "CompleteResearch \"QualityToiletPaper\"", "signal OPEN_TOILET_DETAILS 21 11", "pointer click NextToiletPaperQuality");
            Assert.Same(Gender.MALE, Zone(21, 11).Gender);
            Assert.Equal("$12/day", Label(panel, "costPerDayLabel"));
            Assert.Equal(ToiletPaperQuality.SOFT.id, Zone(21, 11).GetComponent<ToiletPaper>().ToiletPaperQualityId);
            Assert.NotEmpty(changes);
        }

        [Fact]
        public void LoungesShowCostsAndCoffeeAndTheReportCountsTheirObjects()
        {
            // The first scenario doubles electricity costs and makes water's one and a half.
            Execute("click ScenarioHandler.PlayScenario", "zone FacultyLoungeZone 10 10 13 13", "object CoffeeMachine 10 10", "object Sofa 12 12", "object Microwave 13 10",
                "signal OPEN_FACULTY_LOUNGE_DETAILS 11 11", "pointer click SelectNext", "zone StaffLoungeZone 20 10 22 12", "signal OPEN_STAFF_LOUNGE_DETAILS 21 11");
            var panel = Find<FacultyLoungeDetailsPanel>();
            // The panel counts the required objects, the report every object.
            Assert.Equal("$6/day", Label(panel, "electricityCostLabel"));
            Assert.Equal("$2/day", Label(panel, "waterCostLabel"));
            // SelectNext on the faculty lounge picks brewed coffee, while the untouched staff
            // lounge keeps instant coffee.
            Assert.Equal(CoffeeChoice.BREWED.IntId, GameQueries.GET_FACULTY_COFFEE_CHOICE.Execute(Zone(11, 11).Id));
            Assert.Equal(CoffeeChoice.INSTANT.IntId, GameQueries.GET_STAFF_LOUNGE_COFFEE_CHOICE.Execute(Zone(21, 11).Id));
            Execute("signal OPEN_FACULTY_LOUNGE_REPORT");
            var row = Find<FacultyLoungeReportHandler>().GetComponentInChildren<FacultyLoungeReportGridRow>();
            // One coffee machine, one sofa, no TV and one microwave.
            Assert.Equal((1, 1, 0, 1), (row.CoffeeMachine, row.Sofa, row.Tv, row.Microwave));
            // Each kind's costs are modified once: the coffee machine's 6 and 2, the microwave's 4.
            Assert.Equal((10, 2), (row.ElectricityCost, row.WaterCost));
            Assert.Same(CoffeeChoice.BREWED, row.CoffeeChoice);
        }

        [Fact]
        public void ActivityHallShowsTodaysAndTomorrowsActivityAndOfficesTheirDelinquents()
        {
            Execute("zone ActivityHallZone 30 10 33 13", "signal OPEN_ACTIVITY_HALL_DETAILS 31 11", "AddStudents 1 2", "AddDelinquentStudents 1 1 1",
                "zone OfficeZone 40 10 43 13", "signal OPEN_VICE_PRINCIPAL_ZONE_DETAILS 41 11");
            var hall = Find<ActivityHallDetailsPanel>();
            // Today has a bake sale and nothing is set for tomorrow.
            Assert.Equal(("Bake Sale", "No activity"), (Label(hall, "currentActivity"), Label(hall, "nextActivity")));
            var office = Find<PrincipalZoneDetailsPanel>();
            // The office zone's panel is headed as the vice principal's office and counts the one
            // delinquent student added above.
            Assert.Equal(("Vice Principal's Office", "1"), (Label(office, "headerLabel"), Label(office, "delinquentStudents")));
        }

        [Fact]
        public void ClinicDetailsRowFollowsItsZoneAndALoadClosesIt()
        {
            Execute("zone ClinicZone 10 10 14 14", "signal OPEN_CLINIC_DETAILS 11 11");
            var handler = Find<ZoneDetailsHandler>();
            // The details row sits at the centre of tile (12, 12), the middle of the zone's 10..14
            // span.
            Assert.Equal(TileUtils.ResolveTile(new IntVector2(12, 12)).Cell.centerWorldPosition, handler.transform.position);
            var closes = Record(GameSignals.CLOSE_CLINIC_DETAILS);
            // The start of a load must close the open clinic details.
            Execute("signal DESERIALIZATION_STARTED");
            Assert.NotEmpty(closes);
        }

        [Fact]
        public void MedicinePaperCoffeeAndNursesComeBackWithALoad()
        {
            NewGame();
            Execute("zone ClinicZone 10 10 13 13", "zone ToiletZone 20 10 22 12", "zone StaffLoungeZone 30 10 32 12", "signal HIRE_NURSE");
            var medicine = Zone(10, 10).GetComponent<ClinicMedicine>();
            var paper = Zone(20, 10).GetComponent<ToiletPaper>();
            var coffee = Zone(30, 10).GetComponent<CoffeeZone>();
            (medicine.MedicineQualityId, paper.ToiletPaperQualityId, coffee.CoffeeChoiceId) = (2, 1, 2);
            // The callback zeroes all three values and fires the only nurse, yet afterwards the
            // saved values and one nurse are expected.
            SaveAndLoad(() =>
            {
                (medicine.MedicineQualityId, paper.ToiletPaperQualityId, coffee.CoffeeChoiceId) = (0, 0, 0);
                Execute("signal FIRE_NURSE");
            });
            Assert.Equal(2, Zone(10, 10).GetComponent<ClinicMedicine>().MedicineQualityId);
            Assert.Equal(1, Zone(20, 10).GetComponent<ToiletPaper>().ToiletPaperQualityId);
            // The coffee choice is read through the staff lounge query instead of the component.
            Assert.Equal(2, GameQueries.GET_STAFF_LOUNGE_COFFEE_CHOICE.Execute(Zone(30, 10).Id));
            Assert.Equal(1, GameQueries.GET_NURSE_COUNT.Execute());
        }
    }
}
