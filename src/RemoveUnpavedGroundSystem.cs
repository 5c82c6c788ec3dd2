/*
 * Handles each RemoveUnpavedGround signal by passing its position to
 * UnpavedGroundManagerSystem.EnqueueRemove, using the manager looked up from the world when the
 * system is created.
 */
using CommonEcs;
using Unity.Entities;

namespace Game
{
	using static Unity.Mathematics.math;

	public class RemoveUnpavedGroundSystem : SignalHandlerSystem<RemoveUnpavedGround, RemoveUnpavedGroundSystem>
	{
		private UnpavedGroundManagerSystem manager;

		protected override void OnCreate()
		{
			base.OnCreate();
			manager = World.GetOrCreateSystem<UnpavedGroundManagerSystem>();
		}

		protected override void OnDispatch(Entity entity, RemoveUnpavedGround parameter)
		{
			manager.EnqueueRemove(parameter.position);
		}
	}
}
