/*
 * Keeps, for each zone type, a list of zones that the queries hand out and every change updates in
 * place, plus a list of all placed objects so that a zone made later picks up what already stands
 * in it. Player drags (CREATE_ZONE) and saved zone elements both end in Create, which claims the
 * free tiles, collects objects, adds the zone to its type's list, then dispatches ZONE_CREATED
 * before checking requirements. Object signals re-check only the zone holding the object's corner
 * tile. Load empties every list and resets the ids before Deserialize rebuilds the zones from
 * their saved tiles.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the zones: CREATE_ZONE sets a rectangle of tiles aside for a kind of zone, each tile
    /// holding the zone's item on its "Zones" layer, and REMOVE_ZONE frees it. An office zone is
    /// made with its Office. A zone's requirements are checked when it is made and whenever an
    /// object is added inside it or taken out, and ZONE_REQUIREMENTS_CHECKED follows each check.
    /// A cafeteria or toilet is for the staff only when its form said so last.
    /// </summary>
    public class ZoneManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Read once in Awake, relative to the streaming assets folder.
        /// </summary>
        public const string FILE = "BaseGame/Data/Zones.xml";

        public static readonly TypedSignal<SetZoneColor> SET_ZONE_COLOR = new TypedSignal<SetZoneColor>();
        public static readonly TypedSignal<ResetZoneColor> RESET_ZONE_COLOR = new TypedSignal<ResetZoneColor>();
        public static readonly TypedSignal<Color> SET_COLOR_TO_ALL_ZONES = new TypedSignal<Color>();
        public static readonly Signal RESET_ALL_ZONE_COLORS = new Signal("ResetAllZoneColors");

        /// <summary>
        /// Keyed by each Zone element's id attribute; a later element with the same id replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<string, ZoneStaticData> staticData = new Dictionary<string, ZoneStaticData>();
        /// <summary>
        /// The list objects themselves reach query callers, so they are filled and emptied in
        /// place, never replaced.
        /// </summary>
        private readonly Dictionary<string, SimpleList<Zone>> zonesOfType = new Dictionary<string, SimpleList<Zone>>();
        /// <summary>
        /// Every added object, in a zone or not, so that a zone drawn later over it still finds it.
        /// </summary>
        private readonly List<ObjectData> objects = new List<ObjectData>();
        /// <summary>
        /// Only drags take ids from this counter; loaded zones keep their saved ids.
        /// </summary>
        private int nextId = 1;
        private bool staffOnlyCafeteria;
        private bool staffOnlyToilet;
        private Gender toiletGender = Gender.ANY;

        protected override void Awake()
        {
            base.Awake();
            LoadStaticData();
            // GetZonesOfType creates an empty list for an unknown type, so this query never
            // answers null.
            QuerySystem.RegisterResolver("GetZonesOfType", request => GetZonesOfType((string)request.GetParameter(ParameterId.ZONE_TYPE)));
            QuerySystem.RegisterResolver("GetZoneStaticData", request => staticData.Find((string)request.GetParameter(ParameterId.ZONE_TYPE)));
            QueryManager.RegisterProvider<GetZoneManager, ZoneManager>(_ => this);
            AddSignalListener(GameSignals.CREATE_ZONE, CreateZone);
            GameSignals.REMOVE_ZONE.AddListener(RemoveZone);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            GameSignals.CHANGE_CAFETERIA_AUTO_STAFF_ONLY.AddListener(SetStaffOnlyCafeteria);
            GameSignals.CHANGE_TOILET_AUTO_STAFF_ONLY.AddListener(SetStaffOnlyToilet);
            // Like the staff-only choices, this only affects toilets made afterwards.
            AddSignalListener(GameSignals.CHANGE_TOILET_AUTO_GENDER, parameters => toiletGender = (Gender)parameters.GetParameter(ParameterId.GENDER));
            AddSignalListener(GameSignals.PRINT_ZONE_TILE_COUNT, _ => PrintZoneTileCount());
        }

        /// <summary>
        /// The console's PrintZoneTileCount: the tiles of each zone, then of all of them.
        /// </summary>
        private void PrintZoneTileCount()
        {
            int total = 0;
            foreach (SimpleList<Zone> zones in zonesOfType.Values)
            {
                for (int i = 0; i < zones.Count; i++)
                {
                    Debug.Log($"{zones[i].Type} (zone {zones[i].Id}): {zones[i].Positions.Count} tiles");
                    total += zones[i].Positions.Count;
                }
            }
            Debug.Log($"Zone tiles: {total}");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.REMOVE_ZONE.RemoveListener(RemoveZone);
            GameSignals.CHANGE_CAFETERIA_AUTO_STAFF_ONLY.RemoveListener(SetStaffOnlyCafeteria);
            GameSignals.CHANGE_TOILET_AUTO_STAFF_ONLY.RemoveListener(SetStaffOnlyToilet);
        }

        /// <summary>
        /// The cafeteria and toilet forms say whether the zones that they make next are for the
        /// staff only.
        /// </summary>
        private void SetStaffOnlyCafeteria(bool staffOnly)
        {
            staffOnlyCafeteria = staffOnly;
        }

        private void SetStaffOnlyToilet(bool staffOnly)
        {
            staffOnlyToilet = staffOnly;
        }

        private void LoadStaticData()
        {
            var document = new XmlDocument();
            // XmlDocument.Load throws on a missing or malformed file, so Awake stops here.
            document.Load(Path.Combine(Application.streamingAssetsPath, FILE));
            foreach (XmlElement zoneElement in document.DocumentElement.GetElementsByTagName("Zone"))
            {
                // The attribute holds the hex digits without the leading '#'.
                ColorUtility.TryParseHtmlString("#" + zoneElement.GetAttribute("color"), out Color color);
                var data = new ZoneStaticData(zoneElement.GetAttribute("id"), color);
                foreach (XmlElement requirement in zoneElement.GetElementsByTagName("Requirement"))
                {
                    // A count that is not a whole number makes int.Parse throw.
                    data.AddRequirement(new ZoneObjectRequirement(requirement.GetAttribute("object"), int.Parse(requirement.GetAttribute("count"))));
                }
                staticData[data.Id] = data;
            }
        }

        /// <summary>
        /// True when the zone is of that kind.
        /// </summary>
        public bool IsSameZone(Zone zone, string zoneType)
        {
            return zone.Type == zoneType;
        }

        /// <summary>
        /// The same list is kept up to date as zones of the type come and go.
        /// </summary>
        private SimpleList<Zone> GetZonesOfType(string zoneType)
        {
            // Asking for a type with no zones adds its empty list to the dictionary, which later
            // zones of that type share.
            if (!zonesOfType.TryGetValue(zoneType, out SimpleList<Zone> zones))
            {
                zones = new SimpleList<Zone>();
                zonesOfType[zoneType] = zones;
            }
            return zones;
        }

        private void CreateZone(ISignalParameters parameters)
        {
            string zoneType = (string)parameters.GetParameter(ParameterId.ZONE_TYPE);
            // Create indexes staticData with this type, which would throw for an unknown one.
            Assertion.Assert(staticData.ContainsKey(zoneType), "Unknown zone type " + zoneType);
            var min = (IntVector2)parameters.GetParameter(ParameterId.MIN_TILE_POSITION);
            var max = (IntVector2)parameters.GetParameter(ParameterId.MAX_TILE_POSITION);
            var positions = new List<IntVector2>();
            // The drag may run either way, so the rectangle is taken from its smaller corner.
            for (int x = Mathf.Min(min.x, max.x); x <= Mathf.Max(min.x, max.x); x++)
            {
                // For min (3,5) and max (1,4), x runs 1 to 3 and y 4 to 5: six tiles, column by
                // column, the first being (1,4).
                for (int y = Mathf.Min(min.y, max.y); y <= Mathf.Max(min.y, max.y); y++)
                {
                    positions.Add(new IntVector2(x, y));
                }
            }
            // Only cafeterias and toilets read a staff-only choice; every other type is made open
            // to all.
            bool staffOnly = zoneType == ZoneType.CAFETERIA.Id ? staffOnlyCafeteria : zoneType == ZoneType.TOILET.Id && staffOnlyToilet;
            // The post-increment gives this zone the current counter and moves the counter on, so
            // no two drags share an id.
            Create(nextId++, zoneType, positions, staffOnly, null, zoneType == ZoneType.TOILET.Id ? toiletGender.Index : Gender.ANY.Index);
        }

        /// <summary>
        /// A zone over the free tiles of the positions (the first is its corner), with the lot's
        /// objects that stand in it.
        /// </summary>
        private void Create(int id, string zoneType, List<IntVector2> positions, bool staffOnly, string name, int genderIndex)
        {
            var zone = new Zone(id, staticData[zoneType]) { Name = name, GenderIndex = genderIndex };
            if (zoneType == ZoneType.OFFICE.Id)
            {
                zone.AddComponent(new Office());
            }
            zone.StaffOnly = staffOnly;
            TileGrid grid = TileUtils.ResolveTileGrid();
            // One item, placed at the first position, is shared by all the zone's tiles;
            // RemoveZone takes it off each tile in turn.
            var zoneItem = new ObjectData(TileUtils.ResolveStaticData(zoneType), positions[0], ObjectOrientation.DOWN);
            foreach (IntVector2 position in positions)
            {
                Tile tile = grid.GetTile(position.x, position.y);
                // Tiles off the grid or already in another zone are skipped, so a drag over an
                // existing zone only claims the free part, and may claim none.
                if (tile != null && tile.Zone == null)
                {
                    tile.Zone = zone;
                    tile.SetItem(new TileItem(zoneItem, tile));
                    zone.AddPosition(tile.Position);
                }
            }
            foreach (ObjectData objectData in objects)
            {
                // An object counts as inside the zone whose tile holds its MinPos corner, the same
                // test OnObjectAdded uses.
                if (grid.GetTile(objectData.MinPos.x, objectData.MinPos.y)?.Zone == zone)
                {
                    zone.AddObject(objectData);
                }
            }
            // The zone joins its list before ZONE_CREATED, so listeners that query the zones of
            // its type already find it.
            GetZonesOfType(zoneType).Add(zone);

            // ZONE_CREATED comes first so listeners such as ZoneComponentManager attach their
            // parts before ZONE_REQUIREMENTS_CHECKED is sent.
            Dispatch(GameSignals.ZONE_CREATED, zone);
            CheckRequirements(zone);
        }

        private void RemoveZone(ZoneDetailsParameter parameter)
        {
            SimpleList<Zone> zones = GetZonesOfType(parameter.zoneType);
            // A type/id pair that matches no zone leaves everything as it is.
            for (int i = 0; i < zones.Count; i++)
            {
                Zone zone = zones[i];
                if (zone.Id != parameter.zoneId)
                {
                    continue;
                }

                TileGrid grid = TileUtils.ResolveTileGrid();
                foreach (IntVector2 position in zone.Positions)
                {
                    Tile tile = grid.GetTile(position.x, position.y);
                    tile.Zone = null;
                    // Every tile in Positions got a Zones-layer item in Create, so this lookup
                    // finds one.
                    tile.RemoveItem(tile.GetItem(TileLayers.ZONES).ObjectData);
                }
                // The zone leaves its list before ZONE_REMOVED, so listeners no longer see it
                // among the zones of its type.
                zones.RemoveAt(i);
                Dispatch(GameSignals.ZONE_REMOVED, zone);
                return;
            }
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            // Recorded even when no zone is under it, for zones drawn later.
            objects.Add(objectData);
            Zone zone = TileUtils.ResolveTileGrid().GetTile(objectData.MinPos.x, objectData.MinPos.y)?.Zone;
            if (zone != null)
            {
                zone.AddObject(objectData);
                CheckRequirements(zone);
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            // A zone's object list and requirements change only when the object's corner tile is
            // in a zone.
            objects.Remove(objectData);
            Zone zone = TileUtils.ResolveTileGrid().GetTile(objectData.MinPos.x, objectData.MinPos.y)?.Zone;
            if (zone != null)
            {
                zone.RemoveObject(objectData);
                CheckRequirements(zone);
            }
        }

        private static void CheckRequirements(Zone zone)
        {
            zone.CheckRequirements();
            // Sent after every check, whether the result changed or not.
            Dispatch(GameSignals.ZONE_REQUIREMENTS_CHECKED, zone);
        }

        private static void Dispatch(Signal signal, Zone zone)
        {
            // The signal's parameters are shared, so they are cleared before this zone is set
            // under the "Zone" name its listeners read.
            signal.ClearParameters();
            signal.AddParameter("Zone", zone);
            signal.Dispatch();
        }

        /// <summary>
        /// A load starts from a lot without zones: the zones of the running game are removed and the
        /// ids start again from the first, as the loaded lot's do (a save without zones has none).
        /// </summary>
        public override void Load()
        {
            // Reset before the zones are cleared; Deserialize sets the saved counter afterwards.
            nextId = 1;
            foreach (SimpleList<Zone> zones in zonesOfType.Values)
            {
                while (zones.Count > 0)
                {
                    // RemoveZone takes the zone out of this same list, so the loop always removes
                    // the first until the list is empty.
                    RemoveZone(new ZoneDetailsParameter(zones[0].Id, zones[0].Type));
                }
            }
        }

        /// <summary>
        /// Saves the next zone id, the staff-only choices for new zones and each zone: its id,
        /// type, name, whether it is for staff only and its tiles.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("NextId", nextId.ToString());
            // bool.ToString writes "True" or "False".
            writer.WriteAttributeString("StaffOnlyCafeteria", staffOnlyCafeteria.ToString());
            writer.WriteAttributeString("StaffOnlyToilet", staffOnlyToilet.ToString());
            foreach (SimpleList<Zone> zones in zonesOfType.Values)
            {
                for (int i = 0; i < zones.Count; i++)
                {
                    Zone zone = zones[i];
                    writer.WriteStartElement("Zone");
                    writer.WriteAttributeString("Id", zone.Id.ToString());
                    writer.WriteAttributeString("Type", zone.Type);
                    writer.WriteAttributeString("StaffOnly", zone.StaffOnly.ToString());
                    writer.WriteAttributeString("Gender", zone.GenderIndex.ToString());
                    if (zone.Name != null)
                    {
                        writer.WriteAttributeString("Name", zone.Name);
                    }
                    var tiles = new List<string>();
                    foreach (IntVector2 position in zone.Positions)
                    {
                        // Tiles (1,4) and (1,5) are written as "1 4;1 5".
                        tiles.Add(position.x + " " + position.y);
                    }
                    writer.WriteAttributeString("Tiles", string.Join(";", tiles));
                    writer.WriteEndElement();
                }
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // The choices for new cafeterias and toilets come back before any zone is rebuilt.
            staffOnlyCafeteria = node.GetAttributeAsBool("StaffOnlyCafeteria");
            staffOnlyToilet = node.GetAttributeAsBool("StaffOnlyToilet");
            // Every child element is read as a zone; its Tiles string is split back into positions
            // in the order they were written.
            foreach (SimpleXmlNode child in node.Children)
            {
                var positions = new List<IntVector2>();
                foreach (string tile in child.GetAttribute("Tiles").Split(';'))
                {
                    string[] xy = tile.Split(' ');
                    positions.Add(new IntVector2(int.Parse(xy[0]), int.Parse(xy[1])));
                }
                // Loaded zones skip the staff-only and gender choices and the type assertion of
                // CreateZone, taking their saved values instead.
                Create(child.GetAttributeAsInt("Id"), child.GetAttribute("Type"), positions, child.GetAttributeAsBool("StaffOnly"), child.GetAttribute("Name"), child.GetAttributeAsInt("Gender"));
            }
            // Restored last; Create never moves the counter, so saved ids and later drags cannot
            // collide.
            nextId = node.GetAttributeAsInt("NextId");
        }
    }
}
