using Common;
using Game;
using Game.Basketball;
using GoapBrain;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The basketball games' part of the scene: the pool of the balls that fly between the
    /// players, the courts' game handlers' manager, and the actions of the players (the students)
    /// and of the referee (a teacher) in their domains.
    /// </summary>
    public static class BasketballScene
    {
        /// <summary>The ball's prefab, as the ball pool asks for it.</summary>
        public const string BALL_PREFAB = "MovableBasketball";

        // The conditions of the players' and the referee's domains.
        public const string PLAYER_REGISTERED = "IsBasketballPlayerRegistered";
        public const string DRAFTED = "IsDraftedToPlayBasketball";
        public const string READY_TO_PLAY = "IsReadyToPlayBasketball";
        public const string PLAYING_STARTED = "IsPlayingStarted";
        public const string REFEREE_REGISTERED = "IsBasketballRefereeRegistered";
        public const string REFEREE_READY = "IsBasketballRefereeReady";
        public const string COURT_PERIOD = "IsCourtPeriod";

        /// <summary>The agent's variable that holds the kind of zone a character walks to before it is ready.</summary>
        private const string COURT_ZONE_TYPE = "CourtZoneType";

        public static GameObject Load()
        {
            var root = Scene.Create("Basketball");

            var balls = Scene.Create("MovableBasketballPool", root.transform);
            Scene.Add<MovableBasketballPool>(balls, "pool", Scene.Add<PrefabManager>(balls, "prefabs", new[] { BallPrefab() }));

            var games = Scene.Create("BasketballGames", root.transform);
            Scene.Add<BasketballGameHandlerManager>(games, "zoneType", ZoneType.COURT.Id);

            foreach (var go in new[] { balls, games })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>The ball that a court's game moves: its sprite (blank art), hidden until thrown.</summary>
        private static GameObject BallPrefab()
        {
            var prefab = Scene.Create(BALL_PREFAB);
            prefab.AddComponent<SwarmItem>();
            prefab.AddComponent<PackedSprite>().Change("Basketball");
            return prefab;
        }

        /// <summary>
        /// The students' domain: in a period at a court a student is in class by playing
        /// basketball there. It signs up with the court's game and wanders on the court until the
        /// draft; once drafted, it walks onto the court and reports ready; once the game starts,
        /// it plays, moving about the half of the team that has the ball. A student who is not
        /// drafted keeps wandering on the court. Out of such a period the sign-up fails, and the
        /// student has nothing to do.
        /// </summary>
        public static GoapDomain AddStudentActions(GoapDomain domain, string inClassGoal)
        {
            domain.AddConditionResolver(PLAYER_REGISTERED, new IsBasketballPlayerRegistered());
            domain.AddConditionResolver(DRAFTED, new IsDraftedToPlayBasketball());
            domain.AddConditionResolver(READY_TO_PLAY, new IsReadyToPlayBasketball());
            domain.AddConditionResolver(PLAYING_STARTED, new IsPlayingStarted());
            domain.AddAction("SignUpForBasketball")
                .AddPrecondition(PLAYER_REGISTERED, false)
                .AddEffect(PLAYER_REGISTERED, true)
                .AddAtomAction(new RegisterToPlayBasketball());
            domain.AddAction("WaitForBasketballDraft")
                .AddPrecondition(PLAYER_REGISTERED, true)
                .AddPrecondition(DRAFTED, false)
                .AddEffect(inClassGoal, true)
                .AddAtomAction(new MoveAroundInCourt());
            domain.AddAction("GetReadyToPlayBasketball")
                .AddPrecondition(DRAFTED, true)
                .AddPrecondition(READY_TO_PLAY, false)
                .AddEffect(READY_TO_PLAY, true)
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString(COURT_ZONE_TYPE, ZoneType.COURT.Id) })
                .AddAtomAction(new MarkReadyToPlayBasketball());
            domain.AddAction("WaitForBasketballGame")
                .AddPrecondition(READY_TO_PLAY, true)
                .AddPrecondition(PLAYING_STARTED, false)
                .AddEffect(inClassGoal, true)
                .AddAtomAction(new MoveAroundInCourt());
            domain.AddAction("PlayBasketball")
                .AddPrecondition(PLAYING_STARTED, true)
                .AddEffect(inClassGoal, true)
                .AddAtomAction(new MoveAroundInCourt());
            return domain;
        }

        /// <summary>
        /// Adds the teachers' refereeing: in a period at a court the teacher referees its game. It
        /// registers with the court's game, walks onto the court and gets ready, then moves about
        /// the court; a ready referee holds the ball at each inbound.
        /// </summary>
        public static GoapDomain AddRefereeActions(GoapDomain domain, string goal)
        {
            domain.AddConditionResolver(COURT_PERIOD, new IsScheduledAtZoneType { zoneType = new NamedString("zoneType", ZoneType.COURT.Id) });
            domain.AddConditionResolver(REFEREE_REGISTERED, new IsBasketballRefereeRegistered());
            domain.AddConditionResolver(REFEREE_READY, new IsBasketballRefereeReady());
            domain.AddAction("RegisterAsBasketballReferee")
                .AddPrecondition(REFEREE_REGISTERED, false)
                .AddEffect(REFEREE_REGISTERED, true)
                .AddAtomAction(new RegisterBasketballReferee());
            domain.AddAction("GetReadyToReferee")
                .AddPrecondition(REFEREE_REGISTERED, true)
                .AddPrecondition(REFEREE_READY, false)
                .AddEffect(REFEREE_READY, true)
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString(COURT_ZONE_TYPE, ZoneType.COURT.Id) })
                .AddAtomAction(new MarkBasketballRefereeReady());
            domain.AddAction("RefereeBasketball")
                .AddPrecondition(COURT_PERIOD, true)
                .AddPrecondition(REFEREE_READY, true)
                .AddEffect(goal, true)
                .AddAtomAction(new MoveAroundInCourt());
            return domain;
        }

        /// <summary>
        /// A student's parts that a game reads: what it carries (the ball), whether it will drop
        /// out, and its player's state.
        /// </summary>
        public static void AddPlayer(GameObject studentPrefab)
        {
            Scene.Add<TaskDoer>(studentPrefab);
            Scene.Add<SatisfactionComponentDataWrapper>(studentPrefab);
            Scene.Add<BasketballPlayer>(studentPrefab);
        }
    }
}
