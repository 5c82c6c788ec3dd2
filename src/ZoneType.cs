namespace Game
{
    /// <summary>
    /// A kind of zone; its id is the zone tool's item id that CREATE_ZONE carries.
    /// </summary>
    public class ZoneType
    {
        public static readonly ZoneType OFFICE = new ZoneType("OfficeZone");
        public static readonly ZoneType ENTER_EXIT = new ZoneType("EnterExitZone");
        public static readonly ZoneType CAFETERIA = new ZoneType("CafeteriaZone");
        public static readonly ZoneType CLASS = new ZoneType("ClassroomZone");
        public static readonly ZoneType CLINIC = new ZoneType("ClinicZone");
        public static readonly ZoneType COURT = new ZoneType("CourtZone");
        public static readonly ZoneType BUS_STOP = new ZoneType("BusStopZone");
        public static readonly ZoneType DELIVERY = new ZoneType("DeliveryZone");
        public static readonly ZoneType KITCHEN = new ZoneType("KitchenZone");
        public static readonly ZoneType POOL = new ZoneType("PoolZone");
        public static readonly ZoneType SCIENCE_LAB = new ZoneType("ScienceLabZone");
        public static readonly ZoneType TOILET = new ZoneType("ToiletZone");
        public static readonly ZoneType OVAL_TRACK = new ZoneType("OvalTrackZone");
        public static readonly ZoneType GARBAGE = new ZoneType("GarbageZone");
        public static readonly ZoneType AV_ROOM = new ZoneType("AVRoomZone");
        public static readonly ZoneType STAFF_LOUNGE = new ZoneType("StaffLoungeZone");
        public static readonly ZoneType ART_ROOM = new ZoneType("ArtRoomZone");
        public static readonly ZoneType COMMON_AREA = new ZoneType("CommonAreaZone");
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
        }

        public string Id { get; }
    }
}
