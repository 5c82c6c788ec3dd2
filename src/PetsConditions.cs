/*
 * GOAP condition resolvers about pets. They check whether the pet, or the pet known to
 * PetsManager, has a petter, and whether a character stands in the pet's zone. One also picks the
 * zone type the pet should hang out in and writes it into HangoutZoneType, which
 * GetPetHangoutZoneType later reads.
 */
using Common;
using GoapBrain;

namespace Game
{
    [Group("Game.Pet")]
    public class HasPetter : ComponentConditionResolver<Pet>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);

            return CachedComponent.HasPetter;
        }
    }

    /// <summary>
    /// Queries PetsManager instead of a component, so it can run on agents that are not pets.
    /// </summary>
    [Group("Game.Pet")]
    public class IsPetHasPetter : ConditionResolver
    {
        protected override bool Resolve(GoapAgent agent)
        {
            return PetsManager.IS_PET_HAS_PETTER.Execute();
        }
    }

    [Group("Game.Pet")]
    public class IsSameZoneAsPet : ComponentConditionResolver<Character>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);

            // False when the pet is in no zone or the character stands on no tile.
            Option<Zone> petZoneOption = PetsManager.GET_PET_ZONE.Execute();
            if (petZoneOption.IsNone)
            {
                return false;
            }


            Option<Tile> characterTile = TileUtils.ResolveTileAsOption(CachedComponent.WorldPosition);

            if (characterTile.IsNone)
            {
                return false;
            }

            // The shared matcher is refilled on each call; OnSome compares the tile's zone option
            // with the pet's zone option.
            zoneComparisonMatcher.Init(petZoneOption);
            return characterTile.Match(zoneComparisonMatcher);
        }

        private readonly CharacterPetZoneComparisonMatcher zoneComparisonMatcher = new CharacterPetZoneComparisonMatcher();

        private class CharacterPetZoneComparisonMatcher : IFuncOptionMatcher<Tile, bool>
        {
            private Option<Zone> petZone;

            public void Init(Option<Zone> petZone)
            {
                this.petZone = petZone;
            }

            public bool OnSome(Tile tile)
            {
                return tile.ZoneAsOption.Equals(petZone);
            }

            public bool OnNone()
            {
                return false;
            }
        }
    }

    [Group("Game.Pet")]
    public class ResolvePetHangoutZoneType : ComponentConditionResolver<Pet>
    {
        private static readonly ZoneType[] HANGOUT_ZONES = { ZoneType.CAFETERIA, ZoneType.COMMON_AREA, ZoneType.DELIVERY };
        private static readonly ZoneType[] TEST_HANGOUT_ZONES = { ZoneType.COMMON_AREA };

        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);

            ZoneType[] hangoutZones = HANGOUT_ZONES;
            // Draws up to twice the zone count, six with three zones, with replacement, so an
            // existing zone can be missed. If only DELIVERY exists, all six draws miss it with
            // chance (2/3)^6, about 9%.
            for (int i = hangoutZones.Length << 1, j = 0; j < i; j++)
            {
                int randomIndex = UnityEngine.Random.Range(0, hangoutZones.Length);
                ZoneType zoneType = hangoutZones[randomIndex];
                
                if (HasZone(zoneType))
                {
                    CachedComponent.HangoutZoneType = Option<ZoneType>.Some(zoneType);

                    return true;
                }
            }

            // Failure also clears any earlier choice.
            CachedComponent.HangoutZoneType = Option<ZoneType>.NONE;
            return false;
        }

        private static bool HasZone(ZoneType zoneType)
        {
            var zones = ZoneUtils.GetZonesOfType(zoneType.Id);
            // A null or empty list counts as no zone.
            return zones != null && zones.Count > 0;
        }
    }
}
