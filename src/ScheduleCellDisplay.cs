/*
 * Drives one timetable cell for a subject chosen in the inspector. Awake resolves that subject
 * into the cell's ScheduleData. Init then fills in the hour, teacher and classroom zone.
 * UpdateDisplay paints the subject name, background colour, teacher name and a colour-graded
 * rating taken from the teacher's ability in this subject. UpdateDismissalDisplay instead shows a
 * detention or dismissal state, and looks up a detention teacher among all teachers when the
 * classroom has none recorded.
 */
using Common;
using Common.Query;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ScheduleCellDisplay : AcademiaComponent
    {
        [SerializeField]
        private string subjectId;
        [SerializeField]
        private Image backgroundColor;
        [SerializeField]
        private Image teacherLabelColor;
        [SerializeField]
        private Image ratingLabelColor;
        [SerializeField]
        private Text subject;
        [SerializeField]
        private Text teacherText;
        [SerializeField]
        private Text rating;

        [SerializeField]
        private Color minColor = ColorUtils.RED;
        [SerializeField]
        private Color midColor = ColorUtils.YELLOW;
        [SerializeField]
        private Color maxColor = ColorUtils.GREEN;
        /// <summary>
        /// The same instance is returned by ScheduleData and GetScheduleEntry, so other code reads
        /// and edits this cell's data directly.
        /// </summary>
        private readonly ScheduleData scheduleData = new ScheduleData();

        private Teacher teacher;
        /// <summary>
        /// Teacher and rating texts are optional per cell layout. Their presence is cached once in
        /// Awake so UpdateDisplay can skip missing ones.
        /// </summary>
        private bool hasTeacherText;
        private bool hasRatingText;

        public string SubjectId => subjectId;
        public ScheduleData ScheduleData => scheduleData;

        private void Awake()
        {
            Assertion.AssertNotNull(subjectId);
            Assertion.AssertNotNull(backgroundColor);
            Assertion.AssertNotNull(subject);

            hasTeacherText = teacherText != null;
            hasRatingText = rating != null;
            // UpdateDisplay reads this subject's background colour, so it relies on Awake having
            // run first.
            scheduleData.Subject = SubjectDataPool.GetSubjectData(subjectId);
        }

        /// <summary>
        /// A negative index keeps the previous times. Otherwise index 0 maps to 8 to 9 and index 3
        /// to 11 to 12. A null classroom stores zone id -1.
        /// </summary>
        public void Init(int index = -1, Teacher teacher = null, Classroom classroom = null)
        {
            if (index >= 0)
            {
                scheduleData.TimeFrom = index + 8;
                scheduleData.TimeTo = index + 9;
            }
            scheduleData.Teacher = teacher;
            this.teacher = teacher;
            if (classroom != null)
            {
                scheduleData.ClassroomZoneId = classroom.ZoneId;
            }
            else
            {
                scheduleData.ClassroomZoneId = -1;
            }
        }

        public void UpdateDisplay()
        {
            subject.text = LocalizationCenter.GetTranslation(scheduleData.SubjectId);
            backgroundColor.color = ColorUtils.Parse("#" + scheduleData.Subject.BackgroundColor);
            // Without a teacher, the label highlights are switched on. The rating is set only when
            // the teacher text also exists.
            if (teacher == null)
            {
                if (hasTeacherText)
                {
                    teacherText.text = LocalizationCenter.GetTranslation("NoTeacher");
                    teacherLabelColor.enabled = true;

                    if (hasRatingText)
                    {
                        rating.text = "N/A";
                        rating.color = Color.white;
                        ratingLabelColor.enabled = true;
                    }
                }
            }
            else
            {
                if (hasTeacherText)
                {
                    teacherText.text = teacher.CharacterName;
                    teacherLabelColor.enabled = false;
                }
                var ability = teacher.Abilities.GetAbility(SubjectId);
                if (hasRatingText)
                {
                    // The rating colour grades from minColor at 0, through midColor at 50, to
                    // maxColor at 100. E.g. 75 lies halfway from mid to max, and 25 halfway from
                    // min to mid. Color.Lerp clamps its factor, so points above 100 stay at
                    // maxColor.
                    var point = ability.PointWithBonus;
                    rating.text = point.ToString();
                    if (point > 50)
                    {
                        rating.color = Color.Lerp(midColor, maxColor, ((float)point - 50) / 50);
                    }
                    else
                    {
                        rating.color = Color.Lerp(minColor, midColor, (float)point / 50);
                    }
                    ratingLabelColor.enabled = false;
                }
            }
        }

        public void UpdateDismissalDisplay(Classroom classroom)
        {
            if (classroom.IsDetentionRoom)
            {
                subject.text = LocalizationCenter.GetTranslation("Detention");
                rating.text = "X";

                // A non-negative DetentionTeacher is treated as an assigned teacher id; otherwise
                // the classroom is matched against all teachers.
                if (classroom.DetentionTeacher >= 0)
                {
                    UpdateTeacherText(classroom);
                }
                else
                {
                    AssignTeacherToClassroomDetention(classroom);
                }
            }
            else
            {
                subject.text = LocalizationCenter.GetTranslation("Dismissal");
                rating.text = "X";
                teacherText.text = LocalizationCenter.GetTranslation("NotApplicable");
            }
        }

        private void UpdateTeacherText(Classroom classroom)
        {
            // A stored id with no matching teacher shows the no-teacher text.
            var teacher = TeachersManager.GetTeacherWithId(classroom.DetentionTeacher);
            if (teacher == null)
            {
                teacherText.text = LocalizationCenter.GetTranslation("NoTeacher");
            }
            else
            {
                teacherText.text = teacher.CharacterName;
            }
        }

        /// <summary>
        /// Takes the first teacher whose detention classroom is this zone and records that
        /// teacher's id on the classroom. The text is refreshed whether or not a match was found.
        /// </summary>
        private void AssignTeacherToClassroomDetention(Classroom classroom)
        {
            foreach (var teacher in QuerySystem.Query<System.Collections.Generic.IEnumerable<Teacher>>("GetAllTeachers"))
            {
                if (teacher.DetentionClassroomId == classroom.ZoneId)
                {
                    classroom.DetentionTeacher = teacher.Id;
                    break;
                }
            }

            UpdateTeacherText(classroom);
        }

        public ScheduleData GetScheduleEntry()
        {
            return scheduleData;
        }
    }
}
