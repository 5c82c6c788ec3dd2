/*
 * Fills the detail view for one teacher: thumbnail, degree, trait, signing bonus, daily salary,
 * one row per subject ability and, when present, the hire button label.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using TMPro;

namespace Game
{
    class TeacherInfoDisplay : AcademiaComponent
    {
        [SerializeField]
        private TeacherThumbnailDisplay thumbnailDisplay = null;
        [SerializeField]
        private Text degreeLabel = null;
        [SerializeField]
        private Text traitLabel = null;
        [SerializeField]
        private Text signingBonusLabel = null;
        [SerializeField]
        private Text salaryLabel = null;
        [SerializeField]
        private TeacherSubjectInfoDisplay[] subjectInfo = null;
        [SerializeField]
        private TextMeshProUGUI hireLabel = null;
       
        private void Start()
        {
            Assertion.AssertNotNull(thumbnailDisplay);
            Assertion.AssertNotNull(degreeLabel);
            Assertion.AssertNotNull(traitLabel);
            Assertion.AssertNotNull(signingBonusLabel);
            Assertion.AssertNotNull(salaryLabel);
            Assertion.Assert(subjectInfo.Length > 0);
        }

        public void UpdateDisplay(TeacherData teacher)
        {
            thumbnailDisplay.UpdateDisplay(teacher);
            degreeLabel.text = teacher.Degree.LocalizedDescription;
            traitLabel.text = teacher.Trait.Name;
            // The signing bonus shown is ScaledYearlySalary, the same amount the hire panel's
            // DoHire compares with funds.
            signingBonusLabel.text = "$" + TextUtils.AsCommaSeparated(teacher.ScaledYearlySalary);
            string dayLocalized = LocalizationCenter.GetTranslation("Day");
            int dailySalary = teacher.DailySalary;

            salaryLabel.text = "$" + TextUtils.AsCommaSeparated(dailySalary) + "/" + dayLocalized;
            UpdateSubjects(teacher);

            // The hire label is optional and is not asserted in Start; without it, the method ends
            // after the subjects.
            if(hireLabel == null)
                return;

            // Reuses the signing bonus text, so this must run after that label is set.
            hireLabel.text = LocalizationCenter.GetTranslation("Hire") + " <color=#FFD800FF>" + signingBonusLabel.text + "</color>";
        }

        private void UpdateSubjects(TeacherData teacher)
        {
            int i = 0;
            // Each ability goes to the next subject row by position, so subjectInfo needs at least
            // as many rows as the teacher has abilities.
            foreach(var teacherAbility in teacher.Abilities)
            {
                subjectInfo[i].UpdateDisplay(teacherAbility);
                ++i;
            }
        }
    }
}
