/*
 * Each frame schedules benchmarkCount jobs that each run the same jump point search between two
 * fixed tiles. LateUpdate then forces all of them to finish, so the main thread waits on the
 * searches before the frame ends. Every job carries its own index and uses the search object
 * stored at that index, so no two jobs share one. All jobs share one delegate, but each job gets
 * its own GCHandle to it, which LateUpdate frees after completing the job.
 */
using System;
using System.Runtime.InteropServices;
using Common;
using ShadowStar.AStar;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    public class BlockFrameAStarTest : MonoBehaviour
    {
        [SerializeField]
        private int benchmarkCount = 1;
        
        /// <summary>
        /// Grows to benchmarkCount and never shrinks. If benchmarkCount is lowered, the extra
        /// objects stay in the list, and one job is still scheduled per object.
        /// </summary>
        private readonly SimpleList<JumpPointSearchResolution> resolutions = new SimpleList<JumpPointSearchResolution>(8);
        private readonly SimpleList<GCHandle> gcHandles = new SimpleList<GCHandle>(8);
        private readonly SimpleList<JobHandle> jobHandles = new SimpleList<JobHandle>(8);

        private Unity.Mathematics.Random random = new Unity.Mathematics.Random(123456);

        private void Update()
        {
            DoAStarBenchmark();
        }

        struct Job : IJob
        {
            public GCHandle gcHandle;
            public int index;

            public void Execute()
            {
                var handle = (Action<int>) gcHandle.Target;
                handle(index);
            }
        }

        private void LateUpdate()
        {
            // The lists are not cleared here. DoAStarBenchmark clears them at the start of the
            // next Update, after every handle in them has been freed.
            for (int i = 0; i < jobHandles.Count; i++)
            {
                jobHandles[i].Complete();
                gcHandles[i].Free();
            }
        }

        private void DoAStarBenchmark()
        {
            ExpandResolutions();
            gcHandles.Clear();
            jobHandles.Clear();

            var action = new Action<int>(DoRandomAStar);
            
            for (int i = 0, length = resolutions.Count; i < length; i++)
            {
                var handle = GCHandle.Alloc(action);
                gcHandles.Add(handle);
                Job job = new Job() {gcHandle = handle, index = i};
                
                jobHandles.Add(job.Schedule());
            }
        }

        private void ExpandResolutions()
        {
            if (resolutions.Count < benchmarkCount)
            {
                // For example, a benchmarkCount of 4 with one stored object adds three more.
                int expendCount = benchmarkCount - resolutions.Count;
                for (int i = 0; i < expendCount; i++)
                {
                    resolutions.Add(new JumpPointSearchResolution());
                }
            }
        }

        private void RunAStarSearches()
        {
            for (int i = 0; i < resolutions.Count; i++)
            {
                DoRandomAStar(i);
            }
        }

        private void DoRandomAStar(int index)
        {
            // Start and goal are the same fixed tiles for every index; only the search object
            // differs.
            TileGrid grid = TileUtils.Grid;
            Tile start = grid.GetTile(5, 84);
            Tile goal = grid.GetTile(144, 17);
            JumpPointSearchResolution resolution = resolutions[index];
            
            resolution.Init(start.Handle, goal.Handle, TileHeuristicCostCalculator.GetInstance(),
                StandardReachability.Instance, true);
            resolution.Execute();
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
