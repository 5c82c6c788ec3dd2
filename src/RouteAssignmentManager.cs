using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The staff assigned to patrol each route, and the grade that a route's length and its
    /// assignees give it. The staff who patrol assign themselves; none do yet.
    /// </summary>
    public class RouteAssignmentManager
    {
        private readonly Dictionary<Route, List<object>> assignees = new Dictionary<Route, List<object>>();

        public int GetAssigneeCount(Route route)
        {
            return assignees.TryGetValue(route, out List<object> list) ? list.Count : 0;
        }

        /// <summary>
        /// For example 100 tiles with 2 assignees is 50 tiles each: fair.
        /// </summary>
        public RouteGrade ComputeGrade(int pathCount, int assigneeCount)
        {
            if (assigneeCount <= 0)
            {
                return RouteGrade.UNASSIGNED;
            }

            int tilesPerAssignee = pathCount / assigneeCount;
            if (tilesPerAssignee <= RouteGrade.GOOD.MaxTilesPerAssignee)
            {
                return RouteGrade.GOOD;
            }

            return tilesPerAssignee <= RouteGrade.FAIR.MaxTilesPerAssignee ? RouteGrade.FAIR : RouteGrade.POOR;
        }
    }
}
