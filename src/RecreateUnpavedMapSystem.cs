/*
 * Rebuilds UnpavedGroundManagerSystem's map from positions to entities whenever a
 * RecreateUnpavedMap signal arrives. The map is cleared on the main thread. One IJob then walks
 * every chunk that matches the UnpavedGround query and stores each entity under its position, so
 * all writes to the map come from a single thread.
 */
using CommonEcs;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;

namespace Game
{
	public class RecreateUnpavedMapSystem : SignalHandlerJobComponentSystem<RecreateUnpavedMap>
	{
		private UnpavedGroundManagerSystem manager;
		private EntityQuery query;

		protected override void OnCreate()
		{
			base.OnCreate();
			query = GetEntityQuery(typeof(UnpavedGround));
			manager = World.GetOrCreateSystem<UnpavedGroundManagerSystem>();
		}

		protected override JobHandle OnDispatch(
			Entity entity, RecreateUnpavedMap signalComponent, JobHandle inputDeps)
		{
			NativeHashMap<int2, Entity> map = manager.Map;
			
			map.Clear();
			
			return new RecreateMapJob
			{
				map = manager.Map,
				entityType = GetEntityTypeHandle(),
				unpavedGroundType = GetComponentTypeHandle<UnpavedGround>(),
				chunks = query.CreateArchetypeChunkArray(Allocator.TempJob)
			}.Schedule(inputDeps);
		}
		
		[BurstCompile]
		private struct RecreateMapJob : IJob
		{
			public NativeHashMap<int2, Entity> map;
			
			[ReadOnly]
			public EntityTypeHandle entityType;

			public ComponentTypeHandle<UnpavedGround> unpavedGroundType;

			/// <summary>
			/// Frees the chunk array when the job finishes, since it was allocated with TempJob.
			/// </summary>
			[DeallocateOnJobCompletion]
			public NativeArray<ArchetypeChunk> chunks;
			
			public void Execute()
			{
				for (int i = 0; i < chunks.Length; i++)
				{
					Process(chunks[i]);
				}
			}

			private void Process(ArchetypeChunk chunk)
			{
				NativeArray<Entity> entities = chunk.GetNativeArray(entityType);
				NativeArray<UnpavedGround> unpavedGrounds = chunk.GetNativeArray(unpavedGroundType);

				for (int i = 0; i < chunk.Count; i++)
				{
					// If two entities share a position, the one visited later overwrites the
					// earlier entry.
					map[unpavedGrounds[i].position] = entities[i];
				}
			}
		}
	}
}
