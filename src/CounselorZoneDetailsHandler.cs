/*
 * On the counselor details open signal, filters the session display to the counselor who occupies
 * the zone's office and moves the view to the world center of the zone's center tile. A
 * deserialization start dispatches the close signal.
 */
using UnityEngine;
using Common;
using Common.Signal;

namespace Game
{
	public class CounselorZoneDetailsHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private CounselorSessionDisplay counselorSessionDisplay;
		[SerializeField]
		private Transform rootView;

		private static readonly OfficeUtils.GetComponentFromOccupantMatcher<Counselor> GET_COMPONENT_FROM_OCCUPANT_MATCHER = new OfficeUtils.GetComponentFromOccupantMatcher<Counselor>();

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(counselorSessionDisplay);
			Assertion.AssertNotNull(rootView);
			AddSignalListener(GameSignals.OPEN_COUNSELOR_DETAILS, OnOpen);
			AddSignalListener(GameSignals.DESERIALIZATION_STARTED, ClosePanel);
		}

		private void ClosePanel(ISignalParameters parameters)
		{
			GameSignals.CLOSE_COUNSELOR_DETAILS.Dispatch();
		}

		private void OnOpen(ISignalParameters parameters)
		{
			Zone zone = parameters.GetParameter("Zone") as Zone;
			// Requires the signal's zone to be present and to have an Office component; the shared
			// matcher turns the occupant into its Counselor component.
			Counselor counselor = zone.GetComponent<Office>().Occupant.Match(GET_COMPONENT_FROM_OCCUPANT_MATCHER);
			counselorSessionDisplay.Filter(counselor.Id);
			Tile tile = TileUtils.ResolveTile(zone.Center);
			rootView.position = tile.Cell.centerWorldPosition;
		}
	}
}
