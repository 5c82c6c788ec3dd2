using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The yearly ranking of the player's school among NumberOfOtherSchools others, which stand
    /// evenly spread between 0 and 100 evaluation points. A school ranks above those with fewer
    /// points; the player's school keeps its place on a tie. It starts last, ranks again at each
    /// evaluation (UpdateRanks) and answers GET_PLAYER_SCHOOL_RANK. Its leagues, best first, each
    /// hold the ranks down to their lowest.
    /// </summary>
    public class SchoolRankHandler : AcademiaComponent
    {
        private static readonly IntGameVariable NUMBER_OF_OTHER_SCHOOLS = new IntGameVariable("NumberOfOtherSchools");
        private const int MAX_POINTS = 100;

        [SerializeField]
        private LeagueEntry[] leagues;

        private readonly List<SchoolRankEntry> otherSchools = new List<SchoolRankEntry>();
        private int playerPoints;

        public int PlayerRank { get; private set; }

        public IReadOnlyList<SchoolRankEntry> OtherSchools => otherSchools;

        private void Awake()
        {
            int count = NUMBER_OF_OTHER_SCHOOLS.Value;
            for (int i = 0; i < count; i++)
            {
                otherSchools.Add(new SchoolRankEntry(MAX_POINTS * (count - i) / (count + 1)));
            }
            UpdateRanks(0);
            GameQueries.GET_PLAYER_SCHOOL_RANK.RegisterProvider(_ => PlayerRank);
        }

        public void UpdateRanks(int points)
        {
            playerPoints = points;
            PlayerRank = 1;
            foreach (SchoolRankEntry school in otherSchools)
            {
                school.Rank = 1 + (points >= school.Points ? 1 : 0);
                PlayerRank += school.Points > points ? 1 : 0;
                foreach (SchoolRankEntry other in otherSchools)
                {
                    school.Rank += other.Points > school.Points ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// The best league that holds the rank; the last league holds the ranks below all.
        /// </summary>
        public int GetLeagueIndex(int rank)
        {
            for (int i = 0; i < leagues.Length; i++)
            {
                if (rank <= leagues[i].LowestRank)
                {
                    return i;
                }
            }
            return leagues.Length - 1;
        }

        public LeagueEntry GetLeague(int index)
        {
            return leagues[index];
        }

        /// <summary>
        /// A load begins from a new school's rank, last with no points; a save's points replace it.
        /// </summary>
        public override void Load()
        {
            UpdateRanks(0);
        }

        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("Points", playerPoints.ToString());
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            UpdateRanks(node.GetAttributeAsInt("Points"));
        }
    }
}
