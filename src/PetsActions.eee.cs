/*
 * GOAP action through which a character starts petting the pet. Start fails unless a pet exists,
 * stands on the same tile as the character and has no petter yet. On success it registers the
 * character as petter, puts the pet in its sleep view and shows a cat or dog thought over the
 * character. When the owning plan finishes, the character is removed as petter again.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.Pet")]
    public class StartPlayPet : ComponentAction<Character>
    {
        private const string DOG_THOUGHT = "PetDog";
        private const string CAT_THOUGHT = "PetCat";

        private TileGrid grid;
        /// <summary>
        /// Holds the value from the last Start that reached GET_PET, so OnActionOwnerFinished
        /// clears that same pet.
        /// </summary>
        private Option<Pet> pet;
        private IFuncOptionMatcher<Pet, GoapResult> startMatcher;
        private ThoughtBubbleHandler thoughtBubble;

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            if (grid == null)
            {
                grid = TileUtils.Grid;
            }

            if (thoughtBubble == null)
            {
                thoughtBubble = agent.GetRequiredComponent<ThoughtBubbleHandler>();
            }

            if (!PetsManager.HAS_PET.Execute())
            {
                return GoapResult.Failed;
            }

            if (!IsPetInTheSameTile())
            {
                return GoapResult.Failed;
            }

            pet = PetsManager.GET_PET.Execute();

            if (startMatcher == null)
            {
                startMatcher = new DelegateFuncOptionMatcher<Pet, GoapResult>((pet) =>
                {
                    // Checked here because RegisterPetter asserts that the pet is free.
                    if (pet.HasPetter)
                    {
                        return GoapResult.Failed;
                    }

                    pet.RegisterPetter(CachedComponent);
                    pet.ChangeToSleepView();

                    // This bubble belongs to the character; RegisterPetter already shows "Love"
                    // over the pet.
                    ShowThought(pet.Type);

                    return GoapResult.SUCCESS;
                }, () =>
                {
                    return GoapResult.Failed;
                });
            }

            return pet.Match(startMatcher);
        }

        private void ShowThought(PetType petType)
        {
            string thoughtName = petType == PetType.CAT ? CAT_THOUGHT : DOG_THOUGHT;
            thoughtBubble.ForceShow(thoughtName);
        }

        /// <summary>
        /// False when either position lies outside the grid; otherwise the two tile options are
        /// compared with Equals.
        /// </summary>
        private bool IsPetInTheSameTile()
        {
            Option<Tile> agentTileOption = grid.ResolveTileAtWorldAsOption(CachedComponent.WorldPosition);
            if (agentTileOption.IsNone)
            {
                return false;
            }

            Vector3 petWorldPosition = PetsManager.GET_PET_WORLD_POSITION.Execute();
            Option<Tile> petTileOption = grid.ResolveTileAtWorldAsOption(petWorldPosition);
            if (petTileOption.IsNone)
            {
                return false;
            }

            return agentTileOption.Equals(petTileOption);
        }

        /// <summary>
        /// ClearPetter leaves another character's petting in place, so this only ends petting that
        /// this character started.
        /// </summary>
        public override void OnActionOwnerFinished(GoapAgent agent)
        {
            base.OnActionOwnerFinished(agent);

            if (clearMatcher == null)
            {
                clearMatcher = new DelegateOptionMatcher<Pet>(pet =>
                {
                    pet.ClearPetter(CachedComponent);
                });
            }

            this.pet.Match(clearMatcher);
        }

        private IOptionMatcher<Pet> clearMatcher;
    }
}
