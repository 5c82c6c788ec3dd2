/*
 * Selects a year tab when the schedule panel opens: POST_OPEN_SCHEDULE_PANEL carries the year
 * level, while OPEN_SCHEDULE_PANEL always selects year 1. A coroutine sets the toggle one frame
 * later, and year N turns on toggle[N - 1], so levels run from 1 to the toggle count.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Signal = Common.Signal.Signal;

namespace Game
{
	public class ScheduleNotificationHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private Toggle[] toggle;

		protected override void Awake()
		{
			base.Awake();
			Assertion.Assert(toggle.Length > 0);

			GameSignals.POST_OPEN_SCHEDULE_PANEL.AddListener(OnPostOpenSchedulePanel);
			AddSignalListener(GameSignals.OPEN_SCHEDULE_PANEL, OnOpenSchedulePanel);
		}

		private void OnPostOpenSchedulePanel(int parameter)
		{
			int yearLevel = parameter;
			StartCoroutine(SelectTab(yearLevel));
		}

		private void OnOpenSchedulePanel(ISignalParameters parameters)
		{
			OnPostOpenSchedulePanel(1);
		}

		private IEnumerator SelectTab(int yearLevel)
		{
			yield return null;
			toggle[yearLevel - 1].isOn = true;
		}
	}
}
