/*
 * Mirrors the creation and destruction of UnpavedGround entities as footprint objects on the tile
 * grid. A new UnpavedGround entity raises an ADD_FOOTPRINTS signal and gets an Accounted component
 * holding its position. Once the entity is destroyed, the Accounted component outlives it, so the
 * second query finds it. The Footprints item on that tile is then removed by a delayed-remove
 * signal and Accounted is dropped.
 */
using CommonEcs;
using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    public class UnpavedGroundExistenceSystem : ComponentSystem
    {
        /// <summary>
        /// A system-state component is kept after its entity is destroyed, which is why the
        /// position is copied here: the UnpavedGround data is gone by then.
        /// </summary>
        private readonly struct Accounted : ISystemStateComponentData
        {
            public readonly int2 position;
            public Accounted(int2 position) { this.position = position; }
        }
        private EntityQuery newQuery, destroyedQuery;
        private EntityQueryBuilder.F_ED<UnpavedGround> processNew;
        private Common.IOptionMatcher<Tile> removeFootprintsMatcher;
        private EntityQueryBuilder.F_ED<Accounted> processDestroyed;

        protected override void OnCreate()
        {
            newQuery = GetEntityQuery(ComponentType.ReadWrite<UnpavedGround>(), ComponentType.Exclude<Accounted>());
            destroyedQuery = GetEntityQuery(ComponentType.ReadWrite<Accounted>(), ComponentType.Exclude<UnpavedGround>());
        }

        protected override void OnUpdate()
        {
            ProcessNewUnpavedGround();
            ProcessDestroyedUnpavedGround();
        }

        private void ProcessNewUnpavedGround()
        {
            if (processNew == null)
                processNew = (Entity entity, ref UnpavedGround unpaved) =>
                {
                    GameSignals.ADD_FOOTPRINTS.Dispatch(unpaved.position);
                    // Components cannot be added while ForEach iterates, so the change is recorded
                    // in PostUpdateCommands; after playback the entity leaves newQuery and signals
                    // only once.
                    PostUpdateCommands.AddComponent(entity, new Accounted(unpaved.position));
                };
            Entities.With(newQuery).ForEach(processNew);
        }

        private void ProcessDestroyedUnpavedGround()
        {
            if (removeFootprintsMatcher == null)
                removeFootprintsMatcher = new Common.DelegateOptionMatcher<Tile>(tile =>
                {
                    TileItem item = tile.GetItem("Footprints");
                    if (item?.ObjectData == null)
                        return;
                    Common.Signal.Signal DELAYED_REMOVE_OBJECT = GameSignals.DELAYED_REMOVE_OBJECT;
                    DELAYED_REMOVE_OBJECT.ClearParameters();
                    DELAYED_REMOVE_OBJECT.AddParameter("ObjectData", item.ObjectData);
                    DELAYED_REMOVE_OBJECT.Dispatch();
                });

            if (processDestroyed == null)
                processDestroyed = (Entity entity, ref Accounted accounted) =>
                {
                    TileUtils.Grid.GetTileAsOption(accounted.position.x, accounted.position.y).Match(removeFootprintsMatcher);
                    // Removing this last system-state component lets the destroyed entity be fully
                    // cleaned up.
                    PostUpdateCommands.RemoveComponent<Accounted>(entity);
                };

            Entities.With(destroyedQuery).ForEach(processDestroyed);
        }
    }
}
