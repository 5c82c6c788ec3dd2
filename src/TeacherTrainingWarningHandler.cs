/*
 * Holds the teacher named by the last OPEN_TEACHER_TRAINING signal. TryStartTraining either starts
 * that teacher's training at once, or fills in and shows the warning popup. The popup's Confirm
 * starts the training, and Cancel only hides it.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Asks before a teacher with classes goes training, as its classes will have no teacher while
    /// it is away: a popup that starts the training (START_TEACHER_TRAINING) when confirmed. A
    /// teacher without classes starts at once.
    /// </summary>
    public class TeacherTrainingWarningHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private GameObject popup;

        [SerializeField]
        private Text message;

        private readonly LocalizedFormattedText warningText = new LocalizedFormattedText("TeacherTraining/MissClassesWarning", 1);
        /// <summary>
        /// Empty until OPEN_TEACHER_TRAINING sets it, so a TryStartTraining call before that does
        /// nothing.
        /// </summary>
        private Option<Teacher> teacher;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(popup);
            Assertion.AssertNotNull(message);
            // Hidden at start, so only TryStartTraining shows it.
            popup.SetActive(false);
            AddSignalListener(GameSignals.OPEN_TEACHER_TRAINING, parameters => teacher = parameters.GetParameterAsOption<Teacher>("Teacher"));
        }

        public void TryStartTraining()
        {
            teacher.Match(value =>
            {
                // A teacher whose schedule has no classroom entry, including an empty schedule,
                // skips the popup.
                if (!HasClasses(value))
                {
                    GameSignals.START_TEACHER_TRAINING.Dispatch();
                    return;
                }
                // The text's single parameter is filled with the teacher's name before the message
                // is shown.
                warningText.SetParameter(0, value.Character.LocalizedName);
                message.text = warningText.ToString();
                popup.SetActive(true);
            });
        }

        public void Confirm()
        {
            popup.SetActive(false);
            GameSignals.START_TEACHER_TRAINING.Dispatch();
        }

        public void Cancel()
        {
            popup.SetActive(false);
        }

        private static bool HasClasses(Teacher teacher)
        {
            Schedule schedule = teacher.Schedule;
            for (int i = 0; i < schedule.EntryCount; i++)
            {
                // Returns at the first entry held in a classroom; entries marked NO_CLASSROOM are
                // not classes.
                if (schedule.GetEntry(i).ClassroomZoneId != ScheduleEntry.NO_CLASSROOM)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
