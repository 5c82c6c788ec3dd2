namespace Game
{
    /// <summary>
    /// Asks how many delinquents of a type (a DelinquencyType id) are in a group (a
    /// DelinquencyGroupType id).
    /// </summary>
    public readonly struct GetDelinquentGroupCountByDelinquentType
    {
        public readonly int delinquencyTypeId;
        public readonly int groupTypeId;

        public GetDelinquentGroupCountByDelinquentType(int delinquencyTypeId, int groupTypeId)
        {
            this.delinquencyTypeId = delinquencyTypeId;
            this.groupTypeId = groupTypeId;
        }
    }
}
