namespace Game
{
    /// <summary>
    /// The school lot's grid of tiles.
    /// </summary>
    public class TileGrid
    {
        public TileGrid(int columnCount, int rowCount)
        {
            ColumnCount = columnCount;
            RowCount = rowCount;
        }

        public int ColumnCount { get; }

        public int RowCount { get; }
    }
}
