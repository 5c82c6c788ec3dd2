/*
 * On entry, dispatches the configured flag that enables or disables WASD camera movement.
 */
using Common;

namespace Game {
    [Group("Game.Camera")]
    public class SetCameraWasdEnabled : SsmAction {
        public NamedBool enabled { get; set; }

        public override void OnEnter() {
            GameSignals.SET_CAMERA_WASD_ENABLED.Dispatch(enabled.Value);
        }
    }
}
