/*
 * Queues scene transition requests and runs them one at a time through a small state machine. Each
 * request fades a cover to black, runs the request's action, optionally shows the calendar card,
 * and then fades back in before the queue is checked again. An input layer is pushed for each fade
 * and calendar phase and popped when that phase ends. Other code asks whether the handler is idle
 * through a registered query and requests transitions through a signal.
 */
using Common;
using Common.Fsm;
using Common.Signal;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	internal class FadeTransitionHandler : MonoBehaviour
	{
		private const string IDLE = "Idle";
		private const string PLAY = "Play";
		private const string FINISHED = "Finished";
		private const string SHOW_CALENDAR = "ShowCalendar";
		private const string YES = "Yes";
		private const string NO = "No";

		/// <summary>
		/// The 2 is only the initial capacity; the queue grows if more requests arrive.
		/// </summary>
		private readonly Queue<TransitionParameter> requestQueue = new Queue<TransitionParameter>(2);

		[SerializeField]
		private CalendarTransitionHandler calendarTransition;
		[SerializeField]
		private Image fadeCover;
		[SerializeField]
		private string inputLayerName;
		/// <summary>
		/// Mirrored from the machine each frame so the current state name shows in the inspector.
		/// </summary>
		[SerializeField]
		private string currentState;

		private TransitionParameter currentRequest;
		private Action postCalendarAction;
		private float delay;
		private Fsm fsm;
		private FsmState idle;

		private void Awake()
		{
			Assertion.AssertNotNull(fadeCover);
			Assertion.AssertNotEmpty(inputLayerName);
			fadeCover.gameObject.Deactivate();
			PrepareFsm();

			GameSignals.REQUEST_SCENE_TRANSITION.AddListener(Play);
			GameQueries.IS_SCENE_TRANSITION_IDLE.RegisterProvider(a => fsm.GetCurrentState() == idle);
		}

		private void OnDestroy()
		{
			GameSignals.REQUEST_SCENE_TRANSITION.RemoveListener(Play);
		}

		private void PrepareFsm()
		{
			fsm = new Fsm("FadeTransitionHandler", true);
			idle = fsm.AddState(IDLE);
			var hasMoreRequest = fsm.AddState("HasMoreRequest");
			var calendar = fsm.AddState("calendar");
			var fadeOut = fsm.AddState("FadeOut");
			var fadeIn = fsm.AddState("FadeIn");

			idle.AddAction(new FsmDelegateAction(idle, a =>
			{
				calendarTransition.SetRootActiveState(false);
			}));

			hasMoreRequest.AddAction(new FsmDelegateAction(hasMoreRequest, owner =>
			{
				// Reached from Idle and after every fade-in, so queued requests run back to back
				// before the machine returns to Idle.
				var shouldContinue = requestQueue.Count > 0;

				if (shouldContinue)
				{
					this.currentRequest = requestQueue.Dequeue();
				}

				owner.SendEvent(shouldContinue ? YES : NO);
			}));

			fadeOut.AddAction(new FsmDelegateAction(fadeOut, owner =>
			{
				InputLayerUtils.PushInputLayer(inputLayerName);
				this.fadeCover.gameObject.Activate();

				// Tweens the cover's alpha to 1 over one second; the request's TransitionAction
				// runs only once the screen is fully covered.
				LeanTween
					.alpha(this.fadeCover.rectTransform, 1, 1)
					.setEase(LeanTweenType.easeOutQuad)
					.setOnComplete(() =>
					{
						this.currentRequest.TransitionAction?.Invoke();

						if (this.currentRequest.UseCalendarTransition)
						{
							owner.SendEvent(SHOW_CALENDAR);
						}
						else
						{
							this.calendarTransition.SetRootActiveState(false);
							InputLayerUtils.PopInputLayer(inputLayerName);

							owner.SendEvent(FINISHED);
						}
					});
			}));

			calendar.AddAction(new FsmDelegateAction(calendar, owner =>
			{
				this.calendarTransition.Play();

				// Built once and reused for later calendar phases, so it keeps the owner captured
				// on the first call.
				if (this.postCalendarAction == null)
				{
					this.postCalendarAction = () =>
				  {
					  InputLayerUtils.PopInputLayer(inputLayerName);

					  owner.SendEvent(FINISHED);
				  };
				}

				// Waits for the clip length before releasing input and moving on to the fade-in.
				Timing.CallDelayed(this.calendarTransition.Duration, this.postCalendarAction);
			}));

			fadeIn.AddAction(new FsmDelegateAction(fadeIn, state =>
			{
				InputLayerUtils.PushInputLayer(inputLayerName);
			}));
			InterpolateGraphicColor alpha = new InterpolateGraphicColor(fadeIn, this.fadeCover, "UiTimeline", FINISHED, Option<Action>.Some(() =>
			{
				InputLayerUtils.PopInputLayer(inputLayerName);
				this.fadeCover.gameObject.Deactivate();

				this.currentRequest.FinishAction?.Invoke();
			}));
            // Fades from opaque black to transparent over a duration of 2. When it completes,
            // input is released and the cover is hidden before FinishAction runs.
            alpha.Init(ColorUtils.BLACK, ColorUtils.BLACK_ZERO_ALPHA, 2f);
			fadeIn.AddAction(alpha);

			idle.AddTransition(PLAY, hasMoreRequest);
			hasMoreRequest.AddTransition(YES, fadeOut);
			hasMoreRequest.AddTransition(NO, idle);
			fadeOut.AddTransition(FINISHED, fadeIn);
			fadeOut.AddTransition(SHOW_CALENDAR, calendar);
			calendar.AddTransition(FINISHED, fadeIn);
			fadeIn.AddTransition(FINISHED, hasMoreRequest);

			fsm.Start(IDLE);
		}

		private void Update()
		{
			fsm.Update();

			currentState = fsm.GetCurrentState()?.GetName();
		}

		private void Play(TransitionParameter parameters)
		{
			this.requestQueue.Enqueue(parameters);

			// Only an idle machine is started; otherwise the request waits in the queue until the
			// running chain reaches HasMoreRequest.
			if (fsm.GetCurrentState() == idle)
			{
				fsm.SendEvent(PLAY);
			}
		}
	}
}
