/*
 * Drives the event panel. Prepare fills the header, text, icon and up to three option cards.
 * Opening the panel recycles earlier results, refreshes the option buttons, and triggers camera
 * shake for an earthquake. Selecting an option pays its costs, locks the cards, and starts a state
 * machine. That machine runs a timed resolution bar, rolls the outcome, applies and lists the
 * effects on success, then returns to idle. Update advances the machine every frame.
 */
using Common;
using Common.Fsm;
using Common.Signal;
using MEC;
using ShadowStar;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameEventUiHandler : SignalHandlerAcademiaComponent
    {
        private static readonly FloatGameVariable EVENT_RESOLUTION_DURATION = new FloatGameVariable("EventResolutionDuration");
        private static readonly BoolGameVariable EVENT_TESTING_ENABLED = new BoolGameVariable("EventTestingEnabled");
        private static readonly BoolGameVariable EVENTS_BROWSER_ENABLED = new BoolGameVariable("EventsBrowserEnabled");

        [SerializeField]
        private Text headerLabel = null;

        [SerializeField]
        private RawImage eventIcon = null;

        [SerializeField]
        private Text eventTextLabel = null;

        [SerializeField]
        private Transform resolvedEffectsParent = null;

        [SerializeField]
        private PrefabManager pool = null;

        [SerializeField]
        private GameObject resolutionRootView = null;

        [SerializeField]
        private Slider resolutionSlider = null;

        [SerializeField]
        private Button closeButton = null;

        [SerializeField]
        private EventOptionDisplay[] optionDisplays = null;

        /// <summary>
        /// Idle waits for START, Resolving runs the timed bar, and Done resolves the option and
        /// immediately returns to Idle.
        /// </summary>
        private readonly Fsm fsm = new Fsm("GameEventUiHandler", false);
        /// <summary>
        /// Effect rows shown after a successful outcome. They stay on screen until the next panel
        /// open recycles them.
        /// </summary>
        private readonly SimpleList<EventEffectDisplay> resolvedEffects = new SimpleList<EventEffectDisplay>(2); 

        private GameEvent.EventInstance eventInstance;
        private GameEvent.OptionInstance selectedOption;

        private const string IDLE = "Idle";
        private const string START = "Start";
        private const string FINISHED = "Finished";

        private FsmState idle;
        private CountdownTimer timer;

        private const string EARTHQUAKE = "Earthquake";

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(this.headerLabel);
            Assertion.AssertNotNull(this.eventIcon);
            Assertion.AssertNotNull(this.eventTextLabel);
            Assertion.AssertNotNull(this.resolvedEffectsParent);
            Assertion.AssertNotNull(this.pool);
            Assertion.AssertNotNull(this.resolutionRootView);
            Assertion.AssertNotNull(this.resolutionSlider);
            Assertion.AssertNotNull(this.closeButton);
            // Exactly three option cards are expected, and PrepareOptions fills them by index.
            Assertion.Assert(this.optionDisplays.Length == 3);

            GameObjectExtensions.Deactivate(this.resolutionRootView);

            this.PrepareFsm();

            this.AddSignalListener(GameSignals.DESERIALIZATION_DONE, this.OnDeserializationDone);
            this.AddSignalListener(GameSignals.OPEN_EVENT_PANEL, this.OnOpen);
            this.AddSignalListener(GameSignals.SELECT_EVENT_OPTION, this.OnEventOptionSelected);
        }

        private void PrepareFsm()
        {
            this.idle = this.fsm.AddState(IDLE);

            FsmState resolving = this.fsm.AddState("Resolving");
            FsmState done = this.fsm.AddState("Done");

            // On entering Resolving, the slider resets, the resolution view appears and the timer
            // restarts. On each update, the timer advances and FINISHED is sent once it has
            // elapsed.
            resolving.AddAction(new FsmDelegateAction(resolving, owner =>
            {
                this.resolutionSlider.value = 0.0f;
                GameObjectExtensions.Activate(this.resolutionRootView);
                this.ResetTimer();
            }, owner =>
            {
                this.timer.Update();
                if (this.timer.HasElapsed())
                {
                    owner.SendEvent(FINISHED);
                }

                // The slider is still set on the frame FINISHED is sent, and Done then forces it
                // to 1.
                this.resolutionSlider.value = this.timer.GetRatio();
            }));

            // Runs once on entering Done and leaves at once through FINISHED, so Done lasts a
            // single step before Idle.
            done.AddAction(new FsmDelegateAction(done, owner =>
            {
                this.resolutionSlider.value = 1.0f;
                this.ResolveOption();
                GameObjectExtensions.Deactivate(this.resolutionRootView);
                this.closeButton.interactable = true;
                // Counts as a completed event whichever way the roll went.
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("CompleteEvent"));
                owner.SendEvent(FINISHED);
            }));

            this.idle.AddTransition(START, resolving);
            resolving.AddTransition(FINISHED, done);
            done.AddTransition(FINISHED, this.idle);

            this.fsm.Start(IDLE);
        }

        /// <summary>
        /// The timer is created lazily, so the configured resolution duration is read only the
        /// first time. Later resolutions reuse that duration.
        /// </summary>
        private void ResetTimer()
        {
            if (this.timer == null)
            {
                this.timer = new CountdownTimer(EVENT_RESOLUTION_DURATION.Value, "UiTimeline");
            }

            this.timer.Reset();
        }

        private void ResolveOption()
        {
            GameEvent.OptionData data = this.selectedOption.Data;

            // Event testing forces a probability of 1. Otherwise the whole percentage is scaled,
            // e.g. 30 becomes 0.3.
            float outcomeProbability = EVENT_TESTING_ENABLED.Value ? 1.0f : (data.TrueOutcomeProbability / 100.0f);
            float rnd = Random.Range(0.0f, 1.0f);
            // Success means the roll is at or below the probability. For example, with 0.3, a roll
            // of 0.45 fails, shows the false outcome text, and applies no effects.
            if (rnd > outcomeProbability)
            {
                // failed
                this.eventTextLabel.text = LocalizationCenter.GetTranslation("Events/" + data.FalseOutcomeTextId);
                return;
            }

            // result
            this.eventTextLabel.text = LocalizationCenter.GetTranslation("Events/" + data.TrueOutcomeTextId);
            // Effects are applied and listed only on success. Costs were already paid when the
            // option was selected.
            this.selectedOption.ApplyEffects();
            this.ShowEffects();
        }

        private void ShowEffects()
        {
            int effectsCount = this.selectedOption.Effects.Count;
            for (int i = 0; i < effectsCount; ++i)
            {
                GameEvent.Effect effect = this.selectedOption.Effects[i];
                this.AddEffectDisplay(effect);
            }
        }

        private void AddEffectDisplay(GameEvent.Effect effect)
        {
            // The key passed to Request must name the effect prefab in the pool. Rows go under the
            // resolution area and are tracked for recycling on the next open.
            GameObject display = this.pool.Request("EventEffectDisplay");
            display.transform.SetParent(this.resolvedEffectsParent);
            display.transform.localScale = VectorUtils.ONE;

            EventEffectDisplay effectDisplay = display.GetComponent<EventEffectDisplay>();
            effectDisplay.Init(effect);
            this.resolvedEffects.Add(effectDisplay);
        }

        /// <summary>
        /// Must run before the panel opens, because OnOpen and the option refresh read the stored
        /// event instance.
        /// </summary>
        public void Prepare(GameEvent.EventInstance eventInstance)
        {
            this.eventInstance = eventInstance;
            this.headerLabel.text = LocalizationCenter.GetTranslation("Events/" + this.eventInstance.Data.NameId);
            this.eventTextLabel.text = LocalizationCenter.GetTranslation("Events/" + this.eventInstance.Data.DescriptionId);
            
            this.PrepareEventIcon();
            this.PrepareOptions();
        }

        private void PrepareEventIcon()
        {
            // With no icon id, the image keeps whatever texture it had before.
            if (string.IsNullOrEmpty(this.eventInstance.Data.IconId))
            {
                return;
            }

            Texture2D icon = StreamingTexturePool.RequestTexture(this.eventInstance.Data.IconId);
            this.eventIcon.texture = icon;
            // Resets the UV rect so the whole requested texture is shown.
            this.eventIcon.uvRect = new Rect(0, 0, 1, 1);
        }

        private void PrepareOptions()
        {
            // The first Count cards are shown and filled, and the rest are hidden. More than three
            // options would run past the card array.
            int choicesCount = this.eventInstance.Options.Count;
            
            for (int i = 0; i < choicesCount; ++i)
            {
                this.optionDisplays[i].gameObject.Activate();
                this.optionDisplays[i].Init(this.eventInstance.Options[i]);
            }
            
            for (int i = choicesCount; i < this.optionDisplays.Length; ++i)
            {
                this.optionDisplays[i].gameObject.Deactivate();
            }
        }

        /// <summary>
        /// Restarts the machine in Idle after a load, so a resolution that was running at save time
        /// does not carry over.
        /// </summary>
        private void OnDeserializationDone(ISignalParameters parameters)
        {
            this.fsm.Start(IDLE);
        }

        private void OnOpen(ISignalParameters parameters)
        {
            // The close button is usable during an event only when the events browser is enabled.
            // Done enables it after resolution.
            this.closeButton.interactable = EVENTS_BROWSER_ENABLED.Value;

            for (int i = 0; i < this.resolvedEffects.Count; i++)
            {
                this.resolvedEffects[i].Recycle();
            }

            this.resolvedEffects.Clear();

            // Costs and requirements may have changed since Prepare, so every card re-checks
            // whether it is clickable.
            this.UpdateOptionsButtonState();

            // Earthquake events are recognised by their name id and additionally shake the camera
            // and raise the earthquake signal.
            if (EARTHQUAKE.EqualsFast(this.eventInstance.Data.NameId))
            {
                GameSignals.SHAKE_CAMERA.Dispatch(new ShakeCamera(EARTHQUAKE));
                GameSignals.EARTHQUAKE.Dispatch();
            }
        }

        private void UpdateOptionsButtonState()
        {
            if (this.eventInstance == null)
            {
                return;
            }

            int count = this.eventInstance.Options.Count;
            for (int i = 0; i < count; ++i)
            {
                this.optionDisplays[i].UpdateButtonState();
            }
        }

        private void OnEventOptionSelected(ISignalParameters parameters)
        {
            // A missing or wrongly typed parameter results in null, and the selection is then
            // ignored.
            this.selectedOption = parameters.GetParameter("SelectedOption") as GameEvent.OptionInstance;

            if (this.selectedOption == null)
            {
                return;
            }

            Assertion.Assert(this.selectedOption.CanAfford);
            // Costs are paid as soon as the option is chosen, before the outcome roll.
            this.selectedOption.PayCosts();
            // Every card is disabled, and only the card holding the chosen option gets its enabled
            // colours back.
            for (int i = 0; i < this.optionDisplays.Length; ++i)
            {
                EventOptionDisplay display = this.optionDisplays[i];
                display.DisableButton();

                if (display.Option == this.selectedOption)
                {
                    display.MarkAsSelected();
                }
            }

            // Selection is only expected while idle. START starts the timed resolution.
            Assertion.Assert(this.fsm.GetCurrentState() == this.idle);
            this.fsm.SendEvent(START);
        }

        private void Update()
        {
            this.fsm.Update();
        }
    }
}
