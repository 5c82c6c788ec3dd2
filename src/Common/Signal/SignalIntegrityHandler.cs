using System.Collections.Generic;
using UnityEngine;

namespace Common.Signal
{
    /// <summary>
    /// Keeps the signal listeners that its object adds through it and removes them all when the
    /// object is destroyed, so that no listener outlives its component.
    /// </summary>
    public class SignalIntegrityHandler : MonoBehaviour
    {
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> listeners = new List<KeyValuePair<Signal, Signal.SignalListener>>();

        public void Add(Signal signal, Signal.SignalListener listener)
        {
            signal.AddListener(listener);
            listeners.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        private void OnDestroy()
        {
            foreach (KeyValuePair<Signal, Signal.SignalListener> pair in listeners)
            {
                pair.Key.RemoveListener(pair.Value);
            }
            listeners.Clear();
        }
    }
}
