/*
 * Adds the path search and mesh test scripts through the host's script command, drives them with
 * clicks, drags, key presses and frames, and reads their private fields through Get to check the
 * paths, markers and meshes they produce. Wall places a brick wall by dispatching the add-object
 * signal, Tile reads the tile grid, and Tiles reads a finished path from its start. AssertWalk
 * checks that consecutive tiles are neighbours standing on free tiles. Walls are placed before any
 * search that has to see them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Math;
using CommonEcs;
using ShadowStar.AStar;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The developer's path search and mesh test scripts, added to the scene as the host's
    /// "script" line adds them.
    /// </summary>
    public class AStarScriptTests : World
    {
        public AStarScriptTests()
        {
            PassSplash();
        }

        private static Tile Tile(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y);

        private static void Wall(int x, int y)
        {
            // The signal object is static and reused by every call, so its parameters are cleared
            // before this wall's static data and lowest tile are set.
            GameSignals.ADD_OBJECT.ClearParameters();
            GameSignals.ADD_OBJECT.AddParameter("TileItemStaticData", TileUtils.ResolveStaticData("BrickWall"));
            GameSignals.ADD_OBJECT.AddParameter("MinTilePosition", new IntVector2(x, y));
            GameSignals.ADD_OBJECT.Dispatch();
        }

        private static Component Script(string name)
        {
            // Runs the host's script line, then finds the added component by resolving the name to
            // its type.
            Host.Program.Execute("script " + name);
            return Host.Program.FindComponent(Host.Scene.ResolveType(name));
        }

        private static List<Tile> Tiles(AStarPath<Tile> path)
        {
            var tiles = new List<Tile>();
            // RestartPath rewinds the path's cursor, so the list is complete even when the path
            // has been read before.
            for (path.RestartPath(); path.HasMorePath();)
            {
                tiles.Add(path.NextPath());
            }
            return tiles;
        }

        /// <summary>Each step goes to one of the eight tiles around, onto a tile without a blocker.</summary>
        private static void AssertWalk(List<Tile> tiles)
        {
            for (int i = 1; i < tiles.Count; i++)
            {
                // The larger of the two coordinate gaps must be exactly one: (3, 3) to (4, 4)
                // gives 1 and passes, while (3, 3) to (5, 3) gives 2 and fails. A repeated tile
                // gives 0 and fails too. The loop starts at 1, so the start tile itself is not
                // checked for a blocker.
                Assert.Equal(1, Math.Max(Math.Abs(tiles[i].Position.x - tiles[i - 1].Position.x), Math.Abs(tiles[i].Position.y - tiles[i - 1].Position.y)));
                Assert.False(tiles[i].HasPhysicalBlocker);
            }
        }

        [Fact]
        public void AStarOnClickLogsTheJumpPointPathFromTheClickedTileAroundWalls()
        {
            // The wall row at y = 60 covers x from 0 to 29, so a path from (10, 20) to (5, 84) has
            // to pass its end, which the check for tile (30, 60) expects.
            for (int x = 0; x < 30; x++)
            {
                Wall(x, 60);
            }
            var onClick = Script("AStarOnClick");
            var helper = Script("JpeTestHelper");
            // A drag that starts and ends on the same tile acts as a left click on tile (10, 20).
            Host.Program.Drag("10 20 10 20", KeyCode.Mouse0);

            List<Tile> path = Tiles(Get<JumpPointSearchResolution>(onClick, "jps").Path);
            Assert.Contains($"Path is reachable with {path.Count} tiles.", Output);
            Assert.Equal(new IntVector2(10, 20), path[0].Position);
            Assert.Equal(new IntVector2(5, 84), path[^1].Position);
            Assert.Contains(path, tile => tile.Position.x == 30 && tile.Position.y == 60);
            AssertWalk(path);
            // The helper marks each tile that the search expanded, from the start to the goal.
            Assert.InRange(Get<Common.SimpleList<GameObject>>(helper, "indicators").Count, 3, 200);
        }

        [Fact]
        public void JumpPointSearchCutsNoCornerAndFindsNoWayIntoAClosedRoom()
        {
            // Two walls touch at a corner: the diagonal step between them is not taken.
            Wall(11, 10);
            Wall(10, 11);
            var jps = new JumpPointSearchResolution();
            // Filling is on here, so every step is checked. A diagonal step fails when either tile
            // beside it is blocked: (10, 10) to (11, 11) looks at (11, 10) and (10, 11), and both
            // are walls.
            jps.Init(Tile(10, 10).Handle, Tile(11, 11).Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance, true);
            jps.Execute();
            List<Tile> path = Tiles(jps.Path);
            Assert.True(jps.Path.Reachable);
            Assert.True(path.Count > 2);
            AssertWalk(path);
            for (int i = 1; i < path.Count; i++)
            {
                Assert.False(path[i].Position.x != path[i - 1].Position.x && path[i].Position.y != path[i - 1].Position.y
                    && (Tile(path[i].Position.x, path[i - 1].Position.y).HasPhysicalBlocker || Tile(path[i - 1].Position.x, path[i].Position.y).HasPhysicalBlocker));
            }

            // Without filling, only the jump points are kept.
            jps.Init(Tile(0, 0).Handle, Tile(6, 3).Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance, false);
            jps.Execute();
            // Without filling, the path from (0, 0) to (6, 3) runs diagonally to (3, 3) and then
            // straight to (6, 3), so only those three jump points remain.
            Assert.Equal(new[] { new IntVector2(0, 0), new IntVector2(3, 3), new IntVector2(6, 3) }, Tiles(jps.Path).Select(tile => tile.Position));

            // These eight walls ring tile (50, 50), so the goal has no free neighbour.
            foreach (var (x, y) in new[] { (49, 49), (50, 49), (51, 49), (49, 50), (51, 50), (49, 51), (50, 51), (51, 51) })
            {
                Wall(x, y);
            }
            jps.Init(Tile(10, 10).Handle, Tile(50, 50).Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance, true);
            jps.Execute();
            Assert.False(jps.Path.Reachable);
            Assert.Equal(0, jps.Path.PathCount);

            // The plain A* search must also report the closed room as unreachable.
            var resolution = new AStarResolution<Tile>();
            resolution.Init(Tile(10, 10).Handle, Tile(50, 50).Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance);
            resolution.Execute();
            Assert.False(resolution.Path.Reachable);
        }

        [Fact]
        public void TileAsStructAStarTestShowsTheRequestedPathAndItsRandomRequestsGo()
        {
            Wall(12, 10);
            var test = Script("TileAsStructAStarTest");
            // The left button sets the start and the right button sets the destination, as the
            // logged lines check.
            Host.Program.Drag("10 10 10 10", KeyCode.Mouse0);
            Host.Program.Drag("14 10 14 10", KeyCode.Mouse1);
            // Two frames pass so that the request is answered and waitingForResult turns false.
            Engine.Frame();
            Engine.Frame();

            Assert.Contains("Start at (10, 10)", Output);
            Assert.Contains("Destination at (14, 10)", Output);
            Assert.False(Get<bool>(test, "waitingForResult"));
            // Around the wall in four-way steps: six steps, a marker on each tile after the start.
            var markers = Get<Common.SimpleList<GameObject>>(test, "pathObjects");
            // The wall at (12, 10) forces a detour through the row above or below it, which takes
            // six four-way steps. Markers stand at tile centres, so the last one sits at (14.5,
            // 10.5).
            Assert.Equal(6, markers.Count);
            Assert.Equal(new Vector3(14.5f, 10.5f), markers[5].transform.position);
            foreach (GameObject marker in markers)
            {
                Assert.NotEqual(new Vector3(12.5f, 10.5f), marker.transform.position);
            }

            // Two random requests a frame, each destroyed once it is answered: only the last two
            // frames' are left.
            EntityManager entityManager = Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager;
            // Counts the entities that have both DebugComponent and Waiting, that is, the random
            // requests still unanswered.
            NativeArray<Waiting> waiting = entityManager.CreateEntityQuery(typeof(DebugComponent), typeof(Waiting)).ToComponentDataArray<Waiting>(Allocator.TempJob);
            Assert.InRange(waiting.Length, 1, 4);
        }

        [Fact]
        public void BenchmarksSearchEachFrameAndCollectTheirJobs()
        {
            var benchmark = Script("AStarBenchmark");
            var blockFrame = Script("BlockFrameAStarTest");
            var wait = Script("WaitAStarResultTest");
            Engine.Frame();
            // Before a game is loaded, the benchmark logs no search time.
            Assert.DoesNotContain("Search time:", Output);

            NewGame();
            // Only the output written after the load is counted.
            int loaded = Output.Length;
            Engine.Frame();
            Engine.Frame();
            // Across the two frames, exactly two lines report a search time.
            Assert.Equal(2, Output.Substring(loaded).Split(Environment.NewLine).Count(line => line.StartsWith("Search time:") && line.EndsWith(" milliseconds")));
            Assert.True(Get<JumpPointSearchResolution>(benchmark, "jps").Path.Reachable);
            Assert.Equal(new IntVector2(144, 17), Get<JumpPointSearchResolution>(benchmark, "jps").Path.Destination.Position);
            var resolution = Get<Common.SimpleList<JumpPointSearchResolution>>(blockFrame, "resolutions")[0];
            Assert.Equal(new IntVector2(144, 17), resolution.Path.Destination.Position);
            // The jobs that WaitAStarResultTest started have all been collected after these
            // frames.
            Assert.Equal(0, Get<Common.SimpleList<Common.ManagedJob>>(wait, "jobs").Count);
        }

        [Fact]
        public void MeshScriptsCombineTheirMeshesAndFollowTheirInput()
        {
            var test = Script("CombinedMeshTest");
            Engine.Frame();
            Assert.Contains("Combined", Output);
            var combined = Get<Common.CombinedMesh>(test, "combinedMesh");
            Mesh mesh = combined.GetComponent<MeshFilter>().mesh;
            // Two quads of four vertices each; the second quad's triangles are offset by 4.
            Assert.Equal(8, mesh.vertices.Length);
            Assert.Equal(new[] { 0, 1, 2, 2, 3, 0, 4, 5, 6, 6, 7, 4 }, mesh.triangles);
            Assert.Equal(new Vector2(0.75f, 0f), mesh.uv2[4]);
            // UpArrow swaps the second quad's UVs to face2, while the first quad keeps the body
            // UVs.
            Input.Press(KeyCode.UpArrow);
            Engine.Frame();
            Assert.Equal(Get<Vector2[]>(test, "face2Uvs"), mesh.uv.Skip(4));
            Assert.Equal(Get<Vector2[]>(test, "bodyUvs"), mesh.uv.Take(4));
            Input.Press(KeyCode.DownArrow);
            Engine.Frame();
            Assert.Equal(Get<Vector2[]>(test, "face1Uvs"), mesh.uv.Skip(4));

            var shadow = Script("ShadowTestMeshCombiner");
            var filters = Get<MeshFilter[]>(shadow, "meshes");
            // The shadow combiner deactivates the meshes it combined.
            Assert.All(filters, filter => Assert.False(filter.gameObject.activeSelf));
            Mesh shadowMesh = Get<Common.CombinedMesh>(shadow, "combinedMesh").GetComponent<MeshFilter>().mesh;
            Assert.Equal(new Vector3(1.5f, 0.5f), shadowMesh.vertices[6]);

            var tileShadow = Script("TestTileShadow");
            Host.Program.MoveMouse(30, 40);
            Engine.Frame();
            Vector4 offset = Get<Material>(tileShadow, "shadowMaterial").GetVector("_Offset");
            // The mouse at (30, 40) targets the tile centre (30.5, 40.5), whose length is about
            // 50.70. The offset is that direction scaled by 1.5, giving about 0.902 for x and
            // 1.198 for y, checked to three decimals.
            Assert.Equal(1.5f * 30.5f / new Vector3(30.5f, 40.5f).magnitude, offset.x, 3);
            Assert.Equal(1.5f * 40.5f / new Vector3(30.5f, 40.5f).magnitude, offset.y, 3);
        }
    }
}
