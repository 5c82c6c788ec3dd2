/*
 * Switches a mode on by dispatching one signal when started and off by dispatching another when
 * paused, after first dispatching CLEAR_BLOCKING_UI. SuspendIfOverUi always returns false.
 */
using UnityEngine;

namespace Game
{
    internal class ToggleSignalInputProcess : InputProcessAdapter
    {
        private readonly global::Common.Signal.Signal onSignal;
        private readonly global::Common.Signal.Signal offSignal;

        public ToggleSignalInputProcess(global::Common.Signal.Signal onSignal, global::Common.Signal.Signal offSignal)
        {
            this.onSignal = onSignal;
            this.offSignal = offSignal;
        }

        public override void Start()
        {
            base.Start();
            GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            onSignal.ClearParameters();
            // The requestor is attached only when set; otherwise the on signal goes out with no
            // parameters.
            if (Requestor != null)
            {
                onSignal.AddParameter(ParameterId.REQUESTOR, Requestor);
            }
            onSignal.Dispatch();
        }

        public override void Pause()
        {
            base.Pause();
            // The off signal is optional; when it is null, pausing dispatches nothing.
            if (offSignal != null)
            {
                offSignal.Dispatch();
            }
        }

        public override bool SuspendIfOverUi
        {
            get { return false; }
        }
    }
}
