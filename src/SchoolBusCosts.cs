namespace Game
{
    /// <summary>
    /// The daily cost of the school bus seats booked for each year level.
    /// </summary>
    public readonly struct SchoolBusCosts
    {
        public readonly int freshmen;
        public readonly int sophomore;
        public readonly int junior;
        public readonly int senior;

        public SchoolBusCosts(int freshmen, int sophomore, int junior, int senior)
        {
            this.freshmen = freshmen;
            this.sophomore = sophomore;
            this.junior = junior;
            this.senior = senior;
        }
    }
}
