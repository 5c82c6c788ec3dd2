/*
 * Runs one court's basketball game as a state machine ticked by Update. Once at least four players
 * have registered, it waits ten seconds and drafts up to ten who can play into teams; when every
 * drafted player reports ready through NotifyReady, the game starts. Play loops through an inbound
 * hand-off, random pauses, passes and shots: a score drops the ball and switches possession, a
 * miss leads to a rebound with a coin-flip team switch. A missing player leads to a short wait and
 * a team switch. StopGame resets everyone and returns to waiting for registrations.
 */
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Signal;
using System.Collections.Generic;
using UnityEngine;


namespace Game
{
    public class BasketballGameHandler : ZoneComponentAdapter
    {
        public const int MAX_PLAYERS = 10;
        private const string WAIT_REGISTRATION = "WaitTenRegistration";
        private const string ENOUGH_STUDENTS_REGISTERED = "TenStudentsRegistered";

        private const int MIN_PLAYER_COUNT = 4;
        private const int MAX_PLAYER_COUNT = 10;

        /// <summary>
        /// Every registered player, drafted or not; Register rejects duplicates.
        /// </summary>
        private readonly SimpleList<BasketballPlayer> availablePlayers = new SimpleList<BasketballPlayer>();
        private readonly SimpleList<int> playerIds = new SimpleList<int>(10);
        /// <summary>
        /// The drafted players, refilled by PickPlayers and handed to the team handler.
        /// </summary>
        private readonly SimpleList<BasketballPlayer> players = new SimpleList<BasketballPlayer>(10);
        private readonly Fsm fsm = new Fsm(nameof(BasketballGameHandler));

        private const string FINISHED = "Finished";
        private const string PASS_SELECTED = "PassSelected";
        private const string SHOOT_SELECTED = "ShootSelected";
        private const string SCORE = "Score";
        private const string MISSED = "Missed";
        private const string SUCCESS = "Success";
        private const string FAILED = "Failed";
        private const string INVALID_PLAYER = "InvalidPlayer";

        private const float WAIT_BEFORE_PICK_DURATION = 10f;

        private BasketballReferee referee;
        private BasketballTeamHandler teamHandler;

        /// <summary>
        /// The player holding the ball, moved on when a pass starts or a rebound is assigned.
        /// </summary>
        private BasketballPlayer playerWithBall;
        private MovableBasketball movableBasketball;

        private FsmState waitRegistration;
        private FsmState waitPlayersReady;
        private HoldBallInbound holdBallInboundAction;
        /// <summary>
        /// A struct held by value, so calls through this field update its own shoot weight.
        /// </summary>
        private BasketballActionSelector actionSelector;

        public BasketballGameHandler()
        {
            // The ball object comes from a query and stays hidden until a player takes it.
            movableBasketball = new MovableBasketball(GameQueries.GET_MOVABLE_BASKETBALL.Execute());
            movableBasketball.Hide();
            PrepareFsm();
        }


        private void PrepareFsm()
        {
            waitRegistration = fsm.AddState(WAIT_REGISTRATION);
            var waitBeforePick = fsm.AddState("WaitBeforePick");
            var pickPlayers = fsm.AddState("PickPlayers");
            waitPlayersReady = fsm.AddState("WaitPlayersControl");
            var startGame = fsm.AddState("StartGame");

            var giveBall = fsm.AddState("GiveBall");
            var passBallInbound = fsm.AddState("PassBallInbound");
            var randomWait = fsm.AddState("RandomWait");
            var selectAction = fsm.AddState("SelectAction");
            var pass = fsm.AddState("Pass");
            var shoot = fsm.AddState("Shoot");
            var ballToGround = fsm.AddState("BallToGround");
            var waitBeforeSwitch = fsm.AddState("WaitBeforeSwitch");
            var switchCurrentTeam = fsm.AddState("SwitchCurrentTeam");
            var rebound = fsm.AddState("Rebound");


            // Given as the middle delegate rather than the first, so the count is checked again
            // while the state is active, until four players have registered.
            waitRegistration.AddAction(new FsmDelegateAction(waitRegistration, null, owner =>
            {
                if (availablePlayers.Count >= MIN_PLAYER_COUNT)
                {
                    waitRegistration.SendEvent(ENOUGH_STUDENTS_REGISTERED);
                }
            }, null));

            // Initialised once with the fixed duration, so every return here, including after a
            // failed pick, waits the full ten seconds.
            var wait = new GameWorldWait(waitBeforePick, FINISHED);
            wait.Init(WAIT_BEFORE_PICK_DURATION);
            waitBeforePick.AddAction(wait);

            pickPlayers.AddAction(new FsmDelegateAction(pickPlayers, owner =>
            {
                // Players past the first ten drafted were never reached by the pick loop, so
                // undrafted ones are replanned here; on failure the machine goes back to the wait.
                if (PickPlayers())
                {
                    ReplanUndraftedPlayers();
                    owner.SendEvent(SUCCESS);
                }
                else
                {
                    owner.SendEvent(FAILED);
                }
            }));

            startGame.AddAction(new FsmDelegateAction(startGame, owner =>
            {
                StartGame();
                owner.SendEvent(FINISHED);
            }));

            holdBallInboundAction = new HoldBallInbound(giveBall, this, FINISHED);
            // Picks a random member of the team in possession to hold the ball for the inbound;
            // with none available the state goes to the switch wait.
            giveBall.AddAction(new FsmDelegateAction(giveBall, owner =>
            {
                var handPlayer = GetRandomPlayerFromCurrentTeam();
                if (!handPlayer.HasValue)
                {
                    owner.SendEvent(INVALID_PLAYER);
                    return;
                }
                holdBallInboundAction.Init(handPlayer.Value);
            }));
            giveBall.AddAction(holdBallInboundAction);

            Assertion.AssertNotNull(movableBasketball.transform);

            var passBall = new PassBall(passBallInbound, movableBasketball, FINISHED);
            // Picks the inbound receiver. If it is the holder, no pass is thrown: the holder
            // starts dribbling and the state ends at once. Otherwise the pass is set up before the
            // hold action lets go of the ball.
            passBallInbound.AddAction(new FsmDelegateAction(passBallInbound, owner =>
            {
                var handPlayer = GetRandomPlayerFromCurrentTeam();
                if (!handPlayer.HasValue)
                {
                    owner.SendEvent(INVALID_PLAYER);
                    return;
                }
                playerWithBall = handPlayer.Value;
                if (handPlayer.Value.Character == holdBallInboundAction.BallCarrierCharacter)
                {
                    playerWithBall.Character.PlayHandsAnimation("DribblingBasketball");
                    owner.SendEvent(FINISHED);
                    return;
                }
                holdBallInboundAction.BallCarrierCharacter.StopHandsAnimation();
                passBall.Init(holdBallInboundAction.BallCarrierCharacter, handPlayer.Value);
                holdBallInboundAction.ReleaseBall();
            }));

            passBallInbound.AddAction(passBall);

            {
                var waitAction = new GameWorldWait(randomWait, FINISHED);
                randomWait.AddAction(new FsmDelegateAction(randomWait, owner =>
                {
                    // The float Range gives a pause between 1.5 and 4 seconds before each
                    // decision.
                    waitAction.Init(Random.Range(1.5f, 4f));
                }));
                randomWait.AddAction(waitAction);
            }

            selectAction.AddAction(new FsmDelegateAction(selectAction, owner =>
            {
                var playAction = actionSelector.NextAction();
                string eventName = playAction == BasketballAction.PASS ? PASS_SELECTED : SHOOT_SELECTED;
                owner.SendEvent(eventName);
            }));

            Assertion.AssertNotNull(movableBasketball.transform);

            var passAction = new PassBall(pass, movableBasketball, FINISHED);
            // A receiver equal to the carrier ends the state with no pass, though the selector has
            // still advanced. Otherwise the carrier stops dribbling and playerWithBall moves to
            // the receiver as the pass starts.
            pass.AddAction(new FsmDelegateAction(pass, owner =>
            {
                var handPlayer = GetRandomPlayerFromCurrentTeam();
                if (!handPlayer.HasValue)
                {
                    owner.SendEvent(INVALID_PLAYER);
                    return;
                }
                if (handPlayer.Value.Character == playerWithBall.Character)
                {
                    owner.SendEvent(FINISHED);
                    return;
                }
                playerWithBall.Character.StopHandsAnimation();
                passAction.Init(playerWithBall.Character, handPlayer.Value);
                playerWithBall = handPlayer.Value;
            }));

            pass.AddAction(passAction);

            var shootBall = new ShootBall(shoot, movableBasketball, SCORE, MISSED);
            shoot.AddAction(new FsmDelegateAction(shoot, owner =>
            {
                // Resetting the selector makes the next possession open with a pass. The shot aims
                // at the court center shifted by the current team's ring offset.
                playerWithBall.Character.StopHandsAnimation();

                actionSelector.Reset();
                Vector3 from = playerWithBall.Character.CenterPosition;
                Vector3 to = ResolveCourtCenter().Add(teamHandler.CurrentTeam.staticData.ringOffset);
                shootBall.Init(from, to);
            }));
            shoot.AddAction(shootBall);

            var groundAction = new MoveAction(ballToGround, "WorldTimeline");
            // Drops the ball from where it is by the fixed ground offset over half a second; the
            // last delegate hides it.
            ballToGround.AddAction(new FsmDelegateAction(ballToGround, owner =>
            {
                Vector3 from = movableBasketball.transform.position;
                Vector3 to = from + BALL_ON_GROUND_OFFSET;

                groundAction.Init(movableBasketball.transform, from, to, 0.5f, FINISHED);
            }, null, owner =>
            {
                movableBasketball.Hide();
            }));
            ballToGround.AddAction(groundAction);

            var reboundAction = new Rebound(rebound, movableBasketball, FINISHED);
            rebound.AddAction(new FsmDelegateAction(rebound, owner =>
            {
                // Range(1, 101) yields 1..100 and 50 of those values switch teams, an even chance
                // that the rebound goes to the other side.
                var shouldSwitchTeam = Random.Range(1, 101) <= 50f;
                if (shouldSwitchTeam)
                {
                    teamHandler.SwitchCurrentTeam();
                }

                var handPlayer = GetRandomPlayerFromCurrentTeam();
                if (!handPlayer.HasValue)
                {
                    owner.SendEvent(INVALID_PLAYER);
                    return;
                }
                playerWithBall = handPlayer.Value;
                reboundAction.Init(playerWithBall);
            }));
            rebound.AddAction(reboundAction);

            const float WAIT_AFTER_MISS = 0.25f;
            // Runs on the UI timeline, unlike the world-timeline waits used elsewhere.
            var timedWait = new TimedWaitAction(waitBeforeSwitch, "UiTimeline", FINISHED);
            timedWait.Init(WAIT_AFTER_MISS);
            waitBeforeSwitch.AddAction(timedWait);

            switchCurrentTeam.AddAction(new FsmDelegateAction(switchCurrentTeam, owner =>
            {
                teamHandler.SwitchCurrentTeam();
                owner.SendEvent(FINISHED);
            }));

            waitRegistration.AddTransition(ENOUGH_STUDENTS_REGISTERED, waitBeforePick);

            waitBeforePick.AddTransition(FINISHED, pickPlayers);

            pickPlayers.AddTransition(SUCCESS, waitPlayersReady);
            pickPlayers.AddTransition(FAILED, waitBeforePick);

            waitPlayersReady.AddTransition(FINISHED, startGame);

            startGame.AddTransition(FINISHED, giveBall);
            giveBall.AddTransition(FINISHED, passBallInbound);
            giveBall.AddTransition(INVALID_PLAYER, waitBeforeSwitch);

            passBallInbound.AddTransition(FINISHED, randomWait);
            passBallInbound.AddTransition(INVALID_PLAYER, waitBeforeSwitch);

            randomWait.AddTransition(FINISHED, selectAction);

            selectAction.AddTransition(PASS_SELECTED, pass);
            selectAction.AddTransition(SHOOT_SELECTED, shoot);

            pass.AddTransition(FINISHED, randomWait);
            pass.AddTransition(INVALID_PLAYER, waitBeforeSwitch);

            shoot.AddTransition(SCORE, ballToGround);
            shoot.AddTransition(MISSED, rebound);

            ballToGround.AddTransition(FINISHED, switchCurrentTeam);

            waitBeforeSwitch.AddTransition(FINISHED, switchCurrentTeam);

            switchCurrentTeam.AddTransition(FINISHED, giveBall);

            rebound.AddTransition(FINISHED, randomWait);
            rebound.AddTransition(INVALID_PLAYER, waitBeforeSwitch);

            // Started here, so a newly built handler is already waiting for registrations.
            fsm.Start(WAIT_REGISTRATION);
        }

        private Vector3 ResolveCourtCenter()
        {
            IReadOnlyList<ObjectData> courtObjects = Zone.GetObjects("BasketballCourt");
            // Only the first court object counts; the assertion requires at least one.
            Assertion.Assert(courtObjects.Count > 0);

            ObjectData court = courtObjects[0];
            return court.ResolveCenter();
        }

        private void StartGame()
        {
            // Chooses the team that holds the ball first, then puts each drafted player into
            // playing and makes them replan.
            teamHandler.PickInitialTeam();
            for (var i = 0; i < players.Count; ++i)
            {
                players[i].MarkStartPlaying();
                players[i].Replan();
            }
        }


        private bool PickPlayers()
        {
            var availablePlayersCount = availablePlayers.Count;
            // Fifty random swaps of any two positions shuffle the list, so the draft order differs
            // on each try.
            for (var i = 0; i < 50; i++)
            {
                int index1 = Random.Range(0, availablePlayersCount);
                int index2 = Random.Range(0, availablePlayersCount);
                availablePlayers.Swap(index1, index2);
            }

            players.Clear();

            int onePlayerCount = 0;
            for (var i = 0; i < availablePlayers.Count; i++)
            {
                BasketballPlayer player = availablePlayers[i];

                // Players who cannot play are skipped but still replanned.
                if (!player.CanPlay)
                {
                    player.Replan();
                    continue;
                }

                player.MarkAsDrafted();
                player.Replan();

                players.Add(player);

                onePlayerCount++;
                // Drafting stops at ten; with 14 able players the last 4 in shuffled order stay
                // undrafted.
                if (onePlayerCount >= MAX_PLAYER_COUNT)
                {
                    PrepareTeams();
                    return true;
                }
            }

            // Fewer than ten still make a game if at least four were drafted: 5 able players give
            // a game of 5, while 3 give failure.
            if (players.Count >= MIN_PLAYER_COUNT)
            {
                PrepareTeams();
                return true;
            }


            return false;
        }

        private void ReplanUndraftedPlayers()
        {
            for (var i = 0; i < availablePlayers.Count; i++)
            {
                if (!availablePlayers[i].Drafted)
                {
                    availablePlayers[i].Replan();
                }
            }
        }

        private void PrepareTeams()
        {
            // A new team handler is built from the drafted list on every successful pick.
            teamHandler = new BasketballTeamHandler(players, Zone);
        }


        public void Register(BasketballPlayer player)
        {
            // Repeat registrations are ignored, so the player is marked registered once.
            if (availablePlayers.Contains(player))
            {
                return;
            }

            availablePlayers.Add(player);
            player.MarkAsRegistered();
        }


        public void Register(BasketballReferee referee)
        {
            this.referee = referee;
            this.referee.MarkAsRegistered();
        }

        public void NotifyReady()
        {
            // Reports outside the waiting state are ignored. The report that finds every drafted
            // player ready ends the state, so the last player to get ready starts the game.
            if (fsm.GetCurrentState() != waitPlayersReady)
            {
                return;
            }

            for (var i = 0; i < players.Count; i++)
            {
                if (!players[i].IsReady)
                {
                    return;
                }
            }

            waitPlayersReady.SendEvent(FINISHED);
        }


        public void StopGame()
        {
            // Resets every registered player, drafted or not, and the referee before the lists are
            // emptied and the machine restarts at registration.
            for (var i = 0; i < availablePlayers.Count; i++)
            {
                availablePlayers[i].Reset();
            }

            if (referee != null)
            {
                referee.Reset();
            }

            playerWithBall = null;
            movableBasketball.Hide();
            Clear();
            fsm.Start(WAIT_REGISTRATION);
        }

        private void Clear()
        {
            availablePlayers.Clear();
            playerIds.Clear();
            players.Clear();
            referee = null;
        }

        public void Update()
        {
            fsm.Update();
        }

        public BasketballTeam CurrentTeam => teamHandler.CurrentTeam;

        public BasketballReferee Referee => referee;

        private static readonly Vector3 BALL_ON_GROUND_OFFSET = new Vector3(0f, -0.117835f, 0f);

        public void ClearPlayerWithBall()
        {
            // Stops the carrier's dribbling animation before forgetting the carrier.
            if (playerWithBall != null)
            {
                playerWithBall.Character.StopHandsAnimation();
            }

            playerWithBall = null;
        }

        private Maybe<BasketballPlayer> GetRandomPlayerFromCurrentTeam()
        {
            return teamHandler.GetRandomPlayerFromCurrentTeam();
        }

        /// <summary>
        /// False until a referee has registered and marked itself ready.
        /// </summary>
        public bool IsRefereeReady => referee != null && referee.IsReady;

        /// <summary>
        /// Called when the handler's zone component is removed; hides the ball before recycling it.
        /// </summary>
        public void Recycle()
        {
            movableBasketball.Hide();
            movableBasketball.Recycle();
        }

        public void HideMovableBall()
        {
            movableBasketball.Hide();
        }

        public const float RING_Y_OFFSET = 0.0892f;
    }
}
