using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes the lot's tile grid at its serialized size and answers "GetTileGrid".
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
    }
}
