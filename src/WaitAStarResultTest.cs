/*
 * Each frame schedules searchPerFrame jobs. Each job runs a jump point search between two random
 * unblocked tiles, using a search object borrowed from a shared pool and returned afterwards. The
 * work is a SearchCommand struct that a ManagedJob reaches through a GCHandle. LateUpdate
 * completes and frees only jobs that have finished, leaving the rest for later frames.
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
    public class WaitAStarResultTest : MonoBehaviour
    {
        private readonly Pool<JumpPointSearchResolution> pool = new Pool<JumpPointSearchResolution>();
        private readonly Unity.Mathematics.Random random = new Unity.Mathematics.Random(1111);
        private readonly SimpleList<ManagedJob> jobs = new SimpleList<ManagedJob>(10);
        /// <summary>
        /// Parallel to jobs: index i in both lists refers to the same scheduled job, and LateUpdate
        /// asserts that the counts match.
        /// </summary>
        private readonly SimpleList<JobHandle> handles = new SimpleList<JobHandle>(10);

        [SerializeField]
        private int searchPerFrame;
        
        private void Update()
        {
            for (int i = 0; i < searchPerFrame; i++)
            {
                AddSearchJob();
            }
        }

        struct SearchCommand : Command
        {
            public Pool<JumpPointSearchResolution> pool;
            public Unity.Mathematics.Random random;
            
            public void Execute()
            {
                // Either tile may be null after 20 blocked picks; the search is then skipped.
                Tile from = ResolveUnblockedTile();
                if (from == null)
                {
                    return;
                }

                Tile to = ResolveUnblockedTile();
                if (to == null)
                {
                    return;
                }

                // Borrowed for one search and recycled as soon as Execute returns.
                var resolution = pool.Request();
                resolution.Init(from.Handle, to.Handle, TileHeuristicCostCalculator.GetInstance(),
                    StandardReachability.Instance, true);
                resolution.Execute();
                pool.Recycle(resolution);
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

        private void AddSearchJob()
        {
            // The command is a struct, so GCHandle.Alloc boxes a copy of it, which carries a
            // reference to the shared pool and its own copy of the generator state.
            SearchCommand command = new SearchCommand
            {
                pool = pool,
                random = random
            };
            
            ManagedJob job = new ManagedJob
            {
                gcHandle = GCHandle.Alloc(command)
            };
            jobs.Add(job);
            handles.Add(job.Schedule());
        }
        
        private void LateUpdate()
        {
            Assertion.Assert(handles.Count == jobs.Count);
            
            // Walks backwards so RemoveAt leaves the remaining indices valid. Each handle is
            // completed before its job is freed.
            for (int i = handles.Count - 1; i >= 0; --i)
            {
                JobHandle handle = handles[i];
                if (handle.IsCompleted)
                {
                    handle.Complete();
                    jobs[i].Free();
                    handles.RemoveAt(i);
                    jobs.RemoveAt(i);
                }
            }
        }
    }
}
