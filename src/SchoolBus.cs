/*
 * Runs a school bus through a daily cycle of idling off to one side, visiting bus stop zones that
 * have students, parking while they board and driving off. HOUR_CHANGED and SCHEDULE_CHANGED call
 * ShouldProcess, which refreshes goToSchool and rebuilds the sorted stop list. CheckTime then
 * sends PROCEED_TO_BUS_STOP two seconds later. The state machine loops WaitTime, GoToBusStopZone,
 * WaitDuration, CheckStudents and back until remainingBusStopCount runs out, then enters Leave.
 * The fields isParked, leftSchool, goToSchool and currentZone are shared by the states, the
 * polling timer and the query providers registered in Awake.
 */
using System;
using System.Xml;
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Math;
using Common.Signal;
using Common.Xml;
using MEC;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// School bus.
	/// </summary>
	public partial class SchoolBus : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Wraps goToSchool. CheckAssignedStudents sets it, and ResetFsm, or the parked state when
		/// it has no zone, clears it.
		/// </summary>
		[Persist(false)]
		public bool GoToSchool
		{
			get => goToSchool;
			set => goToSchool = value;
		}

		[SerializeField]
		private Transform startingPosition;

		[SerializeField]
		private Transform leavePosition;

		[SerializeField]
		private Transform studentEntryTarget;

		[SerializeField]
		private VehicleAudioHandler vehicleAudioHandler;

		[SerializeField]
		private PackedSprite truck;

		[SerializeField]
		private AnimatedStreamedSprite[] wheels;

		[SerializeField]
		private VisualEffect exhaustSmoke;

		private Transform selfTransform;

		private WorldGrid worldGrid;

		private readonly Fsm fsm = new Fsm("SchoolBus");

		/// <summary>
		/// Cursor into busStopZoneList that counts down. Entries below this index are not visited
		/// yet. ResolveBusStopPositions resets it to the list count.
		/// </summary>
		private int remainingBusStopCount;

		private static readonly FloatGameVariable SCHOOL_BUS_WAITING_TIME = new FloatGameVariable("SchoolBusWaitingDuration");

		private static readonly IntGameVariable SCHOOL_BUS_PICK_UP_TIME = new IntGameVariable("SchoolBusPickUpTime");

		public static readonly IntGameVariable SCHOOL_BUS_DROP_OFF_TIME = new IntGameVariable("SchoolBusDropOffTime");

		public static readonly IntGameVariable WAITING_DURATION_INTERVAL = new IntGameVariable("WaitingDurationStudentCountInterval");

		public static readonly IntGameVariable WAITING_DURATION_INCREASE = new IntGameVariable("WaitingDurationIncreasePerInterval");

		private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(SchoolBus));

		private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(SchoolBus));

		/// <summary>
		/// Last hour received from HOUR_CHANGED or SCHEDULE_CHANGED. The parked state reads it to
		/// pick its waiting duration.
		/// </summary>
		private int currentHour;

		private float startingPositionY;

		private float startingPositionZ;

		private bool isParked;

		private bool goToSchool;

		private bool leftSchool;

		private readonly IntVector2 middle = new IntVector2();

		private SimpleList<Zone> busStopZoneList;

		/// <summary>
		/// Zone being visited or parked at. It becomes NONE after the bus leaves, or when no
		/// remaining stop has students.
		/// </summary>
		private Option<Zone> currentZone;

		/// <summary>
		/// Delegates here and at delayedAction and resolveDestinationInZone are created on first
		/// use and then reused.
		/// </summary>
		private Action onLeftSchoolAction;

		private Func<IntVector2, bool> resolveDestinationInZone;

		/// <summary>
		/// True only when the current zone's center x is less than the queried x. With no zone it
		/// gives false.
		/// </summary>
		private readonly struct HasSchoolBusPassedMatcher : IFuncOptionMatcher<Zone, bool>
		{
			private readonly float xPosition;

			public HasSchoolBusPassedMatcher(float xPosition)
			{
				this.xPosition = xPosition;
			}

			public bool OnSome(Zone zone)
			{
				return zone.Center.x < xPosition;
			}

			public bool OnNone()
			{
				return false;
			}
		}

		private const int BOUNDARY_CAP = 2;

		private static Comparison<Zone> RIGHTMOST_ZONE_COMPARISON;

		#region State Variable

		private const string WAIT_TIME = "WaitTime";

		private const string CHECK_STUDENTS = "CheckStudents";

		private const string PROCEED_TO_BUS_STOP = "PreoceedToBusStop";

		private const string FINISHED = "Finished";

		private const string MOVE_TO_NEXT_BUS_STOP = "MoveToNextBusStop";

		private const string GO_CHECK_STUDENTS = "GoCheckStudents";

		#endregion

		private FsmState waitTime;

		private FsmState checkStudents;

		private FsmState parkAndWaitForStudents;

		private Vector3 destinationPosition;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(startingPosition);
			Assertion.AssertNotNull(leavePosition);
			Assertion.AssertNotNull(studentEntryTarget);
			Assertion.AssertNotNull(truck);
			Assertion.AssertNotNull(exhaustSmoke);
			PrepareFsm();
			// Polls ForceMoveSchoolBus every 2 seconds, starting 2 seconds after Awake.
			InvokeRepeating("ForceMoveSchoolBus", 2f, 2f);
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResetFsm);
			AddSignalListener(GameSignals.SCHOOL_YEAR_STARTED, ResetFsm);
			AddSignalListener(GameSignals.CLEAR_ALL, ResetFsm);
			AddSignalListener(GameSignals.BOUGHT_LAND, _ => SetSchoolBusStartingPosition());
			AddSignalListener(GameSignals.DAY_CHANGED, _ =>
			{
				SetSchoolBusStartingPosition();
				CheckAssignedStudents();
			});
			GameSignals.SCHEDULE_CHANGED.AddListener(OnScheduleChanged);
			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
			// Reports parked only while stopped at a stop during a run and before leaving.
			GameQueries.IS_SCHOOL_BUS_PARKED.RegisterProvider(_ => isParked && goToSchool && !leftSchool);
			GameQueries.IS_SCHOOL_BUS_INSIDE_MAP.RegisterProvider(_ =>
			{
				// The bus counts as inside the map when its student entry point lands on a tile
				// and a run is active that has not left yet.
				Tile tile = TileUtils.ResolveTile(studentEntryTarget.position);
				return tile != null && (!leftSchool && goToSchool);
			});
			// Returns -1 unless the bus is parked during a run.
			GameQueries.GET_CURRENT_BUS_STOP_LOCATION_ZONE_ID.RegisterProvider(_ => (isParked && goToSchool) ? ZoneUtils.GetZoneIdFromOption(currentZone) : -1);
			GameQueries.GET_BUS_STOP_ENTRY_POSITION.RegisterProvider(_ => studentEntryTarget.position);
			// Because of operator precedence, this is always true once the bus has left. Otherwise
			// it needs both goToSchool and a current zone left of the given x.
			GameQueries.SCHOOL_BUS_HAS_PASSED.RegisterProvider(xPosition => leftSchool || (currentZone.MatchExplicit<HasSchoolBusPassedMatcher, bool>(new HasSchoolBusPassedMatcher(xPosition))) && goToSchool);
		}

		/// <summary>
		/// Moves the bus and both route markers to one unit past the world camera's z, so they all
		/// share a depth.
		/// </summary>
		private void Start()
		{
			selfTransform = transform;
			Camera worldCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");
			float busZPosition = worldCamera.transform.position.z + 1f;

			var schoolBusPosition = selfTransform.position;
			schoolBusPosition = new Vector3(schoolBusPosition.x, schoolBusPosition.y, busZPosition);
			selfTransform.position = schoolBusPosition;

			var startingBusPosition = startingPosition.position;
			startingBusPosition = new Vector3(startingBusPosition.x, startingBusPosition.y, busZPosition);
			startingPosition.position = startingBusPosition;
			startingPositionY = startingBusPosition.y;
			startingPositionZ = startingBusPosition.z;
			var leavePos = leavePosition.position;
			leavePos = new Vector3(leavePos.x, leavePos.y, busZPosition);
			leavePosition.position = leavePos;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.SCHEDULE_CHANGED.RemoveListener(OnScheduleChanged);
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
		}

		/// <summary>
		/// Clears the run and restarts at WaitTime, whose action stops the bus and puts it back at
		/// the start.
		/// </summary>
		private void ResetFsm(ISignalParameters parameters)
		{
			goToSchool = false;
			fsm.Start(WAIT_TIME);
		}

		/// <summary>
		/// Puts the start marker 5 columns past the lot's max x, on row 4, and moves the bus there.
		/// For example, a max x of 30 gives the center x of tile (35, 4). Only x is changed.
		/// </summary>
		private void SetSchoolBusStartingPosition()
		{
			if (worldGrid == null)
			{
				worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
			}

			int maxColumnPosition = GameQueries.GET_LOT_MAX_POS_X.Execute() + 5;
			var row = 4;
			float xPosition = worldGrid.GetTileCenterWorldPosition(maxColumnPosition, row).x;
			startingPosition.SetLocalX(xPosition);
			selfTransform.localPosition = startingPosition.localPosition;
		}

		private void PrepareFsm()
		{
			waitTime = fsm.AddState(WAIT_TIME);
			FsmState goToBusStop = fsm.AddState("GoToBusStopZone");
			checkStudents = fsm.AddState(CHECK_STUDENTS);
			parkAndWaitForStudents = fsm.AddState("WaitDuration");
			FsmState leaveSchool = fsm.AddState("Leave");

			waitTime.AddAction(new FsmDelegateAction(waitTime, currentState =>
			{
				StopWheels();
				exhaustSmoke.Stop();
				vehicleAudioHandler.Stop();
				isParked = false;
				leftSchool = false;
				SetSchoolBusStartingPosition();
			}));

			// Each time it is entered, this advances to the next stop that has students. If none
			// resolves, it goes straight to CheckStudents.
			goToBusStop.AddAction(new FsmDelegateAction(goToBusStop, owner =>
			{
				isParked = false;
				truck.Prepare();
				PlayWheels();
				exhaustSmoke.Play();
				if (!ResolveCurrentZoneMiddle())
				{
					owner.SendEvent(GO_CHECK_STUDENTS);
					return;
				}

				// Z is set before the 3 second manual-time tween. Arrival sends FINISHED, which
				// parks the bus.
				selfTransform.SetZPosition(destinationPosition.z);
				LeanTween.move(gameObject, destinationPosition, 3f).setEase(LeanTweenType.easeInOutQuad)
				.setUseManualTime(true).setOnComplete(() => owner.SendEvent(FINISHED));
			}));

			{
				// Timed wait on the WorldTimeline that is tied to GO_CHECK_STUDENTS. The delegate
				// below arms it with Init. Its duration is left unset when no students are
				// waiting.
				var wait = new TimedWaitAction(parkAndWaitForStudents, "WorldTimeline", GO_CHECK_STUDENTS);
				parkAndWaitForStudents.AddAction(new FsmDelegateAction(parkAndWaitForStudents, owner =>
				{
					// Check and Pickup
					isParked = true;
					StopWheels();

					float waitingDuration;
					// Between drop-off and pick-up hours the wait is 20 game minutes. Otherwise it
					// is the configured number of minutes. Both are converted to seconds.
					if (currentHour >= SCHOOL_BUS_DROP_OFF_TIME.Value && currentHour < SCHOOL_BUS_PICK_UP_TIME.Value)
					{
						waitingDuration = 20 * GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();
					}
					else
					{
						waitingDuration = SCHOOL_BUS_WAITING_TIME.Value * GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();
					}
					// With no zone, the run is abandoned and the machine restarts at WaitTime.
					if (currentZone.IsNone)
					{
						goToSchool = false;
						fsm.Start(WAIT_TIME);
					}
					else
					{
						int id = ZoneUtils.GetZoneIdFromOption(currentZone);
						int visibleStudentsInBusStop = GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(id);
						if (visibleStudentsInBusStop > 0)
						{
							// Integer division: 7 students with an interval of 3 gives 2, and an
							// increase of 5 then adds 10. The increase is not scaled by seconds
							// per game minute.
							int waitingDurationMultiplier = visibleStudentsInBusStop / WAITING_DURATION_INTERVAL.Value;
							waitingDuration += waitingDurationMultiplier * WAITING_DURATION_INCREASE.Value;
							GameSignals.SCHOOL_BUS_IS_PARKED_AT_BUS_STOP.Dispatch(id);
							wait.Init(waitingDuration);
						}
						else
						{
							owner.SendEvent(GO_CHECK_STUDENTS);
						}
					}
				}));

				parkAndWaitForStudents.AddAction(wait);
			}

			checkStudents.AddAction(new FsmDelegateAction(checkStudents, MoveToNextStopAction));

			leaveSchool.AddAction(new FsmDelegateAction(leaveSchool, _ =>
			{
				leftSchool = true;
				isParked = false;
				PlayWheels();

				if (onLeftSchoolAction == null)
				{
					onLeftSchoolAction = OnLeftSchool;
				}

				// Drives to the leave marker over 9 seconds. OnLeftSchool runs when it arrives.
				LeanTween.move(gameObject, leavePosition.position, 9).setEase(LeanTweenType.easeInQuad)
				.setUseManualTime(true).setOnComplete(onLeftSchoolAction);
			}));

			// Only WaitTime handles PROCEED_TO_BUS_STOP, so the delayed send in CheckTime has an
			// effect only from that state.
			waitTime.AddTransition(PROCEED_TO_BUS_STOP, goToBusStop);
			goToBusStop.AddTransition(FINISHED, parkAndWaitForStudents);
			goToBusStop.AddTransition(GO_CHECK_STUDENTS, checkStudents);
			parkAndWaitForStudents.AddTransition(GO_CHECK_STUDENTS, checkStudents);
			checkStudents.AddTransition(MOVE_TO_NEXT_BUS_STOP, goToBusStop);
			checkStudents.AddTransition(FINISHED, leaveSchool);
		}

		/// <summary>
		/// Forces the school bus to move on when no students are left waiting at the current bus stop.
		/// </summary>
		private void ForceMoveSchoolBus()
		{
			// Ends a park early by restarting at CheckStudents once the stop's student count drops
			// to zero, without waiting for the timer.
			if (currentZone.IsNone)
			{
				return;
			}

			if (fsm.GetCurrentState() == parkAndWaitForStudents)
			{
				int id = ZoneUtils.GetZoneIdFromOption(currentZone);
				int visibleStudentsInBusStop = GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(id);
				if (visibleStudentsInBusStop <= 0)
				{
					fsm.Start(CHECK_STUDENTS);
				}
			}
		}

		/// <summary>
		/// Clears the zone, but leftSchool stays true until WaitTime's action runs again.
		/// </summary>
		private void OnLeftSchool()
		{
			currentZone = Option<Zone>.NONE;
			vehicleAudioHandler.Stop();
			GameSignals.SCHOOL_BUS_LEFT_THE_SCHOOL.Dispatch();
		}

		/// <summary>
		/// Actions for move to next bus stop
		/// </summary>
		/// <param name="owner">Owner.</param>
		private void MoveToNextStopAction(FsmState owner)
		{
			// Goes to another stop while any stop is left unvisited. Otherwise it sends FINISHED,
			// which leads to Leave.
			if (remainingBusStopCount > 0)
			{
				owner.SendEvent(MOVE_TO_NEXT_BUS_STOP);
			}
			else
			{
				owner.SendEvent(FINISHED);
			}
		}

		/// <summary>
		/// Resolves the the location of the current zone
		/// </summary>
		/// <returns><c>true</c>, if current zone middle was resolved, <c>false</c> otherwise.</returns>
		private bool ResolveCurrentZoneMiddle()
		{
			// Walks the cursor down and stops at the first usable zone that has students. For
			// example, with 3 stops where only index 0 has students, it checks 2, then 1, then 0,
			// and returns with the cursor at 0 and that zone current. An unusable zone keeps the
			// previous count, which is already 0.
			if (remainingBusStopCount <= 0)
				return false;

			int visibleStudentsInBusStop = 0;
			do
			{
				currentZone = Option<Zone>.AsOption(busStopZoneList[--remainingBusStopCount]);
				if (ZoneUtils.IsZoneAsOptionUsable(currentZone))
				{
					visibleStudentsInBusStop = GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(ZoneUtils.GetZoneIdFromOption(currentZone));
				}
			} while (visibleStudentsInBusStop <= 0 && remainingBusStopCount > 0);

			// This is reached only when the last zone checked, at index 0, also has no students.
			if (visibleStudentsInBusStop <= 0 && remainingBusStopCount <= 0)
			{
				currentZone = Option<Zone>.NONE;
				return false;
			}

			if (resolveDestinationInZone == null)
			{
				resolveDestinationInZone = ResolveDestinationInZone;
			}
			// The result comes from ZoneUtils.MatchZoneCenter applied to the chosen zone with the
			// cached ResolveDestinationInZone delegate.
			return ZoneUtils.MatchZoneCenter(currentZone, resolveDestinationInZone);
		}

		/// <summary>
		/// Moving switches to passing audio and spins the wheels. StopWheels switches back to idle
		/// audio.
		/// </summary>
		private void PlayWheels()
		{
			vehicleAudioHandler.PlayPassingAudio();
			int length = wheels.Length;
			for (int index = 0; index < length; ++index)
			{
				wheels[index].Play();
			}
		}

		private void StopWheels()
		{
			vehicleAudioHandler.PlayIdleAudio();
			int length = wheels.Length;
			for (int index = 0; index < length; ++index)
			{
				wheels[index].Stop();
			}
		}

		/// <summary>
		/// Drives the state machine once per frame.
		/// </summary>
		private void Update()
		{
			fsm.Update();
		}

		private void OnHourChanged(HourChanged parameter)
		{
			currentHour = parameter.hour;
			// Only the drop-off and pick-up hours matter here.
			if (currentHour != SCHOOL_BUS_DROP_OFF_TIME.Value && currentHour != SCHOOL_BUS_PICK_UP_TIME.Value)
			{
				return;
			}

			if (!ShouldProcess())
			{
				return;
			}

			// At drop-off, riders are collected before the run is scheduled.
			if (currentHour == SCHOOL_BUS_DROP_OFF_TIME.Value)
			{
				GameSignals.COLLECT_SCHOOL_BUS_RIDERS.Dispatch();
			}

			CheckTime();
		}

		private void OnScheduleChanged(ScheduleChanged parameter)
		{
			currentHour = parameter.hour;
			// Continues only at the drop-off hour or at or after the pick-up hour.
			if (currentHour != SCHOOL_BUS_DROP_OFF_TIME.Value && currentHour < SCHOOL_BUS_PICK_UP_TIME.Value)
			{
				return;
			}

			if (!ShouldProcess())
			{
				return;
			}

			if (currentHour == SCHOOL_BUS_PICK_UP_TIME.Value)
			{
				GameSignals.COLLECT_SCHOOL_BUS_RIDERS.Dispatch();
			}

			// Restarts at WaitTime without scheduling PROCEED_TO_BUS_STOP, so the bus stays idle
			// until CheckTime runs.
			fsm.Start(WAIT_TIME);
		}

		/// <summary>
		/// At drop-off it first restarts at WaitTime. In every case it sends PROCEED_TO_BUS_STOP
		/// two seconds later through MEC Timing.
		/// </summary>
		private void CheckTime()
		{
			if (currentHour == SCHOOL_BUS_DROP_OFF_TIME.Value)
			{
				fsm.Start(WAIT_TIME);
			}

			if (delayedAction == null)
			{
				delayedAction = DoProceedToBusStop;
			}
			Timing.CallDelayed(2, delayedAction);
		}

		private Action delayedAction;

		private void DoProceedToBusStop()
		{
			fsm.SendEvent(PROCEED_TO_BUS_STOP);
		}

		/// <summary>
		/// The zone list is fetched once and then re-sorted on each call. Ascending x puts the
		/// rightmost stop last, which is where the count-down cursor starts.
		/// </summary>
		private void ResolveBusStopPositions()
		{
			if (busStopZoneList == null)
			{
				busStopZoneList = ZoneUtils.GetZonesOfType(ZoneType.BUS_STOP.Id);
			}

			if (RIGHTMOST_ZONE_COMPARISON == null)
			{
				RIGHTMOST_ZONE_COMPARISON = SortByRightmostFirstZone;
			}

			busStopZoneList.Sort(RIGHTMOST_ZONE_COMPARISON);
			remainingBusStopCount = busStopZoneList.Count;
		}

		/// <summary>
		/// Orders zones by ascending center x. Equal x compares as 0.
		/// </summary>
		private static int SortByRightmostFirstZone(Zone a, Zone b)
		{
			IntVector2 aCenter = a.Center;
			IntVector2 bCenter = b.Center;
			if (aCenter.x > bCenter.x)
				return 1;
			if (aCenter.x < bCenter.x)
				return -1;
			return 0;
		}

		/// <summary>
		/// goToSchool becomes true only when students are available and at least one of year levels
		/// 1 to 4 has a rightmost bus stop id of 0 or more.
		/// </summary>
		private void CheckAssignedStudents()
		{
			if (GameQueries.GET_TOTAL_AVAILABLE_STUDENT_COUNT.Execute() <= 0)
			{
				goToSchool = false;
				return;
			}

			const int yearLevelCount = 4;
			for (int yearLevel = 0; yearLevel < yearLevelCount; yearLevel++)
			{
				int busStopId = GameQueries.GET_RIGHTMOST_BUS_STOP_ID_BY_YEAR_LEVEL.Execute(yearLevel + 1);
				if (busStopId >= 0)
				{
					goToSchool = true;
					return;
				}
			}
			goToSchool = false;
		}

		/// <summary>
		/// Has side effects: it refreshes goToSchool and resets the stop cursor. It also rejects
		/// calls made mid-run, meaning neither in WaitTime nor after leaving.
		/// </summary>
		private bool ShouldProcess()
		{
			CheckAssignedStudents();
			if (!goToSchool)
			{
				return false;
			}

			if (fsm.GetCurrentState() != waitTime && !leftSchool)
			{
				return false;
			}

			ResolveBusStopPositions();
			return remainingBusStopCount > 0 && GameQueries.IS_SCHOOL_STARTED.Execute();
		}

		#region Serialization

		/// <summary>
		/// Serialization goes through shared static writer and loader instances built for this
		/// type.
		/// </summary>
		public override void Serialize(XmlWriter writer)
		{
			WRITER.WriteProperties(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			LOADER.Load(node, this);
		}
		#endregion
	}
}
