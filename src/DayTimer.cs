using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using Common.Time;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game clock. Game minutes pass on the world timeline at the seconds per game minute of
    /// the chosen speed; hours, days and, once the school year has started, school years follow.
    /// A new day starts at midnight, or at the start hour after a transition to the next day.
    /// </summary>
    public class DayTimer : SignalHandlerAcademiaComponent
    {
        private const int MINUTES_PER_HOUR = 60;
        private const int HOURS_PER_DAY = 24;

        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        [SerializeField]
        private float secondsPerGameMinute = 1f;

        [SerializeField]
        private float fastForwardSpeed = 2f;

        [SerializeField]
        private float fasterForwardSpeed = 3f;

        [SerializeField]
        private int dayStartHour = 6;

        private TimeReference worldTime;
        private float polledTime;
        private float speed = 1f;
        private bool paused;
        private bool timeControlsLocked;
        private bool schoolStarted;

        private int minutes;
        private int hour;
        private int day = 1;
        private int totalDays = 1;
        /// <summary>
        /// Year 0 is the new school before its first school year.
        /// </summary>
        private int year;

        public int Minutes => minutes;

        public int Hour => hour;

        public int Day => day;

        private float ScaledSecondsPerGameMinute => secondsPerGameMinute / speed;

        protected override void Awake()
        {
            base.Awake();
            worldTime = TimeReferencePool.GetInstance().Get("WorldTimeline").Value;
            hour = dayStartHour;

            GameQueries.GET_MINUTES.RegisterProvider(a => minutes);
            GameQueries.GET_HOUR.RegisterProvider(a => hour);
            GameQueries.GET_DAY.RegisterProvider(a => day);
            GameQueries.GET_TOTAL_DAYS.RegisterProvider(a => totalDays);
            GameQueries.GET_YEAR.RegisterProvider(a => year);
            GameQueries.GET_SECONDS_PER_GAME_MINUTE.RegisterProvider(a => ScaledSecondsPerGameMinute);
            GameQueries.IS_PAUSED.RegisterProvider(a => paused);
            GameQueries.IS_TIME_CONTROLS_LOCKED.RegisterProvider(a => timeControlsLocked);
            GameQueries.IS_SCHOOL_STARTED.RegisterProvider(a => schoolStarted);

            AddSignalListener(GameSignals.PLAY, parameters => SetSpeed(1f));
            AddSignalListener(GameSignals.PLAY_FORWARD, parameters => SetSpeed(fastForwardSpeed));
            AddSignalListener(GameSignals.PLAY_FASTER_FORWARD, parameters => SetSpeed(fasterForwardSpeed));
            AddSignalListener(GameSignals.PAUSE, Pause);
            AddSignalListener(GameSignals.LOCK_TIME_CONTROLS, parameters => timeControlsLocked = true);
            AddSignalListener(GameSignals.UNLOCK_TIME_CONTROLS, parameters => timeControlsLocked = false);
            AddSignalListener(GameSignals.TRANSITION_TO_NEXT_DAY, TransitionToNextDay);
            AddSignalListener(GameSignals.START_SCHOOL_YEAR, StartSchoolYear);
        }

        private void Update()
        {
            if (paused)
            {
                return;
            }

            polledTime += worldTime.DeltaTime;
            while (polledTime >= ScaledSecondsPerGameMinute)
            {
                polledTime -= ScaledSecondsPerGameMinute;
                AdvanceMinute();
            }
        }

        private void AdvanceMinute()
        {
            minutes++;
            if (minutes < MINUTES_PER_HOUR)
            {
                return;
            }

            minutes = 0;
            hour++;
            if (hour == HOURS_PER_DAY)
            {
                hour = 0;
                StartNewDay();
            }
            GameSignals.HOUR_CHANGED.Dispatch(new HourChanged(hour));
        }

        /// <summary>
        /// After the last day of a school year, the next day is day 1 of the next year.
        /// </summary>
        private void StartNewDay()
        {
            day++;
            totalDays++;
            if (schoolStarted && day > DAYS_PER_YEAR.Value)
            {
                day = 1;
                year++;
                GameSignals.YEAR_CHANGED.Dispatch();
            }
            GameSignals.DAY_CHANGED.Dispatch();
        }

        private void SetSpeed(float newSpeed)
        {
            paused = false;
            speed = newSpeed;
            worldTime.TimeScale = 1f;
            GameSignals.SCALED_TIME_CHANGED.Dispatch(ScaledSecondsPerGameMinute);
        }

        private void Pause(ISignalParameters parameters)
        {
            paused = true;
            worldTime.TimeScale = 0f;
        }

        /// <summary>
        /// Skips the rest of the day behind a transition that shows the calendar.
        /// </summary>
        private void TransitionToNextDay(ISignalParameters parameters)
        {
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(GoToNextDay, null, true));
        }

        private void GoToNextDay()
        {
            hour = dayStartHour;
            minutes = 0;
            polledTime = 0;
            StartNewDay();
            GameSignals.HOUR_CHANGED.Dispatch(new HourChanged(hour));
        }

        /// <summary>
        /// The build phase ends: the school year begins with day 1 on the next morning. A new
        /// school's first school year is year 1.
        /// </summary>
        private void StartSchoolYear(ISignalParameters parameters)
        {
            schoolStarted = true;
            year = Mathf.Max(year, 1);
            day = 0;
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(GoToNextDay, GameSignals.SCHOOL_YEAR_STARTED.Dispatch, true));
        }

        /// <summary>
        /// A load begins from a new school's clock, the first morning of year 0: a scenario's
        /// template has no clock of its own, and a save's replaces it.
        /// </summary>
        public override void Load()
        {
            minutes = 0;
            hour = dayStartHour;
            day = 1;
            totalDays = 1;
            year = 0;
            schoolStarted = false;
        }

        /// <summary>
        /// Saves the time of day, the day, the year and whether the school year has started.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("Minutes", minutes.ToString());
            writer.WriteAttributeString("Hour", hour.ToString());
            writer.WriteAttributeString("Day", day.ToString());
            writer.WriteAttributeString("TotalDays", totalDays.ToString());
            writer.WriteAttributeString("Year", year.ToString());
            writer.WriteAttributeString("SchoolStarted", schoolStarted.ToString());
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            minutes = node.GetAttributeAsInt("Minutes");
            hour = node.GetAttributeAsInt("Hour");
            day = node.GetAttributeAsInt("Day");
            totalDays = node.GetAttributeAsInt("TotalDays");
            year = node.GetAttributeAsInt("Year");
            schoolStarted = node.GetAttributeAsBool("SchoolStarted");
        }
    }
}
