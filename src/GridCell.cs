using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where a tile lies in the world. A tile is one world unit square: tile (x, y) covers x to
    /// x + 1 and y to y + 1, and characters stand on the middle of its bottom edge.
    /// </summary>
    public class GridCell
    {
        public readonly Vector3 bottomCenterWorldPosition;

        public GridCell(int x, int y)
        {
            bottomCenterWorldPosition = new Vector3(x + 0.5f, y, 0);
        }
    }
}
