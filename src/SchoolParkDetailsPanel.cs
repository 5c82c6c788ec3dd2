/*
 * Fills the school park details panel on GameSignals.OPEN_SCHOOL_PARK_ZONE_DETAILS. When the
 * "Zone" parameter holds a zone, it shows the per-day water cost, the required objects and the
 * zone name. The opened zone is kept so the ZoneName setter can rename it; before any open the
 * setter does nothing.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SchoolParkDetailsPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        RequiredObjectsDisplayHandler requiredObjectsHandler;
        [SerializeField]
        InputField nameField;
        [SerializeField]
        Text waterCostLabel;

        IOptionMatcher<Zone> onOpenMatcher;

        Option<Zone> selectedZone = Option<Zone>.NONE;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(requiredObjectsHandler);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(waterCostLabel);

            onOpenMatcher = new DelegateOptionMatcher<Zone>(OnOpenInternal);
            AddSignalListener(GameSignals.OPEN_SCHOOL_PARK_ZONE_DETAILS, OnOpen);
        }

        void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            selectedZone.Match(onOpenMatcher);
        }

        public string ZoneName
        {
            set
            {
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }

        void OnOpenInternal(Zone zone)
        {
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            int waterCost = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
            // For example, a cost of 1200 becomes "$", then 1200 in comma-separated form, then "/"
            // and the lowercased "Day" translation.
            waterCostLabel.text = "$" + waterCost.AsCommaSeparated() + "/" + day;
            requiredObjectsHandler.Open(zone);
            nameField.text = zone.Name;
        }
    }
}
