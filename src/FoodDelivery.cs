/*
 * Drives a food delivery truck through a state machine: it idles until the configured hour, checks
 * that a usable kitchen and a delivery zone exist, works out how many crates are needed, then
 * drives in, honks, posts one carry task per crate, waits and drives off. Hour, population,
 * refrigerator, language and save/load signals feed the same resolve path, which also updates
 * to-do panel tasks and notifications. The counters stockNeededForEmptyRefrigerators,
 * totalStocksForSchoolToBeDelivered and freeZoneTiles are shared by that path, and they are only
 * correct when HasUsableKitchen zeroes them before ResolveStockCount adds to them. Nothing is
 * resolved until a deserialization-done or clear-all signal has set deserializationDone.
 */
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Math;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    internal partial class FoodDelivery : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Length of the unloading wait, in game minutes; it is converted to seconds when the
        /// WaitDeliveryDuration state is entered.
        /// </summary>
        private static readonly FloatGameVariable FOOD_DELIVERY_DURATION = new FloatGameVariable("FoodDeliveryDuration");
        /// <summary>
        /// Takes one parameter: the number of refrigerators shown in the to-do task text.
        /// </summary>
        private static readonly LocalizedFormattedText NEEDS_REFRIGERATOR_FORMAT = new LocalizedFormattedText("NeedsRefrigeratorTask", 1);

        [SerializeField] private Transform startingPosition = null;
        [SerializeField] private Transform leavePosition = null;
        [SerializeField] private Transform deliveryTarget = null;
        [SerializeField] private VehicleAudioHandler vehicleAudioHandler = null;
        [SerializeField] private PackedSprite truck = null;
        [SerializeField] private AnimatedStreamedSprite[] wheels = null;
        [SerializeField] private VisualEffect exhaustSmoke = null;

        /// <summary>
        /// Game hour that triggers a delivery, compared against HOUR_CHANGED values in
        /// CheckDelivery and in the WaitForDeliveryZone state.
        /// </summary>
        [SerializeField] private int deliveryTime = 7;
        /// <summary>
        /// Seconds between re-checks while no delivery zone exists; it is read once in PrepareFsm
        /// during Awake, so later changes have no effect.
        /// </summary>
        [SerializeField] private int deliveryZoneCheckIntervalsInSeconds = 2;
        /// <summary>
        /// Count of non-full refrigerators, capped by free delivery tiles. It is exposed through
        /// GET_FOOD_DELIVERY_STOCK_COUNT.
        /// </summary>
        [SerializeField] private int stockNeededForEmptyRefrigerators = 0;
        /// <summary>
        /// Despite its name, this is incremented once per Refrigerator component found in kitchen
        /// zones. It is exposed through GET_TOTAL_FOOD_DELIVERY_STOCK_COUNT.
        /// </summary>
        [SerializeField] private int totalStocksForSchoolToBeDelivered = 0;
        [SerializeField, Tooltip("Serialized only for debugging purposes.")] [ReadOnlyField]
        private int deliveryStock = 20;
        
        private readonly Fsm fsm = new Fsm("FoodDelivery");

        /// <summary>
        /// Marked for persistence and read or written by the InstanceWriter and InstanceLoader at
        /// the end of the class.
        /// </summary>
        [Persist]
        public int AdditionalRefrigeratorsNeeded
        {
            get { return additionalRefrigeratorsNeeded; }
            set { additionalRefrigeratorsNeeded = value; }
        }

        [Persist]
        public int TotalStocksForSchool
        {
            get { return totalStocksForSchoolToBeDelivered; }
            set { totalStocksForSchoolToBeDelivered = value; }
        }
  
        /// <summary>
        /// Gates ResolveZoneAndDeliveryItems and OnHourChanged; false from construction and from
        /// the start of every load until DESERIALIZATION_DONE or CLEAR_ALL arrives.
        /// </summary>
        private bool deserializationDone = false;
        /// <summary>
        /// Makes the missing-zone notification appear once per delivery attempt; CheckDelivery
        /// clears it.
        /// </summary>
        private bool isNotified;

        private Transform selfTransform;
        private Vector3 deliveryPosition = VectorUtils.ZERO;
        private readonly IntVector2 middle = new IntVector2();
        private WorldGrid worldGrid;
        
        private const string WAIT_DELIVERY_TIME = "WaitDeliveryTime";
        private const string START_DELIVERY = "StartDelivery";
        private const string FINISHED = "Finished";
        private const string WAIT_FOR_DELIVERY_ZONE = "WaitForDeliveryZone";
        /// <summary>
        /// Holds the same string as WAIT_FOR_DELIVERY_ZONE, so the WAIT_FOR_DELIVERY_ZONE event
        /// sent by ResolveZoneAndDeliveryItems matches the transition registered under this name.
        /// </summary>
        private const string TRY_DELIVERY_ZONE_AGAIN = "WaitForDeliveryZone";
        private const string START_HONKING = "StartHonking";
        private const string NO_NEED_TO_DELIVER = "NoNeedToDeliver";
        private const int DELIVERY_BOUNDARY_CAP = 10;

        /// <summary>
        /// Kept as fields because CheckDelivery and GetFoodDeliveryStock compare the current state
        /// against them.
        /// </summary>
        private FsmState waitDeliveryTime;
        private FsmState waitDeliveryDuration;

        /// <summary>
        /// Re-queried on every HasUsableKitchen call, while kitchenZones below is fetched only
        /// once, the first time ResolveStockCount runs.
        /// </summary>
        private SimpleList<Zone> kitchenZoneList;
        private SimpleList<Zone> kitchenZones;
        private SimpleList<Zone> deliveryZoneList;
        /// <summary>
        /// Counts entries into the PlayHonk state; goToDeliveryZone resets it to 0.
        /// </summary>
        private int currentHonk;
        private int currentHour;
        private int freeZoneTiles;

        /// <summary>
        /// Builds the state machine before any signal handler can start it. The handlers are then
        /// wired so that refrigerator, population and language changes each re-run the resolve
        /// path.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(startingPosition);
            Assertion.AssertNotNull(leavePosition);
            Assertion.AssertNotNull(deliveryTarget);
            Assertion.AssertNotNull(truck);
            Assertion.AssertNotNull(exhaustSmoke);

            PrepareFsm();

            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, OnDeserializationStarted);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, ResetFsm);
            AddSignalListener(GameSignals.CLEAR_ALL, ResetFsm);
            AddSignalListener(GameSignals.GET_FOOD_DELIVERY_STOCK, GetFoodDeliveryStock);
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, parameters =>
            {
                ResolveZoneAndDeliveryItems();
                ResolveDeliveryZonePosition();
            });

            AddSignalListener(GameSignals.REFRIGERATOR_ADDED, parameters =>
            {
                ResolveZoneAndDeliveryItems();
            });
            AddSignalListener(GameSignals.REFRIGERATOR_REMOVED, parameters =>
            {
                ResolveZoneAndDeliveryItems();
            });
            AddSignalListener(GameSignals.SCHOOL_YEAR_STARTED, OnNewYear);
            
            // These two are added directly on the signals rather than through AddSignalListener,
            // so OnDestroy removes them explicitly.
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
            GameSignals.SCHOOL_POPULATION_CHANGED.AddListener(OnPopulationChanged);
            
            GameQueries.GET_TOTAL_FOOD_DELIVERY_STOCK_COUNT.RegisterProvider(a => totalStocksForSchoolToBeDelivered);
            GameQueries.GET_FOOD_DELIVERY_STOCK_COUNT.RegisterProvider(a => stockNeededForEmptyRefrigerators);
            
            // Overrides the serialized default, so a run begins with no outstanding crates.
            deliveryStock = 0;
        }

        /// <summary>
        /// Moves the truck, the start node and the leave node, and sets the stored delivery
        /// position, to one unit in front of the world camera along z. For example, a camera at z =
        /// -10 gives z = -9.
        /// </summary>
        private void Start()
        {
            selfTransform = transform;
            float zOffset = UnityUtils.GetRequiredComponent<Camera>("WorldCamera").transform.position.z +1;
            Vector3 startPosition = selfTransform.position;
            startPosition = new Vector3(startPosition.x, startPosition.y, zOffset);
            selfTransform.position = startPosition;

            Vector3 startingNodePosition = startingPosition.position;
            startingNodePosition = new Vector3(startingNodePosition.x, startingNodePosition.y, zOffset);
            startingPosition.position = startingNodePosition;

            Vector3 leavingNodePosition = leavePosition.position;
            leavingNodePosition = new Vector3(leavingNodePosition.x, leavingNodePosition.y, zOffset);
            leavePosition.position = leavingNodePosition;

            deliveryPosition.z = zOffset;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.SCHOOL_POPULATION_CHANGED.RemoveListener(OnPopulationChanged);
        }

        private void OnPopulationChanged(SchoolPopulationChanged parameter)
        {
            ResolveZoneAndDeliveryItems();
        }

        /// <summary>
        /// Restarting the FSM at a new school year puts the truck back in the idle state even if a
        /// delivery was in progress.
        /// </summary>
        private void OnNewYear(ISignalParameters parameters)
        {
            fsm.Start(WAIT_DELIVERY_TIME);
        }

        private void OnDeserializationStarted(ISignalParameters parameters)
        {
            deserializationDone = false;
            stockNeededForEmptyRefrigerators = 0;
        }

        /// <summary>
        /// Used for both DESERIALIZATION_DONE and CLEAR_ALL. It enables resolving and returns the
        /// truck to its idle state.
        /// </summary>
        private void ResetFsm(ISignalParameters parameters)
        {
            deserializationDone = true;
            fsm.Start(WAIT_DELIVERY_TIME);
        }

        /// <summary>
        /// Wires the delivery cycle: WaitDeliveryTime → LittleWait → ValidateDelivery →
        /// GoToDeliveryZone → PlayHonk (repeating) → WaitDeliveryDuration → Leave → back to
        /// WaitDeliveryTime. ValidateDelivery can instead branch to WaitForDeliveryZone, which
        /// retries, or return to idle when there is nothing to deliver.
        /// </summary>
        private void PrepareFsm()
        {
            waitDeliveryTime = fsm.AddState(WAIT_DELIVERY_TIME);
            var littleWait = fsm.AddState("LittleWait");
            var validateDelivery = fsm.AddState("ValidateDelivery");
            var goToDeliveryZone = fsm.AddState("GoToDeliveryZone");
            var waitForDeliveryZone = fsm.AddState("WaitForDeliveryZone");
            waitDeliveryDuration = fsm.AddState("WaitDeliveryDuration");
            var playHonk = fsm.AddState("PlayHonk");
            var leave = fsm.AddState("Leave");

            // Idle entry stops motion, smoke and audio and places the truck at the start node. It
            // calls HasUsableKitchen first so the shared counters are zeroed before
            // ResolveStockCount accumulates into them.
            waitDeliveryTime.AddAction(new FsmDelegateAction(waitDeliveryTime, a =>
            {
                StopWheels();

                exhaustSmoke.Stop();
                vehicleAudioHandler.Stop();
                selfTransform.position = startingPosition.position;
                HasUsableKitchen();
                ResolveStockCount();
            }));

            const float waitBeforeDelivery = 1f;
            TimedWaitAction littleWaitAction = new TimedWaitAction(littleWait, "UiTimeline", FINISHED);
            littleWaitAction.Init(waitBeforeDelivery);
            littleWait.AddAction(littleWaitAction);
            
            validateDelivery.AddAction(new FsmDelegateAction(validateDelivery, ValidateDelivery));
            
            // Drives to the resolved zone over 5 seconds on manual time. The tween's completion
            // sends FINISHED, which moves the FSM to PlayHonk.
            goToDeliveryZone.AddAction(new FsmDelegateAction(goToDeliveryZone, a =>
            {
                deliveryPosition = ResolveDeliveryZonePosition();
                truck.Prepare();
                PlayWheels();
                exhaustSmoke.Play();
                currentHonk = 0;
                gameObject.transform.SetZPosition(deliveryPosition.z);
                LeanTween.move(gameObject, deliveryPosition, 5f).setEase(LeanTweenType.easeOutQuad).setUseManualTime(true).setOnComplete(() => { a.SendEvent(FINISHED); });
            }));

            // The delegate action runs before this timer in the state, so the timer is initialised
            // with the current duration before it counts down.
            TimedWaitAction wait = new TimedWaitAction(waitDeliveryDuration, "WorldTimeline", FINISHED);
            waitDeliveryDuration.AddAction(new FsmDelegateAction(waitDeliveryDuration, a =>
            {
                // For example, a duration of 30 game minutes at 0.5 seconds per game minute gives
                // a 15-second wait. GetFoodDeliveryStock can end the wait early once every crate
                // is taken.
                float secondsPerGameMinute = GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();   
                wait.Init(FOOD_DELIVERY_DURATION.Value * secondsPerGameMinute);

                // A zero or negative deliveryStock posts no tasks, and the state then ends only
                // when its timer runs out.
                for (int i = 0; i < deliveryStock; i++)
                {
                    AddCarryFoodDeliveryTask();
                }
            }));
            waitDeliveryDuration.AddAction(wait);

            // This timer sends START_HONKING, which re-enters PlayHonk through its self-transition
            // and advances currentHonk.
            TimedWaitAction waitForHonk = new TimedWaitAction(playHonk, "WorldTimeline", START_HONKING);
            // The first entry stops the wheels and only arms the timer; entries 1 to NumberOfHonks
            // each play the honk; the next entry finishes. With NumberOfHonks = 3 that is five
            // entries and three honks. Init is called only on the first entry.
            playHonk.AddAction(new FsmDelegateAction(playHonk, a =>
            {
                if (currentHonk == 0)
                {
                    StopWheels();
                    waitForHonk.Init(vehicleAudioHandler.HonkInterval);
                }
                else if (currentHonk <= vehicleAudioHandler.NumberOfHonks)
                {
                    GameSignals.PLAY_SFX_BY_STRING.Dispatch(new MusicIdParameter(HONK_SFX_NAME, true));
                }
                else
                {
                    a.SendEvent(FINISHED);
                }
                currentHonk++;
            }));
            playHonk.AddAction(waitForHonk);
            
            // The leave tween lasts 9 seconds and eases in. Its target x was set by CheckDelivery
            // when this delivery began.
            leave.AddAction(new FsmDelegateAction(leave, a =>
            {
                PlayWheels();
                LeanTween.move(gameObject, leavePosition.position, 9f).setEase(LeanTweenType.easeInQuad).setUseManualTime(true).setOnComplete(() => { a.SendEvent(FINISHED); });
            }));
            
            TimedWaitAction waitForDeliveryZoneAction = new TimedWaitAction(waitForDeliveryZone, "UiTimeline", TRY_DELIVERY_ZONE_AGAIN);

            waitForDeliveryZoneAction.Init(deliveryZoneCheckIntervalsInSeconds);
            // If the delivery hour has already passed, the truck gives up until the next trigger;
            // otherwise the timer below fires TRY_DELIVERY_ZONE_AGAIN and ValidateDelivery runs
            // again.
            waitForDeliveryZone.AddAction(new FsmDelegateAction(waitForDeliveryZone, a =>
            {
                if (currentHour > deliveryTime)
                {
                    a.SendEvent(FINISHED);
                }
            }));
            waitForDeliveryZone.AddAction(waitForDeliveryZoneAction);
            
            waitDeliveryTime.AddTransition(START_DELIVERY, littleWait);
            littleWait.AddTransition(FINISHED, validateDelivery);
            validateDelivery.AddTransition(TRY_DELIVERY_ZONE_AGAIN, waitForDeliveryZone);
            validateDelivery.AddTransition(NO_NEED_TO_DELIVER, waitDeliveryTime);
            validateDelivery.AddTransition(FINISHED, goToDeliveryZone);
            waitForDeliveryZone.AddTransition(TRY_DELIVERY_ZONE_AGAIN, validateDelivery);
            waitForDeliveryZone.AddTransition(FINISHED, waitDeliveryTime);
            goToDeliveryZone.AddTransition(FINISHED, playHonk);
            playHonk.AddTransition(FINISHED, waitDeliveryDuration);
            playHonk.AddTransition(START_HONKING, playHonk);
            waitDeliveryDuration.AddTransition(FINISHED, leave);
            leave.AddTransition(FINISHED, waitDeliveryTime);
        }

        /// <summary>
        /// FOOD_DELIVERED is dispatched in the finally block, so listeners hear it even if
        /// resolving throws. FINISHED is sent only while the owner is still the current state, so
        /// an event that ResolveZoneAndDeliveryItems already sent (a wait for the delivery zone,
        /// or nothing to deliver) stands.
        /// </summary>
        private void ValidateDelivery(FsmState owner)
        {
            try
            {
                ResolveZoneAndDeliveryItems(owner);
            }
            finally
            {
              GameSignals.FOOD_DELIVERED.Dispatch();
            }
            if (fsm.GetCurrentState() == owner)
            {
                owner?.SendEvent(FINISHED);
            }
        }

        private const string NO_FREE_DELIVERY_ZONE_TILE = "NoDeliveryZoneTile";
        private const string NO_DELIVERY_ZONE = "MissingDeliveryZoneNotification";
        private const string REFRIGERATOR = "Refrigerator";
        private const string HONK_SFX_NAME = "DeliveryTruckHonkExtras";
        private int additionalRefrigeratorsNeeded;

        /// <summary>
        /// Called both from FSM states, with an owner, and from signal handlers, without one;
        /// null-conditional sends make the FSM events apply only in the first case. Each branch
        /// refreshes the matching to-do panel task.
        /// </summary>
        private void ResolveZoneAndDeliveryItems(FsmState owner = null)
        {
            if (!deserializationDone)
            {
                return;
            }

            // Rounds up, so a partly filled refrigerator still counts: with 45 students and
            // MaxContent 20, 45 / 20 = 2.25, which gives 3.
            int requiredRefrigerators = Mathf.CeilToInt(GameQueries.GET_SCHOOL_POPULATION.Execute() / (float)Refrigerator.MaxContent);

            // HasUsableKitchen also zeroes the shared counters, which the stock computation
            // further down relies on.
            if (!HasUsableKitchen())
            {
                owner?.SendEvent(NO_NEED_TO_DELIVER);
                NEEDS_REFRIGERATOR_FORMAT.SetParameter(0, requiredRefrigerators.ToString());
                // The last argument shows the task only when at least one refrigerator is
                // required.
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NeedsRefrigeratorTask", NEEDS_REFRIGERATOR_FORMAT.ToString(), requiredRefrigerators > 0));

                return;
            }
            
            if (deliveryZoneList == null || deliveryZoneList.Count <= 0)
            {
                if (!isNotified)
                {
                    NotificationManager.AddNotification(NO_DELIVERY_ZONE);
                    isNotified = true;
                }

                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoDeliveryZoneTask", LocalizationCenter.GetTranslation("AddDeliveryZoneTask"), true));
                // HasUsableKitchen zeroed freeZoneTiles above, so the stock reported through the
                // query becomes zero here.
                stockNeededForEmptyRefrigerators = freeZoneTiles;
                owner?.SendEvent(WAIT_FOR_DELIVERY_ZONE);

                return;
            }
            
            GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoDeliveryZoneTask",false));
            
            // ResolveStockCount also counts refrigerators into totalStocksForSchoolToBeDelivered,
            // which the branch below reads.
            deliveryStock = ResolveStockCount();
            if (totalStocksForSchoolToBeDelivered > 0)
            {
                // For example, 3 required refrigerators and 2 found gives 1 additional
                // refrigerator, and the task is shown; a zero or negative result hides it.
                additionalRefrigeratorsNeeded = requiredRefrigerators - totalStocksForSchoolToBeDelivered;
                NEEDS_REFRIGERATOR_FORMAT.SetParameter(0, additionalRefrigeratorsNeeded.ToString());
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NeedsRefrigeratorTask", NEEDS_REFRIGERATOR_FORMAT.ToString(), additionalRefrigeratorsNeeded > 0));
            }
            else
            {
                // No refrigerators were found in kitchen zones, so validation sends the truck back
                // to idle.
                owner?.SendEvent(NO_NEED_TO_DELIVER);
            }
        }

        /// <summary>
        /// Returns the number of crates to deliver: non-full refrigerators, capped at the free
        /// delivery-zone tiles, minus FoodCrate objects already present. For example, 4 non-full
        /// refrigerators and 3 free tiles are capped to 3 with a notification, and 1 existing crate
        /// leaves 2. The result can be negative when crates outnumber the need.
        /// </summary>
        private int ResolveStockCount()
        {
            if (kitchenZones == null)
            {
                kitchenZones = ZoneUtils.GetZonesOfType(ZoneType.KITCHEN.Id);
            }

            if (deliveryZoneList == null)
            {
                deliveryZoneList = ZoneUtils.GetZonesOfType(ZoneType.DELIVERY.Id);
            }

            // ComputeStockNeeded adds to the existing counter, so callers must zero it first; both
            // callers do this through HasUsableKitchen.
            ComputeStockNeeded();
            ComputeFreeZoneTiles();

            if (freeZoneTiles < stockNeededForEmptyRefrigerators)
            {
                NotificationManager.AddNotification(NO_FREE_DELIVERY_ZONE_TILE, false);
                stockNeededForEmptyRefrigerators = freeZoneTiles;
            }

            int availableRefrigerators = GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName("FoodCrate"));

            // Only the stock term is clamped at zero, not the final difference.
            return Mathf.Max(stockNeededForEmptyRefrigerators, 0) - availableRefrigerators;
        }

        private void ComputeStockNeeded()
        {
            if (kitchenZones != null)
            {
                for (int i = 0; i < kitchenZones.Count; i++)
                {
                    // Zones with no refrigerator entry return an empty Maybe and add nothing.
                    Maybe<IReadOnlyList<ObjectData>> refrigerators = kitchenZones[i].GetObjectsSafely(REFRIGERATOR);
                    if (refrigerators.HasValue)
                    {
                        stockNeededForEmptyRefrigerators += ResolveFoodCrateCount(refrigerators.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Counts refrigerators that are not full, and as a side effect adds every Refrigerator
        /// component it finds to totalStocksForSchoolToBeDelivered. Entries without that component
        /// are skipped.
        /// </summary>
        private int ResolveFoodCrateCount(IReadOnlyList<ObjectData> refrigerators)
        {
            if (refrigerators == null)
            {
                return 0;
            }

            int count = 0;
            for (int j = 0; j < refrigerators.Count; j++)
            {
                var refrigerator = refrigerators[j].GetComponent<Refrigerator>();
                if (refrigerator != null)
                {
                    totalStocksForSchoolToBeDelivered++;
                    if (!refrigerator.IsFull)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        private void ComputeFreeZoneTiles()
        {
            freeZoneTiles = 0;
            // When deliveryZoneList is null the comparison with a null count is false, so the loop
            // is skipped and the total stays 0.
            for (int i = 0; i < deliveryZoneList?.Count; i++)
            {
                freeZoneTiles += GetFreeTileCount(deliveryZoneList[i]);
            }
        }

        private void PlayWheels()
        {
            vehicleAudioHandler.PlayPassingAudio();
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].Play();
            }
        }
        
        private void StopWheels()
        {
            vehicleAudioHandler.PlayIdleAudio();
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].Stop();
            }
        }

        /// <summary>
        /// Each task targets the tile under deliveryTarget, so every crate of a delivery shares one
        /// tile. No task is posted if no tile lies there.
        /// </summary>
        private void AddCarryFoodDeliveryTask()
        {
            Tile tile = TileUtils.ResolveTile(deliveryTarget.position);

            if (tile == null)
            {
                return;
            }

            var signal = GameSignals.ADD_CARRY_FOOD_DELIVERY_TASK;
            // The signal object is shared, so earlier parameters are cleared before the tile is
            // added.
            signal.ClearParameters();
            signal.AddParameter("Tile", tile);
            signal.Dispatch();
        }

        private void Update()
        {
            fsm.Update();
            // Sets the truck's z from its y every frame, for example y = 20 gives z = 2. This
            // replaces the z values set in Start and in GoToDeliveryZone.
            transform.SetZPosition(transform.position.y * 0.1f);
        }

        private void OnHourChanged(HourChanged parameter)
        {
            if (!deserializationDone)
            {
                return;
            }

            // currentHour is also read by the WaitForDeliveryZone state to decide when to stop
            // retrying.
            currentHour = parameter.hour;
            CheckDelivery(currentHour);
        }

        /// <summary>
        /// Starts a delivery only when the truck is idle and the hour equals deliveryTime exactly,
        /// so a missed hour waits until the next day.
        /// </summary>
        private void CheckDelivery(int hour)
        {
            if (fsm.GetCurrentState() != waitDeliveryTime)
            {
                return;
            }

            if (hour != deliveryTime)
            {
                return;
            }
            isNotified = false;

            if (worldGrid == null)
            {
                worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
            }

            // Places the leave point at the x of the tile centre one column past the lot's maximum
            // x, using row 4, so the truck drives off beyond the lot edge.
            leavePosition.SetXPosition(worldGrid.GetTileCenterWorldPosition(GameQueries.GET_LOT_MAX_POS_X.Execute() + 1, 4).x);
            fsm.SendEvent(START_DELIVERY);
        }

        /// <summary>
        /// Besides checking for a usable kitchen, it zeroes freeZoneTiles,
        /// stockNeededForEmptyRefrigerators and totalStocksForSchoolToBeDelivered, and it refreshes
        /// kitchenZoneList. It returns false when there are no kitchen zones or none is usable.
        /// </summary>
        private bool HasUsableKitchen()
        {            
            freeZoneTiles = 0;
            stockNeededForEmptyRefrigerators = 0;
            totalStocksForSchoolToBeDelivered = 0;
            kitchenZoneList = ZoneUtils.GetZonesOfType(ZoneType.KITCHEN.Id);
            if (kitchenZoneList == null || kitchenZoneList.Count <= 0)
            {
                return false;
            }
          
            for (int i = 0; i < kitchenZoneList.Count; i++)
            {
                if (kitchenZoneList[i].IsUsable)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Positions that resolve to no tile are skipped rather than counted.
        /// </summary>
        private int GetFreeTileCount(Zone zone)
        {
            int tileCount = 0;
            IEnumerable<IntVector2> positions = zone.Positions;
            foreach (IntVector2 position in positions)
            {
                Tile tile = TileUtils.ResolveTile(position);
                if (tile != null && IsFree(tile))
                {
                    tileCount++;
                }
            }

            return tileCount;
        }
        
        /// <summary>
        /// A tile counts as free only if nothing physically blocks it and it holds nothing under
        /// "Items".
        /// </summary>
        private bool IsFree(Tile tile)
        {
            if (tile.HasPhysicalBlocker || tile.Contains("Items"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles one crate being taken. When the count reaches zero during the unloading wait,
        /// the FSM moves on to Leave without waiting for the timer.
        /// </summary>
        private void GetFoodDeliveryStock(ISignalParameters parameters)
        {
            deliveryStock--;
            if (deliveryStock <= 0 && fsm.GetCurrentState() == waitDeliveryDuration)
            {
                fsm.SendEvent(FINISHED);
            }
        }
        
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(FoodDelivery));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(FoodDelivery));
        
        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
