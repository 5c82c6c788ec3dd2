/*
 * On each update, once a grid entity exists, reads the last UpdateTileLightTexture signal, taking
 * its timestamp and its buffer of outdoor room labels. A parallel job then visits every grid cell,
 * and each cell whose RoomLabel carries that timestamp gets a colour in TileLightTextureSystem's
 * native array. Outdoor labels get every channel at 255 and other labels get every channel at 0. A
 * second job, scheduled after the first, dispatches ApplyTileLightTexture through the
 * end-of-initialization command buffer. Its handle is stored so TileLightTextureSystem can
 * complete it before copying the colours.
 */
using Common;
using CommonEcs;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using UnityEngine;

namespace Game {
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    [UpdateAfter(typeof(MarkRoomHandlerSystem))]
    public class UpdateTileLightTextureSystem : JobComponentSystem {
        private EntityQuery signalQuery;
        private ComponentTypeHandle<UpdateTileLightTexture> updateTextureType;
        private BufferTypeHandle<BufferElement<int>> labelsType;

        private TileLightTextureSystem sourceSystem;
        private EndInitializationEntityCommandBufferSystem barrier;

        private JobHandle lastJobHandle;

        private ComponentDataFromEntity<RoomLabel> allRoomLabels;

        private Grid2dSystem gridSystem;

        protected override void OnCreate() {
            // Matches signal entities that carry both the update marker and a buffer of outdoor
            // labels.
            signalQuery = GetEntityQuery(
                ComponentType.ReadOnly<Signal>(),
                ComponentType.ReadOnly<UpdateTileLightTexture>(),
                ComponentType.ReadOnly<BufferElement<int>>()
            );
            sourceSystem = World.GetOrCreateSystem<TileLightTextureSystem>();
            barrier = World.GetOrCreateSystem<EndInitializationEntityCommandBufferSystem>();
            gridSystem = World.GetOrCreateSystem<Grid2dSystem>();
        }

        protected override JobHandle OnUpdate(JobHandle inputDeps) {
            Maybe<Entity> gridEntityMaybe = GameQueries.GET_GRID_ENTITY.Execute();
            // Without a grid entity there are no cells to colour, so the update is skipped and the
            // incoming dependencies are returned unchanged.
            if (!gridEntityMaybe.HasValue) {
                return inputDeps;
            }

            // Type handles are fetched in each update, before they are used on chunks.
            updateTextureType = GetComponentTypeHandle<UpdateTileLightTexture>(true);
            labelsType = GetBufferTypeHandle<BufferElement<int>>(true);

            NativeArray<ArchetypeChunk> chunks = signalQuery.CreateArchetypeChunkArray(Allocator.TempJob);
            // The last chunk is used, and the helpers below read the last element in it, so a
            // single signal drives the update even when several are queued.
            ArchetypeChunk chunk = chunks[^1];
            NativeArray<int> outdoorLabels = CopyOutdoorLabels(chunk);
            int currentTimestamp = GetTimestamp(chunk);

            // dispose the chunk array as it is no longer needed
            chunks.Dispose();

            allRoomLabels = GetComponentDataFromEntity<RoomLabel>(false);
            // The cell entity at index i is paired with colour index i, so the grid's cell order
            // must match the texture layout.
            NativeArray<EntityBufferElement> cellEntities = gridSystem.GridWrapper.cellEntities;

            UpdateColorsJob updateColorsJob = new UpdateColorsJob {
                outdoorLabels = outdoorLabels,
                nativeColors = sourceSystem.NativeColors,
                cellEntities = cellEntities,
                allRoomLabels = allRoomLabels,
                currentTimestamp = currentTimestamp,
            };

            // Each worker thread takes cells in batches of 64.
            JobHandle jobHandle = updateColorsJob.Schedule(cellEntities.Length, 64, inputDeps);

            DispatchApplySignalJob dispatchSystemSignalJob = new DispatchApplySignalJob {
                commandBuffer = barrier.CreateCommandBuffer()
            };

            // The dispatch job depends on the colour job, so the apply signal is recorded only
            // after the colours are written. Registering the handle makes the barrier wait for it
            // before it plays back the command buffer.
            lastJobHandle = dispatchSystemSignalJob.Schedule(jobHandle);
            barrier.AddJobHandleForProducer(lastJobHandle);
            return lastJobHandle;
        }

        /// <summary>
        /// Copies the outdoor labels from the buffer to a job-allocated array that
        /// can be used with the <see cref="UpdateColorsJob"/> job.
        /// </summary>
        private NativeArray<int> CopyOutdoorLabels(ArchetypeChunk chunk) {
            BufferAccessor<BufferElement<int>> bufferAccess = chunk.GetBufferAccessor(labelsType);
            DynamicBuffer<BufferElement<int>> outdoorLabels = bufferAccess[^1];
            // This TempJob allocation is freed by the DeallocateOnJobCompletion attribute on the
            // job's field, so this method does not dispose it.
            NativeArray<int> result = new NativeArray<int>(outdoorLabels.Length, Allocator.TempJob, NativeArrayOptions.UninitializedMemory);

            for (int i = 0; i < outdoorLabels.Length; i++) {
                result[i] = outdoorLabels[i].value;
            }

            return result;
        }

        /// <summary>
        /// Extract the timestamp from the last item in the signals chunk of the signal query.
        /// </summary>
        private int GetTimestamp(ArchetypeChunk chunk) {
            NativeArray<UpdateTileLightTexture> signalChunk = chunk.GetNativeArray(updateTextureType);
            return signalChunk[^1].timestamp;
        }

        /// <summary>
        /// Last job handle that was created.
        /// </summary>
        public ref JobHandle LastJobHandle => ref lastJobHandle;

        [BurstCompile]
        private struct UpdateColorsJob : IJobParallelFor {
            public NativeArray<Color32> nativeColors;

            [DeallocateOnJobCompletion]
            [ReadOnly]
            public NativeArray<int> outdoorLabels;

            [ReadOnly]
            public NativeArray<EntityBufferElement> cellEntities;

            [ReadOnly]
            public ComponentDataFromEntity<RoomLabel> allRoomLabels;

            public int currentTimestamp;

            /// <inheritdoc cref="IJobParallelFor.Execute(int)"/>
            public void Execute(int index) {
                Entity cellEntity = cellEntities[index].entity;
                RoomLabel roomLabel = allRoomLabels[cellEntity];
                // Cells not relabelled in this round keep the colour they already had.
                if (roomLabel.timestamp != currentTimestamp) {
                    return;
                }

                // Contains is a linear scan, so each cell costs time proportional to the number of
                // outdoor labels.
                bool isOutdoors = outdoorLabels.Contains(roomLabel.label);
                Color32 black = new Color32(b: byte.MaxValue, g: byte.MaxValue, r: byte.MaxValue, a: byte.MaxValue);
                Color32 white = new Color32(b: byte.MinValue, g: byte.MinValue, r: byte.MinValue, a: byte.MinValue);
                nativeColors[index] = isOutdoors ? black : white;
            }
        }

        private struct DispatchApplySignalJob : IJob {
            public EntityCommandBuffer commandBuffer;

            public void Execute() {
                Signal.Dispatch<ApplyTileLightTexture>(commandBuffer);
            }
        }
    }
}
