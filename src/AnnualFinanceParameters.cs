namespace Game
{
    /// <summary>
    /// The school's finances of a year that has ended: the funds at its end, and what came in and
    /// went out during it.
    /// </summary>
    public readonly struct AnnualFinanceParameters
    {
        public readonly int funds;
        public readonly int income;
        public readonly int expenses;

        public AnnualFinanceParameters(int funds, int income, int expenses)
        {
            this.funds = funds;
            this.income = income;
            this.expenses = expenses;
        }
    }
}
