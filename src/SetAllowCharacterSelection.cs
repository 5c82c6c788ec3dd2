/*
 * On entry, dispatches the configured flag that allows or blocks character selection.
 */
using Common;

namespace Game {
    [Group("Game.Character")]
    public class SetAllowCharacterSelection : SsmAction {
        public NamedBool allow { get; set; }
        
        public override void OnEnter() {
            GameSignals.SET_ALLOW_CHARACTER_SELECTION.Dispatch(allow.Value);
        }
    }
}
