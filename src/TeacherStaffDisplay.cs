using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A teacher's card: its name, degree and department, the year levels it teaches (a toggle
    /// each) and a fire button, when firing is allowed. In the teacher admin's departments it also
    /// holds the teacher's timetable as the schedule assigns it: its entries by hour slot, and
    /// the set that its timetable query answers.
    /// </summary>
    public class TeacherStaffDisplay : AcademiaComponent
    {
        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Text degreeLabel;

        [SerializeField]
        private Text departmentLabel;

        [SerializeField]
        private Toggle[] yearLevelToggles;

        [SerializeField]
        private Button fireButton;

        private readonly Dictionary<int, ScheduleData> scheduleEntries = new Dictionary<int, ScheduleData>();
        private readonly ScheduleSet scheduleSet = new ScheduleSet(true);
        private Teacher teacher;
        private string fireSignalName;

        private void Awake()
        {
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(degreeLabel);
            Assertion.AssertNotNull(departmentLabel);
            Assertion.Assert(yearLevelToggles.Length == YearLevel.ALL.Length, "A toggle for each year level");
            Assertion.AssertNotNull(fireButton);
        }

        public Teacher Teacher => teacher;

        /// <summary>
        /// The id its teacher had when it was given the card.
        /// </summary>
        public int TeacherId { get; private set; }

        /// <summary>
        /// A card given out anew teaches every year level.
        /// </summary>
        public override void ResetStates()
        {
            foreach (Toggle toggle in yearLevelToggles)
            {
                toggle.isOn = true;
            }
            ClearSchedule();
        }

        /// <summary>
        /// Its entries by hour slot (0 for the first hour of classes).
        /// </summary>
        public Dictionary<int, ScheduleData> ScheduleEntries => scheduleEntries;

        public ScheduleSet ScheduleSet => scheduleSet;

        public void Init(Teacher teacher, string fireSignalName, bool allowFiring)
        {
            this.teacher = teacher;
            TeacherId = teacher.Id;
            this.fireSignalName = fireSignalName;
            fireButton.gameObject.SetActive(allowFiring);
        }

        public void UpdateDisplay()
        {
            nameLabel.text = teacher.Character.LocalizedName;
            degreeLabel.text = teacher.Degree.LocalizedDescription;
            departmentLabel.text = LocalizationCenter.GetTranslation(teacher.AssignedDepartment);
        }

        public bool TeachesCurrentYear(int yearLevel)
        {
            return yearLevelToggles[yearLevel - 1].isOn;
        }

        public bool ContainsEntryAt(int index)
        {
            return scheduleEntries.ContainsKey(index);
        }

        public void UpdateSchedule(int index, ScheduleData data)
        {
            scheduleEntries[index] = data;
        }

        /// <summary>
        /// Drops its timetable, for the schedule to assign it again.
        /// </summary>
        public void ClearSchedule()
        {
            scheduleEntries.Clear();
            scheduleSet.Clear();
        }

        /// <summary>
        /// A year level toggle changed: the timetables are made again.
        /// </summary>
        public void OnYearLevelToggled(bool teaches)
        {
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }

        /// <summary>
        /// The fire button: its fire signal, with the teacher's character.
        /// </summary>
        public void Fire()
        {
            Signal signal = GameSignals.GetSignal(fireSignalName);
            signal.ClearParameters();
            signal.AddParameter("CharacterObject", teacher.gameObject);
            signal.Dispatch();
        }
    }
}
