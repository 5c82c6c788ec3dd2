using System;
using System.Collections.Generic;

namespace Common.Signal
{
    /// <summary>
    /// An event that carries one value of type T to its listeners.
    /// </summary>
    public class TypedSignal<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(Action<T> listener)
        {
            listeners.Remove(listener);
        }

        public void Dispatch(T parameter)
        {
            foreach (Action<T> listener in listeners.ToArray())
            {
                listener(parameter);
            }
        }
    }
}
