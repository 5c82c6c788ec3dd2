/*
 * UpdateDisplay looks up each subject of SUBJECTS_ORDER by its text id and writes the points into
 * the label at the same index, so label order must match subject order.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A teacher's points in the subjects it can train, bonus included, a label each in
    /// SUBJECTS_ORDER.
    /// </summary>
    public class TeacherTrainingSubjectsView : MonoBehaviour
    {
        public static readonly Subject[] SUBJECTS_ORDER = { Subject.LANGUAGE, Subject.MATH, Subject.SCIENCE, Subject.ART, Subject.HISTORY, Subject.PE };

        [SerializeField]
        private Text[] pointsLabels;

        private void Awake()
        {
            // UpdateDisplay indexes the labels by subject position, so each subject needs its own
            // label.
            Assertion.Assert(pointsLabels.Length == SUBJECTS_ORDER.Length, "A label for each subject");
        }

        public void UpdateDisplay(TeacherAbilities abilities)
        {
            for (int i = 0; i < SUBJECTS_ORDER.Length; i++)
            {
                TeacherAbility ability = abilities.GetAbility(SUBJECTS_ORDER[i].textId);
                // A subject the teacher has no ability in shows 0.
                pointsLabels[i].text = ability == null ? "0" : ability.PointWithBonus.ToString();
            }
        }
    }
}
