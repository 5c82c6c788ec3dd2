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
        public static readonly ZoneType COMMON_AREA = new ZoneType("CommonAreaZone");
        public static readonly ZoneType DELIVERY = new ZoneType("DeliveryZone");
        public static readonly ZoneType GARBAGE = new ZoneType("GarbageZone");

        private ZoneType(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
