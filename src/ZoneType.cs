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
        public static readonly ZoneType CLASS = new ZoneType("ClassroomZone");
        public static readonly ZoneType CLINIC = new ZoneType("ClinicZone");
        public static readonly ZoneType COURT = new ZoneType("CourtZone");
        public static readonly ZoneType BUS_STOP = new ZoneType("BusStopZone");
        public static readonly ZoneType KITCHEN = new ZoneType("KitchenZone");
        public static readonly ZoneType POOL = new ZoneType("PoolZone");
        public static readonly ZoneType SCIENCE_LAB = new ZoneType("ScienceLabZone");
        public static readonly ZoneType TOILET = new ZoneType("ToiletZone");
        public static readonly ZoneType OVAL_TRACK = new ZoneType("OvalTrackZone");
        public static readonly ZoneType AV_ROOM = new ZoneType("AVRoomZone");
        public static readonly ZoneType STAFF_LOUNGE = new ZoneType("StaffLoungeZone");
        public static readonly ZoneType ART_ROOM = new ZoneType("ArtRoomZone");
        public static readonly ZoneType COMPUTER_LAB = new ZoneType("ComputerLabZone");
        public static readonly ZoneType FACULTY_LOUNGE = new ZoneType("FacultyLoungeZone");
        public static readonly ZoneType MUSIC_ROOM = new ZoneType("MusicRoomZone");
        public static readonly ZoneType FIELD = new ZoneType("FieldZone");
        public static readonly ZoneType LIBRARY = new ZoneType("LibraryZone");
        public static readonly ZoneType RECYCLING_ZONE = new ZoneType("RecyclingZone");
        public static readonly ZoneType SCHOOL_PARK_ZONE = new ZoneType("SchoolParkZone");
        public static readonly ZoneType ACTIVITY_HALL_ZONE = new ZoneType("ActivityHallZone");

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

        public string DescriptionId => Id;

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
