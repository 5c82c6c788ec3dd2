/*
 * On entry, dispatches the configured flag that allows or blocks camera pan and zoom.
 */
using Common;

namespace Game {
    [Group("Game.Camera")]
    public class SetAllowCameraPanAndZoom : SsmAction {
        public NamedBool enabled { get; set; }

        public override void OnEnter() {
            GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM.Dispatch(enabled.Value);
        }
    }
}
