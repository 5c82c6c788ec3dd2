namespace Game
{
    /// <summary>
    /// An amount of funds with the item or cause it is booked under.
    /// </summary>
    public readonly struct FundParameters
    {
        public readonly int amount;
        public readonly string itemId;

        public FundParameters(int amount, string itemId)
        {
            this.amount = amount;
            this.itemId = itemId;
        }
    }
}
