/*
 * Switches time to faster forward while the action is active and dispatches PLAY on exit.
 */
using Common;

namespace Game {
    [Group("Game.Time")]
    public class PlayFasterForward : SsmAction {
        public override void OnEnter() {
            GameSignals.PLAY_FASTER_FORWARD.Dispatch();
        }
        
        public override void OnExit() {
            GameSignals.PLAY.Dispatch();
        }
    }
}
