using Unity.Mathematics;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A grid of equal cells laid on the world's plane, with the lower left corner of cell (0, 0)
    /// at the world's origin. It turns world points into cells and cells into their centres; a
    /// point off the grid still falls in a cell, outside the grid's columns and rows.
    /// </summary>
    public class WorldGrid
    {
        private readonly GridCell[,] cells;

        public WorldGrid(int columnCount, int rowCount, float cellWidth, float cellHeight)
        {
            CellWidth = cellWidth;
            CellHeight = cellHeight;
            cells = new GridCell[columnCount, rowCount];
            for (int x = 0; x < columnCount; x++)
            {
                for (int y = 0; y < rowCount; y++)
                {
                    Vector3 center = GetTileCenterWorldPosition(x, y);
                    cells[x, y] = new GridCell(x, y, center, new Vector3(center.x, center.y - cellHeight * 0.5f, center.z));
                }
            }
        }

        public float CellWidth { get; }

        public float CellHeight { get; }

        public GridCell GetCell(int x, int y)
        {
            return cells[x, y];
        }

        /// <summary>
        /// The centre of the tile at the column and row; a column or row off the grid gives a
        /// point off it, such as a vehicle's start point past the lot's edge.
        /// </summary>
        public Vector3 GetTileCenterWorldPosition(int x, int y)
        {
            return new Vector3((x + 0.5f) * CellWidth, (y + 0.5f) * CellHeight, 0f);
        }

        /// <summary>
        /// The cell that holds the point: (2, 0) for (2.7, 0.1) with cells one unit wide.
        /// </summary>
        public int2 GetWorldCoordinate(Vector3 position)
        {
            return new int2(Mathf.FloorToInt(position.x / CellWidth), Mathf.FloorToInt(position.y / CellHeight));
        }

        public Vector3 GetCellCenterAtPosition(Vector3 position)
        {
            int2 coordinate = GetWorldCoordinate(position);
            return GetTileCenterWorldPosition(coordinate.x, coordinate.y);
        }
    }

    /// <summary>
    /// One cell of a WorldGrid: its column, its row, its centre in the world and the middle of its
    /// bottom edge, where characters stand.
    /// </summary>
    public class GridCell
    {
        public readonly int x;
        public readonly int y;
        public readonly Vector3 centerWorldPosition;
        public readonly Vector3 bottomCenterWorldPosition;

        public GridCell(int x, int y, Vector3 centerWorldPosition, Vector3 bottomCenterWorldPosition)
        {
            this.x = x;
            this.y = y;
            this.centerWorldPosition = centerWorldPosition;
            this.bottomCenterWorldPosition = bottomCenterWorldPosition;
        }
    }
}
