/*
 * Runs the bank loan panel and the loan's lifecycle. Choosing an offer sends SET_LOAN, which fixes
 * the principal, the rate and the amount owed (principal plus interest, floored); APPLY_LOAN then
 * credits the principal and marks the loan active. Repayments come from the pay slider on PAY_LOAN
 * and from a rounded daily payment on each CASHFLOW_PROCESSED, all adding to paidAmount until it
 * reaches amountOwed, when Reset clears the loan and reselects the first offer. The loan expense
 * signal is updated after each change, and the persisted properties restore the state on load
 * after DESERIALIZATION_STARTED has reset it.
 */
namespace Game {
    using Common;
    using Common.Signal;
    using MEC;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using System.Xml;
    using Common.Xml;
    using System;

    public class LoanHandler : SignalHandlerAcademiaComponent {

        [SerializeField]
        private LoanData loanData;
        [SerializeField]
        private PrefabManager pool;
        [SerializeField]
        private RectTransform loansGrid;
        [SerializeField]
        private ToggleGroup loanSelectionGroup;
        [SerializeField]
        private Text loanAmountValue;
        [SerializeField]
        private Text interestValue;
        [SerializeField]
        private Text amountOwedValue;
        [SerializeField]
        private Text dailyPaymentValue;
        [SerializeField]
        private Text loanBalanceValue;
        [SerializeField]
        private Slider paySlider;
        [SerializeField]
        private InputField payAmountField;
        [SerializeField]
        private Button borrowButton;
        [SerializeField]
        private GameObject[] loanActiveObjects;
        [SerializeField]
        private GameObject[] loanInactiveObjects;
        /// <summary>
        /// Principal, rate and total owed of the pending offer, or of the active loan once
        /// APPLY_LOAN runs; SetLoan ignores new offers while a loan is active.
        /// </summary>
        [SerializeField]
        private int loanAmount;
        [SerializeField]
        private float interestRate;
        [SerializeField]
        private int amountOwed;
        /// <summary>
        /// Sum of manual and daily payments since the loan was taken; RemainingPayment is
        /// amountOwed minus this.
        /// </summary>
        [SerializeField]
        private int paidAmount;
        [SerializeField]
        private bool loanActive;

        private bool isOpened;
        /// <summary>
        /// Share of the remaining balance paid each day; starts from the DailyLoanPaymentRate game
        /// variable, can be overridden through SET_DAILY_LOAN_PAYMENT_RATE and is restored by
        /// REVERT_DAILY_LOAN_PAYMENT_RATE.
        /// </summary>
        private float dailyLoanPaymentRate;

        private readonly SimpleList<LoanSelectable> selectables = new SimpleList<LoanSelectable>();
        private readonly StringBuilder payAmountText = new StringBuilder();

        private static readonly FloatGameVariable DEFAULT_DAILY_LOAN_PAYMENT_RATE = new FloatGameVariable("DailyLoanPaymentRate");
        private static readonly FloatGameVariable LOAN_INTEREST = new FloatGameVariable("LoanInterest");

        private static readonly INotificationFocusResolver NOTIFICATION_FOCUS_RESOLVER = new DispatchSignalFocusResolver(
            GameSignals.TOGGLE_ON_BANK_LOAN);

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(LoanHandler));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(LoanHandler));

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull(this.loanData);
            Assertion.AssertNotNull(this.pool);
            Assertion.AssertNotNull(this.loansGrid);
            Assertion.AssertNotNull(this.loanSelectionGroup);
            Assertion.AssertNotNull(this.loanAmountValue);
            Assertion.AssertNotNull(this.interestValue);
            Assertion.AssertNotNull(this.amountOwedValue);
            Assertion.AssertNotNull(this.dailyPaymentValue);
            Assertion.AssertNotNull(this.loanBalanceValue);
            Assertion.AssertNotNull(this.paySlider);
            Assertion.AssertNotNull(this.payAmountField);
            Assertion.AssertNotNull(this.borrowButton);

            // Slider values are shown as whole dollars, truncated by the int cast, so 1234.7 is
            // shown as 1,234 with a "$" in front.
            this.paySlider.onValueChanged.AddListener(value => {
                this.payAmountText.Clear();
                this.payAmountText.Append('$').Append(TextUtils.AsCommaSeparated((int)value));
                this.payAmountField.text = this.payAmountText.ToString();
            });

            this.dailyLoanPaymentRate = DEFAULT_DAILY_LOAN_PAYMENT_RATE.Value;

            this.interestValue.text = TextUtils.ToPercentText(LOAN_INTEREST.Value);

            // The offer grid is filled on a later frame through the MEC coroutine; UpdateDisplay
            // and Reset index selectables[0], so they need that list to be filled first.
            Timing.RunCoroutine(this.PrepareLoanSelectionLater());

            this.AddSignalListener(GameSignals.OPEN_BANK_LOAN, this.OnOpen);
            this.AddSignalListener(GameSignals.CLOSE_BANK_LOAN, this.OnClose);
            this.AddSignalListener(GameSignals.APPLY_LOAN, this.ApplyLoan);
            this.AddSignalListener(GameSignals.PAY_LOAN, this.PayLoan);
            this.AddSignalListener(GameSignals.CASHFLOW_PROCESSED, this.OnCashflowProcessed);
            this.AddSignalListener(GameSignals.REVERT_DAILY_LOAN_PAYMENT_RATE, this.RevertDailyLoanPaymentRate);
            this.AddSignalListener(GameSignals.CLOSE_ALL_PANELS, this.OnCloseAllPanels);
            this.AddSignalListener(GameSignals.DESERIALIZATION_STARTED, this.Reset);

            GameSignals.SET_LOAN.AddListener(this.SetLoan);
            GameSignals.SET_DAILY_LOAN_PAYMENT_RATE.AddListener(this.SetDailyLoanPaymentRate);

            GameQueries.HAS_ACTIVE_LOAN.RegisterProvider(a => this.loanActive);
            // Both queries report 0 when no loan is active or while the "MoneyManager" research is
            // locked; otherwise this one gives the remaining balance and the next gives the total
            // owed.
            GameQueries.GET_REMAINING_UNPAID_LOAN_AMOUNT.RegisterProvider(a =>
                this.loanActive ? ResearchUtils.IsLocked("MoneyManager")
                    ? 0
                    : this.RemainingPayment
                : 0);
            GameQueries.GET_LOAN_AMOUNT_OWED.RegisterProvider(a =>
                this.loanActive ? ResearchUtils.IsLocked("MoneyManager")
                    ? 0
                    : this.amountOwed
                : 0);
        }

        private IEnumerator<float> PrepareLoanSelectionLater() {
            yield return 0f;
            this.PrepareLoanSelection();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameSignals.SET_LOAN.RemoveListener(this.SetLoan);
        }

        private void PrepareLoanSelection() {
            for(int i = 0; i < this.loanData.Items.Count; i++) {
                var item = this.loanData.Items[i];
                this.PrepareSelectable(item);
            }
        }

        private void PrepareSelectable(LoanItem item) {
            var go = this.pool.Request("LoanSelectable");
            go.transform.SetParent(this.loansGrid);
            go.transform.localScale = VectorUtils.ONE;
            var loanSelectable = go.GetRequiredComponent<LoanSelectable>();
            loanSelectable.Init(item, this.loanSelectionGroup);
            this.selectables.Add(loanSelectable);
        }

        private void OnOpen(ISignalParameters parameters) {
            this.isOpened = true;
            this.UpdateDisplay();
            this.UpdateLabels();
            this.UpdateSelectableStates();
        }

        private void OnClose(ISignalParameters parameters) {
            this.isOpened = false;
        }

        private void UpdateDisplay() {
            // An active loan shows the balance view and puts the slider at 1; with no loan, the
            // offer views are shown and the first offer is selected.
            if(this.loanActive) {
                SetActive(this.loanActiveObjects, true);
                SetActive(this.loanInactiveObjects, false);
                this.UpdateActiveLoanView();
                this.paySlider.value = 1f;
            }
            else {
                SetActive(this.loanActiveObjects, false);
                SetActive(this.loanInactiveObjects, true);
                this.selectables[0].Select();
            }
        }

        private void UpdateActiveLoanView() {
            // Shows the remaining balance over the total: owing 12,000 with 3,000 paid reads
            // "$9,000/$12,000".
            this.loanBalanceValue.text = "$" + TextUtils.AsCommaSeparated(this.RemainingPayment) + "/$" + TextUtils.AsCommaSeparated(this.amountOwed);
            this.UpdateAmountOwedLabel();
            this.UpdateDailyPaymentLabel();
            this.UpdatePaySlider();
        }
        private void UpdatePaySlider() {
            // The slider can pay at most the smaller of the balance and current funds, never below
            // 0. With 9,000 remaining and 4,000 in funds the range tops out at 4,000 and starts at
            // 1; with no funds both are 0.
            var maxValue = Mathf.Min(this.RemainingPayment, GameQueries.GET_FUNDS.Execute());
            if(maxValue < 0) {
                maxValue = 0;
            }
            var value = Mathf.Min(1, maxValue);
            this.paySlider.SetValueExtents(value, maxValue);
            this.paySlider.value = value;
        }
        private int RemainingPayment {
            get { return this.amountOwed - this.paidAmount; }
        }

        private static void SetActive(GameObject[] objects, bool active) {
            for(int i = 0; i < objects.Length; ++i) {
                objects[i].SetActive(active);
            }
        }

        /// <summary>
        /// Applies only while no loan is active and the amount is positive. The amount owed is the
        /// principal times one plus the rate, floored: 10,000 at 0.25 gives 12,500.
        /// </summary>
        private void SetLoan(SetLoan parameter) {
            if(this.loanActive) {
                return;
            }
            Assertion.Assert(parameter.amount > 0);
            if(parameter.amount <= 0) {
                return;
            }
            this.loanAmount = parameter.amount;
            this.interestRate = parameter.interestRate;
            this.amountOwed = Mathf.FloorToInt(this.loanAmount * (1f + this.interestRate));
            // Inactive labels show the full amount owed and the first day's payment on it, since
            // nothing has been paid yet.
            this.UpdateLabelsWhileInactive();
        }
        private void UpdateLabelsWhileInactive() {
            this.loanAmountValue.text = TextUtils.AsCommaSeparated(this.loanAmount);
            this.interestValue.text = TextUtils.ToPercentText(this.interestRate);
            this.amountOwedValue.text = TextUtils.AsCommaSeparated(this.amountOwed);
            var dayWord = LocalizationCenter.GetTranslation("Day").ToLower();
            this.dailyPaymentValue.text = "-$" + TextUtils.AsCommaSeparated(this.ComputeRoundedDailyPayment(this.amountOwed)) + "/" + dayWord;
        }

        private void SetDailyLoanPaymentRate(float newRate) {
            this.dailyLoanPaymentRate = newRate;
        }

        private void UpdateLabels() {
            this.loanAmountValue.text = TextUtils.AsCommaSeparated(this.loanAmount);
            this.interestValue.text = TextUtils.ToPercentText(this.interestRate);
            this.UpdateAmountOwedLabel();
            this.UpdateDailyPaymentLabel();
        }

        private void UpdateAmountOwedLabel() {
            this.amountOwedValue.text = TextUtils.AsCommaSeparated(this.RemainingPayment);
        }

        private void UpdateDailyPaymentLabel() {
            var dayWord = LocalizationCenter.GetTranslation("Day").ToLower();
            this.dailyPaymentValue.text = "-$" + TextUtils.AsCommaSeparated(this.RoundedDailyPayment) + "/" + dayWord;
        }

        private int RoundedDailyPayment {
            get { return this.ComputeRoundedDailyPayment(this.RemainingPayment); }
        }

        private const float NEAREST_ROUND_OFF = 50f;

        private const int MINIMUM_PAYMENT = 50;

        /// <summary>
        /// Takes the rate's share of the amount, floored, rounds it to the nearest 50 with halves
        /// going up, raises it to at least 50, then caps it at the amount itself. At rate 0.5,
        /// 1,150 gives 575, 11.5 rounds to 12, so 600; an amount of 30 gives 15, rounds to 0, is
        /// raised to 50 and capped back to 30.
        /// </summary>
        private int ComputeRoundedDailyPayment(int amountToPay) {
            var roundedValue = (int)(Math.Round(Mathf.FloorToInt(amountToPay * this.dailyLoanPaymentRate) / NEAREST_ROUND_OFF, 0,
                                MidpointRounding.AwayFromZero) * NEAREST_ROUND_OFF);
            roundedValue = roundedValue < MINIMUM_PAYMENT ? MINIMUM_PAYMENT : roundedValue;
            return Mathf.Min(roundedValue, amountToPay);
        }

        private void UpdateSelectableStates() {
            // The borrow button is enabled only when at least one offer meets the current
            // prestige.
            var currentPrestige = GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute();
            var anyIsAvailable = false;
            for(int i = 0; i < this.selectables.Count; i++) {
                this.selectables[i].UpdateState(currentPrestige);
                anyIsAvailable = anyIsAvailable || this.selectables[i].IsAvailable;
            }
            this.borrowButton.interactable = anyIsAvailable;
        }

        [Persist]
        public int LoanAmount {
            get { return this.loanAmount; }
            set { this.loanAmount = value; }
        }

        /// <summary>
        /// Persisted under this name but backed by amountOwed, the total including interest.
        /// </summary>
        [Persist]
        public int CurrentLoan {
            get { return this.amountOwed; }
            set { this.amountOwed = value; }
        }

        [Persist]
        public int PaidAmount {
            get { return this.paidAmount; }
            set { this.paidAmount = value; }
        }

        [Persist]
        public bool LoanActive {
            get { return this.loanActive; }
            set { this.loanActive = value; }
        }

        /// <summary>
        /// Starts the loan from the offer last set by SetLoan: the paid amount restarts at 0, the
        /// principal is credited to funds, the first daily payment is reported as the loan expense,
        /// the MakeALoan and GoodCredit achievement updates are sent, and TOGGLE_OFF_BANK_LOAN is
        /// dispatched.
        /// </summary>
        private void ApplyLoan(ISignalParameters parameters) {
            Assertion.Assert(this.loanAmount > 0);
            if(this.loanAmount <= 0) {
                return;
            }
            this.paidAmount = 0;
            this.loanActive = true;
            GameSignals.ADD_FUNDS.Dispatch(new FundParameters(this.loanAmount, "BankLoan"));
            // RoundedDailyPayment uses RemainingPayment, which equals amountOwed here because
            // paidAmount was just reset.
            GameSignals.UPDATE_LOAN_EXPENSE.Dispatch(this.RoundedDailyPayment);
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("MakeALoan"));
            var parameterForGoodCredit = new AchievementRequirementParams("GoodCredit");
            parameterForGoodCredit.AddIntParameter("LoanAmount", this.loanAmount);
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(parameterForGoodCredit);
            GameSignals.TOGGLE_OFF_BANK_LOAN.Dispatch();
        }

        private void PayLoan(ISignalParameters parameters) {
            // The slider value is truncated to whole dollars, drawn from funds, then recorded;
            // offers are checked against prestige again afterwards.
            var amountToPay = (int)this.paySlider.value;
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(amountToPay, "BankLoanPayment"));
            this.Pay(amountToPay);
            this.UpdateSelectableStates();
        }

        private void OnCashflowProcessed(ISignalParameters parameters) {
            if(this.loanActive) {
                // The daily payment is worked out from the balance before this payment and only
                // recorded through Pay.
                this.Pay(this.RoundedDailyPayment);
            }
        }

        private void RevertDailyLoanPaymentRate(ISignalParameters parameters) {
            this.dailyLoanPaymentRate = DEFAULT_DAILY_LOAN_PAYMENT_RATE.Value;
        }

        /// <summary>
        /// Overpaying still clears the loan because IsFullyPaid uses &gt;=: paying 600 on 550
        /// remaining ends it. On clearing, the expense drops to 0 and Reset reselects the first
        /// offer before the notification and signals go out; otherwise the next day's expense is
        /// sent and the balance view refreshed.
        /// </summary>
        private void Pay(int amount) {
            this.paidAmount += amount;
            if(this.IsFullyPaid) {
                GameSignals.UPDATE_LOAN_EXPENSE.Dispatch(0);
                this.Reset();
                NotificationManager.AddNotification("CurrentLoanFullyPaid", null, true,
                    NOTIFICATION_FOCUS_RESOLVER);
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("PaidALoan"));
                GameSignals.LOAN_FULLY_PAID.Dispatch();
            }
            else {
                GameSignals.UPDATE_LOAN_EXPENSE.Dispatch(Mathf.Min(this.RoundedDailyPayment, this.RemainingPayment));
                this.UpdateActiveLoanView();
            }
        }

        /// <summary>
        /// Clears the active flag and paid amount first, then loads the first offer as the pending
        /// one; this order matters because SetLoan ignores offers while loanActive is still true.
        /// </summary>
        private void Reset() {
            this.loanActive = false;
            this.paidAmount = 0;
            this.UpdateDisplay();
            var selectable = this.selectables[0];
            selectable.Select();
            this.SetLoan(new SetLoan(selectable.LoanAmount, selectable.InterestRate));
            GameSignals.UPDATE_LOAN_EXPENSE.Dispatch(0);
        }

        private bool IsFullyPaid {
            get { return this.paidAmount >= this.amountOwed; }
        }

        /// <summary>
        /// Writes a value into the pay field with the same "$" and comma format as the slider
        /// listener.
        /// </summary>
        public float PaySliderValue {
            set {
                this.payAmountText.Clear();
                this.payAmountText.Append('$').Append(TextUtils.AsCommaSeparated(value));
                this.payAmountField.text = this.payAmountText.ToString();
            }
        }

        private void Reset(ISignalParameters parameters) {
            this.Reset();
        }

        /// <summary>
        /// A close is requested only when this panel is open, as tracked by OnOpen and OnClose.
        /// </summary>
        private void OnCloseAllPanels(ISignalParameters parameters) {
            if(this.isOpened) {
                GameSignals.CLOSE_BANK_LOAN.Dispatch();
            }
        }

        public override void Serialize(XmlWriter writer) {
            WRITER.WriteProperties(writer, this);
        }

        /// <summary>
        /// An active loan with a zero principal is treated as no loan. The balance view is
        /// refreshed either way, and an active loan reports the MakeALoan requirement and its daily
        /// expense again.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node) {
            LOADER.Load(node, this);
            if(this.LoanActive && this.LoanAmount == 0) {
                this.LoanActive = false;
            }
            this.UpdateActiveLoanView();
            if(this.loanActive) {
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("MakeALoan"));
                GameSignals.UPDATE_LOAN_EXPENSE.Dispatch(this.RoundedDailyPayment);
            }
        }

    }

}
