/*
 * Fills the common area details panel when its open signal arrives: the zone carried by the signal
 * is stored, its required objects are shown, and its name is put into the name field. The ZoneName
 * setter renames that stored zone, so an edit applies to the zone opened last.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class CommonAreaDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;

		private IOptionMatcher<Zone> onOpenMatcher;
		private Option<Zone> selectedZone;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(nameField);
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate (Zone zone)
			{
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
			});
			AddSignalListener(GameSignals.OPEN_COMMON_AREA_DETAILS, OnOpen);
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
