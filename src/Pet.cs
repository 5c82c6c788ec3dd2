/*
 * Represents a pet on the map. Awake caches the sibling components the pet drives, Init supplies
 * the body set ids from a PetBodyData, and the Game.Pet GOAP actions call its view, animation,
 * thought and petter methods. A pet has at most one petter at a time. Registering or clearing one
 * calls agent.Replan so the pet's plan can react. Only PetDataId and IntId carry [Persist] through
 * the shared CharacterSerializer, so Init must supply bodyData before the view methods or Type are
 * used.
 */
using System;
using System.Xml;
using Common;
using UnityEngine;

namespace Game
{
    public class Pet : AcademiaComponent, IRecyclable, IntIdentifiable
    {
        /// <summary>
        /// One serializer built for the Pet type is shared by every instance; Serialize and
        /// Deserialize hand it this object.
        /// </summary>
        private static readonly CharacterSerializer SERIALIZER = new CharacterSerializer(typeof(Pet));

        [SerializeField]
        private Animation bodyAnimation;

        private GoapBrain.GoapAgent agent;
        private Character character;
        private CharacterView characterView;
        /// <summary>
        /// -1 matches the default given in the Persist attribute on IntId, so an unassigned pet
        /// reads as -1.
        /// </summary>
        private int petId = -1;
        private string petDataId;
        /// <summary>
        /// Stays a default struct, with null set ids, until Init runs.
        /// </summary>
        private PetBodyData bodyData;
        private SwarmItem swarm;
        private bool canBePet;
        private ThoughtBubbleHandler thoughtBubble;
        private Option<Character> currentPetter;
        /// <summary>
        /// Chosen by the ResolvePetHangoutZoneType condition and cleared when PetHangout finishes;
        /// ResetStates leaves it untouched.
        /// </summary>
        private Option<ZoneType> hangoutZoneType;
        private readonly IsTheSamePetterMatcher isTheSamePetterMatcher = new IsTheSamePetterMatcher();

        private void Awake()
        {
            Assertion.AssertNotNull(bodyAnimation);

            swarm = GetRequiredComponent<SwarmItem>();
            character = GetRequiredComponent<Character>();
            characterView = GetRequiredComponent<CharacterView>();
            thoughtBubble = GetRequiredComponent<ThoughtBubbleHandler>();
            agent = GetRequiredComponent<GoapBrain.GoapAgent>();
        }

        /// <summary>
        /// Clears only the petter and does not call Replan; the ids and the hangout zone type
        /// survive a reset.
        /// </summary>
        public override void ResetStates()
        {
            currentPetter = Option<Character>.NONE;
        }

        public void Init(PetBodyData bodyData)
        {
            petDataId = bodyData.Id;
            this.bodyData = bodyData;

        }

        [Persist]
        public string PetDataId
        {
            get { return petDataId; }
            set { petDataId = value; }
        }

        /// <summary>
        /// Resets state before handing the object back to the swarm, so a reused pet starts with no
        /// petter.
        /// </summary>
        public void Recycle()
        {
            ResetStates();
            swarm.Recycle();
        }

        /// <summary>
        /// Asserts that the pet is free, so callers such as StartPlayPet check HasPetter first.
        /// Replan then lets the pet's plan account for the new petter, and "Love" is forced onto
        /// the pet's own bubble.
        /// </summary>
        public void RegisterPetter(Character petter)
        {
            Assertion.Assert(currentPetter.IsNone);

            currentPetter = Option<Character>.Some(petter);
            agent.Replan();

            thoughtBubble.ForceShow("Love");
        }

        public void ShowThought(string thoughtId)
        {
            thoughtBubble.ForceShow(thoughtId);
        }

        /// <summary>
        /// Clears only when the given character is the registered petter, compared by reference.
        /// Another character, or no petter at all, leaves the state as it is and skips Replan.
        /// </summary>
        public void ClearPetter(Character petter)
        {
            isTheSamePetterMatcher.Init(petter);
            if (!currentPetter.Match(isTheSamePetterMatcher))
            {
                return;
            }

            ForceClearPetter();
        }

        /// <summary>
        /// Clears unconditionally, and replans even when no petter was set.
        /// </summary>
        public void ForceClearPetter()
        {
            currentPetter = Option<Character>.NONE;
            agent.Replan();
        }

        public bool HasPetter { get { return currentPetter.IsSome; } }

        [Persist(-1)]
        public int IntId
        {
            get { return petId; }
            set { petId = value; }
        }

        public Option<ZoneType> HangoutZoneType
        {
            get { return hangoutZoneType; }
            set { hangoutZoneType = value; }
        }

        public Option<Character> CurrentPetter { get { return currentPetter; } }

        public void ClearHangoutZoneType()
        {
            hangoutZoneType = Option<ZoneType>.NONE;
        }

        public void ChangeToSitView()
        {
            characterView.ChangeBody(bodyData.SitSetId);
        }

        public void ChangeToSleepView()
        {
            characterView.ChangeBody(bodyData.SleepSetId);
        }

        public void ChangeToMoveView()
        {
            characterView.ChangeBody(bodyData.MoveSetId);
        }

        /// <summary>
        /// Unlike ChangeToSleepView, this also forces the "Sleep" thought.
        /// </summary>
        public void Sleep()
        {
            characterView.ChangeBody(bodyData.SleepSetId);
            thoughtBubble.ForceShow("Sleep");
        }

        public Vector3 WorldPosition { get { return character.WorldPosition; } }

        public void PlayAnimation(string clipName)
        {
            bodyAnimation.Play(clipName);
        }

        public void StopAnimation()
        {
            bodyAnimation.Stop();
        }

        /// <summary>
        /// The getter reads LocalizedName while the setter writes CharacterName, so a value that
        /// was just set may not be what the getter returns.
        /// </summary>
        public string Name
        {
            get { return character.LocalizedName; }
            set { character.CharacterName = value; }
        }

        public PetType Type { get { return bodyData.Type; } }

        public override void Serialize(XmlWriter writer)
        {
            SERIALIZER.Serialize(writer, this);
        }

        public override void Deserialize(Common.Xml.SimpleXmlNode node)
        {
            SERIALIZER.Deserialize(node, this);
        }

        /// <summary>
        /// A single instance is refilled by Init on each ClearPetter call. OnSome compares by
        /// reference, and OnNone gives false.
        /// </summary>
        private class IsTheSamePetterMatcher : IFuncOptionMatcher<Character, bool>
        {
            private Character characterParameter;

            public void Init(Character characterParameter)
            {
                this.characterParameter = characterParameter;

                Assertion.AssertNotNull(this.characterParameter);
            }

            public bool OnSome(Character currentPetterValue)
            {
                // Simple reference comparison
                return characterParameter == currentPetterValue;
            }

            public bool OnNone()
            {
                // If there is no petter there can't be the same petter
                return false;
            }
        }
    }
}
