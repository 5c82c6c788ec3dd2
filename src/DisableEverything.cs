/*
 * On entry, locks all UI items and the time controls and turns off camera pan, zoom and WASD
 * movement. Nothing is restored on exit.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]
    public class DisableEverything : SsmAction {
        public override void OnEnter() {
            GameSignals.LOCK_ALL_ITEMS.Dispatch();
            GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM.Dispatch(false);
            GameSignals.SET_CAMERA_WASD_ENABLED.Dispatch(false);
            GameSignals.LOCK_TIME_CONTROLS.Dispatch();
        }
    }
}
