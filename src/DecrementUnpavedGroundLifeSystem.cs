/*
 * Ages every UnpavedGround entity by one life step when a DecrementUnpavedGroundLife signal
 * arrives, then requests a map rebuild. A chunk job lowers each life, writes survivors back and
 * records destroys for expired entities. A second job, chained after it, records a new entity
 * carrying Signal and RecreateUnpavedMap. Both jobs write into one end-of-simulation command
 * buffer, so the rebuild request is played back together with the destroys.
 */
using CommonEcs;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;

namespace Game
{
	using static Unity.Mathematics.math;

	[UpdateBefore(typeof(RecreateUnpavedMapSystem))]
	public class DecrementUnpavedGroundLifeSystem : SignalHandlerJobComponentSystem<DecrementUnpavedGroundLife>
	{
		
		private EntityQuery query;
		private EndSimulationEntityCommandBufferSystem barrier;

		protected override void OnCreate()
		{
			base.OnCreate();
			query = GetEntityQuery(typeof(UnpavedGround));
			barrier = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
		}
		
		protected override JobHandle OnDispatch(Entity entity, DecrementUnpavedGroundLife signalComponent, JobHandle inputDeps)
		{
			EntityCommandBuffer commandBuffer = barrier.CreateCommandBuffer();
			EntityCommandBuffer.ParallelWriter parallelWriter = commandBuffer.AsParallelWriter();

			JobHandle decrementJobHandle = new DecrementJob
			{
				entityType = GetEntityTypeHandle(), 
				unpavedGroundType = GetComponentTypeHandle<UnpavedGround>(),
				commandBuffer = parallelWriter
			}.Schedule(query, inputDeps);
			// Registering the handle makes the barrier wait for this job before it plays back the
			// buffer.
			barrier.AddJobHandleForProducer(decrementJobHandle);

			JobHandle dispatchRecreateMapHandle = new DispatchRecreateMapJob
			{
				commandBuffer = parallelWriter
			}.Schedule(decrementJobHandle);
			// The second job also writes to the buffer, so it needs its own registration.
			barrier.AddJobHandleForProducer(dispatchRecreateMapHandle);
			
			return dispatchRecreateMapHandle;
		}

		[BurstCompile]
		private struct DecrementJob : IJobChunk
		{
			[ReadOnly]
			public EntityTypeHandle entityType;
			
			public ComponentTypeHandle<UnpavedGround> unpavedGroundType;

			public EntityCommandBuffer.ParallelWriter commandBuffer;
			
			public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
			{
				NativeArray<Entity> entities = chunk.GetNativeArray(entityType);
				NativeArray<UnpavedGround> unpavedGrounds = chunk.GetNativeArray(unpavedGroundType);
				
				for (int i = 0; i < chunk.Count; i++)
				{
					UnpavedGround item = unpavedGrounds[i];
					// Example: a life of 5 becomes 4 and is stored back, while a life of 1 becomes
					// 0 and the entity is queued for destruction. Because newLife is a byte, the
					// test only matches zero.
					byte newLife = (byte) (item.life - 1);
					if (newLife <= 0)
					{
						commandBuffer.DestroyEntity(i, entities[i]);
					}
					else
					{
						unpavedGrounds[i] = new UnpavedGround(item.position, newLife);
					}
				}
			}
		}
		
		private struct DispatchRecreateMapJob : IJob
		{
			public EntityCommandBuffer.ParallelWriter commandBuffer;
			
			public void Execute()
			{
				Entity entity = commandBuffer.CreateEntity(0);
				commandBuffer.AddComponent<Signal>(0, entity);
				commandBuffer.AddComponent<RecreateUnpavedMap>(0, entity);
			}
		}
	}
}
