using Game;
using Game.Console;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    /// <summary>
    /// The scene objects that the game's code expects to be there, with their serialized fields
    /// set as the scene sets them.
    /// </summary>
    public static class GameScene
    {
        public const float SPLASH_DURATION = 3f;

        public static void Load()
        {
            LoadTitle();
        }

        private static void LoadTitle()
        {
            var splash = Scene.Create("DevSplash");
            Scene.Add(splash, "DevSplash", "inputLayerName", "DevSplash", "duration", SPLASH_DURATION);

            var loading = Scene.Create("LoadingScreen");
            Scene.Add(loading, "LoadingScreenHandler",
                "progressBar", Scene.Child<Slider>(loading, "ProgressBar"),
                "progressLabel", Scene.Child<Text>(loading, "ProgressLabel"));

            var title = Scene.Create("TitleScreen");
            Scene.Add(title, "TitleScreenHandler", "videoPlayer", Scene.Child<VideoPlayer>(title, "TitleVideo"));

            var calendar = Scene.Create("CalendarTransition");
            var calendarRoot = Scene.Create("Root", calendar.transform);
            var animation = calendarRoot.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = "NextCalendar", length = 1.5f };
            Scene.Add(calendar, "CalendarTransitionHandler",
                "root", calendarRoot,
                "nextCalendarAnimation", animation,
                "previousCalendarEntryYear", Scene.Child<Text>(calendarRoot, "PreviousYear"),
                "previousCalendarEntryDay", Scene.Child<Text>(calendarRoot, "PreviousDay"),
                "nextCalendarEntryYear", Scene.Child<Text>(calendarRoot, "NextYear"),
                "nextCalendarEntryDay", Scene.Child<Text>(calendarRoot, "NextDay"));

            var fade = Scene.Create("FadeTransition");
            Scene.Add(fade, "FadeTransitionHandler",
                "calendarTransition", calendar.GetComponent<CalendarTransitionHandler>(),
                "fadeCover", Scene.Child<Image>(fade, "FadeCover"),
                "inputLayerName", "FadeTransition");

            var managers = Scene.Create("Managers");
            Scene.Add<GameLoadTimer>(managers);
            Scene.Add<SchoolDataHandler>(managers);
            Scene.Add<ConsoleCommandsInstaller>(managers);

            foreach (var go in new[] { splash, loading, title, calendar, fade, managers })
            {
                go.SetActive(true);
            }
        }
    }
}
