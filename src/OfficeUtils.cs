namespace Game
{
    public static class OfficeUtils
    {
        /// <summary>
        /// True for an office zone that the principal has.
        /// </summary>
        public static bool IsPrincipalsOffice(Zone zone)
        {
            Office office = zone.GetComponent<Office>();
            return office != null && office.OccupantStaffType == StaffType.PRINCIPAL;
        }
    }
}
