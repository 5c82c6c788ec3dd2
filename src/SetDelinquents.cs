namespace Game
{
    public readonly struct SetDelinquents
    {
        public readonly int delinquencyType;
        public readonly int count;

        public SetDelinquents(int delinquencyType, int count)
        {
            this.delinquencyType = delinquencyType;
            this.count = count;
        }
    }
}
