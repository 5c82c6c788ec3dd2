using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A character's portrait in the UI. A unique character is drawn with its body sprite alone;
    /// a generated one with its head and face over its body, on the images that the portrait has.
    /// </summary>
    public class CharacterUiPortrait : AcademiaComponent
    {
        [SerializeField]
        private Image body;

        [SerializeField]
        private Image head;

        [SerializeField]
        private Image face;

        private void Awake()
        {
            Assertion.AssertNotNull(body);
        }

        public void UpdateDisplayAsUniqueCharacter(string bodySpriteId)
        {
            body.sprite = CharacterSpritesManager.GetSprite(bodySpriteId);
            UpdatePart(head, null);
            UpdatePart(face, null);
        }

        /// <summary>
        /// The character as its view draws it, facing down.
        /// </summary>
        public void UpdateDisplay(CharacterView view)
        {
            body.sprite = CharacterSpritesManager.GetSprite(view.BodySet.DownSpriteId);
            UpdatePart(head, view.HeadSet);
            UpdatePart(face, view.FaceSet);
        }

        /// <summary>
        /// A generated character from its sprites' ids, facing down.
        /// </summary>
        public void UpdateDisplay(string faceSpriteId, string headSpriteId, string bodySpriteId)
        {
            body.sprite = CharacterSpritesManager.GetSprite(bodySpriteId);
            if (head != null)
            {
                head.sprite = CharacterSpritesManager.GetSprite(headSpriteId);
            }
            if (face != null)
            {
                face.sprite = CharacterSpritesManager.GetSprite(faceSpriteId);
            }
        }

        private static void UpdatePart(Image image, CharacterSpriteSet set)
        {
            if (image != null)
            {
                image.sprite = set != null ? CharacterSpritesManager.GetSprite(set.DownSpriteId) : null;
            }
        }
    }
}
