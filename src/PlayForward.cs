/*
 * Switches time to forward play while the action is active and dispatches PLAY on exit.
 */
using Common;

namespace Game {
    [Group("Game.Time")]
    public class PlayForward : SsmAction {
        public override void OnEnter() {
            GameSignals.PLAY_FORWARD.Dispatch();
        }

        public override void OnExit() {
            GameSignals.PLAY.Dispatch();
        }
    }
}
