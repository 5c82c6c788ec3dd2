/*
 * Fills the activity hall details panel on the OPEN_ACTIVITY_HALL_DETAILS signal. It opens the
 * required-objects display and shows the zone's name, then looks up the activity names for today
 * and tomorrow through the activity query. ZoneName renames the zone from the last open signal.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ActivityHallDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;
		private IOptionMatcher<Zone> onOpenMatcher;
		private Option<Zone> selectedZone;
		[SerializeField]
		private Text currentActivity;
		[SerializeField]
		private Text nextActivity;

		public string ZoneName
		{
			set => selectedZone.Match(new SetZoneNameMatcher(value));
		}
		
		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(nameField);
			Assertion.AssertNotNull(currentActivity);
			Assertion.AssertNotNull(nextActivity);
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate(Zone zone)
			{
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
				var day = GameQueries.GET_DAY.Execute();
				var nextDay = day + 1;
				currentActivity.text = GameQueriesActivity.GET_ACTIVITY_NAME_BY_DAY.Execute(day);
				// Any next day above 9 shows the no-activity text instead of a query; e.g. on day
				// 9 the next day is 10, so only today's activity is looked up.
				if (nextDay > 9)
				{
					nextActivity.text = LocalizationCenter.GetTranslation("Activity/NoActivity");
					return;
				}
				nextActivity.text = GameQueriesActivity.GET_ACTIVITY_NAME_BY_DAY.Execute(nextDay);
			});
			AddSignalListener(GameSignals.OPEN_ACTIVITY_HALL_DETAILS, OnOpen);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
			selectedZone.Match(onOpenMatcher);
		}
	}
}
