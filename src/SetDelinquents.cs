namespace Game
{
    public readonly struct SetDelinquents
    {
        public readonly int delinquencyType;
        public readonly int count;

        /// <summary>Only students of this gender index, when it is some.</summary>
        public readonly Common.Option<int> genderIndex;

        public SetDelinquents(int delinquencyType, int count, Common.Option<int> genderIndex = default)
        {
            this.delinquencyType = delinquencyType;
            this.count = count;
            this.genderIndex = genderIndex;
        }
    }
}
