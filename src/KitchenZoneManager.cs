/*
 * Keeps one Kitchen per kitchen zone and answers kitchen queries from them. Awake registers the
 * query providers, which read the kept kitchens whenever they are asked. Serialize writes each
 * kitchen as its own element, and Deserialize rebuilds the list from those elements.
 */
using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Keeps a Kitchen for each kitchen zone (GET_KITCHEN) and answers what the kitchens cook a
    /// day (GET_KITCHEN_DAILY_USAGE: the meals of the cafeterias linked to the kitchen) and what a
    /// crate of ingredients costs on average (GET_INGREDIENTS_AVERAGE_COST: over the usable
    /// kitchens' food qualities, 0 without one).
    /// </summary>
    public class KitchenZoneManager : ZoneComponentManager<Kitchen>
    {
        /// <summary>
        /// The kitchen of a kitchen zone; null for any other zone.
        /// </summary>
        public static readonly Query<Zone, Kitchen> GET_KITCHEN = new Query<Zone, Kitchen>();

        private static readonly InstanceWriter KITCHEN_WRITER = new InstanceWriter(typeof(Kitchen));
        private static readonly InstanceLoader KITCHEN_LOADER = new InstanceLoader(typeof(Kitchen));
        private const string KITCHEN = "Kitchen";

        private readonly AssignedZonesResolver cafeteriasResolver = new AssignedZonesResolver(ZoneAssignmentType.KITCHEN_TO_CAFETERIA);

        protected override void Awake()
        {
            base.Awake();
            GET_KITCHEN.RegisterProvider(zone => FindWithZoneId(zone.Id));
            GameQueries.GET_KITCHEN_DAILY_USAGE.RegisterProvider(ResolveDailyUsage);
            GameQueries.GET_INGREDIENTS_AVERAGE_COST.RegisterProvider(_ => ResolveAverageCost());
        }

        private int ResolveDailyUsage(int zoneId)
        {
            Kitchen kitchen = FindWithZoneId(zoneId);
            if (kitchen == null)
            {
                return 0;
            }
            // The one resolver is shared, so its assignee must be set to this kitchen's zone
            // before Zones is read.
            cafeteriasResolver.Assignee = kitchen.Zone;
            Maybe<AssignedZones> cafeterias = cafeteriasResolver.Zones;
            int usage = 0;
            // A kitchen with no assigned cafeterias uses 0.
            if (cafeterias.HasValue)
            {
                foreach (var pair in cafeterias.Value.ZoneMap)
                {
                    usage += GameQueries.GET_CAFETERIA_DAILY_USAGE.Execute(pair.Key.Id);
                }
            }
            return usage;
        }

        private float ResolveAverageCost()
        {
            int total = 0;
            int count = 0;
            foreach (Kitchen kitchen in Components)
            {
                // Kitchens in unusable zones add to neither the total nor the count.
                if (kitchen.Zone.IsUsable)
                {
                    total += kitchen.FoodQuality.FoodCrateCost;
                    count++;
                }
            }
            // For example, two usable kitchens whose crates cost 10 and 15 give 25 / 2 = 12.5. The
            // float cast keeps the half, and an empty count answers 0 rather than dividing by
            // zero.
            return count == 0 ? 0 : (float)total / count;
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (Kitchen kitchen in Components)
            {
                // Start and End wrap each kitchen's properties in their own element, so a load
                // meets one child per kitchen.
                KITCHEN_WRITER.Start(writer);
                KITCHEN_WRITER.WriteProperties(writer, kitchen);
                KITCHEN_WRITER.End(writer);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // Kitchens from before are cleared first, so a load does not add to them.
            ClearLoadedComponents();
            foreach (SimpleXmlNode element in node.Children)
            {
                // Children that are not Kitchen elements are skipped.
                if (!element.TagName.EqualsFast(KITCHEN))
                {
                    continue;
                }
                var kitchen = new Kitchen();
                KITCHEN_LOADER.Load(element, kitchen);
                AddToLoadedComponents(kitchen);
            }
        }
    }
}
