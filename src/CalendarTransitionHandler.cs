/*
 * Drives the day-change calendar card. Play reads the current day, and also the year once school
 * has started, writes the previous and next entries into four text fields, and then restarts the
 * flip animation with the root active. Duration exposes the clip length so a caller can wait for
 * the flip to finish. SetRootActiveState(false) hides the card and stops the animation.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class CalendarTransitionHandler : MonoBehaviour
	{
		/// <summary>
		/// Reports not playing whenever the root is inactive, whatever state the animation itself
		/// is in.
		/// </summary>
		private bool IsStillPlaying
		{
			get
			{
				if (!this.root.activeInHierarchy)
				{
					return false;
				}

				return this.nextCalendarAnimation.isPlaying;
			}
		}

		public float Duration
		{
			get { return this.nextCalendarAnimation.clip.length; }
		}

		[SerializeField]
		private GameObject root;
		[SerializeField]
		private Animation nextCalendarAnimation;
		[SerializeField]
		private Text previousCalendarEntryYear;
		[SerializeField]
		private Text previousCalendarEntryDay;
		[SerializeField]
		private Text nextCalendarEntryYear;
		[SerializeField]
		private Text nextCalendarEntryDay;

		private readonly LocalizedFormattedText yearPart = new LocalizedFormattedText("YearSingleLetter", 1);
		private readonly LocalizedFormattedText dayPart = new LocalizedFormattedText("DaySingleLetter", 1);

		private void Awake()
		{
			Assertion.AssertNotNull(this.nextCalendarAnimation);
			Assertion.AssertNotNull(this.previousCalendarEntryYear);
			Assertion.AssertNotNull(this.previousCalendarEntryDay);
			Assertion.AssertNotNull(this.nextCalendarEntryYear);
			Assertion.AssertNotNull(this.nextCalendarEntryDay);
			SetRootActiveState(false);
		}

		public void SetRootActiveState(bool state)
		{
			root.SetActive(state);
			if (!state)
			{
				this.nextCalendarAnimation.Stop();
			}
		}

		/// <summary>
		/// The previous entry is one day earlier and uses the same year: day 5 shows "4" and then
		/// "5", and day 1 shows a previous entry of 0.
		/// </summary>
		public void SetCalendarEntries(int year, int day)
		{
			var numeral = yearPart.ToString(year.ToString());
			SetPreviousCalendarText(numeral, dayPart.ToString((day - 1).ToString()));
			SetNextCalendarText(numeral, dayPart.ToString(day.ToString()));
		}

		/// <summary>
		/// Before school starts, the year slot shows the localized build-phase text instead of a
		/// number.
		/// </summary>
		public void SetCalendarEntries(int day)
		{
			const string buildPhase = "BuildPhase";
			var yearText = LocalizationCenter.GetTranslation(buildPhase);
			SetPreviousCalendarText(yearText, dayPart.ToString((day - 1).ToString()));
			SetNextCalendarText(yearText, dayPart.ToString(day.ToString()));
		}

		public void SetPreviousCalendarText(string year, string day)
		{
			previousCalendarEntryYear.text = year;
			previousCalendarEntryDay.text = day;
		}

		public void SetNextCalendarText(string year, string day)
		{
			nextCalendarEntryYear.text = year;
			nextCalendarEntryDay.text = day;
		}

		public void Play()
		{
			// Play must not be called while an earlier flip is still running.
			Assertion.Assert(!IsStillPlaying);

			var day = GameQueries.GET_DAY.Execute();

			bool isSchoolYear = GameQueries.IS_SCHOOL_STARTED.Execute();
			if (isSchoolYear)
			{
				var year = GameQueries.GET_YEAR.Execute();
				SetCalendarEntries(year, day);
			}
			else
			{
				SetCalendarEntries(day);
			}

			// Stopping first makes the clip restart from its beginning even if it was left partway
			// through.
			this.nextCalendarAnimation.Stop();
			SetRootActiveState(true);
			this.nextCalendarAnimation.Play();
		}
	}
}
