using UnityEngine;

namespace Common
{
    /// <summary>
    /// A sprite animated from frames streamed in by id (blank art named after the id): while it
    /// plays, the renderer beside it shows the frames in turn at the frame rate, looping; stopped,
    /// it holds its frame.
    /// </summary>
    public class AnimatedStreamedSprite : MonoBehaviour
    {
        [SerializeField]
        private string[] frameIds = new string[0];

        [SerializeField]
        private float framesPerSecond = 12f;

        private SpriteRenderer spriteRenderer;
        private Sprite[] frames;
        private bool playing;
        private float frameTime;
        private int frameIndex;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        private void Awake()
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>() ?? gameObject.AddComponent<SpriteRenderer>();
            frames = new Sprite[frameIds.Length];
            for (int i = 0; i < frames.Length; i++)
            {
                frames[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                frames[i].name = frameIds[i];
            }
            ShowFrame();
        }

        private void Update()
        {
            if (!playing || frames.Length == 0)
            {
                return;
            }
            frameTime += UnityEngine.Time.deltaTime;
            float frameDuration = 1f / framesPerSecond;
            while (frameTime >= frameDuration)
            {
                frameTime -= frameDuration;
                frameIndex = (frameIndex + 1) % frameIds.Length;
                ShowFrame();
            }
        }

        private void ShowFrame()
        {
            if (frames.Length > 0)
            {
                spriteRenderer.sprite = frames[frameIndex];
            }
        }
    }
}
