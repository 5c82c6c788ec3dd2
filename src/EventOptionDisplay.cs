/*
 * Builds one selectable option card of an event popup: its description, success chance, pooled
 * cost and effect rows, an enabled or disabled look, and a tooltip listing unmet requirements.
 * Init takes an option instance, recycles the rows left over from the previous use, and requests
 * fresh ones from the pool. Clicking the button puts the option into a shared selection signal,
 * which the event UI handler consumes. That handler then calls DisableButton, MarkAsSelected and
 * UpdateButtonState from outside.
 */
using System.Collections.Generic;
using System.Text;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class EventOptionDisplay : AcademiaComponent
    {
        [SerializeField]
        private PrefabManager pool = null;

        [SerializeField]
        private PointerFollowingTooltipDispatcher tooltipDispatcher = null;

        [SerializeField]
        private Transform costsParent = null;

        [SerializeField]
        private Text optionLabel = null;

        [SerializeField]
        private Text chanceLabel = null;

        [SerializeField]
        private Transform effectsParent = null;

        [SerializeField]
        private Button button = null;

        [SerializeField]
        private Image headerBackground = null;

        [SerializeField]
        private Image bodyBackground = null;

        /// <summary>
        /// Holds the pooled rows currently parented under this card, so they can be recycled before
        /// the card is refilled.
        /// </summary>
        private readonly SimpleList<EventCostDisplay> costDisplays = new SimpleList<EventCostDisplay>(1);
        private readonly SimpleList<EventEffectDisplay> effectDisplays = new SimpleList<EventEffectDisplay>(1); 
        /// <summary>
        /// Template with one parameter, filled with the percentage text on each Init.
        /// </summary>
        private readonly LocalizedFormattedText chanceText = new LocalizedFormattedText("Events/ChancePercentage", 1);
        /// <summary>
        /// Reused buffer for the tooltip text, cleared at the start of each rebuild.
        /// </summary>
        private readonly StringBuilder tooltipText = new StringBuilder();

        [SerializeField]
        private Color headerEnabledColor = ColorUtils.WHITE;

        [SerializeField]
        private Color bodyEnabledColor = ColorUtils.WHITE;

        [SerializeField]
        private Color headerDisabledColor = ColorUtils.WHITE;

        [SerializeField]
        private Color bodyDisabledColor = ColorUtils.WHITE;

        /// <summary>
        /// Stays null until the first Init, and UpdateButtonState returns early while it is null.
        /// </summary>
        private GameEvent.OptionInstance option;

        private void Awake()
        {
            Assertion.AssertNotNull(this.pool);
            Assertion.AssertNotNull(this.tooltipDispatcher);
            Assertion.AssertNotNull(this.costsParent);
            Assertion.AssertNotNull(this.costsParent);
            Assertion.AssertNotNull(this.optionLabel);
            Assertion.AssertNotNull(this.chanceLabel);
            Assertion.AssertNotNull(this.effectsParent);
            Assertion.AssertNotNull(this.button);
            Assertion.AssertNotNull(this.headerBackground);
            Assertion.AssertNotNull(this.bodyBackground);

            // Registered once here, so every click on the card selects whichever option the latest
            // Init stored.
            this.button.onClick.AddListener(this.SelectEvent);
        }

        public void Init(GameEvent.OptionInstance option)
        {
            this.option = option;

            // An option without a description id shows a fixed placeholder instead of a
            // translation lookup.
            if (string.IsNullOrEmpty(option.Data.DescriptionId))
            {
                this.optionLabel.text = "(none)";
            }
            else
            {
                this.optionLabel.text = LocalizationCenter.GetTranslation("Events/" + option.Data.DescriptionId);
            }

            this.UpdateCostDisplays();
            // Probability is stored as a whole percentage and scaled to a fraction, e.g. 75
            // becomes 0.75 before being formatted as percent text.
            this.chanceText.SetParameter(0, TextUtils.ToPercentText(option.Data.TrueOutcomeProbability / 100.0f));
            this.chanceLabel.text = this.chanceText.ToString();

            // Effects are rebuilt before the button state and tooltip, and those two read the same
            // stored option.
            this.UpdateEffectDisplays();
            this.UpdateButtonState();
            this.UpdateTooltip();
        }

        private void UpdateCostDisplays()
        {
            // Recycling first keeps rows from a previous Init from piling up when the card is
            // reused for another option.
            this.ClearCostDisplays();

            int costsCount = option.Costs.Count;
            for (int i = 0; i < costsCount; ++i)
            {
                GameEvent.Cost cost = option.Costs[i];
                this.PrepareCostDisplay(cost);
            }
        }

        /// <summary>
        /// Each row returns itself to the pool, and then the list is emptied so the rows are not
        /// recycled a second time.
        /// </summary>
        private void ClearCostDisplays()
        {
            for (int i = 0; i < this.costDisplays.Count; i++)
            {
                this.costDisplays[i].Recycle();
            }

            this.costDisplays.Clear();
        }

        private void PrepareCostDisplay(GameEvent.Cost cost)
        {
            // The key passed to Request must name the cost prefab in the pool. Scale is reset to
            // one after reparenting so the row keeps its authored size under this parent.
            GameObject display = this.pool.Request("EventCostDisplay");
            display.transform.SetParent(this.costsParent);
            display.transform.localScale = VectorUtils.ONE;

            EventCostDisplay costDisplay = display.GetComponent<EventCostDisplay>();
            costDisplay.Init(cost);
            this.costDisplays.Add(costDisplay);
        }

        private void UpdateEffectDisplays()
        {
            this.ClearEffectDisplays();

            int effectsCount = option.Effects.Count;
            for (int i = 0; i < effectsCount; ++i)
            {
                GameEvent.Effect effect = option.Effects[i];
                this.PrepareEffectDisplay(effect);
            }
        }

        private void ClearEffectDisplays()
        {
            for (int i = 0; i < this.effectDisplays.Count; i++)
            {
                this.effectDisplays[i].Recycle();
            }
            
            this.effectDisplays.Clear();
        }

        private void PrepareEffectDisplay(GameEvent.Effect effect)
        {
            // Same pattern as the cost rows: request the row by prefab key, reparent it, reset its
            // scale, fill it, and track it for the next clear.
            GameObject display = this.pool.Request("EventEffectDisplay");
            display.transform.SetParent(this.effectsParent);
            display.transform.localScale = VectorUtils.ONE;

            EventEffectDisplay effectDisplay = display.GetComponent<EventEffectDisplay>();
            effectDisplay.Init(effect);
            this.effectDisplays.Add(effectDisplay);
        }

        /// <summary>
        /// The option is clickable only when it both passed its requirements and can be afforded.
        /// Otherwise it gets the disabled colours and a non-interactable button.
        /// </summary>
        public void UpdateButtonState()
        {
            if (this.option == null)
            {
                return;
            }

            if (this.option.PassedRequirements && this.option.CanAfford)
            {
                this.EnableButton();
            }
            else
            {
                this.DisableButton();
            }
        }

        /// <summary>
        /// Joins the unmet-text of every failing requirement, with a blank line between entries.
        /// For example, two unmet requirements give "A\r\n\r\nB".
        /// </summary>
        private void UpdateTooltip()
        {
            Assertion.AssertNotNull(this.option);

            IReadOnlyList<GameEvent.Requirement> requirements = this.option.Requirements;

            this.tooltipText.Clear();
            bool isFirst = true;
            bool hasUnmetRequirement = false;
            int requirementsCount = requirements.Count;
            for (int i = 0; i < requirementsCount; ++i)
            {
                GameEvent.Requirement requirement = requirements[i];

                if (!requirement.IsMet())
                {
                    // The first entry gets no leading separator, and every later one is preceded
                    // by two CRLF pairs.
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        this.tooltipText.Append('\r').Append('\n').Append('\r').Append('\n');
                    }

                    this.tooltipText.Append(requirement.UnmetText);
                    hasUnmetRequirement = true;
                }
            }

            // When every requirement is met, the dispatcher is given nulls so the card shows no
            // failure tooltip.
            if (!hasUnmetRequirement)
            {
                this.tooltipDispatcher.InitWithTranslation(null, null);

                return;
            }

            // The translated failure heading is passed as the first argument and the collected
            // requirement lines as the second.
            string translationKey = LocalizationCenter.GetTranslation("Events/FailedRequirements");
            this.tooltipDispatcher.InitWithTranslation(translationKey, this.tooltipText.ToString());
        }
        
        private void SelectEvent()
        {
            // The signal object is shared, so old parameters are cleared before this option is
            // attached. The parameter key must match the one GameEventUiHandler reads.
            Signal signal = GameSignals.SELECT_EVENT_OPTION;
            signal.ClearParameters();
            signal.AddParameter("SelectedOption", this.option);
            signal.Dispatch();
        }

        public void EnableButton()
        {
            this.button.interactable = true;
            this.headerBackground.color = this.headerEnabledColor;
            this.bodyBackground.color = this.bodyEnabledColor;
        }

        public void DisableButton()
        {
            this.button.interactable = false;
            this.headerBackground.color = this.headerDisabledColor;
            this.bodyBackground.color = this.bodyDisabledColor;
        }

        /// <summary>
        /// Restores the enabled colours but leaves the button non-interactable, so the chosen card
        /// stands out while no card can be clicked again.
        /// </summary>
        public void MarkAsSelected()
        {
            this.headerBackground.color = this.headerEnabledColor;
            this.bodyBackground.color = this.bodyEnabledColor;
        }
        
        public GameEvent.OptionInstance Option
        {
            get
            {
                return this.option;
            }
        }
    }
}
