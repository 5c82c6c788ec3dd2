namespace Game
{
    /// <summary>
    /// The kinds of zone links that the zone link tool makes.
    /// </summary>
    public enum ZoneAssignmentType
    {
        CAFETERIA_ONLY,
        CLASSROOM_ONLY,
        COMMON_ONLY,
        OFFICE_ONLY
    }
}
