namespace Game
{
    /// <summary>
    /// The parameter of GET_ASSIGNED_ZONES: the kind of link and the zone whose links are asked.
    /// </summary>
    public readonly struct GetAssignedZones
    {
        public readonly ZoneAssignmentType assignmentType;
        public readonly Zone zone;

        public GetAssignedZones(ZoneAssignmentType assignmentType, Zone zone)
        {
            this.assignmentType = assignmentType;
            this.zone = zone;
        }
    }
}
