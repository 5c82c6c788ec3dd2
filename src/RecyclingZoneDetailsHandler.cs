/*
 * Fills the recycling zone details when GameSignals.OPEN_RECYCLING_ZONE_DETAILS delivers a "Zone".
 * It shows the recycling bin count from the zone, the bag count and bag value from game queries,
 * the required objects and the name. It answers DESERIALIZATION_STARTED by dispatching
 * CLOSE_RECYCLING_ZONE_DETAILS, so the panel closes when loading starts. The opened zone is stored
 * for the ZoneName setter.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    public class RecyclingZoneDetailsHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        RequiredObjectsDisplayHandler requiredObjectsHandler;

        [SerializeField]
        Text recyclablesBagsCount;

        [SerializeField]
        Text recyclingBinsCount;

        [SerializeField]
        Text recyclablesValue;

        [SerializeField]
        InputField nameField;

        IOptionMatcher<Zone> zoneDetailsMatcher;

        Option<Zone> selectedZone = Option<Zone>.NONE;

        protected override void Awake()
        {
            base.Awake();
            
            AddSignalListener(GameSignals.OPEN_RECYCLING_ZONE_DETAILS, OnOpen);
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, ClosePanel);
            zoneDetailsMatcher = new DelegateOptionMatcher<Zone>(zone =>
            {
                // A null object list from GetObjects shows as 0 rather than throwing.
                recyclingBinsCount.text = (zone.GetObjects("RecyclingBin")?.Count ?? 0).ToString();
                // The bag count and bag value are queried without the zone id, unlike the bin
                // count.
                recyclablesBagsCount.text = GameQueries.GET_RECYCLABLES_BAGS_COUNT.Execute().ToString();
                recyclablesValue.text = TextUtils.AsDollarText(
                    GameQueries.GET_RECYCLABLES_BAGS_IN_ZONE_VALUE.Execute());
                requiredObjectsHandler.Open(zone);
                nameField.text = zone.Name;
            });
        }

        void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_RECYCLING_ZONE_DETAILS.Dispatch();
        }

        void OnOpen(ISignalParameters parameters)
        {
            selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
            selectedZone.Match(zoneDetailsMatcher);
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
