/*
 * UI panel that shows a pool zone's details. An OPEN_POOL_DETAILS signal stores the optional
 * "Zone" parameter and matches it against OnOpen(Zone), which fills the name field, the daily
 * electricity and water cost labels and the required-objects display. Start of deserialization
 * dispatches CLOSE_POOL_DETAILS. The ZoneName setter renames the stored zone through a matcher.
 * Listeners added in Awake are removed in OnDestroy.
 */
using Common;
using Common.Signal;
using Common.Xml;
using Game;
using Game.CoreGlue.Zone;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PoolDetailsPanel : MonoBehaviour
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
        /// Kept after opening so the ZoneName setter acts on the zone last shown; it is replaced on
        /// each open.
        /// </summary>
        private Option<Zone> selectedZone;
        private System.Action<Zone> onOpenMatcher;

        private void Awake()
        {
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(electricityCostLabel);
            Assertion.AssertNotNull(waterCostLabel);
            Assertion.AssertNotNull(requiredObjectsDisplay);

            GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
            GameSignals.OPEN_POOL_DETAILS.AddListener(OnOpen);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
            GameSignals.OPEN_POOL_DETAILS.RemoveListener(OnOpen);
        }

        private static void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_POOL_DETAILS.Dispatch();
        }
        
        private void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            // The method-group delegate is created on first open and reused afterwards.
            if (onOpenMatcher == null)
            {
                onOpenMatcher = OnOpen;
            }
            
            selectedZone.Match(onOpenMatcher);
        }

        private void OnOpen(Zone zone)
        {
            nameField.text = zone.Name;
            // Labels read like "$" + cost + "/" + the lowercased translation of "Day", for example
            // "$120/day" if the translation is "Day".
            var dayText = LocalizationCenter.GetTranslation("Day").ToLower();

            var electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
            electricityCostLabel.text = "$" + electricityCost.ToString() + "/" + dayText;

            var waterCost = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
            waterCostLabel.text = "$" + waterCost.ToString() + "/" + dayText;

            requiredObjectsDisplay.Open(zone);
        }

        public string ZoneName
        {
            // Write-only; each assignment allocates a new SetZoneNameMatcher carrying the new
            // name.
            set => selectedZone.Match(new SetZoneNameMatcher(value));
        }
    }
}
