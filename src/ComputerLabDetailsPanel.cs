/*
 * Fills the computer lab details panel on its open signal with the zone's daily electricity cost,
 * its required objects and its name. The opened zone is kept so that ZoneName can rename it.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class ComputerLabDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;
		[SerializeField]
		private Text electricityCostLabel;

		private IOptionMatcher<Zone> onOpenMatcher;
		/// <summary>
		/// Replaced on every open; the ZoneName setter acts on whichever zone it holds.
		/// </summary>
		private Option<Zone> selectedZone;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(nameField);
			Assertion.AssertNotNull(electricityCostLabel);
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate (Zone zone)
			{
				int num = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
				string translation = LocalizationCenter.GetTranslation("Day");
				// The label is "$", then the comma-separated cost, then "/", then the lowercased
				// translation of "Day".
				electricityCostLabel.text = "$" + num.AsCommaSeparated() + "/" + translation.ToLower();
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
			});
			AddSignalListener(GameSignals.OPEN_COMPUTER_LAB_DETAILS, OnOpen);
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
