using Common;
using CommonEcs;
using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Writes the RoomLabel of the grid cell that a MarkRoomLabel signal names. Every cell entity
    /// carries a RoomLabel; a position outside the grid, or a signal while no grid exists, is
    /// ignored.
    /// </summary>
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    public class MarkRoomHandlerSystem : SignalHandlerSystem<MarkRoomLabel, MarkRoomHandlerSystem>
    {
        private Grid2dSystem gridSystem;

        protected override void OnCreate()
        {
            base.OnCreate();
            gridSystem = World.GetOrCreateSystem<Grid2dSystem>();
        }

        protected override void OnDispatch(Entity entity, MarkRoomLabel parameter)
        {
            Maybe<Entity> cell = gridSystem.GridWrapper.GetCellEntity(parameter.position);
            if (cell.HasValue)
            {
                EntityManager.SetComponentData(cell.Value, new RoomLabel(parameter.label, parameter.timestamp));
            }
        }
    }
}
