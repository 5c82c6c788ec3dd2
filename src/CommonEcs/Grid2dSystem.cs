/*
 * Resolve runs on every update and on every read of GridWrapper, so either path brings the copy up
 * to date. It keeps the copy while the grid entity it came from still exists. Otherwise it
 * disposes the old native copy and builds a new one from whichever grid entity the query finds.
 * Release also runs when the system is destroyed.
 */
using Common;
using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    /// <summary>
    /// Keeps the GridWrapper of the single grid entity (one with Grid2D and a buffer of its cells).
    /// The cells are copied when the grid entity is first seen, and again when another one
    /// replaces it.
    /// </summary>
    public class Grid2dSystem : ComponentSystem
    {
        private EntityQuery gridQuery;
        private Entity gridEntity;
        private GridWrapper gridWrapper;

        /// <summary>
        /// Because reading it resolves first, callers can get the cells before this system first
        /// updates. With no grid entity, it returns a default wrapper whose cellEntities is not
        /// created.
        /// </summary>
        public GridWrapper GridWrapper
        {
            get
            {
                Resolve();
                return gridWrapper;
            }
        }

        protected override void OnCreate()
        {
            gridQuery = GetEntityQuery(ComponentType.ReadOnly<Grid2D>(), ComponentType.ReadOnly<EntityBufferElement>());
        }

        protected override void OnUpdate()
        {
            Resolve();
        }

        protected override void OnDestroy()
        {
            Release();
        }

        private void Resolve()
        {
            // gridEntity starts as Entity.Null, which never exists, so the first call goes on to
            // copy.
            if (EntityManager.Exists(gridEntity))
            {
                return;
            }
            Release();
            if (gridQuery.IsEmptyIgnoreFilter)
            {
                return;
            }

            gridEntity = gridQuery.GetSingletonEntity();
            Grid2D grid = EntityManager.GetComponentData<Grid2D>(gridEntity);
            DynamicBuffer<EntityBufferElement> cells = EntityManager.GetBuffer<EntityBufferElement>(gridEntity);
            // For example, 4 columns and 3 rows need 12 cell entities.
            Assertion.Assert(cells.Length == grid.columns * grid.rows, "The grid needs one cell entity for each of its columns * rows cells");
            // The copy is persistent because it lives across frames until Release disposes it. It
            // can start uninitialized because the loop below writes every slot.
            var cellEntities = new NativeArray<EntityBufferElement>(cells.Length, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
            for (int i = 0; i < cells.Length; i++)
            {
                cellEntities[i] = cells[i];
            }
            gridWrapper = new GridWrapper(grid, cellEntities);
        }

        private void Release()
        {
            if (gridWrapper.cellEntities.IsCreated)
            {
                gridWrapper.cellEntities.Dispose();
            }
            gridEntity = Entity.Null;
            gridWrapper = default;
        }
    }
}
