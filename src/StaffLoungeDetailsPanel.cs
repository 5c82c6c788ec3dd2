/*
 * Fills the staff lounge details panel on GameSignals.OPEN_STAFF_LOUNGE_DETAILS. When the "Zone"
 * parameter holds a zone, the matcher shows the per-day electricity and water costs, the required
 * objects and the name. It then points staffLoungeSelectorHandler at the zone and selects the
 * coffee choice that a game query returns for the zone id. The opened zone is kept for the
 * ZoneName setter.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class StaffLoungeDetailsPanel : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        RequiredObjectsDisplayHandler requiredObjectsHandler;
        [SerializeField]
        InputField nameField;
        [SerializeField]
        Text electricityCostLabel;
        [SerializeField]
        Text waterCostLabel;
        [SerializeField]
        StaffLoungeSelectorHandler staffLoungeSelectorHandler;

        IOptionMatcher<Zone> onOpenMatcher;

        Option<Zone> selectedZone = Option<Zone>.NONE;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(requiredObjectsHandler);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(electricityCostLabel);
            Assertion.AssertNotNull(waterCostLabel);

            onOpenMatcher = new DelegateOptionMatcher<Zone>(zone =>
            {
                int electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
                // The lowercased "Day" translation is fetched once and shared by both cost labels.
                string day = LocalizationCenter.GetTranslation("Day").ToLower();
                electricityCostLabel.text = "$" + electricityCost.AsCommaSeparated() + "/" + day;
                
                int waterCost = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
                waterCostLabel.text = "$" + waterCost.AsCommaSeparated() + "/" + day;
                
                requiredObjectsHandler.Open(zone);
                nameField.text = zone.Name;
                staffLoungeSelectorHandler.SetZone(zone);
                // The stored coffee choice is looked up per zone id.
                staffLoungeSelectorHandler.SetSelectedCoffeeById(
                    GameQueries.GET_STAFF_LOUNGE_COFFEE_CHOICE.Execute(zone.Id));
            });
            AddSignalListener(GameSignals.OPEN_STAFF_LOUNGE_DETAILS, OnOpen);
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
    }
}
