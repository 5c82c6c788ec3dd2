using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Draws a character: the sprite of each of its part's sets for the way it faces. A unique
    /// character (a pet, say) is drawn with its own body set alone; a generated one (a student)
    /// with a body, a head and a face, on the renderers of its object that has them.
    /// </summary>
    public class CharacterView : AcademiaComponent
    {
        [SerializeField]
        private SpriteRenderer body;

        [SerializeField]
        private SpriteRenderer head;

        [SerializeField]
        private SpriteRenderer face;

        private string bodySetId;
        private string headSetId;
        private string faceSetId;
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
            headSetId = null;
            faceSetId = null;
            ChangeBody(bodySetId);
        }

        /// <summary>
        /// A generated character's parts, by their sets' ids.
        /// </summary>
        public void SetParts(string faceSetId, string headSetId, string bodySetId)
        {
            Assertion.Assert(head != null && face != null, "The view draws no head or face");
            Type = null;
            this.faceSetId = faceSetId;
            this.headSetId = headSetId;
            ChangeBody(bodySetId);
        }

        /// <summary>
        /// Its parts' sets; the head and face are null for a unique character.
        /// </summary>
        public CharacterSpriteSet BodySet => ResolveSet(bodySetId);

        public CharacterSpriteSet HeadSet => ResolveSet(headSetId);

        public CharacterSpriteSet FaceSet => ResolveSet(faceSetId);

        /// <summary>
        /// Where an effect over the character's head is attached: its head, or its body for a
        /// character drawn whole.
        /// </summary>
        public Transform HeadTransform => head != null ? head.transform : body.transform;

        /// <summary>
        /// The effect that plays over the character, if any.
        /// </summary>
        public Option<VisualEffect> VisualEffect { get; set; }

        /// <summary>
        /// Tints every part of the character.
        /// </summary>
        public void SetTintColor(Color color)
        {
            body.color = color;
            if (head != null)
            {
                head.color = color;
            }
            if (face != null)
            {
                face.color = color;
            }
        }

        private static CharacterSpriteSet ResolveSet(string setId)
        {
            return string.IsNullOrEmpty(setId) ? null : CharacterSpritesManager.GetCharacterSpriteSet(setId);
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
            body.sprite = ResolveSprite(bodySetId);
            if (head != null)
            {
                head.sprite = ResolveSprite(headSetId);
            }
            if (face != null)
            {
                face.sprite = ResolveSprite(faceSetId);
            }
        }

        private Sprite ResolveSprite(string setId)
        {
            CharacterSpriteSet set = ResolveSet(setId);
            return set == null ? null : CharacterSpritesManager.GetSprite(set.GetSpriteId(orientation));
        }
    }
}
