/*
 * Tests for daily events and the authored requirement, cost and effect classes they are built
 * from. RunUntilAnEventIsAnnounced steps school days until an event popup opens. The event tests
 * then accept, ignore or browse it and check funds, prestige, card labels and button states.
 * Data<T> builds a requirement, cost or effect from named variables through TypeUtils.Instantiate,
 * and the remaining tests call IsMet, CanAfford, Pay, Apply or Text on it. They check the results
 * through GameQueries and through signals whose dispatches Record collects. The tests show a fresh
 * school at 50000 funds, 0 prestige, day 1 and school year 0.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Daily events, their options' costs and effects, and the requirements they rest on.
    /// </summary>
    public class GameEventTests : World
    {
        /// <summary>
        /// Starts the school year and runs school days minute by minute until an event is
        /// announced; returns the popup, which is open.
        /// </summary>
        private static GameEventPopupHandler RunUntilAnEventIsAnnounced()
        {
            PassSplash();
            var popups = Record(GameSignals.OPEN_EVENT_POPUP);
            // The year must start before TRANSITION_TO_NEXT_DAY has days to advance.
            GameSignals.START_SCHOOL_YEAR.Dispatch();
            Engine.RunFor(5f);
            // The frame step is set to 1 only for the search loop and is restored to
            // Host.Program.STEP below, so the rest of the test runs at the normal step.
            Time.fixedStep = 1f;
            // At most 30 days of 10 * 60 frames each, that is 18000 frames, and both loops stop on
            // the first recorded popup.
            for (int day = 0; day < 30 && popups.Count == 0; day++)
            {
                GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
                Engine.RunFor(5f);
                for (int minute = 0; minute < 10 * 60 && popups.Count == 0; minute++)
                {
                    Engine.Frame();
                }
            }
            Time.fixedStep = Host.Program.STEP;
            // Fails both when no event came within the 30 days and when more than one popup
            // opened.
            Assert.Single(popups);
            return Find<GameEventPopupHandler>();
        }

        [Fact]
        public void DailyEventIsAnnouncedAndTheChosenOptionIsPaidThenApplied()
        {
            var popup = RunUntilAnEventIsAnnounced();
            var panels = Record(GameSignals.OPEN_EVENT_PANEL);
            // Accepting the popup must open the event panel exactly once.
            popup.Accept();
            Assert.Single(panels);

            var ui = Find<GameEventUiHandler>();
            // The private instance that the event UI is showing.
            var instance = Get<GameEvent.EventInstance>(ui, "eventInstance");
            // Only the approval events can happen at the start: the donation needs prestige.
            Assert.Contains(instance.IntId, new[] { Host.EventsScene.STUDENT_APPROVAL, Host.EventsScene.TEACHER_APPROVAL });
            var cards = Get<EventOptionDisplay[]>(ui, "optionDisplays");
            int funds = GameQueries.GET_FUNDS.Execute();
            int prestige = GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute();
            // The first option's first cost must be a FundsCost, or the cast throws.
            int cost = ((FundsCost)instance.Options[0].Costs[0]).amount.Value;
            // The card's first cost label is "-$" followed by the comma-separated amount; an
            // amount of 50001 would show as "-$50,001".
            Assert.Equal("-$" + cost.AsCommaSeparated(), Get<Text>(Get<Transform>(cards[0], "costsParent").GetChild(0).GetComponent<EventCostDisplay>(), "label").text);
            Assert.Equal("100% chance", Get<Text>(cards[0], "chanceLabel").text);

            // Choosing the first option takes its funds at once, disables the other card and
            // leaves prestige unchanged until the effect applies.
            Get<Button>(cards[0], "button").onClick.Invoke();
            Assert.Equal(funds - cost, GameQueries.GET_FUNDS.Execute());
            Assert.False(Get<Button>(cards[1], "button").interactable);
            Assert.Equal(prestige, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            // After three more time units the effect has added 5 prestige and the close button is
            // enabled.
            Engine.RunFor(3f);
            Assert.Equal(prestige + 5, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
            Assert.True(Get<Button>(ui, "closeButton").interactable);
        }
    
        [Fact]
        public void IgnoringEventsCostsPrestigeThatDoublesUntilOneIsAccepted()
        {
            var popup = RunUntilAnEventIsAnnounced();
            popup.Ignore();
            popup.Ignore();
            // After both calls prestige stands at -10.
            Assert.Equal(-10, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            // The popup ignores the event itself once its minute runs out.
            popup.Open();
            // 59 stays short of the popup's minute and leaves prestige unchanged; the 2 after it
            // pass the minute.
            Engine.RunFor(59f);
            Assert.Equal(-10, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
            Engine.RunFor(2f);
            // Ignoring by timeout took another 20: from -10 to -30.
            Assert.Equal(-30, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            // Parameters are cleared first so none left from an earlier dispatch go along with
            // this research.
            GameSignals.COMPLETE_RESEARCH.ClearParameters();
            GameSignals.COMPLETE_RESEARCH.AddParameter("ResearchCategory", "ReducePrestigeLoss");
            GameSignals.COMPLETE_RESEARCH.Dispatch();
            GameSignals.IGNORE_EVENT.Dispatch();
            // With ReducePrestigeLoss researched, the next ignore costs only 1: from -30 to -31.
            Assert.Equal(-31, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            GameSignals.ACCEPT_EVENT.Dispatch();
            // Accepting an event puts the ignore damage back at 10.
            Assert.Equal(10, GameEventsHandler.GET_IGNORE_DAMAGE.Execute());
        }
    
        [Fact]
        public void BrowserListsEveryEventSortedFiltersThemAndOpensOne()
        {
            PassSplash();
            Transform events = Find<GameEventsHandler>().transform;
            // Single throws unless exactly one child of the events handler carries the browser
            // component.
            var browser = Enumerable.Range(0, events.childCount).Select(i => events.GetChild(i).GetComponent<GameEventsBrowserHandler>()).Single(b => b != null);
            browser.gameObject.SetActive(true);
            // Lets a second pass so the browser can fill its rows after being enabled.
            Engine.RunFor(1f);
            var rows = Get<List<EventToTestRow>>(browser, "rows");
            // The rows keep ordinal order of their headers, so "AlumniDonation" comes first.
            Assert.Equal(rows.Select(r => r.Header).OrderBy(h => h, System.StringComparer.Ordinal), rows.Select(r => r.Header));
            Assert.Equal("AlumniDonation - Alumni Donation", rows[0].Header);
            Assert.Contains("StudentApproval - Student Council", rows.Select(r => r.Header));

            browser.SearchText = " TEACHERS ask ";
            // The search ignores the outer spaces and letter case, and it matches on more than the
            // header, which contains neither "teachers" nor "ask".
            Assert.Equal(new[] { "TeacherApproval - Faculty Meeting" }, rows.Where(r => r.gameObject.activeSelf).Select(r => r.Header));
            // An empty search shows every row again.
            browser.SearchText = "";
            Assert.All(rows, r => Assert.True(r.gameObject.activeSelf));

            var panels = Record(GameSignals.OPEN_EVENT_PANEL);
            Get<Button>(rows[0], "openButton").onClick.Invoke();
            Assert.Single(panels);
            Assert.Equal("Alumni Donation", Get<Text>(Find<GameEventUiHandler>(), "headerLabel").text);
        }

        /// <summary>An authored requirement, cost or effect with its named values.</summary>
        private static T Data<T>(params NamedVariable[] variables) where T : class
        {
            // T's full name and the named variables go into a ClassData, and TypeUtils.Instantiate
            // builds the object from it; T must be a reference type.
            return TypeUtils.Instantiate<T>(new ClassData(typeof(T).FullName, variables));
        }

        [Fact]
        public void RequirementsAreMetOnTheSchoolStateTheyName()
        {
            PassSplash();
            // At least 50000 holds and at most 49999 does not, so funds start at 50000 or more;
            // after 1 is spent the first fails, so they were exactly 50000.
            var atLeast = Data<HasFundsGreaterThanOrEqual>(new NamedInt("valueToCompare", 50000));
            var atMost = Data<HasFundsLesserThanOrEqual>(new NamedInt("valueToCompare", 49999));
            Assert.True(atLeast.IsMet());
            Assert.False(atMost.IsMet());
            GameSignals.USE_FUNDS.Dispatch(new FundParameters(1, "Test"));
            Assert.False(atLeast.IsMet());
            Assert.True(atMost.IsMet());

            var prestige = Data<HasPrestigeGreaterThanOrEqual>(new NamedInt("valueToCompare", 10));
            Assert.False(prestige.IsMet());
            Assert.Equal("Needs at least 10 prestige.", prestige.UnmetText);
            // Prestige starts at 0, since 10 more makes it both at least 10 and exactly 10.
            GameSignals.ADD_PRESTIGE.Dispatch(new DeltaPrestige(10));
            Assert.True(prestige.IsMet());
            Assert.True(Data<HasPrestigeEqualTo>(new NamedInt("valueToCompare", 10)).IsMet());

            Assert.True(Data<IsDayEqualTo>(new NamedInt("valueToCompare", 1)).IsMet());
            Assert.False(Data<IsDayGreaterThanOrEqual>(new NamedInt("valueToCompare", 2)).IsMet());
            // The first day starts at an hour no later than 6.
            Assert.True(Data<IsHourLesserThanOrEqual>(new NamedInt("valueToCompare", 6)).IsMet());
            Assert.False(Data<IsHourGreaterThanOrEqual>(new NamedInt("valueToCompare", 7)).IsMet());
            Assert.True(Data<IsSchoolYearEqualTo>(new NamedInt("valueToCompare", 0)).IsMet());

            var locked = Data<ResearchLocked>(new NamedString("researchCategory", "Library"));
            var unlocked = Data<ResearchUnlocked>(new NamedString("researchCategory", "Library"));
            Assert.True(locked.IsMet());
            Assert.False(unlocked.IsMet());
            // Completing the research flips both requirements that name "Library".
            GameSignals.COMPLETE_RESEARCH.ClearParameters();
            GameSignals.COMPLETE_RESEARCH.AddParameter("ResearchCategory", "Library");
            GameSignals.COMPLETE_RESEARCH.Dispatch();
            Assert.False(locked.IsMet());
            Assert.True(unlocked.IsMet());

            var offices = Data<HasZonesGreaterThanOrEqual>(new NamedString("zoneType", "OfficeZone"), new NamedInt("valueToCompare", 1));
            Assert.False(offices.IsMet());
            // A zone created through the signal counts toward the zone requirement; the type and
            // both corners go as separate parameters.
            GameSignals.CREATE_ZONE.ClearParameters();
            GameSignals.CREATE_ZONE.AddParameter("ZoneType", "OfficeZone");
            GameSignals.CREATE_ZONE.AddParameter("MinTilePosition", new Common.Math.IntVector2(1, 1));
            GameSignals.CREATE_ZONE.AddParameter("MaxTilePosition", new Common.Math.IntVector2(3, 3));
            GameSignals.CREATE_ZONE.Dispatch();
            Assert.True(offices.IsMet());
            // A CantBeMet made here reports false.
            Assert.False(new CantBeMet().IsMet());
        }

        [Fact]
        public void CostsTellWhetherTheSchoolCanAffordThemAndEffectsChangeTheSchool()
        {
            PassSplash();
            // 50001 is one more than the 50000 the school starts with, so the cost is not
            // affordable.
            var funds = Data<FundsCost>(new NamedInt("amount", 50001));
            Assert.False(funds.CanAfford);
            Assert.Equal("-$50,001", funds.Text);
            var prestige = Data<PrestigeCost>(new NamedInt("amount", 5));
            // With 0 prestige, a cost of 5 cannot be paid.
            Assert.False(prestige.CanAfford);
            Assert.Equal("-5", prestige.Text);

            // Gaining 1 brings funds to 50001, so paying 50001 leaves 0; in the same way prestige
            // goes from 0 to 5 and back to 0.
            Data<FundsGainCost>(new NamedInt("amount", 1)).Pay();
            Assert.True(funds.CanAfford);
            funds.Pay();
            Data<PrestigeGainCost>(new NamedInt("amount", 5)).Pay();
            Assert.True(prestige.CanAfford);
            prestige.Pay();
            Assert.Equal(0, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(0, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());

            var multipliers = Record(GameSignals.SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER);
            var goons = Data<ReduceGoonsVisitChanceCost>(new NamedFloat("amount", 0.25f));
            Assert.Equal("-25%", goons.Text);
            goons.Pay();
            // A reduction of 0.25 is shown as "-25%" and is sent as the multiplier 1 - 0.25 =
            // 0.75.
            Assert.Equal(new[] { 0.75f }, multipliers);

            var add = Data<AddFunds>(new NamedInt("amount", 1200));
            Assert.Equal("+$1,200", add.Text);
            add.Apply();
            Data<DeductFunds>(new NamedInt("amount", 200)).Apply();
            Data<AddPrestige>(new NamedInt("amount", 3)).Apply();
            Data<DeductPrestige>(new NamedInt("amount", 1)).Apply();
            // Starting from 0: 1200 - 200 = 1000 funds, and 3 - 1 = 2 prestige.
            Assert.Equal(1000, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(2, GameQueries.GET_CURRENT_PRESTIGE_VALUE.Execute());
        }
    
        [Fact]
        public void EffectsOnStudentsHandTheirOwnersTheCountAndTheGender()
        {
            PassSplash();
            var leaving = Record(GameSignals.FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE);
            var delinquents = Record(GameSignals.SET_DELINQUENTS);
            var expelled = Record(GameSignals.EXPEL_RANDOM_NUMBER_OF_STUDENTS);
            // Each effect dispatches a signal that carries the count and the gender; the lists
            // that Record returns for them are read below.
            Data<StudentsWithGenderWillLeave>(new NamedInt("studentCount", 3), new NamedString("gender", "Female")).Apply();
            Data<StudentsWithGenderBecomeTruants>(new NamedInt("studentCount", 2), new NamedString("gender", "Male")).Apply();
            Data<ExpelRandomStudents>(new NamedInt("studentCount", 4), new NamedString("gender", "")).Apply();

            Assert.Equal(3, leaving[0].count);
            Assert.True(leaving[0].genderIndex.IsSome);
            // "Female" is sent as gender index 1 and "Male" as index 0.
            Assert.Equal(1, leaving[0].genderIndex.Match(new DelegateFuncOptionMatcher<int, int>(index => index)));
            Assert.Equal(0, delinquents[0].genderIndex.Match(new DelegateFuncOptionMatcher<int, int>(index => index)));
            Assert.Equal(DelinquencyType.TRUANT.Id, delinquents[0].delinquencyType);
            Assert.Equal(4, expelled[0].count);
            // An empty gender string sends no gender at all.
            Assert.True(expelled[0].genderIndex.IsNone);
            Assert.Equal("4 students were expelled.", NotificationManager.Notifications.Last().text);
            // A gender, when set, limits the expelled students too.
            Data<ExpelRandomStudents>(new NamedInt("studentCount", 1), new NamedString("gender", "Female")).Apply();
            // This second dispatch carries "Female" as index 1.
            Assert.Equal(1, expelled[1].genderIndex.Match(new DelegateFuncOptionMatcher<int, int>(index => index)));
        }
    
        [Fact]
        public void ObjectCostsAndRequirementsCountTheObjectsOnTheLot()
        {
            PassSplash();
            var hasFax = Data<HasObjectEventRequirement>(new NamedString("objectId", "Fax"));
            var perFax = Data<FundsPerObjectCost>(new NamedString("objectName", "Fax"), new NamedInt("fundsAmount", 100));
            Assert.False(hasFax.IsMet());
            Assert.Equal("Needs a Fax.", hasFax.UnmetText);

            // Paying the cost twice places two faxes, both given the tile (4, 5).
            var addFax = Data<AddObjectCost>(new NamedString("objectId", "Fax"), new NamedInt("xPosition", 4), new NamedInt("yPosition", 5));
            addFax.Pay();
            addFax.Pay();
            Assert.True(hasFax.IsMet());
            // 100 per fax times two faxes gives -$200.
            Assert.Equal("-$200", perFax.Text);
            // A fax uses electricity, a pool both electricity and water: the costs count each object.
            Data<AddObjectCost>(new NamedString("objectId", "Pool"), new NamedInt("xPosition", 8), new NamedInt("yPosition", 8)).Pay();
            // 10 per electric object times three (two faxes and the pool) gives -$30.
            Assert.Equal("-$30", Data<FundsPerElectrictObjectCost>(new NamedInt("fundsAmount", 10)).Text);
            // Only the pool uses water: 10 times one gives -$10.
            Assert.Equal("-$10", Data<FundsPerWaterObjectCost>(new NamedInt("fundsAmount", 10)).Text);
            // The fax is found in the tile's "Objects" layer at (4, 5).
            Assert.Equal("Fax", TileUtils.ResolveTileGrid().GetTile(4, 5).GetItem("Objects").Data.Id);
        }
    }
}
