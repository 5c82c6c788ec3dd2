/*
 * Shows one cost of an event option as an icon and a coloured label, and returns itself to its
 * pool when the owning option view is rebuilt. EventOptionDisplay requests it from a pool, calls
 * Init with a cost, and later calls Recycle.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class EventCostDisplay : AcademiaComponent
    {
        [SerializeField]
        private Image icon = null;

        [SerializeField]
        private Text label = null;

        [SerializeField]
        private SpriteDictionary iconsDictionary = null;

        private SwarmItem swarm;

        /// <summary>
        /// Fetches the required SwarmItem once, so Recycle can hand the object back to its pool
        /// without looking it up again.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(this.icon);
            Assertion.AssertNotNull(this.label);
            Assertion.AssertNotNull(this.iconsDictionary);

            this.swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(GameEvent.Cost cost)
        {
            // The sprite is looked up by the cost's icon key, and the image is hidden when that
            // lookup yields null, so a cost with no matching sprite shows only its text.
            Sprite iconSprite = this.iconsDictionary.Get(cost.Icon);
            this.icon.sprite = iconSprite;
            this.icon.gameObject.SetActive(iconSprite != null);
            
            this.label.text = cost.Text;
            this.label.color = cost.TextColor;
        }

        public void Recycle()
        {
            this.swarm.Recycle();
        }
    }
}
