/*
 * Fills the faculty lounge details panel on its open signal with the required objects, the name,
 * the daily electricity and water costs, and the coffee selector for that zone. The opened zone is
 * kept so that ZoneName can rename it.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class FacultyLoungeDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;
		[SerializeField]
		private Text electricityCostLabel;
		[SerializeField]
		private Text waterCostLabel;
		[SerializeField]
		private FacultyLoungeSelectorHandler facultyLoungeSelectorHandler;

		private IOptionMatcher<Zone> onOpenMatcher;
		private Option<Zone> selectedZone;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(nameField);
			Assertion.AssertNotNull(electricityCostLabel);
			Assertion.AssertNotNull(waterCostLabel);
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate (Zone zone)
			{
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
				int num = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
				string translation = LocalizationCenter.GetTranslation("Day");
				// Both cost labels share one lowercased day translation, in the form "$",
				// comma-separated cost, "/", day.
				electricityCostLabel.text = "$" + num.AsCommaSeparated() + "/" + translation.ToLower();
				int num2 = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
				waterCostLabel.text = "$" + num2.AsCommaSeparated() + "/" + translation.ToLower();
				// The selector is given the zone before the zone's stored coffee choice, looked up
				// by zone id, is applied.
				facultyLoungeSelectorHandler.SetZone(zone);
				facultyLoungeSelectorHandler.SetSelectedCoffeeById(GameQueries.GET_FACULTY_COFFEE_CHOICE.Execute(zone.Id));
			});
			AddSignalListener(GameSignals.OPEN_FACULTY_LOUNGE_DETAILS, OnOpen);
		}

		public string ZoneName
		{
			set
			{
				selectedZone.Match(new SetZoneNameMatcher(value));
			}
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
			selectedZone.Match(onOpenMatcher);
		}
	}
}
