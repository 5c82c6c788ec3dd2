/*
 * Immutable yearly record of the player's rank and the rival's rank, keyed by Year for the rank
 * graph.
 */
namespace Game
{
    public readonly struct RankGraphData : IGraphData
    {
        public readonly int year;
        public readonly int playerRank;
        public readonly int rivalRank;

        public RankGraphData(int year, int playerRank, int rivalRank)
        {
            this.year = year;
            this.playerRank = playerRank;
            this.rivalRank = rivalRank;
        }
        
        public int Year => year;
    }
}
