using System.Collections.Generic;
using Common;
using Common.Query;

namespace Game
{
    /// <summary>
    /// The school's daily expenses that change from day to day, such as the bank loan payment and
    /// the staff's and teachers' pay (a day's share of each one's yearly salary).
    /// Answers GET_DAILY_CASHFLOW and books the expenses when a new day starts, then dispatches
    /// CASHFLOW_PROCESSED.
    /// </summary>
    public class VariableCashflowManager : SignalHandlerAcademiaComponent
    {
        private const string BANK_LOAN = "BankLoan";
        private const string STAFF_SALARIES = "StaffSalaries";

        private readonly Dictionary<string, int> dailyExpenses = new Dictionary<string, int>();

        protected override void Awake()
        {
            base.Awake();
            GameQueries.GET_DAILY_CASHFLOW.RegisterProvider(a => DailyCashflow);
            GameSignals.UPDATE_LOAN_EXPENSE.AddListener(UpdateLoanExpense);
            AddSignalListener(GameSignals.DAY_CHANGED, parameters => ProcessCashflow());
            AddSignalListener(GameSignals.STAFF_ADDED, parameters => GameSignals.CASHFLOW_CHANGED.Dispatch());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameSignals.UPDATE_LOAN_EXPENSE.RemoveListener(UpdateLoanExpense);
        }

        private int DailyCashflow
        {
            get
            {
                int cashflow = -StaffSalaries;
                foreach (int expense in dailyExpenses.Values)
                {
                    cashflow -= expense;
                }
                return cashflow;
            }
        }

        /// <summary>
        /// A day's pay of the office staff and of the teachers.
        /// </summary>
        private static int StaffSalaries
        {
            get
            {
                int salaries = StaffType.TotalDailySalaries;
                foreach (Teacher teacher in QuerySystem.Query<IEnumerable<Teacher>>("GetAllTeachers"))
                {
                    salaries += teacher.DailySalary;
                }
                return salaries;
            }
        }

        private void UpdateLoanExpense(int amount)
        {
            dailyExpenses[BANK_LOAN] = amount;
            GameSignals.CASHFLOW_CHANGED.Dispatch();
        }

        private void ProcessCashflow()
        {
            int staffSalaries = StaffSalaries;
            if (staffSalaries != 0)
            {
                GameSignals.USE_FUNDS.Dispatch(new FundParameters(staffSalaries, STAFF_SALARIES));
            }
            foreach (KeyValuePair<string, int> expense in dailyExpenses)
            {
                if (expense.Value != 0)
                {
                    GameSignals.USE_FUNDS.Dispatch(new FundParameters(expense.Value, expense.Key));
                }
            }
            GameSignals.CASHFLOW_PROCESSED.Dispatch();
        }
    }
}
