namespace Game
{
    /// <summary>
    /// A kind of zone; its id is the zone tool's item id that CREATE_ZONE carries.
    /// </summary>
    public class ZoneType
    {
        public static readonly ZoneType OFFICE = new ZoneType("OfficeZone");
        public static readonly ZoneType ENTER_EXIT = new ZoneType("EnterExitZone");

        private ZoneType(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
