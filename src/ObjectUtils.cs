using UnityEngine;

namespace Game
{
    /// <summary>
    /// Where objects stand in the world.
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// The world point in the middle of the object's tiles: halfway between the centres of its
        /// lower and upper corner tiles.
        /// </summary>
        public static Vector3 ResolveCenter(this ObjectData objectData)
        {
            Common.WorldGrid grid = TileUtils.ResolveTileGrid().WorldGrid;
            Vector3 min = grid.GetTileCenterWorldPosition(objectData.MinPos.x, objectData.MinPos.y);
            Vector3 max = grid.GetTileCenterWorldPosition(objectData.MaxPos.x, objectData.MaxPos.y);
            return (min + max) * 0.5f;
        }
    }
}
