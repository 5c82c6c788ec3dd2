using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A hotkey: dispatches the named signal when its key goes down, unless its processing is
    /// turned off (as a tutorial does while the player must follow its steps).
    /// </summary>
    public class DispatchSignalOnKeyDown : AcademiaComponent
    {
        [SerializeField]
        private KeyCode key;

        [SerializeField]
        private string signalName;

        private Signal signal;

        public bool ProcessEnabled { get; set; } = true;

        private void Awake()
        {
            signal = GameSignals.GetSignal(signalName);
        }

        private void Update()
        {
            if (ProcessEnabled && Input.GetKeyDown(key))
            {
                signal.Dispatch();
            }
        }
    }
}
