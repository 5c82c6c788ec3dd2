using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A row of a grid: a pooled object that its grid hands back to its pool.
    /// </summary>
    public class GridRow : MonoBehaviour
    {
        public void Recycle()
        {
            GetComponent<SwarmItem>().Recycle();
        }
    }

    /// <summary>
    /// A grid of pooled rows, laid out under its object in the order they are added.
    /// </summary>
    public class GridContainer : MonoBehaviour
    {
        private readonly List<GridRow> rows = new List<GridRow>();

        public void AddRow(GridRow row)
        {
            row.transform.SetParent(transform);
            row.transform.SetAsLastSibling();
            rows.Add(row);
        }

        /// <summary>
        /// Hands every row back to its pool.
        /// </summary>
        public void Clear()
        {
            foreach (GridRow row in rows)
            {
                row.Recycle();
            }
            rows.Clear();
        }
    }
}
