/*
 * After the deserialization signal fires, each frame times one pathfinding search between two
 * fixed grid tiles on the main thread and logs the elapsed milliseconds. Update drives
 * ExecuteAStar, which routes to jump point search. The plain A* and resolution variants take the
 * same start and goal tiles and keep their own reusable search objects. A job-based path wraps
 * ExecuteAStar in a GCHandle so a job struct can call it, and LateUpdate completes each scheduled
 * job and frees its handle.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Common;
using ShadowStar.AStar;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    public class AStarBenchmark : MonoBehaviour
    {
        /// <summary>
        /// Parallel to jobHandles: entry i is the handle for the delegate run by job i, so both
        /// lists must be added to and removed from at the same index.
        /// </summary>
        private readonly SimpleList<GCHandle> gcHandles = new SimpleList<GCHandle>(8);
        private readonly SimpleList<JobHandle> jobHandles = new SimpleList<JobHandle>(8);
        private readonly ShadowStar.AStar.AStar<Tile> aStar = new ShadowStar.AStar.AStar<Tile>();
        private readonly AStarPath<Tile> path = new AStarPath<Tile>();
        private readonly Stopwatch watch = new Stopwatch();
        private readonly AStarResolution<Tile> resolution = new AStarResolution<Tile>();
        private readonly JumpPointSearchResolution jps = new JumpPointSearchResolution();

        /// <summary>
        /// Fixed seed, so the sequence of random tiles picked by ResolveUnblockedTile repeats on
        /// every run.
        /// </summary>
        private Unity.Mathematics.Random random = new Unity.Mathematics.Random(123456);


        /// <summary>
        /// Stays false until the deserialization signal fires, so Update runs no search before
        /// then.
        /// </summary>
        private bool startBenchmark;

        private void Awake()
        {
            GameSignals.DESERIALIZATION_DONE.AddListener(parameters =>
            {
                startBenchmark = true;
            });
        }

        private void Update()
        {
            if (!startBenchmark)
            {
                return;
            }
            
            // Restart zeroes and starts the stopwatch, so the logged time covers only this frame's
            // search.
            watch.Restart();
            ExecuteAStar();
            UnityEngine.Debug.Log($"Search time: {watch.ElapsedMilliseconds} milliseconds");
        }

        /// <summary>
        /// Job structs cannot hold managed references, so the delegate travels as a GCHandle and is
        /// recovered through Target inside Execute.
        /// </summary>
        struct Job : IJob
        {
            public GCHandle gcHandle;

            public void Execute()
            {
                var handle = (Action)gcHandle.Target;
                handle();
            }
        }

        private void LateUpdate()
        {
            // Walks backwards so RemoveAt does not shift the entries still to be visited. Complete
            // runs before Free, so the job is finished with the delegate before its handle is
            // released.
            for (int i = jobHandles.Count - 1; i >= 0; i--)
            {
                jobHandles[i].Complete();
                jobHandles.RemoveAt(i);
                gcHandles[i].Free();
                gcHandles.RemoveAt(i);
            }
        }

        private void DoBenchmark()
        {
            gcHandles.Clear();
            jobHandles.Clear();

            var handle = GCHandle.Alloc(new Action(ExecuteAStar));
            gcHandles.Add(handle);

            Job job = new Job() {gcHandle = handle};

            jobHandles.Add(job.Schedule());
        }

        private void ExecuteAStar()
        {
            TileGrid grid = TileUtils.Grid;
            Tile start = grid.GetTile(5, 84);
            Tile goal = grid.GetTile(144, 17);
            
            ExecuteJumpPointSearch(start, goal);
        }

        private void ExecuteJumpPointSearch(Tile from, Tile to)
        {
            jps.Init(from.Handle, to.Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance, true);
            jps.Execute();
            // The assertion fails if no path was found between the fixed tiles.
            Assertion.Assert(jps.Path.Reachable);
        }

        private void ExecuteResolution(Tile from, Tile to)
        {
            resolution.Init(from.Handle, to.Handle, TileHeuristicCostCalculator.GetInstance(), StandardReachability.Instance);
            resolution.Execute();
            Assertion.Assert(resolution.Path.Reachable);
        }

        private void ExecuteNormal(Tile from, Tile to)
        {
            aStar.ResolvePath(path, from.Handle, to.Handle, TileHeuristicCostCalculator.GetInstance(),
                StandardReachability.Instance);
            Assertion.Assert(path.Reachable);
        }
        
        private Tile ResolveUnblockedTile()
        {
            TileGrid grid = TileUtils.Grid;
            
            // Makes at most 20 random picks. NextInt excludes its upper bound, so with 150 columns
            // the column lies in 0..149. Returns null when all 20 picks land on blocked tiles.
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
