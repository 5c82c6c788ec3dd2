using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Draws a character: the sprite of its body set for the way it faces. A unique character (a
    /// pet, say) is drawn with its own body set alone, not with generated parts.
    /// </summary>
    public class CharacterView : AcademiaComponent
    {
        [SerializeField]
        private SpriteRenderer body;

        private string bodySetId;
        private ObjectOrientation orientation = ObjectOrientation.DOWN;

        private void Awake()
        {
            Assertion.AssertNotNull(body);
        }

        /// <summary>
        /// The kind of unique character, as SetAsUnique names it; null for none.
        /// </summary>
        public string Type { get; private set; }

        public void SetAsUnique(string type, string bodySetId)
        {
            Type = type;
            ChangeBody(bodySetId);
        }

        public void ChangeBody(string bodySetId)
        {
            Assertion.AssertNotEmpty(bodySetId, "Body set id");
            this.bodySetId = bodySetId;
            Refresh();
        }

        /// <summary>
        /// Set by the character when it turns.
        /// </summary>
        internal ObjectOrientation Orientation
        {
            set
            {
                orientation = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            if (string.IsNullOrEmpty(bodySetId))
            {
                return;
            }
            string spriteId = CharacterSpritesManager.GetCharacterSpriteSet(bodySetId).GetSpriteId(orientation);
            body.sprite = CharacterSpritesManager.GetSprite(spriteId);
        }
    }
}
