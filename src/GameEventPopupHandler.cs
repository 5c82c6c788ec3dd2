/*
 * Runs the event notice popup. Open slides it in, shows the prestige loss for ignoring, and starts
 * a countdown on the world timeline. Each frame while it is open, the slider and time label are
 * updated. When the countdown runs out, the popup ignores the event by itself. Accept and Ignore
 * both close the popup and then dispatch their own event signal, and Ignore also reports an
 * achievement step.
 */
using System;
using Common;
using MEC;
using ShadowStar;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game
{
    public class GameEventPopupHandler : AcademiaComponent
    {
        private static readonly IntGameVariable EVENT_POPUP_WAIT_DURATION = new IntGameVariable("EventPopupWaitDuration");
        private static readonly IntGameVariable IGNORE_EVENT_PRESTIGE_DAMAGE = new IntGameVariable("IgnoreEventPrestigeDamage");

        [SerializeField]
        private Slider timerSlider = null;

        [SerializeField]
        private Text timeLabel = null;

        [SerializeField]
        private Animation cachedAnimation = null;

        [SerializeField]
        private Text prestigeDamageLabel = null;

        private CountdownTimer timer;
        /// <summary>
        /// Gates Update and Ignore, so a countdown that ends after Close does not ignore the event
        /// again.
        /// </summary>
        private bool opened;
        private Transform cachedTransform;

        private int previousTime = 0;

        private const string REDUCE_PRESTIGE_LOSS_RESEARCH = "ReducePrestigeLoss";

        private void Awake()
        {
            Assertion.AssertNotNull(this.timerSlider);
            Assertion.AssertNotNull(this.timeLabel);
            Assertion.AssertNotNull(this.cachedAnimation);
            Assertion.AssertNotNull(this.prestigeDamageLabel);

            this.cachedTransform = this.transform;
            // Created with a placeholder one-second duration. Open resets it to the configured
            // wait duration.
            this.timer = new CountdownTimer(1.0f, "WorldTimeline");
        }

        private void Update()
        {
            if (!this.opened)
            {
                return;
            }

            this.timer.Update();
            // The frame on which the countdown elapses triggers Ignore instead of a label update.
            if (this.timer.HasElapsed())
            {
                this.Ignore();
            }
            else
            {
                this.UpdateTimeLabel();
                this.timerSlider.value = this.timer.GetRatio();
            }
        }

        private void UpdateTimeLabel()
        {
            // Shows 60 minus the seconds polled so far. For example, 15 polled seconds give 45,
            // shown as "0:45".
            int displayed = 60 - (int) this.timer.GetPolledTime();

            if (this.previousTime == displayed)
            {
                return;
            }

            int displayedMinutes = displayed / 60;
            int displayedSeconds = displayed >= 60 ? 0 : displayed;

            this.timeLabel.text = string.Format("{0}:{1:00}", displayedMinutes.ToString(), displayedSeconds.ToString());
        }

        public void Open()
        {
            this.opened = true;
            this.timerSlider.value = 0.0f;
            this.previousTime = 0;
            // Timer and display state are reset before the popup is shown, so a reopened popup
            // starts a fresh countdown.
            this.timer.Reset(EVENT_POPUP_WAIT_DURATION.Value);

            int ignoreDamage = GameEventsHandler.GET_IGNORE_DAMAGE.Execute();

            // While the ReducePrestigeLoss research is still locked, the full ignore damage is
            // shown. Once it is unlocked, a loss of 1 is shown.
            int prestigeLossToShow = ResearchUtils.IsLocked(REDUCE_PRESTIGE_LOSS_RESEARCH)
                ? ignoreDamage
                : 1;

            // The amount is negated so the label reads as a loss.
            this.prestigeDamageLabel.text = TextUtils.AsCommaSeparated(-prestigeLossToShow);

            this.cachedAnimation.Play("SlideInPopup");
        }

        public void Accept()
        {
            this.Close();
            GameSignals.ACCEPT_EVENT.Dispatch();
        }

        public void Ignore()
        {
            if (!this.opened)
            {
                return;
            }

            // The achievement step is sent before closing. It is sent only when the popup was
            // open, whether the player ignored the event or the countdown ran out.
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("IgnoreEvent"));

            this.Close();
            GameSignals.IGNORE_EVENT.Dispatch();
        }

        public void Close()
        {
            this.cachedAnimation.Play("SlideOutPopup");
            this.opened = false;
        }

        /// <summary>
        /// Moves the popup far off-screen on the x axis without deactivating it.
        /// </summary>
        public void Hide()
        {
            UnityEngine.Vector3 pos = this.cachedTransform.position;
            pos.x = -100.0f;
            this.cachedTransform.position = pos;
        }
    }
}
