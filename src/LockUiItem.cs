/*
 * Locks the UI item with the configured id on entry; exit does not unlock it.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]    
    public class LockUiItem : SsmAction {
        public NamedString id { get; set; }

        public override void OnEnter() {
            GameSignals.LOCK_UI_ITEM.Dispatch(new UiLockingParameter(id.Value));
        }
    }
}
