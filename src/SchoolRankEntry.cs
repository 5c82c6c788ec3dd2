namespace Game
{
    /// <summary>
    /// Another school in the yearly ranking: its evaluation points and its rank.
    /// </summary>
    public class SchoolRankEntry
    {
        public SchoolRankEntry(int points)
        {
            Points = points;
        }

        public int Points { get; }

        public int Rank { get; set; }
    }
}
