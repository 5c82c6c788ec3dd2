/*
 * Immutable record of one year's funds, income and expenses as whole numbers. Year lets
 * GraphHandler detect a duplicate year.
 */
namespace Game
{
	public readonly struct FundsGraphData : IGraphData
	{
		public readonly int year;
		public readonly int funds;
		public readonly int income;
		public readonly int expenses;

		public FundsGraphData(int year, int funds, int income, int expenses)
		{
			this.year = year;
			this.funds = funds;
			this.income = income;
			this.expenses = expenses;
		}

		public int Year => year;
	}
}
