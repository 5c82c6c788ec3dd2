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

        /// <summary>
        /// The shadow under the character, if it has one.
        /// </summary>
        [SerializeField]
        private SpriteRenderer shadow;

        private string bodySetId;
        private string headSetId;
        private string faceSetId;
        private ObjectOrientation orientation = ObjectOrientation.DOWN;

        private void Awake()
        {
            Assertion.AssertNotNull(body);
        }

        private string type;
        private string headType;
        private string faceType;
        private string gender;
        private string headGender;
        private string faceGender;

        /// <summary>
        /// The kind of character: a unique one's, as SetAsUnique names it, or a generated one's
        /// whose parts follow its kinds (below); null for none.
        /// </summary>
        public string Type
        {
            get => type;
            set
            {
                type = value;
                ResolveParts();
            }
        }

        /// <summary>
        /// Whether it is drawn with its own body set alone. A character that is not is drawn with
        /// the body of its type, the head of its head type and the face of its face type, each of
        /// the part's gender (the sets "TYPE" "GENDER" Body, Head and Face: AccountantFemaleBody,
        /// TeacherFemaleHead, GenericFemaleFace), once each is known.
        /// </summary>
        public bool Unique { get; set; }

        public string HeadType
        {
            get => headType;
            set
            {
                headType = value;
                ResolveParts();
            }
        }

        public string FaceType
        {
            get => faceType;
            set
            {
                faceType = value;
                ResolveParts();
            }
        }

        /// <summary>
        /// The gender of its body, by its id.
        /// </summary>
        public string Gender
        {
            get => gender;
            set
            {
                gender = value;
                ResolveParts();
            }
        }

        public string HeadGender
        {
            get => headGender;
            set
            {
                headGender = value;
                ResolveParts();
            }
        }

        public string FaceGender
        {
            get => faceGender;
            set
            {
                faceGender = value;
                ResolveParts();
            }
        }

        private void ResolveParts()
        {
            if (Unique || string.IsNullOrEmpty(type) || string.IsNullOrEmpty(gender))
            {
                return;
            }
            headSetId = string.IsNullOrEmpty(headType) || string.IsNullOrEmpty(headGender) ? null : headType + headGender + "Head";
            faceSetId = string.IsNullOrEmpty(faceType) || string.IsNullOrEmpty(faceGender) ? null : faceType + faceGender + "Face";
            ChangeBody(type + gender + "Body");
        }

        public void SetAsUnique(string type, string bodySetId)
        {
            Unique = true;
            this.type = type;
            headSetId = null;
            faceSetId = null;
            ChangeBody(bodySetId);
        }

        /// <summary>
        /// A generated character's parts, by their sets' ids.
        /// </summary>
        public string FaceSetId => faceSetId;

        public string HeadSetId => headSetId;

        public string BodySetId => bodySetId;

        public void SetParts(string faceSetId, string headSetId, string bodySetId)
        {
            Assertion.Assert(head != null && face != null, "The view draws no head or face");
            Unique = false;
            type = null;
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

        public bool BodyVisible
        {
            get => body.enabled;
            set => body.enabled = value;
        }

        /// <summary>
        /// False for a character without a shadow.
        /// </summary>
        public bool ShadowVisible
        {
            get => shadow != null && shadow.enabled;
            set
            {
                if (shadow != null)
                {
                    shadow.enabled = value;
                }
            }
        }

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
