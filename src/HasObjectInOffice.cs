/*
 * GOAP condition that checks whether the agent's office holds a named object standing on a tile
 * inside that office's zone. Resolve looks the object up, takes its minimum position, resolves
 * that to a tile and requires the tile's zone id to equal the occupant's office zone id. On
 * success it either writes the position into ObjectPosition or, when the slot flag is set, makes
 * the character remember the object's first slot under SlotId.
 */
using Common;
using Common.Math;
using GoapBrain;

namespace Game
{
    [Group("Game.Office")]
    public class HasObjectInOffice : ComponentConditionResolver<OfficeOccupant>
    {
        public NamedString ObjectToCheck { get; set; }

        public NamedBool UseObjectSlotInsteadOfPosition { get; set; }
        [EditorHint("Selection")]
        public NamedString SlotId { get; set; }

        [EditorHint("Selection")]
        public NamedIntVector2 ObjectPosition { get; set; }

        private Character character;
        private Option<Tile> targetTile = Option<Tile>.NONE;
        private Option<ObjectData> targetObject;
        /// <summary>
        /// Built once on first use and then reused; its delegate reads the character and
        /// targetObject fields when it runs, so it always sees the values set by the current
        /// Resolve.
        /// </summary>
        private IFuncOptionMatcher<ObjectData, Option<CharacterSlot>> getObjectCharacterSlotMatcher;

        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            if (CachedComponent.CurrentOffice.IsNone)
            {
                return false;
            }
            // The Character component is fetched on the first resolve and cached for every later
            // one.
            if(character == null)
            {
                character = agent.GetComponent<Character>();
            }
            targetObject = CachedComponent.GetObjectFromOffice(ObjectToCheck.Value);

            // An absent or inactive object yields IntVector2.ZERO, which still goes through the
            // tile and zone check below instead of failing here.
            IntVector2 objectMinPosition = targetObject.MatchExplicit<GetObjectPositionMatcher, IntVector2>(default(GetObjectPositionMatcher));
            targetTile = TileUtils.ResolveTileAsOption(objectMinPosition);
            // Fails when no tile resolves, the occupant has no office, the tile has no zone, or
            // the zone id differs from the office zone id.
            if (!targetTile.MatchExplicit<IsTargetTileUsableMatcher, bool>(new IsTargetTileUsableMatcher(CachedComponent)))
            {
                return false;
            }

            if (UseObjectSlotInsteadOfPosition.Value)
            {
                // Slot mode leaves ObjectPosition untouched; the result depends only on the object
                // having at least one slot.
                return GetObjectSlot().IsSome;
            }
            ObjectPosition.Value = objectMinPosition;
            return true;
        }

        private Option<CharacterSlot> GetObjectSlot()
        {
            if (getObjectCharacterSlotMatcher == null)
            {
                getObjectCharacterSlotMatcher = new DelegateFuncOptionMatcher<ObjectData, Option<CharacterSlot>>(delegate (ObjectData objectData)
                {
                    // Only the first slot is remembered and returned; an object with no slots, or
                    // no object at all, gives NONE.
                    foreach (CharacterSlot objectSlot in objectData.Slots)
                    {
                        character.RememberSlot(SlotId.Value, objectSlot);
                        return Option<CharacterSlot>.Some(objectSlot);
                    }
                    return Option<CharacterSlot>.NONE;
                }, delegate
                {
                    return Option<CharacterSlot>.NONE;
                });
            }
            return targetObject.Match(getObjectCharacterSlotMatcher);
        }

        private struct GetObjectPositionMatcher : IFuncOptionMatcher<ObjectData, IntVector2>
        {
            public IntVector2 OnSome(ObjectData objectData)
            {
                if (objectData.Active)
                {
                    return objectData.MinPos;
                }
                return IntVector2.ZERO;
            }

            public IntVector2 OnNone()
            {
                return IntVector2.ZERO;
            }
        }

        private struct IsTargetTileUsableMatcher : IFuncOptionMatcher<Tile, bool>
        {
            private readonly OfficeOccupant officeOccupant;

            public IsTargetTileUsableMatcher(OfficeOccupant officeOccupant)
            {
                this.officeOccupant = officeOccupant;
            }

            public bool OnSome(Tile tile)
            {
                if (!officeOccupant.HasOffice)
                {
                    return false;
                }

                Zone zone = tile.Zone;
                if (zone == null)
                {
                    return false;
                }
                return zone.Id == officeOccupant.OfficeZoneId;
            }

            public bool OnNone()
            {
                return false;
            }
        }
    }
}
