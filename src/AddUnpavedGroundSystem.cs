/*
 * Handles each AddUnpavedGround signal by passing its position to
 * UnpavedGroundManagerSystem.EnqueueAdd, using the manager looked up from the world when the
 * system is created.
 */
using CommonEcs;
using Unity.Entities;

namespace Game
{
	using static Unity.Mathematics.math;
	
	public class AddUnpavedGroundSystem : SignalHandlerSystem<AddUnpavedGround, AddUnpavedGroundSystem>
	{
		private UnpavedGroundManagerSystem manager;
		
		protected override void OnCreate()
		{
			base.OnCreate();
			manager = World.GetOrCreateSystem<UnpavedGroundManagerSystem>();
		}

		protected override void OnDispatch(Entity entity, AddUnpavedGround parameter)
		{
			manager.EnqueueAdd(parameter.position);
		}
	}
}
