using Common;
using Common.Time;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A person or animal on the lot: its name, gender and walking speed, the way it faces, and
    /// its walk to a destination. It walks in a straight line at MoveSpeed world units (tiles) per
    /// second of world time, so it stops while the game is paused, and faces the way it walks.
    /// </summary>
    public class Character : AcademiaComponent
    {
        /// <summary>
        /// The middle of a character, from where it stands.
        /// </summary>
        private static readonly Vector3 CENTER = new Vector3(0f, 0.5f, 0f);

        private CharacterView view;
        private GoapBrain.GoapAgent agent;
        private TimeReference worldTime;
        private ObjectOrientation orientation = ObjectOrientation.DOWN;
        private Vector3 destination;
        private bool moving;
        private Tile walkedTile;
        private Vector3 headEulerRotation;
        private readonly System.Collections.Generic.Dictionary<string, CharacterSlot> rememberedSlots = new System.Collections.Generic.Dictionary<string, CharacterSlot>();

        public CharacterView View => view;

        public int GenderIndex => Gender.Index;

        private void Awake()
        {
            view = GetRequiredComponent<CharacterView>();
            agent = GetComponent<GoapBrain.GoapAgent>();
            worldTime = TimeReferencePool.GetInstance().Get("WorldTimeline").Value;
        }

        public override void ResetStates()
        {
            moving = false;
            rememberedSlots.Clear();
            StopHandsAnimation();
            Gender = Gender.NONE;
        }

        public Vector3 WorldPosition
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// Keeps the slot under the id, for a later action (MoveToRememberedSlot) to go to.
        /// </summary>
        public void RememberSlot(string slotId, CharacterSlot slot)
        {
            rememberedSlots[slotId] = slot;
        }

        /// <summary>
        /// Null when no slot is kept under the id.
        /// </summary>
        public CharacterSlot GetRememberedSlot(string slotId)
        {
            return rememberedSlots.TryGetValue(slotId, out CharacterSlot slot) ? slot : null;
        }

        public void HideBody() => view.BodyVisible = false;

        public void ShowBody() => view.BodyVisible = true;

        public void HideShadow() => view.ShadowVisible = false;

        public void ShowShadow() => view.ShadowVisible = true;

        /// <summary>
        /// The turn of its head (in degrees about each axis).
        /// </summary>
        public Vector3 HeadEulerRotation
        {
            get => headEulerRotation;
            set
            {
                headEulerRotation = value;
                view.HeadTransform.localRotation = Quaternion.Euler(value);
            }
        }

        /// <summary>
        /// Its middle in the world: where it holds what it carries, and what it throws from.
        /// </summary>
        public Vector3 CenterPosition => transform.position + CENTER;

        public Transform SelfTransform => transform;

        public float MoveSpeed { get; set; }

        /// <summary>
        /// The speed at which it moves, all told; nothing changes a character's own speed yet.
        /// </summary>
        public float FinalMoveSpeed => MoveSpeed;

        /// <summary>
        /// The animation that its hands play over its body (dribbling a ball, say) until it is
        /// stopped; null while they play none.
        /// </summary>
        public string HandsAnimation { get; private set; }

        /// <summary>
        /// Plays the hands' animation; loop tells whether its frames start over at their end or
        /// stay on the last one (the art is blank, so only the animation's name is kept).
        /// </summary>
        public void PlayHandsAnimation(string animationName, bool loop = true)
        {
            Assertion.AssertNotEmpty(animationName, "Hands animation");
            HandsAnimation = animationName;
        }

        public void StopHandsAnimation()
        {
            HandsAnimation = null;
        }

        public Gender Gender { get; set; } = Gender.NONE;

        /// <summary>
        /// The gender as it is saved: its id.
        /// </summary>
        [Persist]
        public string GenderId
        {
            get => Gender.Id;
            set => Gender = value == Gender.NONE.Id ? Gender.NONE : Gender.Convert(value);
        }

        /// <summary>
        /// The name as it is stored: a term of the translations, or the name the player typed.
        /// </summary>
        [Persist]
        public string CharacterName { get; set; }

        public string LocalizedName => LocalizationCenter.GetTranslation(CharacterName);

        /// <summary>
        /// Gives it a random first name of its gender and a random last name.
        /// </summary>
        public void GenerateName()
        {
            CharacterName = CharacterNames.PickFirstName(Gender) + " " + CharacterNames.PickLastName();
        }

        /// <summary>
        /// What it is doing: the action that its agent runs ("Actions/" and it is the action's
        /// term); none while it does nothing.
        /// </summary>
        public string ActionDescription => agent != null ? agent.CurrentActionName : null;

        /// <summary>
        /// Makes the object a child of the character, at its middle, so that it follows it.
        /// </summary>
        public void AddToCenter(Transform child)
        {
            child.SetParent(transform);
            child.localPosition = CENTER;
        }

        public ObjectOrientation Orientation
        {
            get => orientation;
            set
            {
                orientation = value;
                view.Orientation = value;
            }
        }

        /// <summary>
        /// True from MoveTo until the character stands at the destination.
        /// </summary>
        public bool IsMoving => moving;

        public void MoveTo(Vector3 destination)
        {
            this.destination = destination;
            moving = true;
        }

        /// <summary>
        /// Stops the walk where the character stands.
        /// </summary>
        public void StopMoving()
        {
            moving = false;
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }

            Vector3 position = transform.position;
            Vector3 toDestination = destination - position;
            float distance = toDestination.magnitude;
            float step = MoveSpeed * worldTime.DeltaTime;
            if (step <= 0)
            {
                return;
            }
            if (distance <= step)
            {
                transform.position = destination;
                moving = false;
                WearGround();
                return;
            }

            Face(toDestination);
            transform.position = position + toDestination * (step / distance);
            WearGround();
        }

        /// <summary>
        /// Each tile with no floor that it walks onto wears (AddUnpavedGround).
        /// </summary>
        private void WearGround()
        {
            Tile tile = transform.position.ResolveTile();
            if (tile == null || tile == walkedTile)
            {
                return;
            }
            walkedTile = tile;
            if (!tile.HasGroundCover)
            {
                CommonEcs.Signal.Dispatch(Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager,
                    new AddUnpavedGround(new Unity.Mathematics.int2(tile.Position.x, tile.Position.y)));
            }
        }

        /// <summary>
        /// Faces the way of the larger part of the direction.
        /// </summary>
        private void Face(Vector3 direction)
        {
            ObjectOrientation facing;
            if (Mathf.Abs(direction.x) >= Mathf.Abs(direction.y))
            {
                facing = direction.x >= 0 ? ObjectOrientation.RIGHT : ObjectOrientation.LEFT;
            }
            else
            {
                facing = direction.y >= 0 ? ObjectOrientation.UP : ObjectOrientation.DOWN;
            }
            if (facing != orientation)
            {
                Orientation = facing;
            }
        }
    }
}
