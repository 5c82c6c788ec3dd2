using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Remembers, under slotId, the slot of the sign of the rider's preferred bus stop, where it
    /// waits (MoveToRememberedSlotInBusStop goes there); fails without a stop or a sign's slot.
    /// </summary>
    [Group("Game.SchoolBus")]
    public class RememberBusStopSlot : ComponentAction<SchoolBusRider>
    {
        public const string SIGN = "BusStopSign";

        public NamedString slotId { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            var signs = CachedComponent.HasPreferredBusStop ? CachedComponent.BusStop.Zone.GetObjects(SIGN) : null;
            if (signs == null || signs.Count == 0 || signs[0].Slots.Count == 0)
            {
                return GoapResult.Failed;
            }
            agent.GetRequiredComponent<Character>().RememberSlot(slotId.Value, signs[0].Slots[0]);
            return GoapResult.SUCCESS;
        }
    }
}
