using System.Collections.Generic;
using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// The bags that the trash truck takes away. When the collection starts, every trash bag in a
    /// usable garbage zone and every recyclables bag in a usable recycling zone goes onto the
    /// truck and off the lot (the janitors who carry them there come with the staff).
    /// GET_TRASH_BAG_FEE answers what the trash bags on the truck cost to take (TrashBagFee
    /// each) and GET_ACTUAL_RECYCLABLES_BAGS_VALUE what its recyclables sell for
    /// (RecyclablesBagValue each), until the truck leaves and the next load starts empty.
    /// GET_RECYCLABLES_BAGS_COUNT and GET_RECYCLABLES_BAGS_IN_ZONE_VALUE answer the bags waiting in
    /// the recycling zones and what they will sell for.
    /// </summary>
    public class TrashCollection : SignalHandlerAcademiaComponent
    {
        private const string TRASH_BAG = "TrashBag";
        private const string RECYCLABLES_BAG = "RecyclablesBag";

        private static readonly IntGameVariable TRASH_BAG_FEE = new IntGameVariable("TrashBagFee");
        private static readonly IntGameVariable RECYCLABLES_BAG_VALUE = new IntGameVariable("RecyclablesBagValue");

        private readonly List<ObjectData> bags = new List<ObjectData>();
        private int trashBagCount;
        private int recyclablesBagCount;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.START_TRASH_COLLECTION, OnCollectionStarted);
            AddSignalListener(GameSignals.TRASH_TRUCK_LEFT, OnTruckLeft);
            GameQueries.GET_TRASH_BAG_FEE.RegisterProvider(_ => trashBagCount * TRASH_BAG_FEE.Value);
            GameQueries.GET_ACTUAL_RECYCLABLES_BAGS_VALUE.RegisterProvider(_ => recyclablesBagCount * RECYCLABLES_BAG_VALUE.Value);
            GameQueries.GET_RECYCLABLES_BAGS_COUNT.RegisterProvider(_ => CountBags(ZoneType.RECYCLING_ZONE.Id, RECYCLABLES_BAG));
            GameQueries.GET_RECYCLABLES_BAGS_IN_ZONE_VALUE.RegisterProvider(_ => CountBags(ZoneType.RECYCLING_ZONE.Id, RECYCLABLES_BAG) * RECYCLABLES_BAG_VALUE.Value);
        }

        private void OnCollectionStarted(ISignalParameters parameters)
        {
            trashBagCount += TakeBags(ZoneType.GARBAGE.Id, TRASH_BAG);
            recyclablesBagCount += TakeBags(ZoneType.RECYCLING_ZONE.Id, RECYCLABLES_BAG);
        }

        private void OnTruckLeft(ISignalParameters parameters)
        {
            trashBagCount = 0;
            recyclablesBagCount = 0;
        }

        /// <summary>
        /// How many bags of the kind lie in the zones of the type, which the truck will take.
        /// </summary>
        private static int CountBags(string zoneType, string bagName)
        {
            int count = 0;
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(zoneType);
            for (int i = 0; i < zones.Count; i++)
            {
                count += zones[i].GetObjects(bagName)?.Count ?? 0;
            }
            return count;
        }

        /// <summary>
        /// Takes the bags of the kind off the usable zones of the type; answers how many.
        /// </summary>
        private int TakeBags(string zoneType, string bagName)
        {
            bags.Clear();
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType(zoneType);
            for (int i = 0; i < zones.Count; i++)
            {
                IReadOnlyList<ObjectData> zoneBags = zones[i].GetObjects(bagName);
                if (zones[i].IsUsable && zoneBags != null)
                {
                    bags.AddRange(zoneBags);
                }
            }
            // The zone's list shrinks as each bag goes, so the bags are taken from a copy.
            Signal signal = GameSignals.REMOVE_OBJECT;
            foreach (ObjectData bag in bags)
            {
                signal.ClearParameters();
                signal.AddParameter("ObjectData", bag);
                signal.Dispatch();
            }
            return bags.Count;
        }
    }
}
