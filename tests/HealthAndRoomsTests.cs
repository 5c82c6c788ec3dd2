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
        public HealthAndRoomsTests()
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
            Execute("signal DESERIALIZATION_DONE", "AddStudents 1 3", "AddStudents 2 1", "zone CommonAreaZone 4 3 6 5", "period PE 6 14 4 3");
            var sick = TypeUtils.Instantiate<StudentsWillGetSick>(new ClassData(typeof(StudentsWillGetSick).FullName, new NamedVariable[] { new NamedInt("sickCount", 3), new NamedString("customTextId", "") }));
            sick.Apply();
            Student[] students = Engine.FindObjectsOfType<Student>();
            Assert.Equal(3, students.Count(s => s.Health.IsSick));
            Assert.Equal(3, GameQueries.GET_TOTAL_SICK_COUNT.Execute());
            Assert.Equal(3, GameQueries.GET_SICK_COUNT_BY_YEAR_LEVEL.Execute(1) + GameQueries.GET_SICK_COUNT_BY_YEAR_LEVEL.Execute(2));
            // Nobody is left to fall sick but the fourth.
            sick.Apply();
            Assert.Equal(4, GameQueries.GET_TOTAL_SICK_COUNT.Execute());

            var report = Find<SickStudentsReportHandler>();
            Execute("signal OPEN_AMBULANCE_PANEL");
            for (int i = 0; i < 6; i++)
            {
                report.IncreaseAmbulanceStudents();
            }
            report.DecreaseAmbulanceStudents();
            Assert.Equal("3", Get<InputField>(report, "ambulanceStudentsInput").text);
            Assert.Equal("$600", Label(report, "ambulanceStudentsCost"));
            int funds = GameQueries.GET_FUNDS.Execute();
            var listed = Record(GameSignals.ADD_STUDENT_TO_AMBULANCE);
            report.CallAmbulance();
            Assert.Equal(funds - 600, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(3, listed.Count);
            Engine.RunFor(6f);
            Assert.True(GameQueries.IS_AMBULANCE_PARKED.Execute());

            // One recovers at home, another is cured.
            students[0].Health.StartRecoveryAtHome();
            students[1].Health.Cure();
            Assert.Equal("1", Label(report, "sickAtHomeCount"));
            Assert.Equal("2", Label(report, "sickInSchoolCount"));
            Assert.Equal(3, GameQueries.GET_TOTAL_SICK_COUNT.Execute());
        }

        [Fact]
        public void AmbulanceTypedCountIsBoundedByTheSickAtSchool()
        {
            Execute("AddStudents 1 2");
            TypeUtils.Instantiate<StudentsWillGetSick>(new ClassData(typeof(StudentsWillGetSick).FullName, new NamedVariable[] { new NamedInt("sickCount", 5), new NamedString("customTextId", "") })).Apply();
            var report = Find<SickStudentsReportHandler>();
            Execute("signal OPEN_AMBULANCE_PANEL", "type SickStudentsReportHandler 9");
            Assert.Equal("2", Get<InputField>(report, "ambulanceStudentsInput").text);
            Execute("type SickStudentsReportHandler x");
            Assert.Equal("0", Get<InputField>(report, "ambulanceStudentsInput").text);
            Assert.False(Get<Button>(report, "callAmbulanceButton").interactable);
        }
    }
}
