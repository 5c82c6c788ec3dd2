using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps the characters of one kind (pets, lawyers, accountants, ...) in the order they were
    /// added, for the kind's manager to create, find and remove them. Removing a character only
    /// stops tracking it; its manager recycles it when it leaves the lot.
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
