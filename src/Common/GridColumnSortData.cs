using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The order of a grid's column: its comparison, ascending or turned around.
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

        public int Compare(T x, T y)
        {
            return ascending ? comparison(x, y) : comparison(y, x);
        }
    }
}
