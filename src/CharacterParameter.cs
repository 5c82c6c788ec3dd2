using UnityEngine;

namespace Game
{
    /// <summary>
    /// A character that a signal is about, by its object.
    /// </summary>
    public readonly struct CharacterParameter
    {
        public readonly GameObject Character;

        public CharacterParameter(GameObject character)
        {
            Character = character;
        }
    }
}
