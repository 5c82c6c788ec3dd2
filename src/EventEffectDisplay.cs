/*
 * Shows one effect of an event as an icon and a coloured label, and goes back to its pool through
 * Recycle. Both the option views and the resolution panel request it from a pool and call Init
 * with an effect.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class EventEffectDisplay : AcademiaComponent
    {
        [SerializeField]
        private Image icon = null;

        [SerializeField]
        private Text label = null;

        [SerializeField]
        private SpriteDictionary iconsDictionary = null;

        private SwarmItem swarm;

        private void Awake()
        {
            Assertion.AssertNotNull(this.icon);
            Assertion.AssertNotNull(this.label);
            Assertion.AssertNotNull(this.iconsDictionary);

            this.swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(GameEvent.Effect effect)
        {
            // Unlike the cost display, the image stays active even when the dictionary yields no
            // sprite for the key.
            this.icon.sprite = this.iconsDictionary.Get(effect.Icon);
            this.label.text = effect.Text;
            this.label.color = effect.TextColor;
        }

        public void Recycle()
        {
            this.swarm.Recycle();
        }
    }
}
