using Common;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;

namespace CommonEcs
{
    /// <summary>
    /// The grid's size and its cell entities in the grid's order (see Grid2D). Both are empty
    /// while no grid exists.
    /// </summary>
    public readonly struct GridWrapper
    {
        public readonly Grid2D grid;
        public readonly NativeArray<EntityBufferElement> cellEntities;

        public GridWrapper(Grid2D grid, NativeArray<EntityBufferElement> cellEntities)
        {
            this.grid = grid;
            this.cellEntities = cellEntities;
        }

        public Maybe<Entity> GetCellEntity(int2 position)
        {
            if (position.x < 0 || position.y < 0 || position.x >= grid.columns || position.y >= grid.rows)
            {
                return Maybe<Entity>.Nothing;
            }
            return new Maybe<Entity>(cellEntities[position.y * grid.columns + position.x].entity);
        }
    }
}
