/*
 * Serves both the principal's and the vice principal's office details. Each signal writes its own
 * translated header and then runs the same zone handling. When the "Zone" parameter holds a zone,
 * the panel shows the per-day electricity cost, the delinquent student count from a game query and
 * the zone's required objects. No zone is kept after opening, so unlike the other panels this one
 * has no rename path.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    public class PrincipalZoneDetailsPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        Text headerLabel;

        [SerializeField]
        Text electricityCostLabel;

        [SerializeField]
        Text delinquentStudents;

        [SerializeField]
        RequiredObjectsDisplayHandler requiredObjectsDisplayHandler;

        const string DAY_ID = "Day";
        const string PRINCIPAL_ID = "PrincipalsOffice";
        const string VICE_PRINCIPAL_ID = "VicePrincipalsOffice";
        
        /// <summary>
        /// Slot 0 holds the comma-separated cost and slot 1 the lowercased "Day" translation,
        /// giving text of the form $&lt;cost&gt;/&lt;day&gt;.
        /// </summary>
        readonly FormattedText electricityCostText = new FormattedText("${0}/{1}", 2);

        IOptionMatcher<Zone> onOpenMatcher;   
        
        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(requiredObjectsDisplayHandler);

            // The header is written before OnOpen, so it changes even when the signal carries no
            // zone.
            AddSignalListener(GameSignals.OPEN_PRINCIPAL_ZONE_DETAILS, parameters =>
            {
                headerLabel.text = LocalizationCenter.GetTranslation(PRINCIPAL_ID);
                OnOpen(parameters);
            });
            AddSignalListener(GameSignals.OPEN_VICE_PRINCIPAL_ZONE_DETAILS, parameters =>
            {
                headerLabel.text = LocalizationCenter.GetTranslation(VICE_PRINCIPAL_ID);
                OnOpen(parameters);
            });
            
            onOpenMatcher = new DelegateOptionMatcher<Zone>(zone =>
            {
                int electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
                string day = LocalizationCenter.GetTranslation(DAY_ID).ToLower();
                electricityCostText.SetParameter(0, electricityCost.AsCommaSeparated());
                electricityCostText.SetParameter(1, day);
                electricityCostLabel.text = electricityCostText.ToString();

                // The count is queried without the zone.
                delinquentStudents.text = GameQueries.GET_DELINQUENTS_COUNT.Execute().ToString();
                requiredObjectsDisplayHandler.Open(zone);
            });
        }

        void OnOpen(ISignalParameters parameters)
        {
            parameters.GetParameterAsOption<Zone>("Zone").Match(onOpenMatcher);
        }
    }
}
