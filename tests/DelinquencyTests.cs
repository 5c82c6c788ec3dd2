/*
 * Tests the delinquency groups, counsellors and their sessions, forced and need-driven dropouts,
 * thought bubbles and student relationships. Each test drives the game through the host's command
 * lines (zones, objects, pointer clicks, signals) and then checks UI labels, game queries or the
 * latest notification. Each test class's constructor starts a new game, and xUnit builds a new
 * instance for every fact, so no fact sees another's state. Time passes only through RunMinutes or
 * explicit engine frames. Save round trips write a handler into an XmlWriter and read it back with
 * SimpleXmlReader.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The delinquency group panel, the counselors and their sessions.
    /// </summary>
    public class DelinquencyTests : World
    {
        public DelinquencyTests()
        {
            // xUnit calls this constructor once per fact, so each fact starts from its own fresh
            // game.
            NewGame();
        }

        /// <summary>
        /// Runs the lines in order with no engine frames in between, so a line whose effect needs
        /// frames to show must be followed by RunMinutes before anything is asserted.
        /// </summary>
        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        /// <summary>
        /// GameObject.Find returns only active objects and gives null otherwise, so a missing or
        /// hidden label fails the test with a NullReferenceException rather than a string mismatch.
        /// </summary>
        private static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

        /// <summary>Runs the clock that many game minutes, a minute a frame.</summary>
        private static void RunMinutes(int minutes)
        {
            // The step is raised only for this run and set back to Host.Program.STEP afterwards,
            // so later command lines run at the host's normal step.
            Time.fixedStep = 1f;
            Engine.RunFor(minutes);
            Time.fixedStep = Host.Program.STEP;
        }

        private static void HireCounselor()
        {
            // Builds an office with an admin table, fax and file cabinet inside the 10..14 zone,
            // then drags the hire tool over the single tile 11,11 inside it; callers complete the
            // Counseling research first, and the next test expects exactly one counselor from
            // this.
            Execute("zone OfficeZone 10 10 14 14", "object AdminTable 10 10", "object Fax 12 10", "object FileCabinet 10 12",
                "mode HireCounselor", "drag 11 11 11 11");
        }

        [Fact]
        public void TheGroupPanelMovesDelinquentsWithinTheDetentionSeatsAndSavesTheDefaultGroups()
        {
            // The classroom's two student chairs give detention its two seats, and the bully group
            // panel is opened at the end.
            Execute("CompleteResearch \"DetentionRooms\"", "zone ClassroomZone 20 20 25 25", "object StudentChair 20 20", "object StudentChair 21 20",
                "object OfficeTable 20 23", "object Chalkboard 20 25", "signal OPEN_CLASSROOM_DETAILS 21 21", "pointer click DetentionToggle",
                "AddDelinquentStudents 1 3 2", "pointer click OpenGroupBully");
            // By default new bullies go to detention while its two seats last; the third waits.
            Assert.Equal("2/2", Label("GroupDetentionSeats"));
            Assert.Equal("1", Label("GroupUnassignedCount"));

            // Selecting the detention row and moving up takes one bully out of a seat (2/2 to 1/2,
            // one to two unassigned); moving all down refills only the free seat, so one still
            // waits.
            Execute("pointer click GroupRowDetention", "pointer click MoveDelinquentsUp");
            Assert.Equal("1/2", Label("GroupDetentionSeats"));
            Assert.Equal("2", Label("GroupUnassignedCount"));
            Execute("pointer click MoveAllDelinquentsDown");
            Assert.Equal("2/2", Label("GroupDetentionSeats"));
            Assert.Equal("1", Label("GroupUnassignedCount"));

            // At eight the unassigned bully is reported; the notice opens the panel at its type.
            RunMinutes(125);
            Assert.Contains("not assigned", NotificationManager.Notifications.Last().text);

            // The counselling default sends new bullies there, and survives a save and a load.
            Execute("pointer click DefaultCounseling", "AddDelinquentStudents 1 1 2");
            Assert.Equal(1, GameQueries.GET_DELINQUENTS_GROUP_COUNT.Execute(DelinquencyGroupType.COUNSELING.Id));
            var handler = Find<DelinquencyGroupHandler>();
            // Wraps the handler's output in an element named after it, the same shape the
            // persistence layer writes, so Children[0] below is that element.
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("DelinquencyGroupHandler");
                handler.Serialize(writer);
                writer.WriteEndElement();
            }
            // Setting the default back to detention before loading means the assertion below
            // passes only if Deserialize restores counselling.
            handler.DefaultAssignment.SetAssignment(DelinquencyType.BULLY, DelinquencyGroupType.DETENTION);
            handler.Deserialize(SimpleXmlReader.Read(text.ToString()).Children[0]);
            Assert.Equal(DelinquencyGroupType.COUNSELING, DelinquencyManager.GET_DEFAULT_DELINQUENCY_GROUP_TYPE.Execute(DelinquencyType.BULLY));
        }

        [Fact]
        public void DelinquentsInCounsellingWithoutACounselorAreReportedAtSeven()
        {
            // Moving the rowdy delinquent into counselling with no counselor hired leaves the
            // group without anyone to run its sessions.
            Execute("CompleteResearch \"Counseling\"", "AddDelinquentStudents 1 1 1", "pointer click OpenGroupRowdy",
                "pointer click GroupRowCounseling", "pointer click MoveAllDelinquentsDown");
            Assert.Equal("0", Label("GroupCounselorCount"));
            // 65 minutes is enough to reach the seven o'clock check, whose notice is the last one.
            RunMinutes(65);
            Assert.Contains("no counselor", NotificationManager.Notifications.Last().text);
        }

        [Fact]
        public void AHiredCounselorCounselsTheWaitingDelinquentsOneAtATime()
        {
            Execute("CompleteResearch \"Counseling\"");
            HireCounselor();
            Assert.Equal(1, GameQueries.GET_COUNSELOR_COUNT.Execute());
            // Two delinquents are added here, as the office panel's count of 2 below confirms;
            // both are moved into counselling.
            Execute("AddDelinquentStudents 1 2 1", "pointer click OpenGroupRowdy", "pointer click GroupRowCounseling", "pointer click MoveAllDelinquentsDown");
            // After five minutes one delinquent is in a session with the single counselor and the
            // other is counted as waiting.
            RunMinutes(5);
            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("1", Label("DelinquencyReportSessionsCounselors"));
            Assert.Equal("1", Label("DelinquencyReportSessionsWaiting"));

            // The office's panel shows its costs and the delinquents.
            Execute("mode ZoneEdit", "drag 11 11 11 11");
            Assert.Equal("2", Label("OfficeDelinquentStudents"));
            Assert.Equal("$2/day", Label("ElectricityCost"));

            // A session wears the hold down until the student is no longer a delinquent; the next one follows.
            RunMinutes(110);
            Assert.Equal(1, GameQueries.GET_DELINQUENTS_COUNT.Execute());
            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("0", Label("DelinquencyReportSessionsWaiting"));
            // Another 105 minutes finishes the second session, and the report then shows no
            // current session.
            RunMinutes(105);
            Assert.Equal(0, GameQueries.GET_DELINQUENTS_COUNT.Execute());
            Execute("signal OPEN_DELINQUENCY_REPORT");
            Assert.Equal("No session", Label("SessionStudent"));
        }

        [Fact]
        public void ALoadedCounselorKeepsItsOfficeAndItsSessions()
        {
            Execute("CompleteResearch \"Counseling\"");
            HireCounselor();
            Execute("AddDelinquentStudents 1 2 1", "pointer click OpenGroupRowdy", "pointer click GroupRowCounseling", "pointer click MoveAllDelinquentsDown");
            RunMinutes(5);
            // Records where the output stands and returns only the text printed by the two
            // commands, so the comparison before and after the load ignores earlier output.
            string Sessions()
            {
                int start = Output.Length;
                Execute("signal OPEN_DELINQUENCY_REPORT", "show CounselorSessionDisplay");
                return Output.Substring(start);
            }
            string before = Sessions();
            // The display shows the student in session (its portrait body) and the one delinquent
            // still waiting.
            Assert.Contains("StudentPortraitBody", before);
            Assert.Contains("DelinquencyReportSessionsWaiting: 1", before);
            SaveAndLoad();
            // The same text after SaveAndLoad means the counselor, its office, its session and the
            // waiting count all come back as they were.
            Assert.Equal(before, Sessions());
            // In its office, the session goes on to its end.
            RunMinutes(100);
            Assert.Equal(1, GameQueries.GET_DELINQUENTS_COUNT.Execute());
        }

        /// <summary>The texts of the active rows of a satisfaction list.</summary>
        private static string[] Rows(string list) => GameObject.Find(list).transform.Cast<Transform>().Select(child => child.GetComponent<SatisfactionRowEntry>())
            .Where(row => row.gameObject.activeSelf).Select(row => Get<Text>(row, "thought").text + " " + row.Count).ToArray();

        [Fact]
        public void AForcedDropoutCostsPrestigeIsNotifiedAndCountedInTheSatisfactionReport()
        {
            // Four freshmen start the school year; five minutes later the prestige value used as
            // the baseline has settled.
            Execute("AddStudents 1 4", "signal START_SCHOOL_YEAR");
            RunMinutes(5);
            int prestige = GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute();
            Execute("ForceDropOut");
            RunMinutes(2);
            // A forced dropout costs 2 prestige and counts as one dropped-out freshman.
            Assert.Equal(prestige - 2, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
            Assert.Equal(1, GameQueries.GET_DROPPED_OUT_FRESHMEN_COUNT.Execute());
            Assert.Contains("dropped out", NotificationManager.Notifications.Last().text);
            RunMinutes(60);
            Execute("signal OPEN_SATISFACTION_REPORT");
            // Each row reads as its thought text, a space, then its count; the three students who
            // stayed are counted as happy with hunger.
            Assert.Single(Rows("DropoutThoughts"));
            Assert.Contains("Happy with hunger 3", Rows("HappyThoughts"));
        }

        [Fact]
        public void UnmetNeedsMakeStudentsUnhappyAndOnlyTheDailyAllowanceDropsOut()
        {
            Execute("AddStudents 1 4", "signal START_SCHOOL_YEAR");
            RunMinutes(5);
            foreach (Student student in Engine.FindObjectsOfType<Student>())
            {
                // Every student's fun need is emptied, so all four have the same unmet need.
                student.Needs.GetNeedAt(SatisfactionNeedType.FUN.Id).Value = 0f;
            }
            // Nine hours of game time, checked below against the one-a-day dropout limit.
            RunMinutes(60 * 9);
            Execute("signal OPEN_SATISFACTION_REPORT");
            // Four students, five in a hundred of them and one more may leave a day.
            Assert.Equal(1, GameQueries.GET_DROPPED_OUT_FRESHMEN_COUNT.Execute());
            Assert.Contains("Unhappy with fun 3", Rows("UnhappyThoughts"));
        }

        [Fact]
        public void StudentsGetCrushesConfessThemAndBecomeCouplesOrHeartbroken()
        {
            // Students in school all day, on a free period.
            Execute("AddStudents 1 6", "signal START_SCHOOL_YEAR", "zone CommonAreaZone 30 30 34 34");
            // Six minutes lets the school year start before the recess period is set.
            RunMinutes(6);
            Execute("period Recess 6 16 31 31");
            // The actors are collected once here; the assertions below look only at these
            // components, not at any created later.
            var actors = Engine.FindObjectsOfType<StudentRelationshipActorComponent>();
            RunMinutes(60);
            // At most two crushes a day for the freshmen (one for each twenty of them, and the last slot).
            Assert.InRange(actors.Count(actor => actor.Role == StudentRelationshipRole.CRUSH), 1, 2);
            // Three more days, each with a day change, a short settle, a fresh recess period and
            // three hours of it, give the crushes time to be confessed.
            for (int day = 0; day < 3; day++)
            {
                Execute("signal TRANSITION_TO_NEXT_DAY");
                RunMinutes(5);
                Execute("period Recess 6 16 31 31");
                RunMinutes(180);
            }
            Assert.Contains(actors, actor => actor.Role == StudentRelationshipRole.COUPLE || actor.Role == StudentRelationshipRole.HEART_BROKEN);
            // A couple's partners know each other.
            Assert.All(actors.Where(actor => actor.Role == StudentRelationshipRole.COUPLE), actor => Assert.Same(actor, actor.OtherParty.OtherParty));
        }
    }

    /// <summary>
    /// A sick student's health in its satisfaction and dropouts, and the unhappy thought.
    /// </summary>
    public class SatisfactionTests : World
    {
        /// <summary>
        /// The splash screen is passed before the new game is started.
        /// </summary>
        public SatisfactionTests()
        {
            PassSplash();
            NewGame();
        }

        /// <summary>
        /// Same as the delinquency tests' helper: the step is set back to the host's value after
        /// the run.
        /// </summary>
        private static void RunMinutes(int minutes)
        {
            Time.fixedStep = 1f;
            Engine.RunFor(minutes);
            Time.fixedStep = Host.Program.STEP;
        }

        [Fact]
        public void AfterTheFluSeasonTheSickStudentsHealthCountsInTheirSatisfactionAndDropouts()
        {
            // Opens the flu season event through the events browser and picks its first option,
            // one command line at a time with no frames in between.
            foreach (string line in new[] { "AddStudents 1 4", "signal START_SCHOOL_YEAR", "pointer click EventsBrowserButton", "wait 1",
                "type GameEventsBrowserHandler FluSeason", "pointer click Open", "pointer click Option1/Select" })
            {
                Host.Program.Execute(line);
            }
            // Ten hours let the illness run and the day's single dropout happen.
            RunMinutes(60 * 10);
            Host.Program.Execute("signal OPEN_SATISFACTION_REPORT");
            // Some fell sick with no harm done by a cause (the first, food, stands for it); one a day may leave.
            Assert.Equal(1, GameQueries.GET_DROPPED_OUT_FRESHMEN_COUNT.Execute());
            // Only the thought texts are compared here, without the counts.
            var rows = GameObject.Find("UnhappyThoughts").transform.Cast<Transform>().Select(child => child.GetComponent<SatisfactionRowEntry>())
                .Where(row => row.gameObject.activeSelf).Select(row => Get<Text>(row, "thought").text);
            Assert.Contains("Unhappy with the food making them sick", rows);
        }

        [Fact]
        public void AStudentThinksOfTheNeedItIsLeastSatisfiedWithOrOfWhatMadeItSick()
        {
            Host.Program.Execute("AddStudents 1 2");
            Host.Program.Execute("signal START_SCHOOL_YEAR");
            Student[] students = Engine.FindObjectsOfType<Student>();
            // The first student lacks fun and the second has no health, so each should think of a
            // different cause.
            students[0].Needs.GetNeedAt(SatisfactionNeedType.FUN.Id).Value = 0f;
            students[1].Health.InternalValue = 0f;
            var thoughts = new[] { new HashSet<string>(), new HashSet<string>() };
            // Frames are stepped by hand so the bubbles can be sampled after every frame; the step
            // is set back once the loop ends.
            Time.fixedStep = 1f;
            for (int minute = 0; minute < 60 * 6; minute++)
            {
                Engine.Frame();
                for (int i = 0; i < students.Length; i++)
                {
                    var bubble = students[i].ThoughtBubbleHandler;
                    // An icon is recorded only while its bubble is shown, so each set holds every
                    // thought the student displayed during the six hours.
                    if (Get<GameObject>(bubble, "bubble").activeSelf)
                    {
                        thoughts[i].Add(Get<SpriteRenderer>(bubble, "icon").sprite.name);
                    }
                }
            }
            Time.fixedStep = Host.Program.STEP;
            Assert.Contains("Fun", thoughts[0]);
            // The sick student's icon names the cause of its sickness, which is food here.
            Assert.Contains("HealthFood", thoughts[1]);
        }
    }
}
