using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A selection that steps through a fixed list of items and wraps around at both ends. Its
    /// observers are told the index of each item selected.
    /// </summary>
    public class SelectionSequence<T>
    {
        private readonly T[] items;
        private readonly List<Action<int>> observers = new List<Action<int>>();
        private int currentIndex;

        public SelectionSequence(T[] items)
        {
            Assertion.Assert(items.Length > 0, "A selection needs at least one item");
            this.items = items;
        }

        public T Current => items[currentIndex];

        public void AddObserver(Action<int> observer)
        {
            observers.Add(observer);
        }

        public void Select(int index)
        {
            Assertion.Assert(index >= 0 && index < items.Length, "No item at " + index);
            currentIndex = index;
            foreach (Action<int> observer in observers)
            {
                observer(currentIndex);
            }
        }

        public void MoveToNext()
        {
            Select((currentIndex + 1) % items.Length);
        }

        public void MoveToPrevious()
        {
            Select((currentIndex + items.Length - 1) % items.Length);
        }

        public void SelectRandom()
        {
            Select(UnityEngine.Random.Range(0, items.Length));
        }
    }
}
