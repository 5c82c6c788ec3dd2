/*
 * Drives pathfinding through ECS request entities. A left click picks the start tile; a right
 * click picks the goal and, if no request is pending, creates a request entity whose result is
 * polled each frame and drawn as marker objects. Each request holds search parameters, an empty
 * path component, a Waiting flag and an Int2 buffer, and gets RequestAStarByPosition last. Each
 * frame also queues randomRequestsCount requests between random unblocked tiles, tagged with
 * DebugComponent so DestroyDebugAStarRequestSystem removes them once done. Only the input request
 * is read back here.
 */
using Common;
using CommonEcs;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    public class TileAsStructAStarTest : MonoBehaviour
    {
        [SerializeField]
        private Transform startObject;
        [SerializeField]
        private Transform goalObject;
        [SerializeField]
        private GameObject movementViewPrefab;

        [SerializeField]
        private int randomRequestsCount = 2;
        
        
        /// <summary>
        /// Holds the markers for the path currently drawn; they are destroyed and cleared before a
        /// new path is drawn.
        /// </summary>
        private readonly SimpleList<GameObject> pathObjects = new SimpleList<GameObject>(100);

        private World world;
        private Entity inputRequest;
        private Entity benchmarkRequest;
        private Camera worldCamera;

        private Tile startTile;
        private Tile goalTile;
        /// <summary>
        /// True from the creation of inputRequest until its result is drawn. Meanwhile a right
        /// click only moves the goal marker and creates no second request.
        /// </summary>
        private bool waitingForResult;

        private Unity.Mathematics.Random random = new Unity.Mathematics.Random(123456);

        private void Awake()
        {
            Assertion.AssertNotNull(startObject);
            Assertion.AssertNotNull(goalObject);
            Assertion.AssertNotNull(movementViewPrefab);
            
            world = World.DefaultGameObjectInjectionWorld;
            worldCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");
        }

        private void PrepareRequest(Entity entity, int2 start, int2 destination)
        {
            EntityManager entityManager = world.EntityManager;
            entityManager.AddComponentData(entity,
                new AStarSearchParameters(start, destination));
            entityManager.AddComponentData(entity, new AStarPath());
            entityManager.AddComponentData(entity, new Waiting());
            entityManager.AddBuffer<Int2BufferElement>(entity);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pointInWorld = worldCamera.ScreenToWorldPoint(Input.mousePosition);
                pointInWorld.z = 0;

                Tile tile = TileUtils.ResolveTile(pointInWorld);
                if (tile == null)
                {
                    // A left click off the grid returns from Update, which also skips the
                    // right-click check, CheckResult and the random requests for this frame.
                    return;
                }

                Debug.Log($"Start at {tile.Position}");
                startTile = tile;
                startObject.position = tile.Cell.centerWorldPosition;
            }

            // right mouse
            if (Input.GetMouseButtonDown(1))
            {
                Vector3 pointInWorld = worldCamera.ScreenToWorldPoint(Input.mousePosition);
                pointInWorld.z = 0;

                Tile tile = TileUtils.ResolveTile(pointInWorld);
                if (tile == null)
                {
                    return;
                }

                Debug.Log($"Destination at {tile.Position}");
                goalTile = tile;
                goalObject.position = tile.Cell.centerWorldPosition;

                // The goal marker moves even when no request is made, either because one is
                // pending or because no start tile has been chosen yet.
                if (!waitingForResult && startTile != null)
                {
                    inputRequest = world.EntityManager.CreateEntity();
                    RequestAStar(inputRequest, startTile.Position.AsInt2(), goalTile.Position.AsInt2());
                    waitingForResult = true;
                }
            }
            
            CheckResult();
            UpdateRandomAgents();
        }

        private void RequestAStar(Entity requestEntity, int2 start, int2 destination)
        {
            PrepareRequest(requestEntity, start, destination);
            EntityManager entityManager = world.EntityManager;
            entityManager.AddComponentData(requestEntity, new RequestAStarByPosition());
        }

        private void CheckResult()
        {
            if (!waitingForResult)
            {
                return;
            }
            
            Assertion.Assert(inputRequest != Entity.Null);
            // Polls the Waiting component each frame; the path is read only after done is set.
            if (!world.EntityManager.GetComponentData<Waiting>(inputRequest).done)
            {
                return;
            }

            RenderPath();
            
            // GetComponentData returns a copy of the component struct, so the changed flag has to
            // be written back with SetComponentData.
            RequestAStarByPosition request = world.EntityManager.GetComponentData<RequestAStarByPosition>(inputRequest);
            request.done = true;
            world.EntityManager.SetComponentData(inputRequest, request);

            // Clearing the entity reference lets the next right click create a new request.
            inputRequest = Entity.Null;
            waitingForResult = false;
        }

        private void RenderPath()
        {
            ClearCurrentPath();
            DynamicBuffer<Int2BufferElement> path = world.EntityManager.GetBuffer<Int2BufferElement>(inputRequest);
            // Starts at index 1, so the first buffer entry gets no marker; a buffer of 5 points
            // yields 4 markers. Each int2 is read as column x and row y.
            for (int i = 1; i < path.Length; i++)
            {
                int2 value = path[i].value;
                Tile tile = TileUtils.Grid.GetTile(value.x, value.y);
                GameObject go = Object.Instantiate(movementViewPrefab, tile.Cell.centerWorldPosition,
                    Quaternion.identity);
                pathObjects.Add(go);
            }
        }

        private void ClearCurrentPath()
        {
            foreach (GameObject pathObject in pathObjects)
            {
                Destroy(pathObject);
            }
            pathObjects.Clear();
        }

        private void DoBenchmark()
        {
            benchmarkRequest = world.EntityManager.CreateEntity();
            world.EntityManager.AddComponentData(benchmarkRequest, new DebugComponent());
            // Uses the same fixed tiles as the other benchmarks. The request is tagged with
            // DebugComponent, so the destroy system removes it when done.
            RequestAStar(benchmarkRequest, new int2(5, 84), new int2(144, 17));
        }

        private void UpdateRandomAgents()
        {
            // All random requests are recorded in the buffer, played back together and disposed
            // within the same frame.
            EntityCommandBuffer buffer = new EntityCommandBuffer(Allocator.TempJob);
            for (int i = 0; i < randomRequestsCount; i++)
            {
                DoRandomBenchmark(ref buffer);
            }
            buffer.Playback(world.EntityManager);
            buffer.Dispose();
        }

        private void DoRandomBenchmark(ref EntityCommandBuffer buffer)
        {
            Tile from = ResolveUnblockedTile();
            Tile to = ResolveUnblockedTile();
            // If the 20 random picks for either tile all hit blockers, no request is made this
            // time.
            if (from != null && to != null)
            {
                // Adds the same components as PrepareRequest plus RequestAStarByPosition.
                // DebugComponent is added so these requests are removed once done.
                Entity request = buffer.CreateEntity();
                buffer.AddComponent(request, new DebugComponent());
                buffer.AddComponent(request,
                    new AStarSearchParameters(from.Position.AsInt2(), to.Position.AsInt2()));
                buffer.AddComponent(request, new AStarPath());
                buffer.AddComponent(request, new Waiting());
                buffer.AddBuffer<Int2BufferElement>(request);
                buffer.AddComponent(request, new RequestAStarByPosition());
            }
        }
        
        private Tile ResolveUnblockedTile()
        {
            TileGrid grid = TileUtils.Grid;
            
            for (int i = 0; i < 20; i++)
            {
                int column = random.NextInt(0, grid.ColumnCount);
                int row = random.NextInt(0, grid.RowCount);

                Tile tile = grid.GetTile(column, row);
                if (!tile.HasPhysicalBlocker)
                {
                    return tile;
                }
            }

            return null;
        }
    }
}
