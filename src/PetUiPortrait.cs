/*
 * Shows one pet entry in a character portrait. The entry's SitSetId is resolved to a sprite set,
 * and that set's down-facing sprite is displayed as a unique character.
 */
namespace Game
{
    using Common;
    using Common.Signal;
    using UnityEngine;
    using UnityEngine.UI;

    public class PetUiPortrait : AcademiaComponent
    {
        [SerializeField]
        private CharacterUiPortrait portrait;

        private void Awake()
        {
            Assertion.AssertNotNull(this.portrait);
        }

        public void UpdateDisplay(PetBodyData data)
        {
            var spriteSet = CharacterSpritesManager.GetCharacterSpriteSet(data.SitSetId);
            this.portrait.UpdateDisplayAsUniqueCharacter(spriteSet.DownSpriteId);
        }
    }
}
