/*
 * Runs an ambulance through a four-state FSM: wait at the starting point, drive in to a resolved
 * target, stop and honk, then drive off to the leave point and reset. Signal listeners added in
 * Awake keep a list of students waiting for pickup, and the removal that empties that list starts
 * the Leave state. Queries let other code read the target position and the parked flag. The FSM
 * starts only after deserialization finishes, and Update ticks it every frame.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public partial class CallAmbulanceHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private Transform startingPosition;

        [SerializeField]
        private Transform leavePosition;

        [SerializeField]
        private Transform characterTarget;

        [SerializeField]
        private VehicleAudioHandler vehicleAudioHandler;

        [SerializeField]
        private PackedSprite truck;

        [SerializeField]
        private AnimatedStreamedSprite[] wheels;

        [SerializeField]
        private VisualEffect exhaustSmoke;

        /// <summary>
        /// Students waiting for pickup. They are forced to replan when the ambulance arrives, and
        /// emptying this list sends the ambulance away.
        /// </summary>
        private readonly SimpleList<Student> ambulanceStudentsToReplan = new SimpleList<Student>();

        /// <summary>
        /// Scratch list, so that entries are not removed from ambulanceStudentsToReplan while it is
        /// being iterated.
        /// </summary>
        private readonly SimpleList<Student> removalList = new SimpleList<Student>();

        private Transform selfTransform;

        /// <summary>
        /// States and transitions are built in PrepareFsm. Nothing runs until OnDeserializationDone
        /// starts the FSM.
        /// </summary>
        private readonly Fsm fsm = new Fsm("CallAmbulance", false);

        private WorldGrid worldGrid;

        /// <summary>
        /// Entry count for the PlayHonk state, reset to 0 each time the ambulance drives in.
        /// </summary>
        private int currentHonk;

        /// <summary>
        /// True from the end of the arrival tween until Leave begins or the wait state resets. It
        /// gates ValidateAmbulanceStudentList and is exposed through IS_AMBULANCE_PARKED.
        /// </summary>
        private bool isAmbulanceParked;

        private Vector3 targetPosition = VectorUtils.ZERO;

        private const string HONK_SFX_NAME = "DeliveryTruckHonkExtras";

        private const string WAIT_FOR_AMBULANCE_CALL = "WaitForAmbulanceCall";

        private const string LEAVE = "Leave";

        private const string ENTER_SCHOOL = "StartDelivery";

        private const string FINISHED = "Finished";

        private const string START_HONKING = "StartHonking";

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(startingPosition);
            Assertion.AssertNotNull(leavePosition);
            Assertion.AssertNotNull(characterTarget);
            Assertion.AssertNotNull(truck);
            Assertion.AssertNotNull(exhaustSmoke);
            // Polls once per second after a one-second delay. The method is named by string, so
            // renaming it silently stops the polling.
            InvokeRepeating("ValidateAmbulanceStudentList", 1f, 1f);
            PrepareFsm();
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.NOTIFY_AMBULANCE_TO_ENTER_SCHOOL, OnNotifyAmbulanceToEnterSchool);
            GameSignals.ADD_STUDENT_TO_AMBULANCE.AddListener(AddAmbulanceStudentToList);
            GameSignals.REMOVE_STUDENT_FROM_AMBULANCE_LIST.AddListener(OnStudentEnteredAmbulance);
            // Both providers read the field at query time, so callers always see the current
            // value.
            GameQueries.GET_AMBULANCE_ENTRY_POSITION.RegisterProvider((object a) => targetPosition);
            GameQueries.IS_AMBULANCE_PARKED.RegisterProvider((object a) => isAmbulanceParked);
        }

        private void Start()
        {
            selfTransform = base.transform;
            // Puts the vehicle and both route points one unit past the camera's z. For example, a
            // camera at z -10 gives z -9.
            float z = UnityUtils.GetRequiredComponent<Camera>("WorldCamera").transform.position.z + 1f;
            Vector3 position = selfTransform.position;
            position = new Vector3(position.x, position.y, z);
            selfTransform.position = position;
            Vector3 position2 = startingPosition.position;
            position2 = new Vector3(position2.x, position2.y, z);
            startingPosition.position = position2;
            Vector3 position3 = leavePosition.position;
            position3 = new Vector3(position3.x, position3.y, z);
            leavePosition.position = position3;
            targetPosition.z = z;
        }

        /// <summary>
        /// Drops students who have recovered after being sent, so the ambulance is not left waiting
        /// for them.
        /// </summary>
        private void ValidateAmbulanceStudentList()
        {
            // Students are checked only while parked. Before arrival they are still expected to
            // replan toward the ambulance.
            if (!isAmbulanceParked)
            {
                return;
            }
            removalList.Clear();
            for (int i = 0; i < ambulanceStudentsToReplan.Count; i++)
            {
                Student student = ambulanceStudentsToReplan[i];
                if (!student.Health.IsSick && student.Health.IsSentToAmbulance)
                {
                    removalList.Add(student);
                }
            }
            for (int j = 0; j < removalList.Count; j++)
            {
                Student item = removalList[j];
                ambulanceStudentsToReplan.Remove(item);
                // When a removal empties the list, the FSM starts Leave.
                if (ambulanceStudentsToReplan.Count <= 0)
                {
                    fsm.Start("Leave");
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.ADD_STUDENT_TO_AMBULANCE.RemoveListener(AddAmbulanceStudentToList);
            GameSignals.REMOVE_STUDENT_FROM_AMBULANCE_LIST.RemoveListener(OnStudentEnteredAmbulance);
        }

        private void AddAmbulanceStudentToList(CharacterParameter parameter)
        {
            Student component = parameter.Character.GetComponent<Student>();
            Assertion.AssertNotNull(component);
            // If the assertion lets execution continue, this check still skips characters that
            // have no Student component.
            if (!(component == null))
            {
                ambulanceStudentsToReplan.Add(component);
            }
        }

        private void OnStudentEnteredAmbulance(CharacterParameter parameter)
        {
            Student component = parameter.Character.GetComponent<Student>();
            // Notices for students who are not on the list are ignored, so a duplicate notice
            // cannot change the count or trigger Leave.
            if (!ambulanceStudentsToReplan.Contains(component))
            {
                return;
            }
            ambulanceStudentsToReplan.Remove(component);
            GameSignals.YEAR_LEVEL_STUDENT_COUNT_CHANGED.Dispatch(new YearLevelStudentCountChanged(component.YearLevel));
            if (ambulanceStudentsToReplan.Count <= 0)
            {
                fsm.Start("Leave");
            }
        }

        private void OnNotifyAmbulanceToEnterSchool(ISignalParameters parameters)
        {
            // Only WaitForAmbulanceCall has a transition for this event.
            fsm.SendEvent("StartDelivery");
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            // The FSM starts only once saved state is loaded, so a notify signal before that has
            // no running state to act on. A trip of the game loaded over is called off with the
            // students it was to take.
            ambulanceStudentsToReplan.Clear();
            fsm.Start("WaitForAmbulanceCall");
        }

        private void PrepareFsm()
        {
            // The cycle runs Wait, GoToTargetZone, PlayHonk (repeating), Leave, and back to Wait.
            // Leave is started directly by student removal, not by a transition.
            FsmState fsmState = fsm.AddState("WaitForAmbulanceCall");
            FsmState fsmState2 = fsm.AddState("GoToTargetZone");
            FsmState fsmState3 = fsm.AddState("PlayHonk");
            FsmState fsmState4 = fsm.AddState("Leave");
            // Reset on entry: silences effects, clears the parked flag and snaps the ambulance
            // back to the starting point.
            fsmState.AddAction(new FsmDelegateAction(fsmState, delegate
            {
                StopWheels();
                exhaustSmoke.Stop();
                isAmbulanceParked = false;
                vehicleAudioHandler.Stop();
                selfTransform.position = startingPosition.position;
            }));
            fsmState2.AddAction(new FsmDelegateAction(fsmState2, delegate
            {
                targetPosition = ResolveDestination();
                if (worldGrid == null)
                {
                    worldGrid = QueryManager.Query<GetWorldGrid, WorldGrid>(GetWorldGrid.INSTANCE);
                }
                // The leave x is the center of the tile five columns past the lot's max x, in row
                // 4. For example, a max x of 30 gives tile (35, 4). The y and z of the leave point
                // are unchanged.
                leavePosition.SetXPosition(worldGrid.GetTileCenterWorldPosition(GameQueries.GET_LOT_MAX_POS_X.Execute() + 5, 4).x);
                truck.Prepare();
                PlayWheels();
                exhaustSmoke.Play();
                currentHonk = 0;
                // A five-second ease-out move on LeanTween's manual clock. It completes only while
                // that clock is being advanced.
                LeanTween.move(base.gameObject, targetPosition, 5f).setEase(LeanTweenType.easeOutQuad).setUseManualTime(true)
                    .setOnComplete(delegate
                    {
                        // Once parked, each waiting student replans so it heads to the ambulance
                        // that is now there.
                        isAmbulanceParked = true;
                        for (int i = 0; i < ambulanceStudentsToReplan.Count; i++)
                        {
                            ambulanceStudentsToReplan[i].ForceReplan();
                        }
                        fsmState2.SendEvent("Finished");
                    });
            }));
            // On the WorldTimeline, fires StartHonking when it elapses. The self-transition then
            // re-enters PlayHonk and runs the delegate below again.
            TimedWaitAction waitForHonk = new TimedWaitAction(fsmState3, "WorldTimeline", "StartHonking");
            fsmState3.AddAction(new FsmDelegateAction(fsmState3, delegate
            {
                // With NumberOfHonks = 3: entry 0 stops the wheels and arms the timer, entries 1–3
                // each play a honk, and the fourth re-entry returns without incrementing. From
                // then on, every later entry does nothing.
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
                    return;
                }
                currentHonk++;
            }));
            fsmState3.AddAction(waitForHonk);
            // A nine-second ease-in drive to the leave point. On completion it signals
            // AMBULANCE_LEFT and returns to the wait state, which moves the ambulance back to the
            // start.
            fsmState4.AddAction(new FsmDelegateAction(fsmState4, delegate
            {
                isAmbulanceParked = false;
                PlayWheels();
                LeanTween.move(base.gameObject, leavePosition.position, 9f).setEase(LeanTweenType.easeInQuad).setUseManualTime(true)
                    .setOnComplete(delegate
                    {
                        GameSignals.AMBULANCE_LEFT.Dispatch();
                        vehicleAudioHandler.Stop();
                        fsmState4.SendEvent("Finished");
                    });
            }));
            fsmState.AddTransition("StartDelivery", fsmState2);
            fsmState2.AddTransition("Finished", fsmState3);
            fsmState3.AddTransition("StartHonking", fsmState3);
            fsmState4.AddTransition("Finished", fsmState);
        }

        /// <summary>
        /// Switches to passing audio and animates every wheel.
        /// </summary>
        private void PlayWheels()
        {
            vehicleAudioHandler.PlayPassingAudio();
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].Play();
            }
        }

        /// <summary>
        /// Switches to idle audio and halts the wheel animations.
        /// </summary>
        private void StopWheels()
        {
            vehicleAudioHandler.PlayIdleAudio();
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].Stop();
            }
        }

        private void Update()
        {
            // Every state's actions and the honk timer advance only through this per-frame tick.
            fsm.Update();
        }
    }
}
