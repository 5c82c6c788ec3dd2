using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// The size of a grid entity, whose DynamicBuffer of EntityBufferElement holds its
    /// columns * rows cell entities row by row: the cell at (x, y) is at index y * columns + x.
    /// </summary>
    public readonly struct Grid2D : IComponentData
    {
        public readonly int columns;
        public readonly int rows;

        public Grid2D(int columns, int rows)
        {
            this.columns = columns;
            this.rows = rows;
        }
    }
}
