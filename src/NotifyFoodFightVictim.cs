using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Food fight: tells the victim that it is targeted, with the cafeteria the thrower stands in
    /// (-1 outside one), so that it throws back.
    /// </summary>
    [Group("Game.FoodFight")]
    public class NotifyFoodFightVictim : ComponentAction<FoodFightActorComponent>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.NotifyVictim(ResolveCafeteriaZoneId());
            return GoapResult.SUCCESS;
        }

        private int ResolveCafeteriaZoneId()
        {
            Tile tile = TileUtils.ResolveTile(CachedComponent.Character.WorldPosition);
            SimpleList<Zone> cafeterias = ZoneUtils.GetZonesOfType(ZoneType.CAFETERIA.Id);
            if (tile == null || cafeterias == null)
            {
                return -1;
            }
            for (int i = 0; i < cafeterias.Count; i++)
            {
                if (cafeterias[i].Contains(tile.Position))
                {
                    return cafeterias[i].Id;
                }
            }
            return -1;
        }
    }
}
