using System.Collections.Generic;

namespace Common.Signal
{
    public interface ISignalParameters
    {
        object GetParameter(string key);

        bool HasParameter(string key);
    }

    /// <summary>
    /// A named event. Parameters are set on the signal itself before Dispatch, and the signal is
    /// handed to every listener as its parameters.
    /// </summary>
    public class Signal : ISignalParameters
    {
        public delegate void SignalListener(ISignalParameters parameters);

        private readonly List<SignalListener> listeners = new List<SignalListener>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public Signal(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void AddListener(SignalListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(SignalListener listener)
        {
            listeners.Remove(listener);
        }

        public void ClearParameters()
        {
            parameters.Clear();
        }

        public void AddParameter(string key, object value)
        {
            parameters[key] = value;
        }

        public object GetParameter(string key)
        {
            return parameters.TryGetValue(key, out object value) ? value : null;
        }

        public bool HasParameter(string key)
        {
            return parameters.ContainsKey(key);
        }

        /// <summary>
        /// Listeners added or removed by a listener take effect from the next dispatch.
        /// </summary>
        public void Dispatch()
        {
            foreach (SignalListener listener in listeners.ToArray())
            {
                listener(this);
            }
        }
    }
}
