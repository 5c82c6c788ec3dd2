using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// How a report's column sorts its rows: by its comparison, ascending until toggled.
    /// </summary>
    public class GridColumnSortData<T> : IComparer<T>
    {
        private readonly Comparison<T> comparison;
        private bool ascending = true;

        public GridColumnSortData(Comparison<T> comparison)
        {
            this.comparison = comparison;
        }

        public void ToggleAscending()
        {
            ascending = !ascending;
        }

        public int Compare(T a, T b)
        {
            return ascending ? comparison(a, b) : comparison(b, a);
        }
    }
}
