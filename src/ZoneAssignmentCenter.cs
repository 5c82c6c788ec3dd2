using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Owns the zone links. Each kind of link joins zones of two kinds: a kitchen and a cafeteria,
    /// or a classroom and a cafeteria, a common area or an office. A zone of those kinds has its
    /// record of linked zones (GET_ASSIGNED_ZONES), which a link changes on both of its zones; a
    /// classroom zone has one once its classroom is made (the classroom's mini panel shows its
    /// class), and its record then holds the links made before. The player adds and takes away
    /// links (ASSIGN_ZONE_MANUALLY, REMOVE_ZONE_ASSIGNMENT_MANUALLY); a removed zone leaves every
    /// link it had.
    /// </summary>
    public class ZoneAssignmentCenter : SignalHandlerAcademiaComponent
    {
        public static readonly TypedSignal<ManualZoneAssignment> ASSIGN_ZONE_MANUALLY = new TypedSignal<ManualZoneAssignment>();
        public static readonly TypedSignal<ManualZoneAssignment> REMOVE_ZONE_ASSIGNMENT_MANUALLY = new TypedSignal<ManualZoneAssignment>();

        private const string LINK = "Link";

        private readonly Dictionary<ZoneAssignmentType, Dictionary<Zone, AssignedZones>> records = new Dictionary<ZoneAssignmentType, Dictionary<Zone, AssignedZones>>();

        /// <summary>
        /// The two kinds of zones that each kind of link joins; every zone of the second kind has
        /// its record, so the save writes the links from them.
        /// </summary>
        private static (ZoneType first, ZoneType second) JoinedKinds(ZoneAssignmentType type)
        {
            return type switch
            {
                ZoneAssignmentType.KITCHEN_TO_CAFETERIA => (ZoneType.KITCHEN, ZoneType.CAFETERIA),
                ZoneAssignmentType.CLASSROOM_TO_CAFETERIA => (ZoneType.CLASS, ZoneType.CAFETERIA),
                ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA => (ZoneType.CLASS, ZoneType.COMMON_AREA),
                _ => (ZoneType.CLASS, ZoneType.OFFICE),
            };
        }

        protected override void Awake()
        {
            base.Awake();
            foreach (ZoneAssignmentType type in Enum.GetValues<ZoneAssignmentType>())
            {
                records[type] = new Dictionary<Zone, AssignedZones>();
            }
            GameQueries.GET_ASSIGNED_ZONES.RegisterProvider(request => ResolveRecord(request.assignmentType, request.zone));
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            ASSIGN_ZONE_MANUALLY.AddListener(Assign);
            REMOVE_ZONE_ASSIGNMENT_MANUALLY.AddListener(Unassign);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ASSIGN_ZONE_MANUALLY.RemoveListener(Assign);
            REMOVE_ZONE_ASSIGNMENT_MANUALLY.RemoveListener(Unassign);
        }

        private void OnZoneRemoved(ISignalParameters parameters)
        {
            var zone = (Zone)parameters.GetParameter("Zone");
            foreach (Dictionary<Zone, AssignedZones> ofType in records.Values)
            {
                ofType.Remove(zone);
                foreach (AssignedZones record in ofType.Values)
                {
                    record.Remove(zone);
                }
            }
        }

        private void Assign(ManualZoneAssignment assignment)
        {
            Link(assignment.assignmentType, assignment.subjectZone, assignment.assignedZone);
        }

        private void Unassign(ManualZoneAssignment assignment)
        {
            ResolveRecord(assignment.assignmentType, assignment.subjectZone)?.Remove(assignment.assignedZone);
            ResolveRecord(assignment.assignmentType, assignment.assignedZone)?.Remove(assignment.subjectZone);
        }

        private void Link(ZoneAssignmentType type, Zone zone, Zone other)
        {
            Assertion.Assert(IsJoined(type, zone) && IsJoined(type, other), $"A {type} link does not join a {zone.Type} and a {other.Type}");
            ResolveRecord(type, zone)?.Add(other);
            ResolveRecord(type, other)?.Add(zone);
        }

        /// <summary>
        /// The zone's record, made when first asked for from the links that the other records
        /// hold; null for a zone that has none.
        /// </summary>
        private AssignedZones ResolveRecord(ZoneAssignmentType type, Zone zone)
        {
            Dictionary<Zone, AssignedZones> ofType = records[type];
            if (ofType.TryGetValue(zone, out AssignedZones record))
            {
                return record;
            }
            if (!IsJoined(type, zone) || (zone.Type == ZoneType.CLASS.Id && zone.GetComponent<Classroom>() == null))
            {
                return null;
            }
            record = new AssignedZones();
            foreach (KeyValuePair<Zone, AssignedZones> other in ofType)
            {
                if (other.Value.IsAssigned(zone))
                {
                    record.Add(other.Key);
                }
            }
            ofType[zone] = record;
            return record;
        }

        private static bool IsJoined(ZoneAssignmentType type, Zone zone)
        {
            (ZoneType first, ZoneType second) = JoinedKinds(type);
            return zone.Type == first.Id || zone.Type == second.Id;
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (KeyValuePair<ZoneAssignmentType, Dictionary<Zone, AssignedZones>> ofType in records)
            {
                foreach (KeyValuePair<Zone, AssignedZones> record in ofType.Value)
                {
                    if (record.Key.Type != JoinedKinds(ofType.Key).second.Id)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<Zone, int> linked in record.Value.ZoneMap)
                    {
                        writer.WriteStartElement(LINK);
                        writer.WriteAttributeString("Type", ofType.Key.ToString());
                        writer.WriteAttributeString("ZoneType", record.Key.Type);
                        writer.WriteAttributeString("ZoneId", record.Key.Id.ToString());
                        writer.WriteAttributeString("LinkedZoneType", linked.Key.Type);
                        writer.WriteAttributeString("LinkedZoneId", linked.Value.ToString());
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the zones are loaded; a link to a zone that is not there is dropped.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName != LINK)
                {
                    continue;
                }
                Zone zone = ZoneUtils.GetZoneWithId(child.GetAttribute("ZoneType"), child.GetAttributeAsInt("ZoneId"));
                Zone linked = ZoneUtils.GetZoneWithId(child.GetAttribute("LinkedZoneType"), child.GetAttributeAsInt("LinkedZoneId"));
                if (zone != null && linked != null)
                {
                    Link(Enum.Parse<ZoneAssignmentType>(child.GetAttribute("Type")), zone, linked);
                }
            }
        }
    }
}
