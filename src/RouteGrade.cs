namespace Game
{
    /// <summary>
    /// How well a route is covered: by how many tiles of it each of its assigned staff patrols.
    /// A route with no staff is unassigned.
    /// </summary>
    public class RouteGrade
    {
        public static readonly RouteGrade UNASSIGNED = new RouteGrade(0);
        public static readonly RouteGrade GOOD = new RouteGrade(40);
        public static readonly RouteGrade FAIR = new RouteGrade(80);
        public static readonly RouteGrade POOR = new RouteGrade(int.MaxValue);

        private RouteGrade(int maxTilesPerAssignee)
        {
            MaxTilesPerAssignee = maxTilesPerAssignee;
        }

        /// <summary>
        /// The most tiles each assignee may patrol for the grade.
        /// </summary>
        public int MaxTilesPerAssignee { get; }
    }
}
