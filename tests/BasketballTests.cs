using System;
using System.Collections.Generic;
using Common;
using Common.Fsm;
using Common.Math;
using Common.Query;
using GoapBrain;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Basketball games: students in a period at a court sign up with the court's game,
    /// are drafted into two teams and get ready; the game gives the ball inbound (to the referee
    /// when there is a ready one), passes it, shoots at the ring, and the ball goes to the ground
    /// or is rebounded; the hour's change ends the game; a removed court's ball goes back to its
    /// pool.
    /// </summary>
    public class BasketballTests : World
    {
        /// <summary>A step of a tenth of a second, so that the game's waits and flights run in fewer frames.</summary>
        private const float LONG_STEP = 0.1f;

        /// <summary>The court's object stands on this tile, in the middle of the court zone.</summary>
        private static readonly IntVector2 COURT_TILE = new IntVector2(13, 12);

        public BasketballTests()
        {
            Engine.Frame();
        }

        /// <summary>A usable court zone from (10, 10) to (16, 14) with its court and drinking fountain; returns its game.</summary>
        private static BasketballGameHandler BuildCourt()
        {
            Host.Program.Execute("zone CourtZone 10 10 16 14");
            Host.Program.Execute($"object BasketballCourt {COURT_TILE.x} {COURT_TILE.y}");
            Host.Program.Execute("object DrinkingFountain 10 10");
            Zone court = TileUtils.ResolveTileGrid().GetTile(COURT_TILE.x, COURT_TILE.y).Zone;
            Assert.True(court.IsUsable);
            return court.GetComponent<BasketballGameHandler>();
        }

        /// <summary>Students who come onto the court's middle tile; the students on the lot.</summary>
        private static List<Student> AddStudents(int count)
        {
            GameSignals.ADD_TRANSFEREE_STUDENTS.Dispatch(new AddTransfereeStudents(1, count, useSpawnPosition: true, spawnPosition: COURT_TILE));
            return QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").ListEntries;
        }

        private static BasketballPlayer Player(Student student) => student.GetComponent<BasketballPlayer>();

        private static string State(BasketballGameHandler handler) => Get<Fsm>(handler, "fsm").GetCurrentState().GetName();

        private static GameObject Ball(BasketballGameHandler handler) => Get<MovableBasketball>(handler, "movableBasketball").transform.gameObject;

        private static bool IsShown(GameObject ball) => ball.GetComponent<SpriteRenderer>().enabled;

        /// <summary>The action that the character's agent runs; null without a plan.</summary>
        private static string CurrentAction(Component character)
        {
            var agent = character.GetComponent<GoapAgent>();
            var plan = Get<List<GoapAction>>(agent, "plan");
            return plan?[Get<int>(agent, "actionIndex")].Name;
        }

        private static bool OnCourt(Component character, BasketballGameHandler handler) => character.transform.position.ResolveTile()?.Zone == handler.Zone;

        /// <summary>Runs in long steps until the condition holds, for at most the seconds given.</summary>
        private static void RunUntil(Func<bool> condition, float maxSeconds)
        {
            Time.fixedStep = LONG_STEP;
            for (float time = 0; time < maxSeconds && !condition(); time += LONG_STEP)
            {
                Engine.Frame();
            }
            Time.fixedStep = Host.Program.STEP;
            Assert.True(condition());
        }

        private static void Run(float seconds)
        {
            Time.fixedStep = LONG_STEP;
            Engine.RunFor(seconds);
            Time.fixedStep = Host.Program.STEP;
        }

        /// <summary>Runs until the game has given its first ball.</summary>
        private static void RunUntilPlaying(BasketballGameHandler handler)
        {
            RunUntil(() => State(handler) == "GiveBall", 40f);
        }

        [Fact]
        public void StudentsInACourtPeriodSignUpAndUpToTenAreDraftedIntoTwoTeamsThatPlayOnceAllAreReady()
        {
            BasketballGameHandler handler = BuildCourt();
            List<Student> students = AddStudents(11);
            Host.Program.Execute("period PE 6 8 13 12");
            Run(0.5f);

            Assert.All(students, student => Assert.True(Player(student).Registered));
            Assert.All(students, student => Assert.Equal("WaitForBasketballDraft", CurrentAction(student)));
            Assert.Equal("WaitBeforePick", State(handler));

            Run(10f);
            List<Student> drafted = students.FindAll(student => Player(student).Drafted);
            Assert.Equal(10, drafted.Count);
            Student left = students.Find(student => !Player(student).Drafted);
            Assert.Equal("WaitPlayersControl", State(handler));

            RunUntilPlaying(handler);
            Assert.All(drafted, student =>
            {
                Assert.True(Player(student).IsReady);
                Assert.True(Player(student).StartPlaying);
                Assert.True(OnCourt(student, handler));
            });
            Run(0.5f);
            Assert.All(drafted, student => Assert.Equal("PlayBasketball", CurrentAction(student)));
            Assert.Equal("WaitForBasketballDraft", CurrentAction(left));
            Assert.False(Player(left).StartPlaying);
            // Five a side: the first five of the drafted list and the last five.
            BasketballTeam team = handler.CurrentTeam;
            Assert.Equal(4, team.maxIndex - team.minIndex);
            Assert.Contains(team.minIndex, new byte[] { 0, 5 });
        }

        [Fact]
        public void TheBallIsHeldInboundThenPassedAndEachShotEitherGoesToTheGroundForTheOtherTeamOrIsRebounded()
        {
            BasketballGameHandler handler = BuildCourt();
            List<Student> students = AddStudents(4);
            Host.Program.Execute("period PE 6 8 13 12");
            RunUntilPlaying(handler);
            GameObject ball = Ball(handler);
            Vector3 courtCenter = TileUtils.ResolveTileGrid().WorldGrid.GetTileCenterWorldPosition(COURT_TILE.x, COURT_TILE.y);

            // The inbounder of the team with the ball holds it, hidden, for a second.
            var carriers = students.FindAll(student => student.GetComponent<TaskDoer>().CarriedItemId == "Basketball");
            Assert.Single(carriers);
            BasketballTeam team = handler.CurrentTeam;
            var players = Get<SimpleList<BasketballPlayer>>(handler, "players");
            int carrierIndex = players.Count;
            while (--carrierIndex >= 0 && players[carrierIndex] != Player(carriers[0]))
            {
            }
            Assert.InRange(carrierIndex, team.minIndex, team.maxIndex);
            Assert.False(IsShown(ball));

            // The ball goes to a random player of the team: another, to whom it flies, or the
            // inbounder, who keeps it and dribbles.
            RunUntil(() => State(handler) != "GiveBall", 2f);
            if (State(handler) == "PassBallInbound")
            {
                Assert.Null(carriers[0].GetComponent<TaskDoer>().CarriedItemId);
                Assert.True(IsShown(ball));
            }
            else
            {
                Assert.Equal("RandomWait", State(handler));
                Assert.Equal("DribblingBasketball", carriers[0].Character.HandsAnimation);
            }

            // Play on until a shot has landed, watching each state that follows a shot.
            var states = new List<string> { State(handler) };
            var teams = new List<byte> { handler.CurrentTeam.staticData.id };
            Vector3 landing = Vector3.zero;
            Time.fixedStep = LONG_STEP;
            for (int frame = 0; frame < 600 && !(states.Contains("Rebound") || states.Contains("GiveBall")); frame++)
            {
                string before = State(handler);
                Engine.Frame();
                if (State(handler) != before)
                {
                    states.Add(State(handler));
                    teams.Add(handler.CurrentTeam.staticData.id);
                    if (before == "Shoot")
                    {
                        landing = ball.transform.position;
                    }
                }
                if (State(handler) == "Shoot")
                {
                    Assert.True(IsShown(ball));
                }
            }
            Time.fixedStep = Host.Program.STEP;

            int shot = states.IndexOf("Shoot");
            Assert.True(shot > 0);
            // Passes lead up to the shot, and the one who has the ball dribbles between them.
            Assert.All(states.GetRange(0, shot), state => Assert.Contains(state, new[] { "PassBallInbound", "RandomWait", "SelectAction", "Pass" }));
            // The shot flies to the ring of the team with the ball: beside the court's middle.
            Assert.Equal(0.494f, Mathf.Abs(landing.x - courtCenter.x), 2);
            Assert.Equal(0.12f, landing.y - courtCenter.y, 2);
            if (states[shot + 1] == "BallToGround")
            {
                // A score: the ball drops and goes, and the other team takes the ball inbound.
                Assert.Equal(new[] { "BallToGround", "GiveBall" }, states.GetRange(shot + 1, 2));
                Assert.NotEqual(teams[shot], teams[shot + 2]);
                Assert.False(IsShown(ball));
            }
            else
            {
                // A miss: a player of either team catches the rebound and dribbles.
                Assert.Equal("Rebound", states[shot + 1]);
                RunUntil(() => State(handler) != "Rebound", 10f);
                Assert.Equal("RandomWait", State(handler));
                Assert.False(IsShown(ball));
                Assert.Single(students.FindAll(student => student.Character.HandsAnimation == "DribblingBasketball"));
            }
        }

        [Fact]
        public void TheDraftNeedsFourStudentsWhoCanPlayAndWaitsAgainUntilThereAre()
        {
            BasketballGameHandler handler = BuildCourt();
            List<Student> students = AddStudents(3);
            Host.Program.Execute("period PE 6 8 13 12");
            Run(11f);
            // Three sign-ups are not enough to start the draft's wait.
            Assert.All(students, student => Assert.True(Player(student).Registered));
            Assert.Equal("WaitTenRegistration", State(handler));

            students = AddStudents(1);
            Student leaving = students[3];
            leaving.Schedule.Add(new ScheduleEntry { SpecialZone = handler.Zone, TimeFrom = 6, TimeTo = 8, SubjectId = "PE" });
            leaving.GetComponent<SatisfactionComponentDataWrapper>().SetDropoutFlag(true);
            Run(11f);
            // A student who will drop out sits the game out, and three are not enough: the draft
            // waits again and no game starts.
            Assert.True(Player(leaving).Registered);
            Assert.False(Player(leaving).Drafted);
            Assert.Equal("WaitBeforePick", State(handler));

            leaving.GetComponent<SatisfactionComponentDataWrapper>().SetDropoutFlag(false);
            Run(10f);
            Assert.All(students, student => Assert.True(Player(student).Drafted));
            Assert.All(students, student => Assert.False(Player(student).StartPlaying));
            RunUntilPlaying(handler);
            Assert.All(students, student => Assert.True(Player(student).StartPlaying));
        }

        [Fact]
        public void TheHoursChangeEndsTheGameAndStudentsWhosePeriodIsOverDoNotSignUpAgain()
        {
            BasketballGameHandler handler = BuildCourt();
            List<Student> students = AddStudents(4);
            Host.Program.Execute("period PE 6 7 13 12");
            var changes = Record(GameSignals.SCHEDULE_CHANGED);
            RunUntilPlaying(handler);
            RunUntil(() => State(handler) == "Pass" || State(handler) == "Shoot", 20f);
            GameObject ball = Ball(handler);
            Assert.True(IsShown(ball));

            RunUntil(() => changes.Count > 0, 60f);
            Assert.Equal(7, changes[0].hour);
            Assert.Equal("WaitTenRegistration", State(handler));
            Assert.False(IsShown(ball));
            Assert.All(students, student =>
            {
                BasketballPlayer player = Player(student);
                Assert.False(player.Registered || player.Drafted || player.IsReady || player.StartPlaying);
                Assert.Null(student.Character.HandsAnimation);
            });
            Run(3f);
            Assert.All(students, student =>
            {
                Assert.False(Player(student).Registered);
                Assert.Null(CurrentAction(student));
            });
        }

        [Fact]
        public void TheTeacherOfAPeriodAtACourtRefereesItsGameHoldingTheBallInboundUntilTheGameEnds()
        {
            // The freshmen's timetable has PE at the court (at 15), and their PE teacher.
            NewGame();
            foreach (string line in new[] { "zone ClassroomZone 150 8 155 13", "object StudentChair 150 8", "object StudentChair 151 8", "object StudentChair 152 8",
                "object StudentChair 153 8", "object OfficeTable 150 11", "object Chalkboard 150 13", "zone CourtZone 140 8 146 12", "object BasketballCourt 143 10",
                "object DrinkingFountain 140 8", "AddStudents 1 4", "mode OpenHireTeacher", "pointer click HireSelectedTeacher" })
            {
                Host.Program.Execute(line);
            }
            BasketballReferee referee = Engine.FindObjectOfType<BasketballReferee>();
            referee.GetComponent<Teacher>().AssignedDepartment = "PE";
            GameSignals.UPDATE_SCHEDULE.Dispatch();
            BasketballGameHandler handler = TileUtils.ResolveTileGrid().GetTile(143, 10).Zone.GetComponent<BasketballGameHandler>();
            var students = QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").ListEntries;

            // At an inbound of its game the referee, ready on the court, holds the ball.
            RunUntil(() => handler.IsRefereeReady && State(handler) == "GiveBall", 600f);
            Assert.Same(referee, handler.Referee);
            Assert.True(OnCourt(referee, handler));
            Assert.Equal("RefereeBasketball", CurrentAction(referee));
            Assert.Equal("Basketball", referee.TaskDoer.CarriedItemId);
            Assert.All(students, student => Assert.Null(student.GetComponent<TaskDoer>().CarriedItemId));

            RunUntil(() => State(handler) != "GiveBall", 2f);
            Assert.Null(referee.TaskDoer.CarriedItemId);
            Assert.Equal("PassBallInbound", State(handler));
            Assert.True(IsShown(Ball(handler)));

            var changes = Record(GameSignals.SCHEDULE_CHANGED);
            RunUntil(() => changes.Count > 0, 60f);
            Assert.False(referee.IsReady);
            Assert.Null(referee.TaskDoer.CarriedItemId);
            Assert.Equal("WaitTenRegistration", State(handler));
        }

        [Fact]
        public void ARemovedCourtsBallGoesBackToItsPoolForTheNextCourt()
        {
            BasketballGameHandler handler = BuildCourt();
            GameObject ball = Ball(handler);
            Assert.True(ball.activeSelf);
            Assert.False(IsShown(ball));

            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(handler.Zone.Id, ZoneType.COURT.Id));
            Assert.False(ball.activeSelf);

            Host.Program.Execute("zone CourtZone 30 10 36 14");
            var next = TileUtils.ResolveTileGrid().GetTile(30, 10).Zone.GetComponent<BasketballGameHandler>();
            Assert.Same(ball, Ball(next));
            Assert.True(ball.activeSelf);
        }
    }
}
