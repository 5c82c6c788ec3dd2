using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Food fight: the student finds its victim (the one it had, or a classmate near its seat).
    /// Whether it found one is for VerifyFoodFightVictim to tell.
    /// </summary>
    [Group("Game.FoodFight")]
    public class ResolveFoodFightVictim : ComponentAction<FoodFightActorComponent>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.ResolveVictim();
            return GoapResult.SUCCESS;
        }
    }
}
