/*
 * Unlocks the UI item with the configured id on entry; exit does not relock it.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]
    public class UnlockUiItem : SsmAction {
        public NamedString id { get; set; }

        public override void OnEnter() {
            GameSignals.UNLOCK_UI_ITEM.Dispatch(new UiLockingParameter(id.Value));
        }
    }
}
