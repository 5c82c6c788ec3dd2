/*
 * Attaches a CoffeeZone to each faculty or staff lounge zone when it is created, keeps it by zone
 * id and drops it when the zone is removed. Both coffee queries read the choice from that map, so
 * a query for a zone with no entry throws KeyNotFoundException. Loading first builds unattached
 * copies. On DESERIALIZATION_DONE, their choices are copied onto the lounges that exist by then,
 * matched by zone id, and copies whose zone did not come back are dropped.
 */
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Gives each faculty and staff lounge its coffee (CoffeeZone), answers each lounge's choice
    /// by zone id (GET_FACULTY_COFFEE_CHOICE, GET_STAFF_LOUNGE_COFFEE_CHOICE) and saves the
    /// choices; loaded ones take their lounges' places once the load is done.
    /// </summary>
    public class CoffeeZonesManager : SignalHandlerAcademiaComponent
    {
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(CoffeeZone));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(CoffeeZone));

        private readonly Dictionary<int, CoffeeZone> coffeeZones = new Dictionary<int, CoffeeZone>();
        /// <summary>
        /// Loaded copies wait here until DESERIALIZATION_DONE, attached to no zone.
        /// </summary>
        private readonly List<CoffeeZone> loaded = new List<CoffeeZone>();

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_REMOVED, parameters => coffeeZones.Remove(((Zone)parameters.GetParameter("Zone")).Id));
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            GameQueries.GET_FACULTY_COFFEE_CHOICE.RegisterProvider(zoneId => coffeeZones[zoneId].CoffeeChoiceId);
            GameQueries.GET_STAFF_LOUNGE_COFFEE_CHOICE.RegisterProvider(zoneId => coffeeZones[zoneId].CoffeeChoiceId);
        }

        private void OnZoneCreated(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            if (zone.Type != ZoneType.FACULTY_LOUNGE.Id && zone.Type != ZoneType.STAFF_LOUNGE.Id)
            {
                return;
            }
            var coffeeZone = new CoffeeZone();
            coffeeZone.Attach(zone);
            zone.AddComponent(coffeeZone);
            // Assigning by index replaces any entry already kept for the same zone id.
            coffeeZones[zone.Id] = coffeeZone;
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            foreach (CoffeeZone coffeeZone in loaded)
            {
                if (coffeeZones.TryGetValue(coffeeZone.ZoneId, out CoffeeZone current))
                {
                    // Only the choice is copied, so the live component stays the one attached to
                    // its zone.
                    current.CoffeeChoiceId = coffeeZone.CoffeeChoiceId;
                }
            }
            // Cleared so that a later DESERIALIZATION_DONE with no new load changes nothing.
            loaded.Clear();
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (CoffeeZone coffeeZone in coffeeZones.Values)
            {
                WRITER.Write(writer, coffeeZone);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // Drops copies from an earlier load that never reached DESERIALIZATION_DONE.
            loaded.Clear();
            foreach (SimpleXmlNode child in node.Children)
            {
                var coffeeZone = new CoffeeZone();
                LOADER.Load(child, coffeeZone);
                loaded.Add(coffeeZone);
            }
        }
    }
}
