/*
 * Holds a loan's amount and interest rate as one immutable value, set only by its constructor.
 */
namespace Game
{
    public readonly struct SetLoan
    {
        public readonly int amount;
        public readonly float interestRate;

        public SetLoan(int amount, float interestRate)
        {
            this.amount = amount;
            this.interestRate = interestRate;
        }
    }
}
