/*
 * Tracks sick students for the clinic report and drives the ambulance pop-up. Sickness signals
 * move each student through sickInSchool and sickAtHome and adjust the per-year-level counts,
 * which other code reads through the two registered queries. Every change re-renders the report
 * texts and, once school has started, updates the to-do task and asks for a game-over check. The
 * pop-up keeps a chosen student count clamped to the number sick in school and prices it, and
 * CallAmbulance pays and sends that many eligible students. calledAmbulance blocks a second call
 * until AMBULANCE_LEFT or a load clears it.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SickStudentsReportHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField] private Text sickStudentsCountInReports;
        [SerializeField] private Text sickInSchoolCount;
        [SerializeField] private Text sickAtHomeCount;

        [SerializeField] private Text sickStudentsInPopUp;
        [SerializeField] private InputField ambulanceStudentsInput;
        [SerializeField] private Text ambulanceStudentsCost;
        [SerializeField] private Button openCallAmbulanceButton;
        [SerializeField] private Button callAmbulanceButton;
        [SerializeField] private PointerFollowingTooltipDispatcher tooltipDispatcher;
        [SerializeField] private PointerFollowingTooltipDispatcher cantCallTooltipDispatcher;


        /// <summary>
        /// Price per student; computedCost is the chosen count times this value, so 3 students at
        /// 500 cost 1500.
        /// </summary>
        private static readonly IntGameVariable AMBULANCE_COST_PER_SICK_STUDENT = new("AmbulanceCostPerSickStudents");
        /// <summary>
        /// Two slots, sick count then population, rendered like "12/340".
        /// </summary>
        private static readonly FormattedText SICK_POPULATION_FORMAT = new("{0}/{1}", 2);
        private readonly List<Student> sickAtHome = new();
        private readonly List<Student> sickInSchool = new();
        /// <summary>
        /// The index is year level minus one; Awake fills four zero entries, one for each of levels
        /// 1 to 4.
        /// </summary>
        private readonly List<int> sickStudentsCountByYearLevel = new(4);
        private int ambulanceStudents;
        private bool calledAmbulance;
        private int computedCost;
        /// <summary>
        /// Reused argument array for the translated to-do text: sick count first, then student
        /// count.
        /// </summary>
        private readonly object[] sickCountParameterAsObjects = new object[2];

        private int TotalSickStudents => sickAtHome.Count + sickInSchool.Count;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(sickStudentsCountInReports);

            AddSignalListener(GameSignals.OPEN_AMBULANCE_PANEL, OnOpenAmbulancePanel);

            AddSignalListener(GameSignals.OPEN_CLINIC_REPORT, OnOpenClinicReports);

            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);

            // Re-rendering on a language change also re-sends the translated to-do task.
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, _ => UpdateCounts());

            // Zeroes the year counts in place, keeping all four entries, and empties both lists.
            // This way a loaded game does not inherit the previous game's students.
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, _ =>
            {
                for (int i = 0; i < sickStudentsCountByYearLevel.Count; i++)
                {
                    sickStudentsCountByYearLevel[i] = 0;
                }

                sickAtHome.Clear();
                sickInSchool.Clear();
            });

            AddSignalListener(GameSignals.AMBULANCE_LEFT, _ =>
            {
                calledAmbulance = false;

                UpdateCallAmbulanceButtonState();
            });

            // These three listeners are added with AddListener rather than AddSignalListener, so
            // OnDestroy removes them explicitly.
            GameSignals.STUDENT_GOT_SICK.AddListener(AddToSickList);

            GameSignals.STUDENT_GOT_CURED.AddListener(RemoveFromSickList);

            GameSignals.STUDENT_STARTED_RECOVERY_AT_HOME.AddListener(StudentStartedRecoveryAtHome);

            GameSignals.CLOSE_CLINIC_REPORT.AddListener(_ => GameSignals.CLOSE_AMBULANCE_PANEL.Dispatch());

            // Expects a year level from 1 to 4; any other value falls outside the list.
            GameQueries.GET_SICK_COUNT_BY_YEAR_LEVEL.RegisterProvider(yearLevel => sickStudentsCountByYearLevel[yearLevel - 1]);

            GameQueries.GET_TOTAL_SICK_COUNT.RegisterProvider(a => TotalSickStudents);

            for (int i = 0; i < 4; i++)
            {
                sickStudentsCountByYearLevel.Add(0);
            }

            // Stays disabled until UpdateTexts sees a positive, affordable count.
            callAmbulanceButton.interactable = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameSignals.STUDENT_GOT_SICK.RemoveListener(AddToSickList);

            GameSignals.STUDENT_GOT_CURED.RemoveListener(RemoveFromSickList);

            GameSignals.STUDENT_STARTED_RECOVERY_AT_HOME.RemoveListener(StudentStartedRecoveryAtHome);
        }


        private void OnOpenClinicReports(ISignalParameters parameters)
        {
            UpdateCounts();

            UpdateCallAmbulanceButtonState();
        }

        private void UpdateCallAmbulanceButtonState()
        {
            // While an ambulance is called, the open button is off and the can't-call tooltip
            // explains why.
            openCallAmbulanceButton.interactable = !calledAmbulance;
            cantCallTooltipDispatcher.enabled = calledAmbulance;
        }

        private void OnOpenAmbulancePanel(ISignalParameters parameters)
        {
            // Every opening restarts the selection at zero. The pop-up shows how many students are
            // sick in school, since those are the only students CallAmbulance sends.
            ambulanceStudents = 0;
            sickStudentsInPopUp.text = TextUtils.AsCommaSeparated(sickInSchool.Count);

            UpdateTexts();
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            ambulanceStudents = 0;
            // The ambulance waits for a call again once a game is loaded.
            calledAmbulance = false;
            UpdateCallAmbulanceButtonState();
        }

        private void RemoveFromSickList(CharacterParameter parameter)
        {
            var student = parameter.Character.GetComponent<Student>();
            DoRemoveFromSickList(student);
            UpdateCounts();
        }

        private void DoRemoveFromSickList(Student student)
        {
            // Tries the at-home list first, then the in-school list. A student found in neither
            // returns early, so untracked students never change the counts. The year index is
            // clamped to 0..3 and the count is floored at zero.
            if (!sickAtHome.Remove(student) && !sickInSchool.Remove(student)) return;

            var index = Mathf.Clamp(student.YearLevel - 1, 0, 3);

            sickStudentsCountByYearLevel[index]--;
            if (sickStudentsCountByYearLevel[index] < 0)
            {
                sickStudentsCountByYearLevel[index] = 0;
            }
        }

        private void AddToSickList(CharacterParameter parameter)
        {
            var student = parameter.Character.GetComponent<Student>();

            // There is no clamp here, so YearLevel must be 1 to 4. A student already recovering at
            // home goes straight to the at-home list.
            sickStudentsCountByYearLevel[student.YearLevel - 1]++;

            if (student.Health.RecoverAtHomeStarted)
            {
                Assertion.Assert(!student.Schedule.IsInSchool);
                sickAtHome.Add(student);
            }
            else
            {
                sickInSchool.Add(student);
            }

            UpdateCounts();
        }

        private void StudentStartedRecoveryAtHome(CharacterParameter parameter)
        {
            // Moves the student out of the in-school list. The year counts stay unchanged because
            // the student is still sick. A student already at home returns without re-rendering.
            var student = parameter.Character.GetComponent<Student>();
            if (sickInSchool.Contains(student))
                sickInSchool.Remove(student);

            Assertion.Assert(!sickAtHome.Contains(student));
            if (sickAtHome.Contains(student))
            {
                return;
            }

            sickAtHome.Add(student);

            UpdateCounts();
        }

        private void UpdateCounts()
        {
            var sickCount = TotalSickStudents;
            var count = GameQueries.GET_STUDENT_COUNT.Execute();

            SICK_POPULATION_FORMAT.SetParameter(0, TextUtils.AsCommaSeparated(sickCount));
            SICK_POPULATION_FORMAT.SetParameter(1, TextUtils.AsCommaSeparated(count));

            sickStudentsCountInReports.text = SICK_POPULATION_FORMAT.ToString();
            sickInSchoolCount.text = TextUtils.AsCommaSeparated(sickInSchool.Count);
            sickAtHomeCount.text = TextUtils.AsCommaSeparated(sickAtHome.Count);

            // The report texts above always refresh, but the to-do task and game-over check run
            // only once school has started.
            if (!GameQueries.IS_SCHOOL_STARTED.Execute())
                return;

            // With no one sick, the task is dispatched with false instead of the text.
            if (sickCount > 0)
            {
                sickCountParameterAsObjects[0] = sickCount.ToString();
                sickCountParameterAsObjects[1] = GameQueries.GET_STUDENT_COUNT.Execute().ToString();
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(
                    new OtherTasksParameter("SickStudentsCountTask", LocalizationCenter.GetTranslation("SickStudentsCountOtherTask"),
                        sickCountParameterAsObjects, true));
            }
            else
            {
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("SickStudentsCountTask", false));
            }

            GameSignals.CHECK_GAME_OVER_WARNING_CONDITIONS.Dispatch(new GameOverParameter(GameOverTrigger.SICK));
        }

        public void CallAmbulance()
        {
            // Set before the funds check; a refused call clears it again, otherwise AMBULANCE_LEFT
            // resets it.
            calledAmbulance = true;
            UpdateCallAmbulanceButtonState();

            Assertion.Assert(ambulanceStudents > 0);

            // Sandbox mode skips the funds check. Otherwise funds must exceed the cost, the same
            // strict test UpdateTexts uses to enable the button.
            if (!GameQueries.IS_SANDBOX_MODE.Execute() && GameQueries.GET_FUNDS.Execute() <= computedCost)
            {
                var translation = LocalizationCenter.GetTranslation("NotEnoughFundsForAmbulance");
                GameSignals.SHOW_FUNDS_TEXT.Dispatch(new ShowFundsText(translation, false));
                calledAmbulance = false;
                UpdateCallAmbulanceButtonState();
                return;
            }

            GameSignals.USE_FUNDS.Dispatch(new FundParameters(computedCost, "AmbulanceCost"));

            // Picks sick students in list order, skipping any already sent or not on campus, and
            // stops when the chosen count runs out. If too few students are eligible, fewer are
            // sent.
            for (int i = 0; i < sickInSchool.Count; i++)
            {
                var student = sickInSchool[i];
                var health = student.Health;
                if (health.IsSentToAmbulance || !student.Schedule.IsInSchool)
                    continue;

                health.IsSentToAmbulance = true;
                GameSignals.ADD_STUDENT_TO_AMBULANCE.Dispatch(new CharacterParameter(student.gameObject));

                ambulanceStudents--;
                if (ambulanceStudents <= 0)
                    break;
            }

            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("AmbulanceCalled"));
            GameSignals.TOGGLE_OFF_REPORTS_PANEL.Dispatch();
            GameSignals.NOTIFY_AMBULANCE_TO_ENTER_SCHOOL.Dispatch();
        }

        public void IncreaseAmbulanceStudents()
        {
            // The count is incremented and then clamped, so with 3 students sick in school it
            // stays at 3.
            ambulanceStudents = Mathf.Clamp(++ambulanceStudents, 0, sickInSchool.Count);
            UpdateTexts();
        }

        public void DecreaseAmbulanceStudents()
        {
            // The lower bound of 0 stops the count from going negative.
            ambulanceStudents = Mathf.Clamp(--ambulanceStudents, 0, ambulanceStudents);
            UpdateTexts();
        }

        public void OnTextChanged()
        {
            // Empty or non-numeric text counts as 0, and larger numbers are capped, so "12" with 5
            // sick in school becomes 5. UpdateTexts then writes the clamped value back into the
            // field.
            var text = ambulanceStudentsInput.text;
            if (string.IsNullOrEmpty(text))
            {
                ambulanceStudents = 0;
            }
            else
            {
                if (!int.TryParse(text, out var result))
                    result = 0;
                ambulanceStudents = Mathf.Clamp(result, 0, sickInSchool.Count);
            }

            UpdateTexts();
        }

        private void UpdateTexts()
        {
            computedCost = ambulanceStudents * AMBULANCE_COST_PER_SICK_STUDENT.Value;
            ambulanceStudentsInput.text = TextUtils.AsCommaSeparated(ambulanceStudents);
            ambulanceStudentsCost.text = TextUtils.AsDollarText(computedCost);

            tooltipDispatcher.enabled = false;

            // The unaffordable tooltip shows only outside sandbox mode, when a positive count
            // costs at least the current funds.
            if (ambulanceStudents > 0)
            {
                if (GameQueries.IS_SANDBOX_MODE.Execute())
                {
                    callAmbulanceButton.interactable = true;
                }
                else
                {
                    callAmbulanceButton.interactable = GameQueries.GET_FUNDS.Execute() > computedCost;
                    tooltipDispatcher.enabled = !callAmbulanceButton.interactable;
                }
            }
            else
            {
                callAmbulanceButton.interactable = false;
            }
        }
    }
}
