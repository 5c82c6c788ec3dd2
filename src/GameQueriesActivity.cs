using Common;

namespace Game
{
    /// <summary>
    /// The queries of the school's activities.
    /// </summary>
    public static class GameQueriesActivity
    {
        /// <summary>
        /// The name of the activity held on a day of the year.
        /// </summary>
        public static readonly Query<int, string> GET_ACTIVITY_NAME_BY_DAY = new Query<int, string>();
    }
}
