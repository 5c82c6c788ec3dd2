/*
 * Fills the kitchen details panel when GameSignals.OPEN_KITCHEN_DETAILS arrives with a "Zone"
 * parameter. OnOpen stores that optional zone and matches it against a delegate matcher, so
 * OnOpenInternal runs only when a zone is present. OnOpenInternal lists the required objects,
 * shows the name, the per-day electricity and water costs and the kitchen's daily usage, then
 * hands the zone's Kitchen component, if it has one, to the food quality selector. The stored zone
 * is also what the ZoneName setter renames.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class KitchenDetailsPanel : SignalHandlerAcademiaComponent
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
        Text dailyUsageLabel;
        [SerializeField]
        FoodQualitySelectorHandler foodQualitySelector;

        /// <summary>
        /// Built once in Awake around OnOpenInternal and reused for every open.
        /// </summary>
        IOptionMatcher<Zone> onOpenMatcher;

        /// <summary>
        /// Starts as NONE, so ZoneName does nothing until a zone has been opened.
        /// </summary>
        Option<Zone> selectedZone = Option<Zone>.NONE;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(requiredObjectsHandler);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(electricityCostLabel);
            Assertion.AssertNotNull(waterCostLabel);
            Assertion.AssertNotNull(dailyUsageLabel);

            onOpenMatcher = new DelegateOptionMatcher<Zone>(OnOpenInternal);
            AddSignalListener(GameSignals.OPEN_KITCHEN_DETAILS, OnOpen);
        }

        void OnOpen(ISignalParameters parameters)
        {
            // Overwritten on every open, so ZoneName always targets the most recently signalled
            // zone.
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            selectedZone.Match(onOpenMatcher);
        }

        public string ZoneName
        {
            set
            {
                // Renames the selected zone through SetZoneNameMatcher; with no selection the
                // match reaches its empty OnNone and nothing changes.
                selectedZone.Match(new SetZoneNameMatcher(value));
            }
        }
        
        void OnOpenInternal(Zone zone)
        {
            requiredObjectsHandler.Open(zone);

            nameField.text = zone.Name;

            int electricityCost = ZoneDetailsUtils.ComputeElectricityCostPerDay(zone);
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            // The label is "$", the comma-separated cost, "/" and the lowercased translation of
            // "Day".
            electricityCostLabel.text = "$" + electricityCost.AsCommaSeparated() + "/" + day;
            
            int waterCost = ZoneDetailsUtils.ComputeWaterCostPerDay(zone);
            waterCostLabel.text = "$" + waterCost.AsCommaSeparated() + "/" + day;

            // Usage comes from a game query keyed by the zone id rather than from the zone object.
            int dailyUsage = GameQueries.GET_KITCHEN_DAILY_USAGE.Execute(zone.Id);
            string dailyKey = LocalizationCenter.GetTranslation("Day").ToLower();
            dailyUsageLabel.text = dailyUsage.ToString() + "/" + dailyKey;
            
            // A zone without a Kitchen component leaves the food quality selector untouched, since
            // OnNone is empty.
            zone.GetComponentAsOption<Kitchen>().Match(new SetKitchenMatcher(foodQualitySelector));
        }
        
        /// <summary>
        /// Matcher that binds a present Kitchen to the selector and only then refreshes the
        /// selector's texts.
        /// </summary>
        readonly struct SetKitchenMatcher : IOptionMatcher<Kitchen>
        {
            readonly FoodQualitySelectorHandler foodQualitySelectorHandler;

            public SetKitchenMatcher(FoodQualitySelectorHandler foodQualitySelectorHandler)
            {
                this.foodQualitySelectorHandler = foodQualitySelectorHandler;
            }

            public void OnSome(Kitchen kitchen)
            {
                foodQualitySelectorHandler.SetKitchen(kitchen);
                foodQualitySelectorHandler.UpdateTexts();
            }

            public void OnNone()
            {
            }
        }
    }
}
