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
            TermId = null;
            TermParameters = null;
            MultipleEntries = false;
        }

        public FundParameters(int amount, string itemId, string termId, object[] termParameters, bool multipleEntries = false)
        {
            this.amount = amount;
            this.itemId = itemId;
            TermId = termId;
            TermParameters = termParameters;
            MultipleEntries = multipleEntries;
        }

        /// <summary>
        /// The term of the entry's text in the day's spending, with its parameters, when the entry
        /// has its own text; and whether it stands for several objects bought at once.
        /// </summary>
        public string TermId { get; }

        public object[] TermParameters { get; }

        public bool MultipleEntries { get; }
    }
}
