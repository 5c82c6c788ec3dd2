/*
 * Checks the game clock, speed controls and hotkeys, the school-year calendar transition, the
 * light-map tint, funds and prestige, tuition, bank and emergency loans, the principal's office
 * toggle and the HUD funds warning. Each test dispatches GameSignals, advances the engine by
 * frames or seconds, and reads state back through GameQueries or through private fields fetched
 * with the World helpers Get and Find. RunMinutes and NextDay are the two shared ways of moving
 * time forward. Signals that carry named parameters get ClearParameters before their new values
 * are added, both inline and in CompleteGrant and Dispatch.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Signal;
using Game.Console;
using RTC.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game clock, funds and prestige, bank loans, tuition and the main HUD's hotkeys.
    /// </summary>
    public class ClockAndFundsTests : World
    {
        /// <summary>With a one-second frame, every frame is one game minute at normal speed.</summary>
        private static void RunMinutes(int minutes)
        {
            // A one-second step makes each Engine.Frame cover a whole second, so at faster speeds
            // one frame spans more than one game minute. Callers therefore pass a count of frames,
            // not game minutes: at 0.5 seconds per game minute, 30 frames advance 60 game minutes.
            Time.fixedStep = 1f;
            for (int i = 0; i < minutes; i++)
            {
                Engine.Frame();
            }
            // The step is restored after the loop so that any later Engine.RunFor in the same test
            // runs at the usual step again.
            Time.fixedStep = Host.Program.STEP;
        }

        private static void NextDay()
        {
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            // Five seconds let the day transition finish before the caller reads the day, funds or
            // year.
            Engine.RunFor(5f);
        }

        [Fact]
        public void MinutesHoursAndDaysPass()
        {
            var hours = Record(GameSignals.HOUR_CHANGED);
            var days = Record(GameSignals.DAY_CHANGED);
            // One frame starts the clock at hour 6. Ninety minutes then reach 7:30, and only a
            // single HOUR_CHANGED, for hour 7, is recorded.
            Engine.Frame();
            Assert.Equal(6, GameQueries.GET_HOUR.Execute());

            RunMinutes(90);
            Assert.Equal(7, GameQueries.GET_HOUR.Execute());
            Assert.Equal(30, GameQueries.GET_MINUTES.Execute());
            Assert.Equal(new[] { 7 }, hours.Select(h => h.hour));

            // Seventeen more hours from 7:30 give 24:30, which is 0:30 on day 2, with exactly one
            // day change recorded.
            RunMinutes(17 * 60);
            Assert.Equal(0, GameQueries.GET_HOUR.Execute());
            Assert.Equal(2, GameQueries.GET_DAY.Execute());
            Assert.Equal(2, GameQueries.GET_TOTAL_DAYS.Execute());
            Assert.Equal(new[] { "DayChanged" }, days);
        }

        [Fact]
        public void SpeedControlsScaleAndPauseTheClock()
        {
            var scaled = Record(GameSignals.SCALED_TIME_CHANGED);
            // PLAY_FORWARD sets 0.5 seconds per game minute, so 30 one-second frames move the
            // clock 60 minutes, from 6:00 to 7:00.
            GameSignals.PLAY_FORWARD.Dispatch();
            Assert.Equal(0.5f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());
            RunMinutes(30);
            Assert.Equal(60, GameQueries.GET_HOUR.Execute() * 60 + GameQueries.GET_MINUTES.Execute() - 6 * 60);

            // While paused, 30 frames leave the clock at 7:00.
            GameSignals.PAUSE.Dispatch();
            RunMinutes(30);
            Assert.True(GameQueries.IS_PAUSED.Execute());
            Assert.Equal(7, GameQueries.GET_HOUR.Execute());
            Assert.Equal(0, GameQueries.GET_MINUTES.Execute());

            // FASTER_FORWARD records 1/3 and PLAY records 1. PLAY both returns to normal speed and
            // unpauses, so 30 frames give 7:30.
            GameSignals.PLAY_FASTER_FORWARD.Dispatch();
            GameSignals.PLAY.Dispatch();
            RunMinutes(30);
            Assert.False(GameQueries.IS_PAUSED.Execute());
            Assert.Equal(30, GameQueries.GET_MINUTES.Execute());
            // Exactly three scale changes are recorded, and PAUSE adds none to this signal.
            Assert.Equal(new[] { 0.5f, 1f / 3f, 1f }, scaled);
        }

        [Fact]
        public void SpeedHotkeysChangeSpeedUnlessTimeControlsAreLocked()
        {
            PassSplash();
            var player = Rewired.ReInput.players.GetPlayer(0);
            player.Press("FastSpeed");
            player.Press("FasterSpeed");
            // Both keys go down in the same frame, yet the result is 0.5, the forward speed, not
            // the faster one.
            Engine.Frame();
            Assert.Equal(0.5f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());

            GameSignals.LOCK_TIME_CONTROLS.Dispatch();
            player.Press("NormalSpeed");
            Engine.Frame();
            // While time controls are locked, NormalSpeed is ignored and 0.5 stays.
            Assert.Equal(0.5f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());

            GameSignals.UNLOCK_TIME_CONTROLS.Dispatch();
            player.Press("FasterSpeed");
            player.Press("NormalSpeed");
            Engine.Frame();
            // After unlocking, FasterSpeed and NormalSpeed pressed together leave normal speed, 1
            // second per minute.
            Assert.Equal(1f, GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute());
        }

        [Fact]
        public void SchoolYearStartsBehindTheCalendarAndYearsPass()
        {
            PassSplash();
            // Both signals go into one list, so the order of the school-year start and the later
            // year change can be checked.
            var started = Record(GameSignals.SCHOOL_YEAR_STARTED, GameSignals.YEAR_CHANGED);
            var calendar = Find<CalendarTransitionHandler>();
            // Two hours pass first, so the later check of day 1 at hour 6 shows that starting the
            // school year resets the clock rather than keeping 8:00.
            RunMinutes(120);

            GameSignals.START_SCHOOL_YEAR.Dispatch();
            // Midway through the transition the calendar overlay shows year 1 with the day going
            // from D0 to D1. After the remaining 3.5 seconds the school has started and the
            // overlay is hidden.
            Engine.RunFor(1.5f);
            Assert.True(Get<GameObject>(calendar, "root").activeSelf);
            Assert.Equal("Y1", Get<Text>(calendar, "nextCalendarEntryYear").text);
            Assert.Equal("D0", Get<Text>(calendar, "previousCalendarEntryDay").text);
            Assert.Equal("D1", Get<Text>(calendar, "nextCalendarEntryDay").text);
            Engine.RunFor(3.5f);
            Assert.True(GameQueries.IS_SCHOOL_STARTED.Execute());
            Assert.Equal(1, GameQueries.GET_DAY.Execute());
            Assert.Equal(6, GameQueries.GET_HOUR.Execute());
            Assert.Equal(new[] { "SchoolYearStarted" }, started);
            Assert.False(Get<GameObject>(calendar, "root").activeSelf);

            int daysPerYear = new IntGameVariable("DaysPerYear").Value;
            // From day 1, daysPerYear − 1 transitions reach the last day of the year, and one more
            // wraps to day 1 of year 2.
            for (int day = 1; day < daysPerYear; day++)
            {
                NextDay();
            }
            Assert.Equal(daysPerYear, GameQueries.GET_DAY.Execute());
            NextDay();
            Assert.Equal(1, GameQueries.GET_DAY.Execute());
            Assert.Equal(2, GameQueries.GET_YEAR.Execute());
            Assert.Equal(daysPerYear + 2, GameQueries.GET_TOTAL_DAYS.Execute());
            Assert.Equal(new[] { "SchoolYearStarted", "YearChanged" }, started);
        }

        /// <summary>
        /// Reads the _Tint colour of the light map's private material.
        /// </summary>
        private static Color Tint(LightMapHandler lightMap) => Get<Material>(lightMap, "material").GetColor("_Tint");

        private static Color TimeColor(int index) => Host.GameScene.TIME_COLORS[index].color;

        private static void AssertNear(Color expected, Color actual)
        {
            // Only red, green and blue are compared, by summing their absolute differences. Alpha
            // is ignored, and the 0.01 tolerance absorbs float error from lerped colours.
            Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.01f, $"Expected {expected}, got {actual}");
        }

        [Fact]
        public void LightMapTintsByHourOnceTheSchoolIsLoaded()
        {
            NewGame();
            var lightMap = Find<LightMapHandler>();
            AssertNear(TimeColor(1), Tint(lightMap));
            var texture = (Texture2D)Get<Material>(lightMap, "material").GetTexture("_TileTex");
            // The tile texture holds one texel per lot column, and the sprite's texture has one
            // row per lot row.
            Assert.Equal(Host.GameScene.LOT_COLUMNS, texture.width);
            Assert.Equal(Host.GameScene.LOT_ROWS, Get<SpriteRenderer>(lightMap, "spriteHolder").sprite.texture.height);

            // Subtracting the current minutes lands on a whole hour three hours later, where the
            // tint is the midpoint of colours 1 and 2.
            RunMinutes(3 * 60 - GameQueries.GET_MINUTES.Execute());
            AssertNear(Color.Lerp(TimeColor(1), TimeColor(2), 0.5f), Tint(lightMap));

            GameSignals.PLAY_FORWARD.Dispatch();
            // At 0.5 seconds per minute, 90 frames cover 180 game minutes. The tint is then
            // exactly colour 2, and three hours later it is halfway to colour 3, which fits
            // colours placed six game hours apart and blended linearly between.
            RunMinutes(3 * 60 / 2);
            AssertNear(TimeColor(2), Tint(lightMap));
            RunMinutes(3 * 60 / 2);
            AssertNear(Color.Lerp(TimeColor(2), TimeColor(3), 0.5f), Tint(lightMap));

            GameSignals.HIDE_LIGHT_OVERLAY.Dispatch();
            // Hiding and showing the overlay toggles only the sprite holder's active state,
            // checked right after each dispatch with no frame in between.
            Assert.False(Get<SpriteRenderer>(lightMap, "spriteHolder").gameObject.activeSelf);
            GameSignals.SHOW_LIGHT_OVERLAY.Dispatch();
            Assert.True(Get<SpriteRenderer>(lightMap, "spriteHolder").gameObject.activeSelf);
        }

        [Fact]
        public void LightMapFindsTheLastBandOnALoadAtNight()
        {
            NewGame();
            var lightMap = Find<LightMapHandler>();
            // Fifteen game hours after a new game, the expected tint after loading is halfway
            // between colours 3 and 4.
            RunMinutes(15 * 60);
            // The tint as the load leaves it.
            Color tint = default;
            // The listener captures the tint at the moment deserialization finishes, before any
            // later frame can move it.
            GameSignals.DESERIALIZATION_DONE.AddListener(_ => tint = Tint(lightMap));
            SaveAndLoad();
            AssertNear(Color.Lerp(TimeColor(3), TimeColor(4), 0.5f), tint);
        }

        [Fact]
        public void TweensFollowWorldTime()
        {
            Engine.Frame();
            var mover = new GameObject("Mover");
            // The tween runs on manual time over one second. Two paused seconds leave it at the
            // origin, and after PLAY 1.1 seconds finish it, so it advances only while the world
            // clock runs.
            LeanTween.move(mover, new Vector3(10, 0, 0), 1f).setUseManualTime(true);
            GameSignals.PAUSE.Dispatch();
            Engine.RunFor(2f);
            Assert.Equal(Vector3.zero, mover.transform.position);

            GameSignals.PLAY.Dispatch();
            Engine.RunFor(1.1f);
            Assert.Equal(new Vector3(10, 0, 0), mover.transform.position);
        }

        [Fact]
        public void FundsAndPrestigeChangeThroughTheirSignals()
        {
            // Console commands and USE_FUNDS act on the same totals: funds change by +500 − 200 =
            // +300, and prestige goes 10 − 4 = 6 from its starting value.
            RTConsole.Instance.Execute("AddFunds 500");
            RTConsole.Instance.Execute("AddPrestige 10");
            RTConsole.Instance.Execute("DeductPrestige 4");
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(200, "Test"));
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 300, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(6, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            // The SET signals replace the values outright, and negative funds are kept as given.
            GameSignals.SET_FUNDS.Dispatch(-50);
            GameSignals.SET_PRESTIGE.Dispatch(80);
            Assert.Equal(-50, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(80, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
        }

        [Fact]
        public void TuitionComesFromTheDefaultsOrTheOverride()
        {
            // Tuition is queried by an index from 1 to 4. The defaults rise by 100 from 1000 to
            // 1300.
            Assert.Equal(new[] { 1000, 1100, 1200, 1300 }, Enumerable.Range(1, 4).Select(GameQueries.GET_TUITION.Execute));

            GameSignals.SET_TUITION_OVERRIDE.Dispatch(new TuitionOverride(5, 6, 7, 8));
            // The override's four values map to indexes 1 to 4 in order.
            Assert.Equal(new[] { 5, 6, 7, 8 }, Enumerable.Range(1, 4).Select(GameQueries.GET_TUITION.Execute));

            GameSignals.CLEAR_TUITION_OVERRIDE.Dispatch();
            Assert.Equal(1300, GameQueries.GET_TUITION.Execute(4));
            // After the override is cleared, the defaults return. Index 5 is out of range and
            // fails a Unity assertion instead of returning a value.
            Assert.Throws<UnityEngine.Assertions.AssertionException>(() => GameQueries.GET_TUITION.Execute(5));
        }

        private static LoanHandler OpenBank()
        {
            // A frame runs before the bank is opened, as in every loan test here.
            Engine.Frame();
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            return Find<LoanHandler>();
        }

        private static string Label(LoanHandler bank, string field) => Get<Text>(bank, field).text;

        [Fact]
        public void LoanIsTakenPaidDailyAndPaidOff()
        {
            var bank = OpenBank();
            // The default tier lends 10,000 at 10%, so 11,000 is owed and the screen shows 350 per
            // day.
            Assert.Equal("10,000", Label(bank, "loanAmountValue"));
            Assert.Equal("10%", Label(bank, "interestValue"));
            Assert.Equal("11,000", Label(bank, "amountOwedValue"));
            Assert.Equal("-$350/day", Label(bank, "dailyPaymentValue"));

            var paid = Record(GameSignals.LOAN_FULLY_PAID);
            GameSignals.APPLY_LOAN.Dispatch();
            // Applying the loan adds the full 10,000 to funds at once and sets the daily cash flow
            // to −350.
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 10000, GameQueries.GET_FUNDS.Execute());
            Assert.True(GameQueries.HAS_ACTIVE_LOAN.Execute());
            Assert.Equal(-350, GameQueries.GET_DAILY_CASHFLOW.Execute());

            NextDay();
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 10000 - 350, GameQueries.GET_FUNDS.Execute());
            // Completing MoneyManager research lowers the daily payment to 300. The remaining
            // unpaid amount is 11,000 − 350 = 10,650 after one day's payment.
            GameSignals.COMPLETE_RESEARCH.ClearParameters();
            GameSignals.COMPLETE_RESEARCH.AddParameter("ResearchCategory", "MoneyManager");
            GameSignals.COMPLETE_RESEARCH.Dispatch();
            Assert.Equal(11000 - 350, GameQueries.GET_REMAINING_UNPAID_LOAN_AMOUNT.Execute());
            Assert.Equal(-300, GameQueries.GET_DAILY_CASHFLOW.Execute());

            GameSignals.OPEN_BANK_LOAN.Dispatch();
            var slider = Get<Slider>(bank, "paySlider");
            // The slider's maximum is the 10,650 still owed, and moving the slider fills the
            // amount field with the same value.
            Assert.Equal(10650, slider.maxValue);
            slider.value = slider.maxValue;
            Assert.Equal("$10,650", Get<InputField>(bank, "payAmountField").text);
            GameSignals.PAY_LOAN.Dispatch();

            // After full payment, funds are start + 10,000 − 350 − 10,650 = start − 1,000, which
            // is the 10% interest.
            Assert.Equal(Host.GameScene.STARTING_FUNDS - 1000, GameQueries.GET_FUNDS.Execute());
            Assert.False(GameQueries.HAS_ACTIVE_LOAN.Execute());
            Assert.Equal(0, GameQueries.GET_DAILY_CASHFLOW.Execute());
            // LOAN_FULLY_PAID fires once, and a notification reports the payoff.
            Assert.Single(paid);
            Assert.Equal("The current loan is fully paid.", NotificationManager.Notifications.Last().text);

            GameSignals.OPEN_BANK_LOAN.Dispatch();
            // After the payoff, reopening the bank shows the default tier's terms again, at 350
            // per day.
            Assert.Equal("11,000", Label(bank, "amountOwedValue"));
            Assert.Equal("-$350/day", Label(bank, "dailyPaymentValue"));
        }

        [Fact]
        public void LoanTiersAreLockedByPrestigeAndTermsHoldWhileALoanIsActive()
        {
            var bank = OpenBank();
            var rows = Get<SimpleList<LoanSelectable>>(bank, "selectables");
            // Of the three loan rows, the second (25,000) stays disabled, with a tooltip naming
            // the 50 prestige it needs.
            Assert.Equal(3, rows.Count);
            Assert.Equal("$25,000", Get<Text>(rows[1], "amountLabel").text);
            Assert.False(Get<Toggle>(rows[1], "toggle").interactable);
            Assert.Equal("Must have 50 prestige to unlock.", Get<PointerFollowingTooltipDispatcher>(rows[1], "tooltipDispatcher").Body);

            GameSignals.SET_PRESTIGE.Dispatch(50);
            // Reopening the bank refreshes the rows after the prestige change. At 50 the row is
            // enabled and its tooltip body is cleared.
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            Assert.True(Get<Toggle>(rows[1], "toggle").interactable);
            Assert.Null(Get<PointerFollowingTooltipDispatcher>(rows[1], "tooltipDispatcher").Body);
            Get<Toggle>(rows[1], "toggle").isOn = true;
            // Choosing row 1 turns row 0 off. Owed becomes 28,000, which is 12% on 25,000.
            Assert.False(Get<Toggle>(rows[0], "toggle").isOn);
            Assert.Equal("28,000", Label(bank, "amountOwedValue"));
            // SET_LOAN with a zero amount fails an assertion.
            Assert.Throws<UnityEngine.Assertions.AssertionException>(() => GameSignals.SET_LOAN.Dispatch(new SetLoan(0, 0)));

            GameSignals.APPLY_LOAN.Dispatch();
            GameSignals.SET_LOAN.Dispatch(new SetLoan(50000, 0.15f));
            // The owed query reports 0 until MoneyManager research is complete. It then gives the
            // 28,000 from the tier taken, not the 50,000 at 15% set while that loan was active.
            Assert.Equal(0, GameQueries.GET_LOAN_AMOUNT_OWED.Execute());
            GameSignals.COMPLETE_RESEARCH.ClearParameters();
            GameSignals.COMPLETE_RESEARCH.AddParameter("ResearchCategory", "MoneyManager");
            GameSignals.COMPLETE_RESEARCH.Dispatch();
            Assert.Equal(28000, GameQueries.GET_LOAN_AMOUNT_OWED.Execute());
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 25000, GameQueries.GET_FUNDS.Execute());
        }

        [Fact]
        public void DailyPaymentIsRoundedToFiftyAtLeastFiftyAndAtMostWhatIsLeft()
        {
            var bank = OpenBank();
            GameSignals.APPLY_LOAN.Dispatch();
            var expenses = Record(GameSignals.UPDATE_LOAN_EXPENSE);
            // paidAmount is set directly, leaving 1,700 of the 11,000 unpaid, and the recorded
            // expense is 50.
            Engine.SetField(bank, "paidAmount", 11000 - 1700);
            GameSignals.CASHFLOW_PROCESSED.Dispatch();
            Assert.Equal(50, expenses.Last());

            Engine.SetField(bank, "paidAmount", 11000 - 100);
            GameSignals.CASHFLOW_PROCESSED.Dispatch();
            // With 100 left the expense is still 50. The next cash-flow pass records 0 and the
            // loan is no longer active.
            Assert.Equal(50, expenses.Last());
            GameSignals.CASHFLOW_PROCESSED.Dispatch();
            Assert.Equal(0, expenses.Last());
            Assert.False(GameQueries.HAS_ACTIVE_LOAN.Execute());
        }

        [Fact]
        public void PaymentIsCappedByFundsAndAnEmptySavedLoanIsDropped()
        {
            var bank = OpenBank();
            GameSignals.APPLY_LOAN.Dispatch();
            GameSignals.SET_FUNDS.Dispatch(-10);
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            var slider = Get<Slider>(bank, "paySlider");
            // With funds at −10, the pay slider's maximum and value are both 0, so no payment can
            // exceed the funds on hand.
            Assert.Equal(0, slider.maxValue);
            Assert.Equal(0, slider.value);

            var node = new Common.Xml.SimpleXmlNode("LoanHandler");
            node.AddAttribute("LoanActive", "True");
            node.AddAttribute("LoanAmount", "0");
            // A saved loan flagged active but with amount 0 is not restored as an active loan.
            bank.Deserialize(node);
            Assert.False(GameQueries.HAS_ACTIVE_LOAN.Execute());
        }

        [Fact]
        public void EmergencyLoanLeavesTheLoanValueAfterTheNextDay()
        {
            var bank = OpenBank();
            GameSignals.APPLY_LOAN.Dispatch();
            var achievements = Record(GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT);
            var closed = Record(GameSignals.CLOSE_EMERGENCY_LOAN_SCREEN);
            GameSignals.PAUSE.Dispatch();
            GameSignals.SET_FUNDS.Dispatch(-5000);

            GameSignals.OPEN_EMERGENCY_LOAN_SCREEN.Dispatch();
            var screen = Find<EmergencyLoanHandler>();
            Assert.Equal("The school has run out of funds. The bank lends it $20,000 to continue.", Get<Text>(screen, "text").text);
            // Continuing unpauses the game and leaves 20,350 in funds, which is the 20,000 loan
            // value plus the 350 the next day's payment will take.
            screen.DoContinue();
            Assert.False(GameQueries.IS_PAUSED.Execute());
            Assert.Equal(20350, GameQueries.GET_FUNDS.Execute());
            Engine.RunFor(4f);

            // Four seconds cover the day transition. Funds are then 20,000 on day 2, the screen
            // was closed once, and the game-over-loan achievement requirement was sent.
            Assert.Equal(20000, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(2, GameQueries.GET_DAY.Execute());
            Assert.Single(closed);
            Assert.Contains(achievements, a => a.RequirementId == "TriggerGameOverLoan");
        }

        [Fact]
        public void EmergencyLoanWithoutDailyCostsSetsTheLoanValue()
        {
            Engine.Frame();
            GameSignals.SET_FUNDS.Dispatch(-5000);
            // With no active loan, continuing sets funds straight to 20,000.
            Find<EmergencyLoanHandler>().DoContinue();
            Assert.Equal(20000, GameQueries.GET_FUNDS.Execute());
        }

        [Fact]
        public void HoldingQPicksTheRemoveToolOfTheOpenToolbar()
        {
            PassSplash();
            var changes = new List<string>();
            // Collects the InputMode parameter of every pointer behaviour change.
            GameSignals.CHANGE_POINTER_BEHAVIOUR.AddListener(p => changes.Add((string)p.GetParameter("InputMode")));
            var hud = Find<MainHudHotkeyManager>();
            Input.Hold(KeyCode.Q, true);
            // Holding Q with no toolbar open yields nothing. With Q held, the object toolbar gives
            // Dismantle. With both toolbars open, build wins with Demolish.
            Engine.Frame();
            Get<ToggleGroup>(hud, "objectToggleGroup").gameObject.SetActive(true);
            Engine.Frame();
            Get<ToggleGroup>(hud, "buildToggleGroup").gameObject.SetActive(true);
            Engine.Frame();
            Input.Hold(KeyCode.Q, false);
            Engine.Frame();
            Get<ToggleGroup>(hud, "buildToggleGroup").gameObject.SetActive(false);
            Get<ToggleGroup>(hud, "objectToggleGroup").gameObject.SetActive(false);
            Get<ToggleGroup>(hud, "layoutToggleGroup").gameObject.SetActive(true);
            // After the release, with only the layout toolbar open, a fresh press gives Erase.
            Input.Press(KeyCode.Q);
            Engine.Frame();

            Assert.Equal(new[] { "Dismantle", "Demolish", "Erase" }, changes);
        }
        private static void CompleteGrant(string grantId)
        {
            Signal signal = GameSignals.GRANT_COMPLETED;
            signal.ClearParameters();
            // The grant travels as a GrantInstance built from the id, under the GrantInstance
            // parameter.
            signal.AddParameter("GrantInstance", new GrantInstance(grantId));
            signal.Dispatch();
        }

        /// <summary>Dispatches a signal as the input processes do, with their named parameters.</summary>
        private static void Dispatch(Signal signal, params object[] parameters)
        {
            signal.ClearParameters();
            // Parameters alternate name and value, so callers must pass whole pairs. A null value,
            // such as Orientation below, is added as is.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        [Fact]
        public void PrincipalToggleUnlocksOnItsGrant()
        {
            Engine.Frame();
            var handler = Find<MainHudButtonHandler>();
            var toggle = Get<Toggle>(handler, "toggle");
            CompleteGrant("Library");
            // Another grant leaves the toggle disabled. The principal's-office grant enables it,
            // sets the tooltip title and notification, and unlocks Principal research.
            Assert.False(toggle.interactable);

            CompleteGrant("PrincipalsOffice");
            Assert.True(toggle.interactable);
            Assert.Equal("Principal's Office", Get<TooltipDispatcher>(handler, "tooltipDispatcher").Title);
            Assert.Equal("The principal's office can now be managed.", NotificationManager.Notifications.Last().text);
            Assert.False(ResearchUtils.IsLocked("Principal"));
        }

        [Fact]
        public void PrincipalToggleNeedsAUsableOfficeAndAPrincipal()
        {
            NewGame();
            var toggle = Get<Toggle>(Find<MainHudButtonHandler>(), "toggle");
            CompleteGrant("PrincipalsOffice");
            int notifications = NotificationManager.Notifications.Count;

            // An office that cannot be used disables the toggle, and the player is told.
            Dispatch(GameSignals.CREATE_ZONE, "ZoneType", "OfficeZone", "MinTilePosition", new IntVector2(14, 14), "MaxTilePosition", new IntVector2(10, 10));
            // The zone corners go in with min (14,14) and max (10,10). Only the toggle state and
            // the one added notification are checked.
            Assert.False(toggle.interactable);
            Assert.Equal(notifications + 1, NotificationManager.Notifications.Count);

            foreach (string item in new[] { "AdminTable", "Fax", "FileCabinet" })
            {
                // All three objects are placed at tile (11,12). After that, the office found at
                // tile (12,12) is usable, yet the toggle still waits for a principal.
                Dispatch(GameSignals.FORCE_ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(11, 12), "Orientation", null);
            }
            Zone office = TileUtils.ResolveTileGrid().GetTile(12, 12).Zone;
            Assert.True(office.IsUsable);
            Assert.False(toggle.interactable);

            Dispatch(GameSignals.HIRE_PRINCIPAL, "Tile", TileUtils.ResolveTileGrid().GetTile(12, 12));
            // Hiring a principal on the office tile enables the toggle and brings the principal
            // count to 1.
            Assert.True(toggle.interactable);
            Assert.Equal(1, GameQueries.GET_PRINCIPAL_COUNT.Execute());

            // Taking an office object away makes the office unusable again.
            Dispatch(GameSignals.REMOVE_OBJECT, "ObjectData", office.GetObjects("Fax")[0]);
            Assert.False(toggle.interactable);
            Assert.Equal("The principal's office is not usable.", NotificationManager.Notifications.Last().text);

            Dispatch(GameSignals.FORCE_ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData("Fax"), "MinTilePosition", new IntVector2(11, 12), "Orientation", null);
            // Putting the fax back enables the toggle again. Removing the zone disables it, and
            // the zone can no longer be found by its id.
            Assert.True(toggle.interactable);
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(office.Id, office.Type));
            Assert.False(toggle.interactable);
            Assert.Null(ZoneUtils.GetZoneWithId("OfficeZone", office.Id));
        }

        [Fact]
        public void ANewSchoolIsInYearZeroUntilItsFirstSchoolYearWhoseFiguresTheGraphsKeepAfterTheSeed()
        {
            NewGame();
            // A new game stays in year 0 until the school year starts, which moves it to year 1.
            Assert.Equal(0, GameQueries.GET_YEAR.Execute());
            GameSignals.START_SCHOOL_YEAR.Dispatch();
            Engine.RunFor(5f);
            Assert.Equal(1, GameQueries.GET_YEAR.Execute());
            int daysPerYear = new IntGameVariable("DaysPerYear").Value;
            // From day 1, daysPerYear transitions reach year 2.
            for (int day = 0; day < daysPerYear; day++)
            {
                NextDay();
            }
            Assert.Equal(2, GameQueries.GET_YEAR.Execute());
            var funds = Get<CappedRecentList<FundsGraphData>>(Find<FundsGraphHandler>(), "dataList");
            // The funds graph then holds entries for years 0 and 1, in that order.
            Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, funds.Count).Select(i => funds[i].Year));
        }

        [Fact]
        public void TheHudTellsForAFewSecondsThatFundsAreShortEachTime()
        {
            // The label is fetched before the splash is passed.
            Text label = Get<Text>(Find<FundsTextHandler>(), "label");
            PassSplash();
            // These lines leave too little money for an easel and then try to place one at tile
            // (11,11). Each line is followed by the program's settle time.
            foreach (string line in new[] { "AddFunds -49950", "mode Objects Easel", "drag 11 11 11 11" })
            {
                Host.Program.Execute(line);
                Engine.RunFor(Host.Program.SECONDS_AFTER_LINE);
            }
            Assert.True(label.gameObject.activeInHierarchy);
            Assert.Equal("Not enough funds!", label.text);
            // The warning is visible right after the failed purchase and hidden three seconds
            // later.
            Engine.RunFor(3f);
            Assert.False(label.gameObject.activeInHierarchy);

            Host.Program.Execute("mode OpenHireTeacher");
            Host.Program.Execute("pointer click HireSelectedTeacher");
            // A teacher hire also lacking funds shows the warning again. Funds stay at 50, so
            // neither attempt spent money.
            Assert.True(label.gameObject.activeInHierarchy);
            Assert.Equal(50, GameQueries.GET_FUNDS.Execute());
        }
    }
}
