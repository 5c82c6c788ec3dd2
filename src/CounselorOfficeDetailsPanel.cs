/*
 * Fills the counselor office details panel on its open signal with the zone's daily electricity
 * cost, the total count of delinquent students and the zone's required objects. The cost label
 * uses "$", the comma-separated cost, "/" and the lowercased translation of "Day".
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class CounselorOfficeDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsHandler;
		[SerializeField]
		private Text electricityCostLabel;
		[SerializeField]
		private Text delinquentStudentsLabel;

		private IOptionMatcher<Zone> onOpenMatcher;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsHandler);
			Assertion.AssertNotNull(electricityCostLabel);
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate (Zone zone)
			{
				int num = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
				string translation = LocalizationCenter.GetTranslation("Day");
				electricityCostLabel.text = "$" + num.AsCommaSeparated() + "/" + translation.ToLower();
				// Counts are resolved right before the total is read, so the label shows freshly
				// resolved figures.
				DelinquencyManager.Instance.ResolveCounts();
				delinquentStudentsLabel.text = DelinquencyManager.Instance.GetTotalCount().ToString();
				requiredObjectsHandler.Open(zone);
			});
			AddSignalListener(GameSignals.OPEN_COUNSELOR_DETAILS, OnOpen);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			Option<Zone> parameterAsOption = parameters.GetParameterAsOption<Zone>("Zone");
			parameterAsOption.Match(onOpenMatcher);
		}
	}
}
