using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes the lot's tile grid at its serialized size and answers "GetTileGrid". Once every
    /// object of the scene has woken, TILE_GRID_INITIALIZATION_DONE tells them the grid is ready.
    /// </summary>
    public class TileGridHandler : MonoBehaviour
    {
        [SerializeField]
        private int columnCount;

        [SerializeField]
        private int rowCount;

        private TileGrid grid;

        private void Awake()
        {
            grid = new TileGrid(columnCount, rowCount);
            QuerySystem.RegisterResolver("GetTileGrid", request => grid);
        }

        private void Start()
        {
            GameSignals.TILE_GRID_INITIALIZATION_DONE.Dispatch();
        }
    }
}
