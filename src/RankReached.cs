/*
 * Scenario goal comparing the player's school rank with a target, where a smaller rank number
 * counts as meeting it.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    [Group("Game.Rank")]
    public class RankReached : ScenarioGoal
    {
        public NamedInt targetRank { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.SchoolRank", 1);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.SchoolRank", 2);

        public RankReached() : base("Rank", "PositiveText")
        {
        }

        public override bool IsMet
        {
            // With targetRank 3, ranks 1, 2 and 3 meet the goal and rank 4 does not; the rank
            // query runs on every read.
            get { return GameQueries.GET_PLAYER_SCHOOL_RANK.Execute() <= targetRank.Value; }
        }

        public override string TodoId => "Scenario.RankReached";


        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, targetRank.Value.ToString());
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, targetRank.Value.ToString());
                return selectionText.ToString();
            }
        }
    }
}
