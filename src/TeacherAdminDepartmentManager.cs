using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The teacher admin's departments, one for each subject: each teacher's card in the department
    /// of the subject it teaches, in the order they were hired, and the department the admin panel
    /// has selected (DEPARTMENT_SUBJECT_SELECTED, answered by GET_CURRENT_SELECTED_DEPARTMENT),
    /// whose cards it shows. As the timetables are made again (CLEAR_TEACHER_SCHEDULE_SET) the
    /// cards follow the teachers and drop the timetables they held; the schedule then assigns the
    /// teachers of a subject's department to its cells and each card keeps its teacher's.
    /// </summary>
    public class TeacherAdminDepartmentManager : SignalHandlerAcademiaComponent
    {
        private const string CARD_PREFAB = "TeacherStaffDisplay";

        private static TeacherAdminDepartmentManager INSTANCE;

        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private Transform content;

        private readonly Dictionary<string, List<TeacherStaffDisplay>> departments = new Dictionary<string, List<TeacherStaffDisplay>>();
        private readonly List<TeacherStaffDisplay> cards = new List<TeacherStaffDisplay>();
        private string selectedDepartment = Subject.ALL[0].textId;

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(pool);
            Assertion.AssertNotNull(content);
            INSTANCE = this;
            foreach (Subject subject in Subject.ALL)
            {
                departments[subject.textId] = new List<TeacherStaffDisplay>();
            }
            GameQueries.GET_CURRENT_SELECTED_DEPARTMENT.RegisterProvider(_ => selectedDepartment);
            AddSignalListener(GameSignals.DEPARTMENT_SUBJECT_SELECTED, parameters =>
                parameters.GetParameterAsOption<string>("Subject").Match(subject =>
                {
                    selectedDepartment = subject;
                    ShowSelectedDepartment();
                }));
            AddSignalListener(GameSignals.CLEAR_TEACHER_SCHEDULE_SET, _ => Refresh());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        /// <summary>
        /// The cards of the subject's department; null for what no department teaches (recess,
        /// lunch).
        /// </summary>
        public static IReadOnlyList<TeacherStaffDisplay> GetTeacherPoolWithDepartment(string subjectId)
        {
            return subjectId != null && INSTANCE.departments.TryGetValue(subjectId, out List<TeacherStaffDisplay> department) ? department : null;
        }

        /// <summary>
        /// The card of the teacher with the id; null when no department has it.
        /// </summary>
        public static TeacherStaffDisplay GetTeacherStaffInPoolWithTeacher(int teacherId)
        {
            foreach (TeacherStaffDisplay card in INSTANCE.cards)
            {
                if (card.TeacherId == teacherId)
                {
                    return card;
                }
            }
            return null;
        }

        /// <summary>
        /// A card for each teacher, in its department, each without a timetable: the cards of the
        /// teachers who have left (or are away training) go back to the pool, a teacher who came
        /// (or came back) gets a new one (teaching every year level).
        /// </summary>
        private void Refresh()
        {
            for (int i = cards.Count - 1; i >= 0; i--)
            {
                TeacherStaffDisplay card = cards[i];
                card.ClearSchedule();
                if (TeachersManager.GetTeacherWithId(card.TeacherId) != card.Teacher || card.Teacher.GetRequiredComponent<TeacherTraining>().IsTraining)
                {
                    card.GetRequiredComponent<SwarmItem>().Recycle();
                    cards.RemoveAt(i);
                }
            }

            foreach (Teacher teacher in QuerySystem.Query<IEnumerable<Teacher>>("GetAllTeachers"))
            {
                // A teacher away training teaches nothing until it is back.
                if (teacher.GetRequiredComponent<TeacherTraining>().IsTraining || GetTeacherStaffInPoolWithTeacher(teacher.Id) != null)
                {
                    continue;
                }
                var card = pool.Request(CARD_PREFAB).GetRequiredComponent<TeacherStaffDisplay>();
                card.ResetStates();
                card.transform.SetParent(content);
                card.Init(teacher, GameSignals.FIRE_TEACHER.Name, true);
                cards.Add(card);
            }

            foreach (List<TeacherStaffDisplay> department in departments.Values)
            {
                department.Clear();
            }
            cards.Sort((a, b) => a.TeacherId.CompareTo(b.TeacherId));
            foreach (TeacherStaffDisplay card in cards)
            {
                card.UpdateDisplay();
                departments[card.Teacher.AssignedDepartment].Add(card);
            }
            ShowSelectedDepartment();
        }

        private void ShowSelectedDepartment()
        {
            foreach (TeacherStaffDisplay card in cards)
            {
                card.gameObject.SetActive(card.Teacher.AssignedDepartment == selectedDepartment);
            }
        }
    }
}
