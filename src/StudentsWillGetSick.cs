/*
 * Event effect that makes a number of random students sick, or every eligible student when the
 * count reaches the student total. Apply queries all students through QuerySystem. It then either
 * marks each eligible student sick, or picks random students until enough are sick or every
 * student has been picked. A student is eligible only if not already sick and not leaving or gone.
 * Marking a student sets the health value to 0 and then runs the sickness check and trigger. This
 * class derives from GameEvent.Effect directly and sets its own icon and white text color.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
    [Group("Game.Student")]
    public class StudentsWillGetSick : GameEvent.Effect {
        public NamedInt sickCount { get; set; }
        public NamedString customTextId { get; set; }
        /// <summary>
        /// Reused on each call to record the students picked: made sick, or found unable to get sick.
        /// </summary>
        readonly HashSet<Student> cantGetSickSet = new HashSet<Student>();
        LocalizedFormattedText text;

        public override void Apply()
        {
            var students = Common.Query.QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents");
            // For example, sickCount 10 with 8 students takes the all-students path, while
            // sickCount 10 with 20 students picks at random.
            if (sickCount.Value >= students.Count) {
                TriggerSicknessToAll(students);
            } else {
                TriggerSicknessUntilCount(students);
            }
        }

        static void TriggerSicknessToAll(ListDictionary<int, Student> students)
        {
            for (int i = 0; i < students.Count; i++) {
                var student = students.GetAt(i);
                if (CanGetSick(student)) {
                    MarkAsSick(student);
                }
            }
        }

        static void MarkAsSick(Student student)
        {
            var health = student.Health;
            health.InternalValue = 0;
            health.DoSicknessCheck();
            health.TriggerSickness();
        }

        void TriggerSicknessUntilCount(ListDictionary<int, Student> students)
        {
            // The set is cleared so that picks from an earlier Apply do not end this loop early.
            cantGetSickSet.Clear();
            int sickStudents = 0;
            int studentCount = students.Count;
            while (sickStudents < sickCount.Value) {
                var student = students.GetAt(Random.Range(0, studentCount));
                if (CanGetSick(student)) {
                    MarkAsSick(student);
                    sickStudents++;
                }
                // Each picked student counts once, made sick or ineligible, so repeat picks do not
                // end the loop early. It stops once they cover the whole list, since no candidate
                // is left.
                cantGetSickSet.Add(student);
                if (cantGetSickSet.Count >= students.Count) {
                    break;
                }
            }
        }

        static bool CanGetSick(Student student)
        {
            return !student.Health.IsSick && !student.IsLeavingOrLeft;
        }

        public override string Icon {
            get { return "Student"; }
        }

        public override string Text {
            get {
                // The template is chosen only once. A custom id is looked up under "Events/";
                // otherwise the default text is used.
                if (text == null) {
                    var baseId = string.IsNullOrEmpty(customTextId.Value) ?
                        "Events/Effect.StudentsWillGetSick": $"Events/{customTextId.Value}";
                    text = new LocalizedFormattedText(baseId, 1);
                }
                text.SetParameter(0, sickCount.Value.ToString());
                return text.ToString();
            }
        }

        public override Color TextColor {
            get { return ColorUtils.WHITE; }
        }
    }
}
