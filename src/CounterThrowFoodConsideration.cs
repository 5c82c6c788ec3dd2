/*
 * Scores the option for a food-fight actor: rank 500 while it is a victim and its schedule is at
 * meal time, and otherwise both rank and multiplier drop to zero.
 */
using Common;
using UnityEngine;
using UtilityBrain;

namespace Game
{
    [Group("Game.FoodFight")]
    public class CounterThrowFoodConsideration : ComponentConsideration<FoodFightActorComponent>
    {
        public override void ComputeUtilities(GameObject subject, Option option)
        {
            base.ComputeUtilities(subject, option);
            if (Component.IsVictim && Component.Schedule.IsCurrentScheduleMealTime())
            {
                Rank = 500;
            }
            else
            {
                Rank = 0;
                Multiplier = 0;
            }
        }
    }
}
