using Common;

namespace Game
{
    /// <summary>
    /// The school's activities by day: the game variable ActivitiesByDay lists the activity of
    /// each day of the year from day 1, separated by commas (an empty entry is a day without
    /// one); it answers each day's activity's name (GET_ACTIVITY_NAME_BY_DAY, "Activity/ID").
    /// </summary>
    public class ActivityPanelHandler : SignalHandlerAcademiaComponent
    {
        private static readonly StringGameVariable ACTIVITIES_BY_DAY = new StringGameVariable("ActivitiesByDay");

        protected override void Awake()
        {
            base.Awake();
            GameQueriesActivity.GET_ACTIVITY_NAME_BY_DAY.RegisterProvider(day =>
            {
                string[] activities = ACTIVITIES_BY_DAY.Value.Split(',');
                string activity = day >= 1 && day <= activities.Length ? activities[day - 1].Trim() : "";
                return LocalizationCenter.GetTranslation(activity.Length > 0 ? "Activity/" + activity : "Activity/NoActivity");
            });
        }
    }
}
