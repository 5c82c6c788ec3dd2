/*
 * Fills the field details panel on its open signal with the zone's daily electricity and water
 * costs, its required objects and its name. The opened zone is kept so that ZoneName can rename
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class FieldDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;
		[SerializeField]
		private Text electricityCostLabel;
		[SerializeField]
		private Text waterCostLabel;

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
				int num = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
				string translation = LocalizationCenter.GetTranslation("Day");
				// Both labels use "$", the comma-separated daily cost, "/" and the lowercased
				// translation of "Day".
				electricityCostLabel.text = "$" + num.AsCommaSeparated() + "/" + translation.ToLower();
				int num2 = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
				waterCostLabel.text = "$" + num2.AsCommaSeparated() + "/" + translation.ToLower();
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
			});
			AddSignalListener(GameSignals.OPEN_FIELD_DETAILS, OnOpen);
		}

		public string ZoneName
		{
			set
			{
				// Renames the zone stored by the most recent open signal.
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
