/*
 * Shows the daily wage total for one staff type when its configured open signal fires, computed as
 * the staff count times the daily salary.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
    public class SalaryDisplay : SignalHandlerAcademiaComponent
    {
        [SerializeField] private string openSignal;
        [SerializeField] private Text salary;
        [SerializeField] private string staff;

        private StaffType staffType;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotEmpty(openSignal);
            Assertion.AssertNotEmpty(staff);
            Assertion.AssertNotNull(salary);

            // The staff id and signal name are resolved once here, so they must be valid by Awake.
            staffType = StaffType.ConvertFromId(staff);
            AddSignalListener(GameSignals.GetSignal(openSignal), OnOpen);
        }
        private void OnOpen(ISignalParameters parameters)
        {
            // E.g. 4 staff at 25 each gives 100, shown as "$100/" followed by the lowercased
            // translation.
            int salaryMoney = staffType.Count * staffType.DailySalary;
            //Translate the word "Day" instead of using the localized string of "per day"
            string day = LocalizationCenter.GetTranslation("Day").ToLower();
            salary.text = "$" + salaryMoney.ToString() + "/" + day;
        }
    }
}
