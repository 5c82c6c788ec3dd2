using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Gives a character's agent its goals, in the order the agent tries them: each goal is a
    /// condition the character wants to make true. The options of its utility brain (if the scene
    /// gives it one), each the id of a goal, come first as the brain ranks them, before the fixed
    /// goals. ClearAndReplan ranks them again, drops what the agent is doing and has it plan for
    /// its goals again.
    /// </summary>
    public class GoalSelector : MonoBehaviour
    {
        [SerializeField]
        private string[] goals;

        [SerializeField]
        private UtilityBrain.Brain brain;

        private GoapAgent agent;

        private void Awake()
        {
            Assertion.Assert(goals != null && goals.Length > 0, "A goal selector needs goals");
            agent = this.GetRequiredComponent<GoapAgent>();
            SelectGoals();
        }

        public void ClearAndReplan()
        {
            SelectGoals();
            agent.Replan();
        }

        private void SelectGoals()
        {
            agent.ClearGoals();
            if (brain != null)
            {
                foreach (UtilityBrain.Option option in brain.Rank(gameObject))
                {
                    agent.AddGoal(option.Id);
                }
            }
            foreach (string goal in goals)
            {
                agent.AddGoal(goal);
            }
        }
    }
}
