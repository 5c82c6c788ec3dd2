using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A teacher's ability in one subject: the subject's name and the points, bonus included.
    /// </summary>
    public class TeacherSubjectInfoDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text subjectLabel;

        [SerializeField]
        private Text pointsLabel;

        private void Awake()
        {
            Assertion.AssertNotNull(subjectLabel);
            Assertion.AssertNotNull(pointsLabel);
        }

        public void UpdateDisplay(TeacherAbility ability)
        {
            subjectLabel.text = LocalizationCenter.GetTranslation(ability.SubjectId);
            pointsLabel.text = ability.PointWithBonus.ToString();
        }
    }
}
