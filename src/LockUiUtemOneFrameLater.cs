/*
 * Locks the UI item with the configured id one frame after entry. The coroutine handle is not
 * kept, so exiting within that frame does not cancel the lock.
 */
using System.Collections.Generic;
using Common;
using MEC;

namespace Game {
    [Group("Game.Tutorial")]
    public class LockUiUtemOneFrameLater : SsmAction {
        public NamedString id { get; set; }

        public override void OnEnter() {
            Timing.RunCoroutine(LockItem());
        }

        private IEnumerator<float> LockItem() {
            yield return Timing.WaitForOneFrame;
            GameSignals.LOCK_UI_ITEM.Dispatch(new UiLockingParameter(id.Value));
        }
    }
}
