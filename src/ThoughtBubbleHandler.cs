using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shows what a character thinks: a bubble with the thought's icon over its head, for a few
    /// seconds of world time.
    /// </summary>
    public class ThoughtBubbleHandler : AcademiaComponent
    {
        private const float DURATION = 3f;

        [SerializeField]
        private GameObject bubble;

        [SerializeField]
        private SpriteRenderer icon;

        [SerializeField]
        private SpriteDictionary thoughtIcons;

        private readonly WorldDurationTimer timer = new WorldDurationTimer();

        private void Awake()
        {
            Assertion.AssertNotNull(bubble);
            Assertion.AssertNotNull(icon);
            Assertion.AssertNotNull(thoughtIcons);
            bubble.SetActive(false);
        }

        public override void ResetStates()
        {
            bubble.SetActive(false);
        }

        /// <summary>
        /// Shows the thought; unless it is forced, not while another one shows.
        /// </summary>
        public void Show(string thoughtId, bool force)
        {
            if (!force && bubble.activeSelf)
            {
                return;
            }
            ForceShow(thoughtId);
        }

        /// <summary>
        /// Shows the thought at once, in place of any thought showing, for the whole duration.
        /// </summary>
        public void ForceShow(string thoughtId)
        {
            Sprite thoughtIcon = thoughtIcons.Get(thoughtId);
            Assertion.AssertNotNull(thoughtIcon, "Thought " + thoughtId);
            icon.sprite = thoughtIcon;
            bubble.SetActive(true);
            timer.Reset(DURATION);
        }

        private void Update()
        {
            if (!bubble.activeSelf)
            {
                return;
            }
            timer.Update();
            if (timer.HasElapsed)
            {
                bubble.SetActive(false);
            }
        }
    }
}
