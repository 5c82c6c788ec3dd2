// Stand-in for the Unify wiki's SpriteManager: it keeps the sprites (quads of a shared atlas) that
// its clients add, each following its client's object. Nothing is drawn here.
using System.Collections.Generic;
using UnityEngine;

namespace Unify
{
    /// <summary>A quad of the manager's atlas, following its client.</summary>
    public class Sprite
    {
        public GameObject client;
        public float width;
        public float height;
        public Vector2 lowerLeftUV;
        public Vector2 uvDimensions;
        public bool billboarded;
    }

    public class SpriteManager : MonoBehaviour
    {
        private readonly List<Sprite> sprites = new List<Sprite>();

        public IReadOnlyList<Sprite> Sprites => sprites;

        /// <summary>Adds a sprite of the size and atlas rectangle for the client and answers it.</summary>
        public Sprite AddSprite(GameObject client, float width, float height, Vector2 lowerLeftUV, Vector2 uvDimensions,
            Vector2 leftPixel, Vector2 bottomPixel, Vector3 offset, bool billboarded)
        {
            var sprite = new Sprite { client = client, width = width, height = height, lowerLeftUV = lowerLeftUV, uvDimensions = uvDimensions, billboarded = billboarded };
            sprites.Add(sprite);
            return sprite;
        }

        public void RemoveSprite(Sprite sprite)
        {
            sprites.Remove(sprite);
        }
    }
}
