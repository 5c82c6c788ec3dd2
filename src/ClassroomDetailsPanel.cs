/*
 * Fills and edits a classroom's details panel. An open-classroom signal carries a zone; the
 * handler looks up that zone's classroom and fills the name, detention flag, seat count, class
 * size, year level, required objects and the detention research lock. Setters and button methods
 * then write changes back into that stored classroom and dispatch signals so schedules, detention
 * staffing and student slots follow. When a saved game starts loading, the panel is closed. Every
 * edit method assumes the panel was opened first, because the classroom field is only set in
 * OnOpen.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    internal class ClassroomDetailsPanel : AcademiaComponent
    {
        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private Text yearLevel;

        [SerializeField]
        private Toggle detentionToggle;

        [SerializeField]
        private Text classSize;

        [SerializeField]
        private Text classSeats;

        [SerializeField]
        private RequiredObjectsDisplayHandler requiredObjectsDisplay;

        [SerializeField]
        private GameObject detentionLock;

        [SerializeField]
        private PointerFollowingTooltipDispatcher detentionLockTooltip;

        /// <summary>
        /// Zero-based cursor over all year levels, while classroom year levels are one-based, so
        /// index equals year level minus one.
        /// </summary>
        private readonly IndexCursor yearLevelCursor = new IndexCursor(YearLevel.ALL.Length);

        private Classroom classroom;

        /// <summary>
        /// Reused on every refresh: slot 0 holds the translated detention label and slot 1 the
        /// translated research name.
        /// </summary>
        private readonly object[] detentionTooltipParameters = new object[2];

        private const string DETENTION_RESEARCH = "DetentionRooms";

        private const string DETENTION_RESEARCH_TERM_ID = "Research/DetentionRooms";

        private void Awake()
        {
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(yearLevel);
            Assertion.AssertNotNull(detentionToggle);
            Assertion.AssertNotNull(classSeats);
            Assertion.AssertNotNull(classSize);
            Assertion.AssertNotNull(requiredObjectsDisplay);
            Assertion.AssertNotNull(detentionLock);
            Assertion.AssertNotNull(detentionLockTooltip);
            GameSignals.DESERIALIZATION_STARTED.AddListener(ClosePanel);
            GameSignals.OPEN_CLASSROOM_DETAILS.AddListener(OnOpen);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_STARTED.RemoveListener(ClosePanel);
            GameSignals.OPEN_CLASSROOM_DETAILS.RemoveListener(OnOpen);
        }

        /// <summary>
        /// Static because it only forwards the close signal, which fires as soon as deserialization
        /// starts.
        /// </summary>
        private static void ClosePanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_CLASSROOM_DETAILS.Dispatch();
        }

        private void OnOpen(ISignalParameters parameters)
        {
            Zone zone = parameters.GetParameter("Zone") as Zone;
            // Without a zone parameter there is nothing to show, so the panel keeps its previous
            // contents.
            if (zone is null)
            {
                return;
            }
            classroom = ClassroomManager.GetClassroomWithZone(zone);
            Assertion.AssertNotNull(classroom);
            if (classroom is null)
            {
                return;
            }
            nameField.text = zone.Name;
            detentionToggle.isOn = classroom.IsDetentionRoom;
            classSeats.text = classroom.SlotCount.ToString();
            classSize.text = classroom.ClassSize.ToString();
            // Converts the stored one-based year to the cursor index, e.g. year level 3 becomes
            // index 2.
            yearLevelCursor.CurrentIndex = classroom.YearLevel - 1;
            UpdateYearLevelText();
            requiredObjectsDisplay.Open(zone);
            UpdateDetentionLock();
        }

        private void UpdateYearLevelText()
        {
            yearLevel.text = classroom.YearLevelDescription;
        }

        private void UpdateDetentionLock()
        {
            // The lock overlay shows while the detention research is still locked; the tooltip
            // parameters are refreshed on each open either way.
            detentionLock.SetActive(ResearchUtils.IsLocked(DETENTION_RESEARCH));
            detentionTooltipParameters[0] = LocalizationCenter.GetTranslation("Detention");
            detentionTooltipParameters[1] = LocalizationCenter.GetTranslation(DETENTION_RESEARCH_TERM_ID);
            detentionLockTooltip.SetBodyParameters(detentionTooltipParameters);
        }

        public void OpenTeacherSelection()
        {
            // The selector receives this classroom plus the signal it should fire once a teacher
            // is picked.
            Signal signal = GameSignals.OPEN_TEACHER_SELECTOR;
            signal.ClearParameters();
            signal.AddParameter("Classroom", classroom);
            signal.AddParameter("SelectionSignal", GameSignals.TEACHER_FOR_CLASSROOM_SELECTED);
            signal.Dispatch();
        }

        public string ClassroomName
        {
            set
            {
                classroom.Name = value;
            }
        }

        public bool IsDetentionRoom
        {
            set
            {
                classroom.IsDetentionRoom = value;
                // Turning detention on also requests a facilitator assignment; the count-changed
                // signal below fires whether it was turned on or off.
                if (classroom.IsDetentionRoom)
                {
                    Signal signal = GameSignals.ASSIGN_DETENTION_FACILITATOR;
                    signal.ClearParameters();
                    signal.AddParameter("Classroom", classroom);
                    signal.Dispatch();
                }
                GameSignals.DETENTION_ROOM_COUNT_CHANGED.Dispatch();
            }
        }

        public void NextYearLevel()
        {
            yearLevelCursor.MoveNext();
            // Converts the cursor index back to a one-based year level, e.g. index 0 stores year
            // level 1.
            classroom.YearLevel = yearLevelCursor.CurrentIndex + 1;
            UpdateYearLevelText();
            OnYearLevelChanged();
        }

        public void PreviousYearLevel()
        {
            yearLevelCursor.MovePrevious();
            classroom.YearLevel = yearLevelCursor.CurrentIndex + 1;
            UpdateYearLevelText();
            OnYearLevelChanged();
        }

        private void OnYearLevelChanged()
        {
            // Order matters: the schedule is moved to the new year first, then every reserved
            // student slot is cleared.
            Signal signal = GameSignals.MOVE_SCHEDULE_CLASSROOM_YEAR;
            signal.ClearParameters();
            signal.AddParameter("Classroom", classroom);
            signal.Dispatch();
            UnassignClassroomStudents();
        }

        private void UnassignClassroomStudents()
        {
            foreach (StudentSlot slot in classroom.Slots)
            {
                if (slot.Reserved)
                {
                    // Each reserved slot is released by the id of the student holding it; free
                    // slots are skipped.
                    GameSignals.CLEAR_STUDENT_SLOT.Dispatch(new ClearStudentSlot(slot.ReserveeStudentId));
                }
            }
            // The size label is set straight to zero rather than reread from the classroom after
            // the clears.
            classSize.text = "0";
        }
    }
}
