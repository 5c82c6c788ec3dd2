namespace Game
{
    /// <summary>
    /// The ranks of the player's school and of its rival, as the yearly ranking computes them.
    /// </summary>
    public readonly struct SchoolAndRivalRanksParameter
    {
        public SchoolAndRivalRanksParameter(int playerRank, int rivalRank)
        {
            PlayerRank = playerRank;
            RivalRank = rivalRank;
        }

        public int PlayerRank { get; }

        public int RivalRank { get; }
    }
}
