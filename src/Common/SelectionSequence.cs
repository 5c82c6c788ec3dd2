using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A selection that steps through a list of items and wraps around at both ends. Its
    /// observers are told the index of each item selected. The items may change; a selection
    /// without items has no current item and does not move.
    /// </summary>
    public class SelectionSequence<T>
    {
        private readonly List<Action<int>> observers = new List<Action<int>>();
        private T[] items;
        private int currentIndex;

        public SelectionSequence() : this(new T[0])
        {
        }

        public SelectionSequence(T[] items)
        {
            this.items = items;
        }

        public T Current
        {
            get
            {
                Assertion.Assert(items.Length > 0, "A selection without items has no current item");
                return items[currentIndex];
            }
        }

        public int CurrentIndex => currentIndex;

        public T GetAt(int index) => items[index];

        public int OptionCount => items.Length;

        public void AddObserver(Action<int> observer)
        {
            observers.Add(observer);
        }

        /// <summary>
        /// Takes the items in place of those it had, keeping the index selected when it is still
        /// one of them, and tells its observers.
        /// </summary>
        public void ChangeItems(T[] newItems)
        {
            items = newItems;
            if (items.Length == 0)
            {
                currentIndex = 0;
                Notify();
                return;
            }
            Select(System.Math.Min(currentIndex, items.Length - 1));
        }

        public void Select(int index)
        {
            Assertion.Assert(index >= 0 && index < items.Length, "No item at " + index);
            currentIndex = index;
            Notify();
        }

        /// <summary>
        /// Selects the item, which must be one of the items.
        /// </summary>
        public void Select(T item)
        {
            Select(Array.IndexOf(items, item));
        }

        public void MoveToNext()
        {
            if (items.Length > 0)
            {
                Select((currentIndex + 1) % items.Length);
            }
        }

        public void MoveToPrevious()
        {
            if (items.Length > 0)
            {
                Select((currentIndex + items.Length - 1) % items.Length);
            }
        }

        public void SelectRandom()
        {
            Select(UnityEngine.Random.Range(0, items.Length));
        }

        private void Notify()
        {
            foreach (Action<int> observer in observers)
            {
                observer(currentIndex);
            }
        }
    }
}
