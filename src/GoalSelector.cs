using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Gives a character's agent its goals, in the order the agent tries them: each goal is a
    /// condition the character wants to make true. ClearAndReplan drops what the agent is doing
    /// and has it plan for its goals again.
    /// </summary>
    public class GoalSelector : MonoBehaviour
    {
        [SerializeField]
        private string[] goals;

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
            foreach (string goal in goals)
            {
                agent.AddGoal(goal);
            }
        }
    }
}
