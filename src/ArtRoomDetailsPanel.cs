/*
 * Fills the art room details panel on the OPEN_ART_ROOM_DETAILS signal by opening the
 * required-objects display and showing the zone's name. ZoneName renames the zone from the last
 * open signal.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ArtRoomDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private InputField nameField;
		private IOptionMatcher<Zone> onOpenMatcher;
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
			// Runs only when the signal carried a zone.
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate(Zone zone)
			{
				requiredObjectsHandler.Open(zone);
				nameField.text = zone.Name;
			});
			AddSignalListener(GameSignals.OPEN_ART_ROOM_DETAILS, OnOpen);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
			selectedZone.Match(onOpenMatcher);
		}
	}
}
