/*
 * Highlights the UI item with the configured id while the action is active and turns the highlight
 * off on exit.
 */
using Common;

namespace Game {
    [Group("Game.Tutorial")]
    public class TurnOnUiHighlight : SsmAction {
        public NamedString id { get; set; }

        public override void OnEnter() {
            GameSignals.TURN_ON_UI_HIGHLIGHT.Dispatch(new UiHighlightParameter(id.Value));
        }

        public override void OnExit() {
            GameSignals.TURN_OFF_UI_HIGHLIGHT.Dispatch(new UiHighlightParameter(id.Value));
        }
    }
}
