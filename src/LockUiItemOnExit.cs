/*
 * Locks the UI item with the configured id only when the action exits.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]
    public class LockUiItemOnExit : SsmAction {
        public NamedString id { get; set; }

        public override void OnExit() {
            GameSignals.LOCK_UI_ITEM.Dispatch(new UiLockingParameter(id.Value));
        }
    }
}
