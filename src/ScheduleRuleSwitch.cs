/*
 * Stepper widget for one year's teacher-switch interval, kept within 1 to 6. Button clicks change
 * the value, refresh the label and broadcast TEACHER_SWITCH with this widget's year level; Init
 * sets the value and label without broadcasting.
 */
using Common;
using Common.Phase;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Signal = Common.Signal.Signal;

namespace Game
{
	public class ScheduleRuleSwitch : AcademiaComponent
	{
		private int teacherSwitch = 1;
		[SerializeField]
		private Text teacherSwitchText;
		[SerializeField]
		private int yearLevel = 1;

		public int TeacherSwitch
		{
			get { return teacherSwitch; }
			// The clamp makes a saved 0 or 9 load as 1 or 6.
			set { teacherSwitch = Mathf.Clamp(value, 1, 6); }
		}

		private void Awake()
		{
			Assertion.AssertNotNull(teacherSwitchText);
		}

		public void Init(int switchEvery)
		{
			// This should be only called on load.
			TeacherSwitch = switchEvery;
			UpdateLabel();
		}

		public void OnIncreaseButtonClicked()
		{
			if (teacherSwitch >= 6) return;
			TeacherSwitch++;
			UpdateLabel();
			DispatchSignal();
		}

		public void OnDecreaseButtonClicked()
		{
			if (teacherSwitch <= 1) return;
			TeacherSwitch--;
			UpdateLabel();
			DispatchSignal();
		}

		private void UpdateLabel()
		{
			teacherSwitchText.text = teacherSwitch.ToString();
		}

		private void DispatchSignal()
		{
			GameSignals.TEACHER_SWITCH.Dispatch(new TeacherSwitch(teacherSwitch, yearLevel));
		}
	}
}
