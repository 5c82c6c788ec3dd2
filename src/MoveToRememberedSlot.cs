using Common;
using GoapBrain;

namespace Game
{
    /// <summary>
    /// Walks the character to the slot that it remembers under the slot id (as HasObjectInOffice
    /// remembers it); fails when it remembers none.
    /// </summary>
    [Group("Game.Object")]
    public class MoveToRememberedSlot : WalkAction
    {
        public NamedString slotId { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
            if (slot == null)
            {
                return GoapResult.Failed;
            }
            CachedComponent.MoveTo(slot.WorldPosition);
            return GoapResult.INPROGRESS;
        }
    }
}
