/*
 * Holds one row of the admissions table for a single year level. It keeps the admitted entry, the
 * interested pool the panel handler sets, and the returning count, and renders them as text.
 * UpdateDisplay also recomputes TotalStudents, which the handler reads right after calling it.
 */
using Common;
using MEC;
using UnityEngine;
using UnityEngine.UI;

using Common.Query;
using Common.Xml;

namespace Game
{
    public class AdmissionsRow : AcademiaComponent
    {
        public InputField Students => students;

        [SerializeField]
        private int yearLevel;
        [SerializeField]
        private InputField students;
        [SerializeField]
        private Text tuition;
        [SerializeField]
        private Text subsidy;
        [SerializeField]
        private Text returning;
        [SerializeField]
        private Text interested;
        [SerializeField]
        private Text total;
        [SerializeField]
        private Button increaseButton;
        [SerializeField]
        private Button addAllButton;

        /// <summary>
        /// Created with the row; Awake gives it this row's year level and a zero admitted count.
        /// </summary>
        private readonly TransfereeAdmissionEntry entry = new TransfereeAdmissionEntry();

        private int returningStudent;
        private int interestedStudent;
        /// <summary>
        /// Recomputed only in UpdateDisplay, so it is stale until that next call.
        /// </summary>
        private int totalStudents;

        private readonly FormattedText tuitionTextFormat = new FormattedText("+${0}", 1);
        private readonly FormattedText subsidyFormat = new FormattedText("+{0} / {1}", 2);

        private SchoolData playerSchoolData;

        private const string DAY_LOCALIZATION_ID = "Day";
        private const string ZERO_TEXT = "0";

        public int InterestedStudent
        {
            get { return interestedStudent; }
            set { interestedStudent = value; }
        }

        public int TotalStudents => totalStudents;
        public TransfereeAdmissionEntry Entry => entry;

        private void Awake()
        {
            Assertion.Assert(yearLevel != 0);
            Assertion.AssertNotNull(students);
            Assertion.AssertNotNull(tuition);
            Assertion.AssertNotNull(subsidy);
            Assertion.AssertNotNull(returning);
            Assertion.AssertNotNull(interested);
            Assertion.AssertNotNull(total);

            entry.YearLevel = yearLevel;
            entry.StudentCount = 0;
        }

        public void UpdateDisplay()
        {
            // School data is fetched on each refresh for the current income modifier.
            playerSchoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            interested.text = InterestedStudent.AsCommaSeparated();
            students.text = entry.StudentCount.AsCommaSeparated();

            tuitionTextFormat.SetParameter(0,
                Mathf.RoundToInt(entry.TotalTuition * playerSchoolData.IncomeModifier).AsCommaSeparated());
            tuition.text = tuitionTextFormat.ToString();

            var dayWord = LocalizationCenter.GetTranslation(DAY_LOCALIZATION_ID).ToLower();
            subsidyFormat.SetParameter(0,
                Mathf.RoundToInt(entry.TotalSubsidy * playerSchoolData.IncomeModifier).AsCommaSeparated());
            subsidyFormat.SetParameter(1, dayWord);
            subsidy.text = subsidyFormat.ToString();

            // Total is returning plus admitted, e.g. 35 + 12 = 47.
            totalStudents = returningStudent + entry.StudentCount;
            total.text = totalStudents.AsCommaSeparated();
        }

        /// <summary>
        /// Sets only the returning count and its text; the total changes on the next UpdateDisplay.
        /// </summary>
        public void UpdateReturningStudent(int count)
        {
            returningStudent = count;
            returning.text = count.ToString();
        }

        /// <summary>
        /// An empty input field is refilled with "0" instead of being left blank.
        /// </summary>
        public void OnValueChanged(string value)
        {
            if (string.IsNullOrEmpty(value))
                students.text = ZERO_TEXT;
        }

        public void ChangeTextColor(Color color)
        {
            total.color = color;
        }

        /// <summary>
        /// The increase and add-all buttons are always enabled or disabled together.
        /// </summary>
        public void SetIncreaseButtonInteractable(bool value)
        {
            increaseButton.interactable = value;
            addAllButton.interactable = value;
        }
    }
}
