namespace Game
{
    /// <summary>
    /// A link that the player makes or takes away: its kind, the selected zone and the zone linked
    /// to it.
    /// </summary>
    public readonly struct ManualZoneAssignment
    {
        public readonly ZoneAssignmentType assignmentType;
        public readonly Zone subjectZone;
        public readonly Zone assignedZone;

        public ManualZoneAssignment(ZoneAssignmentType assignmentType, Zone subjectZone, Zone assignedZone)
        {
            this.assignmentType = assignmentType;
            this.subjectZone = subjectZone;
            this.assignedZone = assignedZone;
        }
    }
}
