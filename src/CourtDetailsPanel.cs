/*
 * Shows a court zone's name, daily electricity and water costs and required objects when the
 * open-court signal carries a zone. ZoneName renames that zone, and the panel closes when a saved
 * game starts loading.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CourtDetailsPanel : MonoBehaviour
    {
        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private Text electricityCostLabel;

        [SerializeField]
        private Text waterCostLabel;

        [SerializeField]
        private RequiredObjectsDisplayHandler requiredObjectsDisplay;

        /// <summary>
        /// Zone from the most recent open signal; ZoneName renames this one.
        /// </summary>
        private Option<Zone> selectedZone;

        private Action<Zone> onOpenMatcher;

        private void Awake()
        {
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(electricityCostLabel);
            Assertion.AssertNotNull(waterCostLabel);
            Assertion.AssertNotNull(requiredObjectsDisplay);
            GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
            // Both listeners added here are removed again in OnDestroy.
            GameSignals.OPEN_COURT_DETAILS.AddListener(OnOpen);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
            GameSignals.OPEN_COURT_DETAILS.RemoveListener(OnOpen);
        }

        /// <summary>
        /// Static because it only forwards the close signal.
        /// </summary>
        private static void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_COURT_DETAILS.Dispatch();
        }

        private void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            // The delegate to the zone overload is created once and reused on later opens.
            if (onOpenMatcher is null)
            {
                onOpenMatcher = OnOpen;
            }
            selectedZone.Match(onOpenMatcher);
        }

        private void OnOpen(Zone zone)
        {
            nameField.text = zone.Name;
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            int electricityCostPerDay = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
            // Costs are shown per day with a dollar sign, e.g. 12 with "Day" translated as "Day"
            // gives "$12/day".
            electricityCostLabel.text = "$" + electricityCostPerDay + "/" + day;
            int waterCostPerDay = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
            waterCostLabel.text = "$" + waterCostPerDay + "/" + day;
            requiredObjectsDisplay.Open(zone);
        }

        public string ZoneName
        {
            set
            {
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }
    }
}
