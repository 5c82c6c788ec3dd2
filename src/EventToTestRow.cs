/*
 * Shows one event as a row in the events browser, with its id and translated name as the header
 * and its translated description below. Clicking the row's button asks for that event to be opened
 * by its integer id. The browser reads Header and Description for sorting and filtering.
 */
using Common;
using Common.Xml;
using Game;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Game
{
    public class EventToTestRow : MonoBehaviour
    {
        [SerializeField]
        private Text headerLabel = null;

        [SerializeField]
        private Text descriptionLabel = null;

        [SerializeField]
        private Button openButton = null;

        private SwarmItem swarm;
        /// <summary>
        /// Wrapped in Maybe and filled only by Init, so OpenEvent relies on Init having run before
        /// the button is clicked.
        /// </summary>
        private Maybe<GameEvent.EventData> eventData;
        private string header;
        private string description;

        private void Awake()
        {
            Assertion.AssertNotNull(this.headerLabel);
            Assertion.AssertNotNull(this.descriptionLabel);
            Assertion.AssertNotNull(this.openButton);

            this.swarm = this.GetRequiredComponent<SwarmItem>();

            this.openButton.onClick.AddListener(this.OpenEvent);
        }

        public void Init(GameEvent.EventData eventData)
        {
            this.eventData = new Maybe<GameEvent.EventData>(eventData);

            string translatedName = LocalizationCenter.GetTranslation("Events/" + this.eventData.Value.Id);
            // The header is the raw id followed by the translated name, e.g. "Flood - Flash
            // Flood". The browser sorts on this string.
            this.header = this.eventData.Value.Id + " - " + translatedName;
            this.headerLabel.text = this.header;

            this.description = LocalizationCenter.GetTranslation("Events/" + this.eventData.Value.DescriptionId);
            this.descriptionLabel.text = this.description;
        }

        public void Recycle()
        {
            this.swarm.Recycle();
        }

        /// <summary>
        /// Dispatches the event's integer id, not the row itself.
        /// </summary>
        private void OpenEvent()
        {
            GameSignals.OPEN_EVENT.Dispatch(this.eventData.Value.IntId);
        }

        public string Header
        {
            get
            {
                return this.header;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }
    }
}
