/*
 * Fills the AV room details panel when the OPEN_AV_ROOM_DETAILS signal arrives. OnOpen stores the
 * signal's optional "Zone", and when one is present the matcher built in Awake shows its daily
 * electricity cost and name and opens the required-objects display. ZoneName later renames
 * whichever zone was opened last.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class AVRoomDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;
		[SerializeField]
		private Text electricityCostLabel;
		private IOptionMatcher<Zone> onOpenMatcher;
		/// <summary>
		/// Zone from the most recent open signal; the ZoneName setter acts on this value.
		/// </summary>
		private Option<Zone> selectedZone;
		
		public string ZoneName
		{
			set => selectedZone.Match(new SetZoneNameMatcher(value));
		}

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(nameField);
			Assertion.AssertNotNull(electricityCostLabel);
			// Built once here and reused on every open, so each open signal refreshes all three
			// fields from the new zone.
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate(Zone zone)
			{
				var electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
				var day = LocalizationCenter.GetTranslation("Day").ToLower();
				electricityCostLabel.text = $"${electricityCost.AsCommaSeparated()}/{day}";
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
			});
			AddSignalListener(GameSignals.OPEN_AV_ROOM_DETAILS, OnOpen);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
			selectedZone.Match(onOpenMatcher);
		}
	}
}
