/*
 * Holds the live goal objects for one scenario. The constructor sizes an array from the data's
 * goal list and instantiates one ScenarioGoal per ClassData entry, in the same order. The goal
 * objects are created once, so any state they keep lasts as long as this instance. AreAllGoalsMet,
 * GoalCount and GetGoalAt only read that array.
 */
using System.Collections.Generic;
using Common;

namespace Game
{
    public class ScenarioInstance
    {
        private readonly ScenarioData data;
        private readonly ScenarioGoal[] goals;

        public ScenarioInstance(ScenarioData data)
        {
            this.data = data;
            goals = new ScenarioGoal[data.Goals.Count];
            PrepareGoals();
        }
        
        private void PrepareGoals()
        {
            IReadOnlyList<ClassData> list = data.Goals;
            for (int i = 0; i < list.Count; i++)
            {
                ClassData goalData = list[i];
                ScenarioGoal goal = TypeUtils.Instantiate<ScenarioGoal>(goalData);
                goals[i] = goal;
            }
        }

        /// <summary>
        /// Stops at the first unmet goal; with no goals it returns true.
        /// </summary>
        public bool AreAllGoalsMet
        {
            get
            {
                for (int i = 0; i < goals.Length; i++)
                {
                    if (!goals[i].IsMet)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public int GoalCount => goals.Length;

        public ScenarioGoal GetGoalAt(int index)
        {
            return goals[index];
        }
    }
}
