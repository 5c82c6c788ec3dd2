/*
 * Runs the hire-teacher panel, which lists teachers available for hire or, in the pool tab, the
 * admin pool's teachers, and shows the selected one in detail. Opening or refreshing the panel
 * does four things: it requests more teachers if too few exist, rebuilds the shared DATA_TO_SORT
 * list, recomputes the reroll cost and selects the first teacher. A selection arrives as a signal
 * carrying TeacherData and stays in currentTeacher until DoHire uses it. Hiring and spending are
 * done by dispatching signals; the panel only checks funds before it sends them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Signal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class HireTeacherPanelHandler : AcademiaComponent
    {
        [SerializeField]
        private TeacherInfoDisplay infoDisplay;
        [SerializeField]
        private TeacherThumbnailDisplay[] teacherSelectors;
        [SerializeField]
        private Toggle firstTeacherSelector;
        [SerializeField]
        private TextMeshProUGUI findMoreButtonLabel;
        [SerializeField]
        private Button findMoreButton;
        [SerializeField]
        private TeacherAdminPoolHandler adminPoolHandler;

        /// <summary>
        /// This list is static and shared by all instances. UpdateDisplay refills it and
        /// SelectFirstTeacher reads its first item, so it must be rebuilt before a selection is
        /// made.
        /// </summary>
        private static readonly List<TeacherData> DATA_TO_SORT = new List<TeacherData>();
        private static readonly IntGameVariable FIND_MORE_TEACHERS_COST = new IntGameVariable(
            "FindMoreTeachersCost");
        private static string CURRENT_DEPARTMENT;
        private SignalIntegrityHandler signalIntegrity;
        /// <summary>
        /// Set to the unscaled base cost on clear-all, and to the research-scaled cost each time
        /// the panel opens.
        /// </summary>
        private int findMoreCost;
        private List<TeacherData> teacherData;
        private Option<TeacherData> currentTeacher;
        private bool isInPoolTab;
        private readonly LocalizedFormattedText cantAffordText = new LocalizedFormattedText("CantAfford", 2);

        private void Awake()
        {
            Assertion.AssertNotNull(findMoreButtonLabel);
            signalIntegrity = GetRequiredComponent<SignalIntegrityHandler>();
            // Each of these listeners is removed in OnDestroy, together with the pool-tab listener
            // added in Start.
            GameSignals.DESERIALIZATION_DONE.AddListener(OnDeserializationDone);
            GameSignals.LOCK_BUILD_SELECTOR.AddListener(OnLock);
            GameSignals.UNLOCK_BUILD_SELECTOR.AddListener(OnUnlock);
            GameSignals.CLEAR_ALL.AddListener(OnClearAll);
            GameSignals.OPEN_GAME_OVER_SCREEN.AddListener(CloseHireTeacherPanel);
            GameSignals.OPEN_EMERGENCY_LOAN_SCREEN.AddListener(CloseHireTeacherPanel);
        }

        private void OnDestroy()
        {
            GameSignals.DESERIALIZATION_DONE.RemoveListener(OnDeserializationDone);
            GameSignals.LOCK_BUILD_SELECTOR.RemoveListener(OnLock);
            GameSignals.UNLOCK_BUILD_SELECTOR.RemoveListener(OnUnlock);
            GameSignals.CLEAR_ALL.RemoveListener(OnClearAll);
            GameSignals.OPEN_GAME_OVER_SCREEN.RemoveListener(CloseHireTeacherPanel);
            GameSignals.OPEN_EMERGENCY_LOAN_SCREEN.RemoveListener(CloseHireTeacherPanel);
            GameSignals.SELECT_TEACHER_ADMIN_POOL_TAB.RemoveListener(OnSelectTeacherAdminPoolTab);
        }

        private void OnClearAll(ISignalParameters parameters)
        {
            findMoreCost = FIND_MORE_TEACHERS_COST.Value;
        }

        private void OnLock(ISignalParameters parameters)
        {
            string researchCategory = parameters.GetParameter("ResearchCategory").ToString();
            // Only the "HumanResources" category changes the find-more button; other categories
            // are ignored. OnUnlock mirrors this.
            if (researchCategory.EqualsFast("HumanResources"))
            {
                findMoreButton.interactable = false;
            }
        }

        private void OnUnlock(ISignalParameters parameters)
        {
            string researchCategory = parameters.GetParameter("ResearchCategory").ToString();
            if (researchCategory.EqualsFast("HumanResources"))
            {
                findMoreButton.interactable = true;
            }
        }

        private void Start()
        {
            signalIntegrity.Add(GameSignals.OPEN_HIRE_TEACHER_PANEL, OnOpen);
            signalIntegrity.Add(GameSignals.SELECT_AVAILABLE_TEACHER, OnSelectTeacher);
            signalIntegrity.Add(GameSignals.REFRESH_HIRE_TEACHER_PANEL, OnOpen);
            // Assigned once here. CheckAvailableTeachers and UpdateDisplay then read this field
            // each time instead of asking the pool again.
            teacherData = TeachersPool.GetAvailableTeachers();
            GameSignals.SELECT_TEACHER_ADMIN_POOL_TAB.AddListener(OnSelectTeacherAdminPoolTab);
        }

        private void OnSelectTeacherAdminPoolTab(ISignalParameters parameters)
        {
            UpdateDisplay();
        }

        private void OnOpen(ISignalParameters parameters)
        {
            GameSignals.CLOSE_ADMISSIONS_PANEL.Dispatch();

            CheckAvailableTeachers();
            UpdateDisplay();
            // The cast truncates: a base cost of 150 with a multiplier of 0.95 gives 142, not
            // 142.5.
            findMoreCost = (int) (FIND_MORE_TEACHERS_COST.Value * ResearchUtils.GetResearchValueMultiplier("Gregslist"));
            findMoreButtonLabel.text = LocalizationCenter.GetTranslation("FindMore") + " <color=#FFD800FF>$" +
                                       findMoreCost + "</color>";
            // Runs after UpdateDisplay because it reads the freshly rebuilt DATA_TO_SORT.
            SelectFirstTeacher();
        }

        private void CheckAvailableTeachers()
        {
            // Generation is requested only when there are fewer teachers than selectors. The
            // assertion then expects the count to equal the selector count, although this method
            // never adds to teacherData itself.
            if (teacherData.Count < teacherSelectors.Length)
            {
                GameSignals.GENERATE_TEACHERS_FOR_HIRE.Dispatch();
            }

            Assertion.Assert(teacherData.Count == teacherSelectors.Length);
        }

        private void SelectFirstTeacher()
        {
            if (DATA_TO_SORT.Count <= 0)
            {
                currentTeacher = Option<TeacherData>.NONE;
                return;
            }

            // In the pool tab this is the first pool teacher, because DATA_TO_SORT then holds pool
            // data.
            firstTeacherSelector.isOn = true;
            currentTeacher = Option<TeacherData>.Some(DATA_TO_SORT[0]);
            infoDisplay.UpdateDisplay(DATA_TO_SORT[0]);
        }

        private void OnSelectTeacher(ISignalParameters parameters)
        {
            // The signal must carry a TeacherData under "TeacherData", as
            // TeacherThumbnailDisplay.ToggleValue adds it; any other type fails the cast.
            var data = (TeacherData) parameters.GetParameter("TeacherData");
            infoDisplay.UpdateDisplay(data);
            currentTeacher = Option<TeacherData>.Some(data);
        }

        public void ToggleIsInPool(bool state)
        {
            isInPoolTab = state;

            // Leaving the pool tab only clears the flag; the list is rebuilt on the next
            // UpdateDisplay call.
            if (state)
            {
                UpdateDisplay();
                GameSignals.TEACHER_POOL_OPENED.Dispatch();
            }
        }

        private void UpdateDisplay()
        {
            CURRENT_DEPARTMENT = GameQueries.GET_CURRENT_SELECTED_DEPARTMENT.Execute();
            DATA_TO_SORT.Clear();

            if (isInPoolTab)
            {
                foreach (var teacher in adminPoolHandler.Data)
                {
                    DATA_TO_SORT.Add(teacher.Value);
                }
            }
            else
            {
                DATA_TO_SORT.AddRange(teacherData);
            }

            if (isInPoolTab)
            {
                adminPoolHandler.UpdateDisplays(DATA_TO_SORT);
                return;
            }

            // Here DATA_TO_SORT is a copy of teacherData, so the counts match, and selector i
            // shows teacherData[i]. This needs at least that many selectors, which
            // CheckAvailableTeachers asserts.
            for (int i = 0; i < DATA_TO_SORT.Count; i++)
            {
                teacherSelectors[i].UpdateDisplay(teacherData[i]);
            }
        }

        /// <summary>
        /// Puts higher ability in CURRENT_DEPARTMENT first: with points 7 and 3 it returns -1, so
        /// the 7-point teacher comes first; equal points return 0.
        /// </summary>
        private static int CompareSubjectAbilityDescending(TeacherData teacherA, TeacherData teacherB)
        {
            int teacher1Point = teacherA.GetSubjectAbilityPoint(CURRENT_DEPARTMENT);
            int teacher2Point = teacherB.GetSubjectAbilityPoint(CURRENT_DEPARTMENT);

            if (teacher1Point < teacher2Point)
                return 1;
            if (teacher1Point > teacher2Point)
                return -1;

            return 0;
        }

        #region Hire Teacher

        private Comparison<TeacherData> comparison;
        private IOptionMatcher<TeacherData> hireMatcher;

        public void DoHire()
        {
            if (hireMatcher == null)
            {
                // Built once on the first DoHire and then reused. It announces the teacher for
                // hire before checking funds, and stops with a message when funds are below
                // ScaledYearlySalary.
                hireMatcher = new DelegateOptionMatcher<TeacherData>(currentTeacherValue =>
                {
                    SetTeacherForHire(currentTeacherValue);
                    int funds = GameQueries.GET_FUNDS.Execute();
                    if (funds < currentTeacherValue.ScaledYearlySalary)
                    {
                        GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(
                            LocalizationCenter.GetTranslation("NotEnoughFunds"),
                            false));
                        return;
                    }

                    SimpleList<Zone> enterExitZones = ZoneUtils.GetZonesOfType(ZoneType.ENTER_EXIT.Id);
                    // The hire tile is a random position in the first enter/exit zone. If there is
                    // no such zone, it falls back to tile (0, 6).
                    Tile tileToUse = enterExitZones == null || enterExitZones.Count == 0
                        ? TileUtils.ResolveTile(0, 6)
                        : TileUtils.ResolveTile(enterExitZones[0].GetRandomPosition());

                    Signal hireTeacher = GameSignals.HIRE_TEACHER;
                    hireTeacher.ClearParameters();
                    hireTeacher.AddParameter("Tile", tileToUse);
                    hireTeacher.Dispatch();
                });
            }

            currentTeacher.Match(hireMatcher);
            // The selection is cleared after every attempt, including one refused for lack of
            // funds, so the player must select a teacher again.
            currentTeacher = Option<TeacherData>.NONE;
        }

        private static void SetTeacherForHire(TeacherData currentTeacherValue)
        {
            var signal = GameSignals.SET_TEACHER_FOR_HIRE;
            signal.ClearParameters();
            signal.AddParameter("TeacherData", currentTeacherValue);
            signal.Dispatch();
        }

        private static void CloseHireTeacherPanel(ISignalParameters parameters)
        {
            GameSignals.CLOSE_HIRE_TEACHER_PANEL.Dispatch();
            GameSignals.CHECK_EMPTY_SCHEDULE_SLOT.Dispatch();
        }

        #endregion

        public void FindMore()
        {
            // Compares against the cost set by the last open or clear-all. Message parameter 0 is
            // the item name and parameter 1 is the cost.
            if (GameQueries.GET_FUNDS.Execute() < findMoreCost)
            {
                cantAffordText.SetParameter(0, LocalizationCenter.GetTranslation("FindMoreTeachers"));
                cantAffordText.SetParameter(1, findMoreCost.ToString());

                GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(cantAffordText.ToString(), false));
                return;
            }

            GameSignals.USE_FUNDS.Dispatch(new FundParameters(findMoreCost, "FindMoreTeachers"));
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams(
                "FindMoreCounter"));
            
            // New teachers are requested after the funds are spent and the achievement counter is
            // bumped. The assertion then expects every selector to be filled before the list is
            // redrawn.
            GameSignals.GENERATE_NEW_TEACHERS_FOR_HIRE.Dispatch();
            Assertion.Assert(teacherData.Count == teacherSelectors.Length);
            UpdateDisplay();
            SelectFirstTeacher();
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            // OnOpen never reads its parameters, so null is accepted; restoring a save therefore
            // also closes the admissions panel.
            OnOpen(null);
            SelectFirstTeacher();
        }
    }
}
