/*
 * Drives a garbage truck through a daily pickup cycle, using a state machine that is advanced
 * every frame. At the configured hour, if collection is not paused, the truck tweens to the
 * garbage zone and honks. It then waits a game-time duration while trash collection is signalled
 * at the tile under the pickup target. Finally it settles recycling income and the bag fee and
 * drives off. Day changes, the start of a school year and finished deserialization put the machine
 * back in its idle state and count down any pause set by STOP_TRASH_COLLECTION_BY_DAYS. The income
 * total and the pause count are persisted.
 */
using System.Collections.Generic;
using Common;
using Common.Audio;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Math;
using Common.Signal;
using Common.Xml;
using MEC;
using UnityEngine;

namespace Game
{
	internal partial class TrashPickup : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private Transform startingPosition;
		[SerializeField]
		private Transform leavePosition;
		[SerializeField]
		private Transform pickUpTarget;
		[SerializeField]
		private int pickupTime;
		[SerializeField]
		private PackedSprite truck;
		[SerializeField]
		private AnimatedStreamedSprite[] wheels;
		[SerializeField]
		private VehicleAudioHandler vehicleAudioHandler;
		[SerializeField]
		private VisualEffect exhaustSmoke;

		/// <summary>
		/// Seconds, on the UI timeline, between retries when no garbage zone is found.
		/// </summary>
		[SerializeField]
		private int garbageZoneCheckIntervalsInSeconds = 2;

		private readonly Fsm fsm = new Fsm("TrashPickup", false);
		private Transform selfTransform;
		private Vector3 garbageZonePosition = VectorUtils.ZERO;
		private WorldGrid worldGrid;
		private readonly IntVector2 middle = new IntVector2();

		private Tile trashDropOffTile;
		private const int DELIVERY_BOUNDARY_CAP = 10;

		/// <summary>
		/// Counts passes through the PlayHonk state; goToGarbageZone resets it to 0 before each
		/// arrival.
		/// </summary>
		private int currentHonk;

		/// <summary>
		/// Last hour reported by HOUR_CHANGED; it is also read by WaitForGarbageZone to decide when
		/// to give up.
		/// </summary>
		private int currentHour;

		/// <summary>
		/// Length of the pickup stop in game minutes; PickupTotalDuration converts it to seconds.
		/// </summary>
		private static readonly FloatGameVariable TRASH_PICKUP_DURATION = new FloatGameVariable("TrashPickupDuration");
		/// <summary>
		/// Used by Serialize and Deserialize to write and read this type's persisted properties.
		/// </summary>
		private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(TrashPickup));
		private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(TrashPickup));

		/// <summary>
		/// Game minutes times seconds per game minute; e.g. 30 minutes at 0.5 s per minute gives a
		/// 15 s wait on the world timeline.
		/// </summary>
		private static float PickupTotalDuration
		{
			get
			{
				var minuteToSeconds = GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();
				var durationInGameMinutes = TRASH_PICKUP_DURATION.Value;
				return durationInGameMinutes * minuteToSeconds;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(startingPosition);
			Assertion.AssertNotNull(leavePosition);
			Assertion.AssertNotNull(pickUpTarget);
			Assertion.AssertNotNull(truck);
			Assertion.AssertNotNull(exhaustSmoke);

			PrepareFsm();
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResetFsm);
			AddSignalListener(GameSignals.SCHOOL_YEAR_STARTED, ResetFsm);
			AddSignalListener(GameSignals.DAY_CHANGED, ResetFsm);
			AddSignalListener(GameSignals.LANGUAGE_CHANGED, delegate { ResolveGarbageZonePosition(); });
			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
			GameSignals.STOP_TRASH_COLLECTION_BY_DAYS.AddListener(OnStopTrashCollectionByDays);
			GameQueries.GET_TRASH_PICKUP_TIME.RegisterProvider(delegate { return pickupTime; });
			// This provider reads the tile that is set when collection starts.
			GameQueries.GET_TRASH_PICKUP_TILE.RegisterProvider(delegate { return trashDropOffTile.Position; });
			// Counts as parked only after a drop-off tile has been resolved and while the truck
			// sits exactly on the garbage zone position.
			GameQueries.IS_TRASH_TRUCK_PARKED.RegisterProvider(delegate { return trashDropOffTile != null && VectorUtils.Equals(selfTransform.position, garbageZonePosition); });
			GameQueries.GET_FUNDS_EARNED_FROM_RECYCLING.RegisterProvider(delegate { return FundsEarnedFromRecycling; });
		}

		private void ResetFsm(ISignalParameters parameters)
		{
			fsm.Start(WAIT_PICKUP_TIME);
			// Each reset uses up one paused day, never going below -1. E.g. a value of 2 goes to
			// 1, then 0, then -1; pickups resume only at -1 because OnHourChanged refuses any
			// value of 0 or more. At -1 the clamp keeps -1.
			stopCollectingTrashDays = Mathf.Clamp(stopCollectingTrashDays - 1, -1, stopCollectingTrashDays);
		}

		private void OnStopTrashCollectionByDays(int days)
		{
			stopCollectingTrashDays = days;
		}

		[Persist(0)]
		public int StopCollectingTrashDays
		{
			get => stopCollectingTrashDays;
			set => stopCollectingTrashDays = value;
		}

		private int stopCollectingTrashDays;

		/// <summary>
		/// What the recyclables taken away have sold for, over the whole game.
		/// </summary>
		[Persist(0)]
		public int FundsEarnedFromRecycling { get; set; }
		private bool isNotified;

		private const string WAIT_PICKUP_TIME = "WaitPickupTime";
		private const string START_PICKUP = "StartPickup";
		private const string FINISHED = "Finished";
		private const string WAIT_FOR_GARBAGE_ZONE = "WaitForGarbageZone";
		private const string TRY_GARBAGE_ZONE_AGAIN = "WaitForGarbageZone";
		private const string START_HONKING = "StartHonking";

		private FsmState waitPickupTime;
		private FsmState waitPickupDuration;

		private void Start()
		{
			selfTransform = transform;
			// The truck, its start and leave points and the garbage zone target all get the same
			// depth, one unit past the world camera's z.
			var z = UnityUtils.GetRequiredComponent<Camera>("WorldCamera").transform.position.z + 1;
			var position = selfTransform.position;
			position = new Vector3(position.x, position.y, z);
			selfTransform.position = position;
			var position1 = startingPosition.position;
			position1 = new Vector3(position1.x, position1.y, z);
			startingPosition.position = position1;
			var position2 = leavePosition.position;
			position2 = new Vector3(position2.x, position2.y, z);
			leavePosition.position = position2;
			garbageZonePosition.z = z;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
			GameSignals.STOP_TRASH_COLLECTION_BY_DAYS.RemoveListener(OnStopTrashCollectionByDays);
		}

		private void Update()
		{
			fsm.Update();
		}

		private void OnHourChanged(HourChanged parameter)
		{
			currentHour = parameter.hour;
			// A pickup starts only when the machine is idle, the hour matches pickupTime and no
			// pause is active; all three checks run on every hour change.
			if (fsm.GetCurrentState() != waitPickupTime)
			{
				return;
			}

			if (currentHour != pickupTime)
			{
				return;
			}

			if (stopCollectingTrashDays >= 0)
			{
				return;
			}

			if (worldGrid == null)
			{
				// The world grid is fetched lazily on the first pickup and then kept for later
				// ones.
				worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
			}
			// Moves the start point's x to the centre of the tile five columns past the lot's
			// maximum x, on row 4, so the truck enters from there.
			startingPosition.SetXPosition(worldGrid.GetTileCenterWorldPosition(GameQueries.GET_LOT_MAX_POS_X.Execute() + 5, 4).x);
			isNotified = false;
			fsm.SendEvent(START_PICKUP);

		}

		private void PrepareFsm()
		{
			waitPickupTime = fsm.AddState(WAIT_PICKUP_TIME);
			var goToGarbageZone = fsm.AddState("GoToGarbageZone");
			var waitForGarbageZone = fsm.AddState("WaitForGarbageZone");
			waitPickupDuration = fsm.AddState("WaitDeliveryDuration");
			var playHonk = fsm.AddState("PlayHonk");
			var leave = fsm.AddState("Leave");

			waitPickupTime.AddAction(new FsmDelegateAction(waitPickupTime, delegate
			{
				StopWheels();
				exhaustSmoke.Stop();
				vehicleAudioHandler.Stop();
				selfTransform.localPosition = startingPosition.localPosition;
			}));
			// If the resolved zone position equals the start position, the truck does not move and
			// WaitForGarbageZone takes over. Otherwise it tweens for 5 s on manual time and sends
			// FINISHED on arrival.
			goToGarbageZone.AddAction(new FsmDelegateAction(goToGarbageZone, delegate(FsmState owner)
			{
				garbageZonePosition = ResolveGarbageZonePosition();
				if (VectorUtils.Equals(garbageZonePosition, startingPosition.position))
				{
					owner.SendEvent(WAIT_FOR_GARBAGE_ZONE);
					return;
				}

				truck.Prepare();
				PlayWheels();
				exhaustSmoke.Play();
				currentHonk = 0;
				// The z is set before the tween starts, so the move only changes x and y visually.
				gameObject.transform.SetZPosition(garbageZonePosition.z);
				LeanTween.move(gameObject, garbageZonePosition, 5f)
					.setEase(LeanTweenType.easeOutQuad)
					.setUseManualTime(true)
					.setOnComplete(delegate
					{
						owner.SendEvent(FINISHED);
					});
			}));
			// The duration is set on each entry, just before the wait action runs, so changes to
			// the game variable apply to the next pickup.
			var wait = new TimedWaitAction(waitPickupDuration, "WorldTimeline", FINISHED);
			waitPickupDuration.AddAction(new FsmDelegateAction(waitPickupDuration, delegate
			{
				wait.Init(PickupTotalDuration);
				// Collection is signalled one frame after entering the state, from a coroutine.
				Timing.RunCoroutine(DelayedStartTrashCollection());
			}));
			waitPickupDuration.AddAction(wait);
			var waitForGarbageZoneEvent = new TimedWaitAction(waitForGarbageZone, "UiTimeline", WAIT_FOR_GARBAGE_ZONE);
			waitForGarbageZoneEvent.Init(garbageZoneCheckIntervalsInSeconds);
			// The state gives up and returns to idle once the hour has passed pickupTime. Until
			// then the timed wait re-sends WAIT_FOR_GARBAGE_ZONE, which retries GoToGarbageZone.
			waitForGarbageZone.AddAction(new FsmDelegateAction(waitForGarbageZone, delegate(FsmState owner)
			{
				if (currentHour > pickupTime)
				{
					owner.SendEvent(FINISHED);
				}
			}));
			waitForGarbageZone.AddAction(waitForGarbageZoneEvent);
			var waitForHonk = new TimedWaitAction(playHonk, "WorldTimeline", START_HONKING);
			// On the first entry the wheels stop and the honk interval is set. Entries 1 to
			// NumberOfHonks play a honk, and the next entry sends FINISHED. E.g. with
			// NumberOfHonks at 2: pass 0 stops, passes 1 and 2 honk, and pass 3 moves on.
			playHonk.AddAction(new FsmDelegateAction(playHonk, delegate(FsmState owner)
			{
				if (currentHonk == 0)
				{
					StopWheels();
					waitForHonk.Init(vehicleAudioHandler.HonkInterval);
				}
				else if (currentHonk <= vehicleAudioHandler.NumberOfHonks)
				{
					GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter("GarbageTruckHonkExtras", true));
				}
				else
				{
					owner.SendEvent(FINISHED);
				}

				currentHonk++;
			}));
			playHonk.AddAction(waitForHonk);
			leave.AddAction(new FsmDelegateAction(leave, delegate(FsmState owner)
			{
				PlayWheels();
				// Recycling value is added to funds and to the running total, and the bag fee is
				// charged. Each is skipped when it is zero, so no zero-amount fund signal is sent.
				var recyclablesCost = GameQueries.GET_ACTUAL_RECYCLABLES_BAGS_VALUE.Execute();
				var recyclingTrash = GameQueries.GET_TRASH_BAG_FEE.Execute();
				if (recyclablesCost != 0)
				{
					GameSignals.ADD_FUNDS.Dispatch(new FundParameters(recyclablesCost, "RecyclingIncome"));
					FundsEarnedFromRecycling += recyclablesCost;
				}

				if (recyclingTrash != 0)
				{
					GameSignals.USE_FUNDS.Dispatch(new FundParameters(recyclingTrash, "GarbagePickup"));
				}

				GameSignals.TRASH_TRUCK_LEFT.Dispatch();
				// The exit tween takes 9 s and eases in. When it completes, the machine goes idle,
				// and the idle action snaps the truck back to the start point.
				LeanTween.move(gameObject, leavePosition.position, 9f)
					.setEase(LeanTweenType.easeInQuad)
					.setUseManualTime(true)
					.setOnComplete(() => owner.SendEvent(FINISHED));
			}));
			// Cycle: idle, drive, honk loop, collection wait, leave, idle. The no-zone branch
			// loops between driving and waiting, then goes back to idle.
			waitPickupTime.AddTransition(START_PICKUP, goToGarbageZone);
			goToGarbageZone.AddTransition(FINISHED, playHonk);
			goToGarbageZone.AddTransition(WAIT_FOR_GARBAGE_ZONE, waitForGarbageZone);
			waitForGarbageZone.AddTransition(WAIT_FOR_GARBAGE_ZONE, goToGarbageZone);
			waitForGarbageZone.AddTransition(FINISHED, waitPickupTime);
			playHonk.AddTransition(FINISHED, waitPickupDuration);
			playHonk.AddTransition(START_HONKING, playHonk);
			waitPickupDuration.AddTransition(FINISHED, leave);
			leave.AddTransition(FINISHED, waitPickupTime);
		}

		private IEnumerator<float> DelayedStartTrashCollection()
		{
			yield return Timing.WaitForOneFrame;
			// The tile is resolved from the pickup target on each collection.
			// START_TRASH_COLLECTION has its parameters cleared first, so the only "Tile" it
			// carries is this one.
			trashDropOffTile = TileUtils.ResolveTile(pickUpTarget.position);
			Assertion.AssertNotNull(trashDropOffTile);
			Signal startSignal = GameSignals.START_TRASH_COLLECTION;
			startSignal.ClearParameters();
			startSignal.AddParameter("Tile", trashDropOffTile);
			startSignal.Dispatch();
			GameSignals.TRASH_COLLECTION_STARTED.Dispatch();
		}

		/// <summary>
		/// Wheels animate while moving; StopWheels switches the audio to idle.
		/// </summary>
		private void PlayWheels()
		{
			vehicleAudioHandler.PlayPassingAudio();
			foreach (var wheel in wheels)
			{
				wheel.Play();
			}
		}

		private void StopWheels()
		{
			vehicleAudioHandler.PlayIdleAudio();
			foreach (var wheel in wheels)
			{
				wheel.Stop();
			}
		}

		/// <summary>
		/// A load begins with nothing earned from recycling and the collection running, as a new
		/// school does: its lot and the scenarios' templates have no truck of their own.
		/// </summary>
		public override void Load()
		{
			// Zeroing the pause makes OnHourChanged skip pickups until the next reset lowers it to
			// -1.
			FundsEarnedFromRecycling = 0;
			stopCollectingTrashDays = 0;
		}

		public override void Serialize(System.Xml.XmlWriter writer)
		{
			// The base data is written before this type's properties, matching the read order in
			// Deserialize.
			base.Serialize(writer);
			WRITER.WriteProperties(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			base.Deserialize(node);
			LOADER.Load(node, this);
		}
	}
}
