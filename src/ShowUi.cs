/*
 * Shows the UI element with the configured id while the action is active and hides it again on
 * exit.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]    
    public class ShowUi : SsmAction {
        public NamedString id { get; set; }

        public override void OnEnter() {
            GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility(id.Value, true));
        }

        public override void OnExit() {
            GameSignals.SET_UI_VISIBILITY.Dispatch(new SetUiVisibility(id.Value, false));
        }
    }
}
