/*
 * GOAP actions that switch the pet's body view, read its hangout zone type into a named value, and
 * find the tile the pet stands on. The view actions succeed on Start. The two readers write their
 * result into a NamedString or NamedIntVector2 and fail when there is nothing to write.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.Pet")]
    public class ChangePetViewToMove : ComponentAction<Pet>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            CachedComponent.ChangeToMoveView();

            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Pet")]
    public class ChangePetViewToSit : ComponentAction<Pet>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            CachedComponent.ChangeToSitView();

            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Pet")]
    public class ChangePetViewToSleep : ComponentAction<Pet>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            CachedComponent.ChangeToSleepView();

            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Pet")]
    public class GetPetHangoutZoneType : ComponentAction<Pet>
    {
        [EditorHint("Selection")]
        public NamedString result { get; set; }

        private IOptionMatcher<ZoneType> matcher;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (matcher == null)
            {
                // Created once. The none branch writes null, so a value from an earlier run cannot
                // survive.
                matcher = new DelegateOptionMatcher<ZoneType>((zoneType) =>
                {
                    result.Value = zoneType.Id;
                }, () =>
                {
                    result.Value = null;
                });
            }

            CachedComponent.HangoutZoneType.Match(matcher);

            // Fails both when no zone type is set and when the set type has an empty Id.
            return string.IsNullOrEmpty(result.Value) ? GoapResult.Failed : GoapResult.SUCCESS;
        }
    }

    /// <summary>
    /// Not bound to a Pet component: it asks PetsManager for the pet's world position, so it can
    /// run on any agent.
    /// </summary>
    [Group("Game.Pet")]
    public class GetPetTilePosition : GoapAtomAction
    {
        public override GoapResult Start(GoapAgent agent)
        {
            Option<Tile> tileOption = TileUtils.ResolveTileAsOption(PetsManager.GET_PET_WORLD_POSITION.Execute());

            if (matcher == null)
            {
                // Built on first use. It succeeds after storing the tile position, and fails when
                // the position resolves to no tile.
                matcher = new DelegateFuncOptionMatcher<Tile, GoapResult>((value) =>
                {
                    result.Value = value.Position;
                    return GoapResult.SUCCESS;
                }, () =>
                {
                    return GoapResult.Failed;
                });
            }

            return tileOption.Match(matcher);
        }

        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }
        public IFuncOptionMatcher<Tile, GoapResult> matcher;
    }
}
