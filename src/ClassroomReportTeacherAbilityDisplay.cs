/*
 * Shows one subject's teacher ability in a classroom row as an original value and a bonus-modified
 * value, or as a no-teacher label. The last values shown are kept for callers, and int.MinValue in
 * ModifiedValue marks the no-teacher state.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ClassroomReportTeacherAbilityDisplay : AcademiaComponent
    {
        [SerializeField]
        private GameObject valuesRoot;

        [SerializeField]
        private Text noTeacherLabel;

        [SerializeField]
        private Text original;

        [SerializeField]
        private Text modified;

        private int originalValue;
        /// <summary>
        /// Stays int.MinValue until the first UpdateDisplay and is set back to it by
        /// ShowAsNoTeacher.
        /// </summary>
        private int modifiedValue = int.MinValue;
        private bool hasTeacher;

        private void Awake()
        {
            // noTeacherLabel is left out on purpose; it is optional and null-checked where it is
            // used.
            Assertion.AssertNotNull(valuesRoot);
            Assertion.AssertNotNull(original);
            Assertion.AssertNotNull(modified);
        }

        public void ShowAsNoTeacher()
        {
            originalValue = 0;
            modifiedValue = int.MinValue;
            valuesRoot.Deactivate();
            hasTeacher = false;

            if (noTeacherLabel != null)
            {
                noTeacherLabel.gameObject.Activate();
                // The label text is re-translated each time the no-teacher state is shown.
                noTeacherLabel.text = LocalizationCenter.GetTranslation("NoTeacher");
            }
        }

        public void UpdateDisplay(int originalAbility, int modifiedAbility)
        {
            valuesRoot.Activate();

            if (noTeacherLabel != null)
            {
                noTeacherLabel.gameObject.Deactivate();
            }

            originalValue = originalAbility;
            original.text = originalAbility.ToString();
            original.color = TeacherDisplayUtils.ResolveTeacherAbilityColor(originalAbility);

            // Only the modified value is clamped: -3 shows as 0, while a negative original value
            // is shown as it is.
            modifiedValue = modifiedAbility < 0 ? 0 : modifiedAbility;
            modified.text = modifiedValue.ToString();
            modified.color = TeacherDisplayUtils.ResolveTeacherAbilityColor(modifiedValue);

            hasTeacher = true;
        }

        public int ModifiedValue => modifiedValue;
        public int OriginalValue => originalValue;
        public bool HasTeacher => hasTeacher;
    }
}
