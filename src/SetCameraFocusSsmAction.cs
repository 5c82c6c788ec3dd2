/*
 * On entry, asks the camera to focus on the configured position, always passing the configured
 * orthographic size wrapped in a Maybe.
 */
using Common;

namespace Game {
    [Group("Game.Camera")]
    public class SetCameraFocusSsmAction : SsmAction {
        public NamedVector3 position { get; set; }
        
        public NamedFloat orthoSize { get; set; }

        public override void OnEnter() {
            GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(position.Value, new Maybe<float>(orthoSize.Value)));
        }
    }
}
