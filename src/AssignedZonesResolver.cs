using Common;

namespace Game
{
    /// <summary>
    /// Finds the zones linked to its assignee by one kind of link: Nothing when the assignee is not
    /// a zone that the link joins.
    /// </summary>
    public class AssignedZonesResolver
    {
        private readonly ZoneAssignmentType assignmentType;

        public AssignedZonesResolver(ZoneAssignmentType assignmentType)
        {
            this.assignmentType = assignmentType;
        }

        public Zone Assignee { get; set; }

        public Maybe<AssignedZones> Zones
        {
            get
            {
                AssignedZones zones = GameQueries.GET_ASSIGNED_ZONES.Execute(new GetAssignedZones(assignmentType, Assignee));
                return zones == null ? Maybe<AssignedZones>.Nothing : new Maybe<AssignedZones>(zones);
            }
        }
    }
}
