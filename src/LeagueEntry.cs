using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A league of the ranking: its name (an achievement's term), its icon and the lowest rank
    /// that is still in it.
    /// </summary>
    [Serializable]
    public class LeagueEntry
    {
        [SerializeField]
        private string leagueName;

        [SerializeField]
        private Sprite leagueIcon;

        [SerializeField]
        private int lowestRank;

        public string LeagueName => leagueName;

        public Sprite LeagueIcon => leagueIcon;

        public int LowestRank => lowestRank;
    }
}
