using UnityEngine;

namespace Common
{
    /// <summary>
    /// Finds a sprite among its own by the sprite's name.
    /// </summary>
    public class SpriteDictionary : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] sprites = new Sprite[0];

        /// <summary>
        /// Null when none of its sprites has the name.
        /// </summary>
        public Sprite Get(string spriteName)
        {
            foreach (Sprite sprite in sprites)
            {
                if (sprite.name == spriteName)
                {
                    return sprite;
                }
            }
            return null;
        }
    }
}
