/*
 * Keeps each signal and listener pair added through AddSignalListener, so that OnDestroy removes
 * exactly those. A subclass that overrides OnDestroy must call base.OnDestroy, or its listeners
 * stay registered.
 */
using System.Collections.Generic;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// A component whose signal listeners, added through AddSignalListener, are removed when it is
    /// destroyed.
    /// </summary>
    public abstract class SignalHandlerAcademiaComponent : AcademiaComponent
    {
        /// <summary>
        /// Pairs are kept in the order they were added. The same pair added twice is recorded twice
        /// and removed twice.
        /// </summary>
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> listeners = new List<KeyValuePair<Signal, Signal.SignalListener>>();

        protected virtual void Awake()
        {
        }

        protected void AddSignalListener(Signal signal, Signal.SignalListener listener)
        {
            signal.AddListener(listener);
            listeners.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        protected virtual void OnDestroy()
        {
            foreach (KeyValuePair<Signal, Signal.SignalListener> pair in listeners)
            {
                pair.Key.RemoveListener(pair.Value);
            }
            // Cleared so that a second OnDestroy call removes nothing again.
            listeners.Clear();
        }
    }
}
