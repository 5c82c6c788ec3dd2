/*
 * Runs the tutorial as a sequence of states built from sequenceData. Each state gets its actions
 * instantiated from class data and may be mapped to a transition signal. Starting the tutorial
 * advances to the next state. After that, the current state's transition signal drives each
 * further step, and every step unhooks the old state's signal before hooking the new one. Stopping
 * unhooks the current listener and unlocks items, the camera and time controls, while Update still
 * ticks the machine every frame.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
	using System.Collections.Generic;
	
	public class TutorialSequenceFlow : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private TutorialSequenceData sequenceData = null;

		private Ssm ssm;
		
		private readonly Dictionary<SsmState, Signal> signalMap = new Dictionary<SsmState, Signal>();
		/// <summary>
		/// Cached so each add and remove passes one stored delegate rather than creating a new one
		/// per call.
		/// </summary>
		private Signal.SignalListener doTransition;

		protected override void Awake()
		{
			base.Awake();
			
			PrepareSsm();

			doTransition = DoTransition;
			AddSignalListener(GameSignals.START_TUTORIAL, StartTutorial);
			AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, StopTutorial);
			AddSignalListener(GameSignals.LOAD_PROCESS_STARTED, StopTutorial);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			RemoveTransitionListenerFromCurrentState();
		}

		private void PrepareSsm()
		{
			ssm = new Ssm(gameObject.name + ".Ssm");
			
			var allData = sequenceData.GetAll();
			
			foreach (TutorialStateData stateData in allData)
			{
				PrepareState(stateData);
			}
		}

		private void PrepareState(TutorialStateData stateData)
		{
			SsmState state = ssm.AddState(stateData.Id);

			// A state without a transition signal gets no map entry, so once it is reached, this
			// class never advances past it.
			if (!string.IsNullOrEmpty(stateData.TransitionSignal))
			{
				signalMap[state] = GameSignals.GetSignal(stateData.TransitionSignal);
			}

			IReadOnlyList<ClassData> actions = stateData.Actions;
			
			for (int i = 0; i < actions.Count; i++)
			{
				SsmAction action = TypeUtils.Instantiate<SsmAction>(actions[i]);
				state.AddAction(action);
			}
		}

		private void StartTutorial(ISignalParameters parameters)
		{
			ssm.Start();
			DoTransition();
		}

		private void DoTransition(ISignalParameters parameters)
		{
			DoTransition();
		}

		private void DoTransition()
		{
			RemoveTransitionListenerFromCurrentState();
 
			// At the last state the listener stays removed and the flow stops here.
			if (!ssm.HasMore)
			{
				return;
			}
			
			ssm.Next();
			if (signalMap.TryGetValue(ssm.Current, out Signal signal))
			{
				signal.AddListener(doTransition);
			}
		}
		
		private void RemoveTransitionListenerFromCurrentState()
		{
			if (signalMap.TryGetValue(ssm.Current, out Signal signal))
			{
				signal.RemoveListener(doTransition);
			}
		}

		private void StopTutorial(ISignalParameters parameters)
		{
			RemoveTransitionListenerFromCurrentState();
			GameSignals.UNLOCK_ALL_ITEMS.Dispatch();
			GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM.Dispatch(true);
			GameSignals.SET_CAMERA_WASD_ENABLED.Dispatch(true);
			GameSignals.UNLOCK_TIME_CONTROLS.Dispatch();
		}

		private void Update()
		{
			ssm.Update();
		}
	}
}
