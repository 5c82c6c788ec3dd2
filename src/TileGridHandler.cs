using Common;
using Common.Query;
using CommonEcs;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes the lot's tile grid at its serialized size and answers "GetTileGrid", the world grid
    /// it lies on (GetWorldGrid) and the lot's right and top edges. It also makes the grid's twin in the ECS world: a grid entity whose cell
    /// entities carry each tile's room label (GET_GRID_ENTITY). Once every object of the scene has
    /// woken, TILE_GRID_INITIALIZATION_DONE tells them the grid is ready.
    /// </summary>
    public class TileGridHandler : MonoBehaviour
    {
        [SerializeField]
        private int columnCount;

        [SerializeField]
        private int rowCount;

        private TileGrid grid;
        private Maybe<Entity> gridEntity;

        private void Awake()
        {
            grid = new TileGrid(columnCount, rowCount);
            QuerySystem.RegisterResolver("GetTileGrid", request => grid);
            // The lot is the whole grid, so its last column is its right edge.
            GameQueries.GET_LOT_MAX_POS_X.RegisterProvider(_ => grid.ColumnCount - 1);
            GameQueries.GET_LOT_MAX_POS_Y.RegisterProvider(_ => grid.RowCount - 1);
            QueryManager.RegisterProvider<GetWorldGrid, WorldGrid>(_ => grid.WorldGrid);
            GameQueries.GET_GRID_ENTITY.RegisterProvider(_ => gridEntity);
        }

        /// <summary>
        /// The ECS world exists from the first frame. Its cells are in the grid's order: the cell
        /// of (x, y) at y * columns + x.
        /// </summary>
        private void Start()
        {
            EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            Entity entity = entityManager.CreateEntity();
            entityManager.AddComponentData(entity, new Grid2D(columnCount, rowCount));
            DynamicBuffer<EntityBufferElement> cells = entityManager.AddBuffer<EntityBufferElement>(entity);
            for (int y = 0; y < rowCount; y++)
            {
                for (int x = 0; x < columnCount; x++)
                {
                    Entity cell = entityManager.CreateEntity();
                    entityManager.AddComponentData(cell, new RoomLabel(0, 0));
                    cells.Add(new EntityBufferElement(cell));
                }
            }
            gridEntity = new Maybe<Entity>(entity);
            GameSignals.TILE_GRID_INITIALIZATION_DONE.Dispatch();
        }
    }
}
