using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps the characters of one kind (pets, lawyers, accountants, ...) in the order they were
    /// added, for the kind's manager to create, find and remove them. Removing a character only
    /// stops tracking it; its manager recycles it when it leaves the lot. Removing random ones
    /// takes them off the lot at once.
    /// </summary>
    public abstract class CharacterTypeManager<T> : SignalHandlerAcademiaComponent where T : AcademiaComponent
    {
        private readonly List<T> characters = new List<T>();

        public int CharacterCount => characters.Count;

        public T GetCharacterByIndex(int index)
        {
            return characters[index];
        }

        protected IReadOnlyList<T> Characters => characters;

        protected void Add(T character)
        {
            characters.Add(character);
        }

        protected void Remove(T character)
        {
            characters.Remove(character);
        }

        /// <summary>
        /// Takes that many characters, picked at random (all of them when there are fewer), off
        /// the lot at once: each is removed and recycled.
        /// </summary>
        protected void RemoveRandom(int count)
        {
            for (int i = 0; i < count && characters.Count > 0; i++)
            {
                T character = characters[Random.Range(0, characters.Count)];
                characters.Remove(character);
                (character as Common.IRecyclable)?.Recycle();
            }
        }

        /// <summary>
        /// A load starts without the running game's characters: each is taken off the lot at once.
        /// </summary>
        public override void Load()
        {
            for (int i = characters.Count - 1; i >= 0; i--)
            {
                (characters[i] as Common.IRecyclable)?.Recycle();
            }
            characters.Clear();
        }

        /// <summary>
        /// Saves each character, which writes its own element, named after its kind, for the
        /// kind's manager to read back.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            foreach (T character in characters)
            {
                character.Serialize(writer);
            }
        }

        /// <summary>
        /// Puts every game component of a pooled character's object back to its defaults, before
        /// the character is set up again.
        /// </summary>
        protected void ResetCommonComponents(GameObject characterObject)
        {
            foreach (AcademiaComponent component in characterObject.GetComponents<AcademiaComponent>())
            {
                component.ResetStates();
            }
        }
    }
}
