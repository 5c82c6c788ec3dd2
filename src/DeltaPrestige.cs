/*
 * Carries an integer prestige change as a read-only value, fixed when constructed.
 */
namespace Game
{
    public readonly struct DeltaPrestige
    {
        public readonly int amount;

        public DeltaPrestige(int amount)
        {
            this.amount = amount;
        }
    }
}
