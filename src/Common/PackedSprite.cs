using UnityEngine;

namespace Common
{
    /// <summary>
    /// A sprite of the game's packed sprite sheets, shown by id on the renderer beside it. The
    /// art is a blank placeholder named after the id.
    /// </summary>
    public class PackedSprite : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// Where the sprite hangs from, as a fraction of its size.
        /// </summary>
        public Vector2 Pivot { get; set; }

        /// <summary>
        /// Makes the renderer that shows the sprite, once.
        /// </summary>
        public void Prepare()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = gameObject.GetComponent<SpriteRenderer>() ?? gameObject.AddComponent<SpriteRenderer>();
            }
        }

        /// <summary>
        /// Stops drawing the sprite; Show draws it again.
        /// </summary>
        public void Hide()
        {
            Prepare();
            spriteRenderer.enabled = false;
        }

        public void Show()
        {
            Prepare();
            spriteRenderer.enabled = true;
        }

        public void Change(string spriteId)
        {
            Prepare();
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Pivot);
            sprite.name = spriteId;
            spriteRenderer.sprite = sprite;
        }
    }
}
