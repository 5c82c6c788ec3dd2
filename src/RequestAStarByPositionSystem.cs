/*
 * Answers path requests by tile position. The query takes entities that have all five components:
 * the request, its search parameters, the path result, the Waiting flag and a buffer of positions.
 * For each chunk the handles are resolved before its arrays are read. Process skips requests whose
 * Waiting is already done. It runs a reused A* resolution between the start and goal tiles, copies
 * the positions into the buffer when the goal is reachable, and then writes the reachable flag and
 * marks Waiting done.
 */
using CommonEcs;
using ShadowStar.AStar;
using Unity.Collections;
using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Answers the path requests by position that wait for a result: the A* path over the lot's
    /// tiles from the start to the goal goes into the request's buffer, start first (empty when the
    /// goal is out of reach or either position is off the lot), and the request is marked done.
    /// </summary>
    public class RequestAStarByPositionSystem : TemplateComponentSystem
    {
        /// <summary>
        /// One resolution serves every request in turn; Init resets it for each search.
        /// </summary>
        private readonly AStarResolution<Tile> resolution = new AStarResolution<Tile>();

        private ComponentTypeHandle<AStarSearchParameters> parametersType;
        private ComponentTypeHandle<AStarPath> pathType;
        private ComponentTypeHandle<Waiting> waitingType;
        private BufferTypeHandle<Int2BufferElement> bufferType;
        private NativeArray<AStarSearchParameters> parametersList;
        private NativeArray<AStarPath> paths;
        private NativeArray<Waiting> waitingList;
        private BufferAccessor<Int2BufferElement> buffers;

        protected override EntityQuery ComposeQuery()
        {
            return GetEntityQuery(typeof(RequestAStarByPosition), typeof(AStarSearchParameters), typeof(AStarPath),
                typeof(Waiting), typeof(Int2BufferElement));
        }

        protected override void BeforeChunkTraversal()
        {
            // Opened read-only (true), since Process only reads the search parameters.
            parametersType = GetComponentTypeHandle<AStarSearchParameters>(true);
            pathType = GetComponentTypeHandle<AStarPath>();
            waitingType = GetComponentTypeHandle<Waiting>();
            bufferType = GetBufferTypeHandle<Int2BufferElement>();
        }

        protected override void BeforeProcessChunk(ArchetypeChunk chunk)
        {
            // These arrays and accessors belong to the current chunk, and Process indexes them by
            // the entity's index within that chunk.
            parametersList = chunk.GetNativeArray(parametersType);
            paths = chunk.GetNativeArray(pathType);
            waitingList = chunk.GetNativeArray(waitingType);
            buffers = chunk.GetBufferAccessor(bufferType);
        }

        protected override void Process(int index)
        {
            // Done requests keep their previous path and buffer untouched until something clears
            // Waiting.
            if (waitingList[index].done)
            {
                return;
            }

            AStarSearchParameters parameters = parametersList[index];
            TileGrid grid = TileUtils.Grid;
            // GetTile gives null for a position off the grid, and then the search is skipped and
            // the result is unreachable.
            Tile start = grid.GetTile(parameters.start.x, parameters.start.y);
            Tile goal = grid.GetTile(parameters.goal.x, parameters.goal.y);
            DynamicBuffer<Int2BufferElement> buffer = buffers[index];
            // The buffer is cleared before the search, so an unreachable or off-grid request ends
            // with an empty buffer rather than an old path.
            buffer.Clear();
            bool reachable = false;
            if (start != null && goal != null)
            {
                resolution.Init(start.Handle, goal.Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance);
                resolution.Execute();
                AStarPath<Tile> path = resolution.Path;
                reachable = path.Reachable;
                // RestartPath rewinds to the path's first tile. The loop only copies positions
                // when the goal is reachable.
                for (path.RestartPath(); reachable && path.HasMorePath();)
                {
                    buffer.Add(new Int2BufferElement(path.NextPath().Position.AsInt2()));
                }
            }

            paths[index] = new AStarPath { reachable = reachable };
            // Done is set on Waiting, not on RequestAStarByPosition.
            waitingList[index] = new Waiting { done = true };
        }
    }
}
