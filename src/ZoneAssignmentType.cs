namespace Game
{
    /// <summary>
    /// The kinds of zone links that the zone link tool makes: each links zones of one kind to
    /// zones of another (the principal's offices among the office zones).
    /// </summary>
    public enum ZoneAssignmentType
    {
        KITCHEN_TO_CAFETERIA,
        CLASSROOM_TO_CAFETERIA,
        CLASSROOM_TO_COMMON_AREA,
        CLASSROOMS_TO_PRINCIPALS_OFFICE
    }
}
