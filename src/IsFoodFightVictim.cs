/*
 * Goal condition that holds while this agent's FoodFightActorComponent is flagged as a victim, the
 * flag that NotifyVictim sets.
 */
using GoapBrain;

namespace Game
{
    [Common.Group("Game.FoodFight")]
    public class IsFoodFightVictim : ComponentConditionResolver<FoodFightActorComponent>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.IsVictim;
        }
    }
}
