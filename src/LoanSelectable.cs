/*
 * One loan offer toggle in the bank grid. Init binds an offer and a toggle group; Select turns the
 * toggle on, and the ToggleValue setter, when given true, dispatches the offer as SET_LOAN.
 * UpdateState locks the toggle and shows a prestige tooltip when prestige falls short, and clears
 * it otherwise.
 */
namespace Game {
    using Common;
    using UnityEngine;
    using UnityEngine.UI;

    public class LoanSelectable : AcademiaComponent {

        [SerializeField]
        private Text amountLabel;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private SetGraphicColorOnToggle colorSetter;
        [SerializeField]
        private PointerFollowingTooltipDispatcher tooltipDispatcher;

        private LoanItem loanItem;

        /// <summary>
        /// Formatted text with one parameter, filled in with the required prestige by UpdateState.
        /// </summary>
        private readonly LocalizedFormattedText tooltipText = new LocalizedFormattedText("MustHaveXPrestigeToUnlock", 1);

        private int currentPrestige;

        private void Awake() {
            Assertion.AssertNotNull(this.amountLabel);
            Assertion.AssertNotNull(this.toggle);
            Assertion.AssertNotNull(this.colorSetter);
            Assertion.AssertNotNull(this.tooltipDispatcher);
        }

        public void Init(LoanItem loanItem, ToggleGroup group) {
            this.loanItem = loanItem;
            this.amountLabel.text = "$" + TextUtils.AsCommaSeparated(this.loanItem.Amount);
            this.toggle.group = group;
            // Copies the toggle's current state to the colour setter so the colours match from the
            // start.
            this.colorSetter.ToggleValue = this.toggle.isOn;
        }

        public void Select() {
            this.toggle.isOn = true;
        }

        public bool IsSelected {
            get { return this.toggle.isOn; }
        }

        public int LoanAmount {
            get { return this.loanItem.Amount; }
        }

        /// <summary>
        /// Only a true value sends the offer; turning off sends nothing, so the last chosen offer
        /// stays pending in LoanHandler.
        /// </summary>
        public bool ToggleValue {
            set {
                if(value) {
                    GameSignals.SET_LOAN.Dispatch(new SetLoan(this.loanItem.Amount, this.loanItem.InterestRate));
                }
            }
        }

        public float InterestRate {
            get { return this.loanItem.InterestRate; }
        }

        /// <summary>
        /// Uses the prestige stored by the last UpdateState; before any call that value is 0, so
        /// only offers needing 0 prestige or less count as available.
        /// </summary>
        public bool IsAvailable {
            get { return this.currentPrestige >= this.loanItem.PrestigeRequirement ; }
        }

        public void UpdateState(int currentPrestige) {
            this.currentPrestige = currentPrestige;
            var available = this.IsAvailable;
            this.toggle.interactable = available;
            if(available) {
                this.tooltipDispatcher.Clear();
            }
            else {
                // A requirement of 5000 is passed as the comma-separated text of that number, for
                // example 5,000.
                this.tooltipText.SetParameter(0, TextUtils.AsCommaSeparated(this.loanItem.PrestigeRequirement));
                var tooltipTextTranslation = LocalizationCenter.GetTranslation("BankLoanRequirement");
                this.tooltipDispatcher.InitWithTranslation(tooltipTextTranslation, this.tooltipText.ToString());
            }
        }

    }

}
