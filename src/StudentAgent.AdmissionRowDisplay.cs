/*
 * Shows one admission entry's student count and daily subsidy, and forwards button clicks to that
 * entry. The labels update through the count subscription made in Init, so Init must run before
 * the buttons are used.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TransfereeAdmissionRowDisplay : AcademiaComponent
    {
        [SerializeField]
        private Text studentCountLabel;
        [SerializeField]
        private Text subsidyLabel;

        private TransfereeAdmissionEntry admissionEntry;

        private void Awake()
        {
            Assertion.AssertNotNull(studentCountLabel);
            Assertion.AssertNotNull(subsidyLabel);
        }

        public void Init(TransfereeAdmissionEntry admissionEntry)
        {
            this.admissionEntry = admissionEntry;
            this.admissionEntry.SubscribeToStudentCount(OnCountChanged);
        }

        private void OnCountChanged(int count)
        {
            studentCountLabel.text = count.AsCommaSeparated();
            // The subsidy is recomputed from the entry on each count change because it depends on
            // the student count.
            subsidyLabel.text = "+" + admissionEntry.TotalSubsidy + " / " + LocalizationCenter.GetTranslation("Day").ToLower();
        }

        public void IncrementCount()
        {
            admissionEntry.Increment();
        }

        public void DecrementCount()
        {
            admissionEntry.Decrement();
        }
    }
}
