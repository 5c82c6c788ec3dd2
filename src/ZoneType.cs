using System.Collections.Generic;
using Common.Query;

namespace Game
{
    /// <summary>
    /// A kind of zone; its id is the zone tool's item id that CREATE_ZONE carries.
    /// </summary>
    public class ZoneType
    {
        private static readonly Dictionary<string, ZoneType> KINDS = new Dictionary<string, ZoneType>();

        public static readonly ZoneType OFFICE = new ZoneType("OfficeZone");
        public static readonly ZoneType ENTER_EXIT = new ZoneType("EnterExitZone");
        public static readonly ZoneType CAFETERIA = new ZoneType("CafeteriaZone");
        public static readonly ZoneType COMMON_AREA = new ZoneType("CommonAreaZone");
        public static readonly ZoneType DELIVERY = new ZoneType("DeliveryZone");
        public static readonly ZoneType GARBAGE = new ZoneType("GarbageZone");

        private ZoneType(string id)
        {
            Id = id;
            KINDS[id] = this;
        }

        public string Id { get; }

        /// <summary>
        /// The kind's name; its id is its term.
        /// </summary>
        public string LocalizedDescription => LocalizationCenter.GetTranslation(Id);

        /// <summary>
        /// The kind of zone with the id: one named here, or any other kind that the zone data
        /// (Zones.xml) has, made when it is first asked for. Null for an id that no kind has.
        /// </summary>
        public static ZoneType ConvertFromId(string id)
        {
            if (KINDS.TryGetValue(id, out ZoneType kind))
            {
                return kind;
            }
            IQueryRequest request = QuerySystem.Start("GetZoneStaticData");
            request.AddParameter(ParameterId.ZONE_TYPE, id);
            return QuerySystem.Complete<ZoneStaticData>(request) != null ? new ZoneType(id) : null;
        }
    }
}
