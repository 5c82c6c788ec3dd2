/*
 * Fills the track details panel when the open signal carries a zone, showing its name, daily
 * electricity and water costs, and required objects. It subscribes to the open and
 * deserialization-started signals in Awake and unsubscribes in OnDestroy. When deserialization
 * starts it dispatches the close signal. The zone from the last open signal is kept, so the
 * ZoneName setter can rename it.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TrackDetailsPanel : MonoBehaviour
    {
        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private Text electricityCostLabel;

        [SerializeField]
        private Text waterCostLabel;

        [SerializeField]
        private RequiredObjectsDisplayHandler requiredObjectsDisplay;

        private void Awake()
        {
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(electricityCostLabel);
            Assertion.AssertNotNull(waterCostLabel);
            Assertion.AssertNotNull(requiredObjectsDisplay);

            GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
            GameSignals.OPEN_TRACK_DETAILS.AddListener(OnOpen);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
            GameSignals.OPEN_TRACK_DETAILS.RemoveListener(OnOpen);
        }

        private static void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_TRACK_DETAILS.Dispatch();
        }

        /// <summary>
        /// Replaced on every open signal and read by the ZoneName setter.
        /// </summary>
        private Option<Zone> selectedZone;
        private System.Action<Zone> onOpenMatcher;

        private void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            // The method group is converted once and cached, so later opens reuse the same
            // delegate.
            if (onOpenMatcher == null)
            {
                onOpenMatcher = OnOpen;
            }
            selectedZone.Match(onOpenMatcher);
        }

        private void OnOpen(Zone zone)
        {
            nameField.text = zone.Name;

            // Costs show as dollars per localised day, for example $12/day.
            string dayLabel = LocalizationCenter.GetTranslation("Day").ToLower();
            int dailyElectricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
            electricityCostLabel.text = "$" + dailyElectricityCost + "/" + dayLabel;

            int dailyWaterCost = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
            waterCostLabel.text = "$" + dailyWaterCost + "/" + dayLabel;

            requiredObjectsDisplay.Open(zone);
        }

        public string ZoneName
        {
            set
            {
                // Applies the new name to the zone kept from the last open signal.
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }
    }
}
