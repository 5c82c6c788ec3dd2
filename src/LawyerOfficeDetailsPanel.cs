/*
 * Fills the lawyer office details panel when its open signal carries a Zone. It shows the zone's
 * daily electricity cost and opens the required-objects display for that zone. The matcher that
 * does this is built once in Awake and run on every open signal.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class LawyerOfficeDetailsPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private RequiredObjectsDisplayHandler requiredObjectsHandler;

        [SerializeField]
        private Text electricityCostLabel;

        private IOptionMatcher<Zone> onOpenMatcher;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(requiredObjectsHandler);
            Assertion.AssertNotNull(electricityCostLabel);

            onOpenMatcher = new DelegateOptionMatcher<Zone>((zone) =>
            {
                int electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
                string day = LocalizationCenter.GetTranslation("Day").ToLower();
                // The label is a dollar sign, the comma-separated cost, a slash, and the
                // lowercased translation of "Day".
                electricityCostLabel.text = "$" + TextUtils.AsCommaSeparated(electricityCost) + "/" + day;
                requiredObjectsHandler.Open(zone);
            });

            AddSignalListener(GameSignals.OPEN_LAWYER_OFFICE_DETAILS, OnOpen);
        }

        private void OnOpen(ISignalParameters parameters)
        {
            // Reads the Zone parameter as an option and hands it to the matcher built in Awake.
            parameters.GetParameterAsOption<Zone>("Zone").Match(onOpenMatcher);
        }
    }
}
