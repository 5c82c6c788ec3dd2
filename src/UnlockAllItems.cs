/*
 * On entry, unlocks every UI item; exit changes nothing.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]
    public class UnlockAllItems : SsmAction {
        public override void OnEnter() {
            GameSignals.UNLOCK_ALL_ITEMS.Dispatch();
        }
    }
}
