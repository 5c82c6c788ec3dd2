/*
 * Dispatches the signal named by signalName on entry. The signal is looked up on the first entry
 * and cached, so later name changes are ignored.
 */
using Common;
using Common.Signal;

namespace Game {
    [Group("Game.Common")]
    public class DispatchSignalSsmAction : SsmAction {
        public NamedString signalName { get; set; }
        private Signal signal;

        public override void OnEnter() {
            if (signal == null) {
                signal = GameSignals.GetSignal(signalName.Value);
            }
            signal.Dispatch();
        }
    }
}
