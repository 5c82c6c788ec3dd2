/*
 * Dispatches the signal named by signalName on exit. The signal is looked up on the first exit and
 * cached, so later name changes are ignored.
 */
using Common;
using Common.Signal;

namespace Game {
    [Group("Game.Common")]
    public class DispatchSignalOnExit : SsmAction {
        public NamedString signalName { get; set; }
        private Signal signal;

        public override void OnExit() {
            if (signal == null) {
                signal = GameSignals.GetSignal(signalName.Value);
            }
            signal.Dispatch();
        }
    }
}
