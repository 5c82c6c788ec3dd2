using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A character's portrait in the UI. A unique character is drawn with its body sprite alone.
    /// </summary>
    public class CharacterUiPortrait : AcademiaComponent
    {
        [SerializeField]
        private Image body;

        private void Awake()
        {
            Assertion.AssertNotNull(body);
        }

        public void UpdateDisplayAsUniqueCharacter(string bodySpriteId)
        {
            body.sprite = CharacterSpritesManager.GetSprite(bodySpriteId);
        }
    }
}
