// Stand-in for UniRx's ReactiveProperty: a value whose observers hear it at once on subscribing
// and again each time it changes to a different value.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's ReactiveProperty, this one has no Dispose, so its observers never receive
    /// OnCompleted.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private T value;

        public ReactiveProperty() : this(default)
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                foreach (IObserver<T> observer in observers.ToArray())
                {
                    observer.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new Subscription(observers, observer);
        }

        private sealed class Subscription : IDisposable
        {
            private readonly List<IObserver<T>> observers;
            private readonly IObserver<T> observer;

            public Subscription(List<IObserver<T>> observers, IObserver<T> observer)
            {
                this.observers = observers;
                this.observer = observer;
            }

            public void Dispose() => observers.Remove(observer);
        }
    }
}
