/*
 * Runs the admissions panel, where the player admits incoming students for each year level before
 * the school year starts, then pays their tuition once it has started. Each row keeps a pool of
 * interested students and an entry of admitted ones. ComputePopulationCap fills the pools from a
 * target count, and the Increase, Decrease, AddAll, RemoveAll and input handlers move students
 * between pool and entry. UpdateDisplay recomputes the totals that the queries registered in Awake
 * report. When new students are prepared, a coroutine dispatches the admitted counts and waits for
 * them to arrive. At 6:00 on day 1 after the school year starts, tuition is paid and the entries
 * are cleared. Hourly and seat-change signals compare student counts with seats and post a to-do
 * task.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using MEC;
using UnityEngine;
using UnityEngine.UI;

using Common.Query;
using Common.Xml;

namespace Game
{
    using Action = Action;

    public class AdmissionsPanelHandler : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Total interested students to split across the rows. A value of zero or below makes
        /// ComputePopulationCap fetch the year-end interested count again: the
        /// NOTIFY_SCHOOL_YEAR_NOT_STARTED listener sets -1 and ResetEntries sets 0 to force that.
        /// </summary>
        [Persist]
        public int TargetInterestedStudents
        {
            get { return targetInterestedStudents; }
            set { targetInterestedStudents = value; }
        }

        [SerializeField]
        private GuiPanelHandler panelHandler;
        [SerializeField]
        private Text availableStudentsText;
        [SerializeField]
        private Text totalIncomingText;
        [SerializeField]
        private Text totalStudentText;
        [SerializeField]
        private Text totalTuitionText;
        [SerializeField]
        private Text totalReturningText;
        [SerializeField]
        private Text totalSubsidyText;

        /// <summary>
        /// The code indexes rows 0 to 3 directly and also by yearLevel - 1, so the array is ordered
        /// freshman, sophomore, junior, senior.
        /// </summary>
        [SerializeField]
        private AdmissionsRow[] rows;
        [SerializeField]
        private StudentSeatCountDisplay studentSeatCountDisplay;

        /// <summary>
        /// A one-element argument array for the to-do task text, reused on each dispatch instead of
        /// being allocated again.
        /// </summary>
        private readonly object[] totalParameterAsObject = new object[1];
        /// <summary>
        /// Students minus seats for each level, indexed by YearLevel.Level - 1; a positive entry is
        /// a shortage.
        /// </summary>
        private readonly int[] differences = new int[4];

        private readonly FormattedText totalStudentFormat = new FormattedText("{0}/{1}", 2);
        private readonly FormattedText totalTuitionFormat = new FormattedText("+${0}", 1);
        private readonly FormattedText subsidyFormat = new FormattedText("+{0} / {1}", 2);

        private static readonly IntGameVariable BASE_STUDENTS = new IntGameVariable("BaseStudents");
        private static readonly IntGameVariable NUMBER_OF_OTHER_SCHOOLS = new IntGameVariable("NumberOfOtherSchools");
        private static readonly FloatGameVariable STUDENT_MULTIPLIER = new FloatGameVariable("StudentMultiplier");
        private static readonly FloatGameVariable STUDENT_MULTIPLIER_LEVEL_2 = new FloatGameVariable("StudentMultiplierLevel2");
        private static readonly FloatGameVariable STUDENT_MULTIPLIER_LEVEL_3 = new FloatGameVariable("StudentMultiplierLevel3");
        /// <summary>
        /// These weights split targetInterestedStudents among the rows from year 1 on; seniors take
        /// the remainder instead of a weight.
        /// </summary>
        private static readonly FloatGameVariable WEIGHT_FRESHMAN = new FloatGameVariable("WeightFreshman");
        private static readonly FloatGameVariable WEIGHT_SOPHOMORE = new FloatGameVariable("WeightSophomore");
        private static readonly FloatGameVariable WEIGHT_JUNIOR = new FloatGameVariable("WeightJunior");
        private static readonly FloatGameVariable WEIGHT_SENIOR = new FloatGameVariable("WeightSenior");
        private static readonly FloatGameVariable WEIGHT_YEAR_0 = new FloatGameVariable("WeightYear0");
        /// <summary>
        /// GetPopulationCap picks one of the three caps by research state; level 3 also seeds the
        /// target in sandbox mode.
        /// </summary>
        private static readonly IntGameVariable POPULATION_CAP_LEVEL_1 = new IntGameVariable("PopulationCapLevel1");
        private static readonly IntGameVariable POPULATION_CAP_LEVEL_2 = new IntGameVariable("PopulationCapLevel2");
        private static readonly IntGameVariable POPULATION_CAP_LEVEL_3 = new IntGameVariable("PopulationCapLevel3");

        /// <summary>
        /// Notification hours are those where (hour - 6) is a multiple of this value. With 4, hours
        /// 2, 6, 10, 14, 18 and 22 match, since -4 % 4 is 0 in C#.
        /// </summary>
        private static readonly IntGameVariable NOTIFY_EVERY_X_HOUR = new IntGameVariable("NotifyUnassignedStudentsEveryXHour");

        /// <summary>
        /// HANDLER_WRITER writes this handler's properties; ENTRY_WRITER writes one element per row
        /// entry. The matching loaders read them back in Deserialize.
        /// </summary>
        private static readonly InstanceWriter HANDLER_WRITER = new InstanceWriter(typeof(AdmissionsPanelHandler));
        private static readonly InstanceWriter ENTRY_WRITER = new InstanceWriter(typeof(TransfereeAdmissionEntry));

        private static readonly InstanceLoader HANDLER_LOADER = new InstanceLoader(typeof(AdmissionsPanelHandler));
        private static readonly InstanceLoader ENTRY_LOADER = new InstanceLoader(typeof(TransfereeAdmissionEntry));

        private int targetInterestedStudents;
        private int totalTuition;
        private int totalTransferees;
        /// <summary>
        /// Set once the seat shortage notification has been added at a matching hour, so it is
        /// added only once per matching hour. Each non-matching hour clears it.
        /// </summary>
        private bool dispatched;

        private const string TRANSFEREE_ADMISSIONS_ENTRY_ID = "TransfereeAdmissionEntry";

        /// <summary>
        /// Set by OnOpen and cleared only by OnClearAll; it answers IS_ADMISSION_OPENED.
        /// </summary>
        private bool isOpened;
        private int totalIncoming;
        /// <summary>
        /// Returning plus admitted students across all rows. UpdateDisplay and AddAll refresh it,
        /// and OnInputValueChanged reads it for its cap check.
        /// </summary>
        private int totalStudents;
        private SchoolData playerSchoolData;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(panelHandler);

            Assertion.AssertNotNull(availableStudentsText);
            Assertion.AssertNotNull(totalIncomingText);
            Assertion.AssertNotNull(totalStudentText);
            Assertion.AssertNotNull(totalTuitionText);
            Assertion.AssertNotNull(totalReturningText);
            Assertion.AssertNotNull(totalSubsidyText);

            Assertion.Assert(rows.Length > 0);
            Assertion.AssertNotNull(studentSeatCountDisplay);

            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, OnDeserializationStarted);
            // A load first clears the rows. Once loading is done, the cap and returning counts are
            // computed from the loaded state.
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdatePopulationCap);
            AddSignalListener(GameSignals.NEW_GAME_LOADED, UpdatePopulationCap);

            // -1 forces ComputePopulationCap to fetch the year-end interested count instead of
            // keeping the old target.
            AddSignalListener(GameSignals.NOTIFY_SCHOOL_YEAR_NOT_STARTED, parameters =>
            {
                targetInterestedStudents = -1;
                UpdatePopulationCap(parameters);
            });

            // Any change to objects or classrooms can change seat counts, so the shortage is
            // checked again.
            AddSignalListener(GameSignals.OBJECT_ADDED, UpdateSeatCount);
            AddSignalListener(GameSignals.OBJECT_REMOVED, UpdateSeatCount);
            AddSignalListener(GameSignals.CLASSROOM_CHANGED, UpdateSeatCount);
            AddSignalListener(GameSignals.CLASSROOM_ADDED, UpdateSeatCount);
            AddSignalListener(GameSignals.CLASSROOM_REMOVED, UpdateSeatCount);

            AddSignalListener(GameSignals.OPEN_ADMISSIONS_PANEL, OnOpen);

            AddSignalListener(GameSignals.ASSIGN_CLASS, UpdateReturningStudents);
            AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
            AddSignalListener(GameSignals.CLOSE_ALL_PANELS, OnCloseAll);
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, _ => DispatchSeatCountNotification());

            // These typed signals are subscribed directly, so OnDestroy removes each of them.
            GameSignals.ADD_TRANSFEREE_STUDENTS.AddListener(AddTransfereeStudents);
            GameSignals.PREPARE_NEW_STUDENTS.AddListener(OnPrepareNewStudents);
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);

            GameQueries.GET_POPULATION_CAP.RegisterProvider(_ => GetPopulationCap());
            GameQueries.GET_LAST_YEAR_END_INTERESTED_STUDENTS_COUNT.RegisterProvider(_ => targetInterestedStudents);
            GameQueries.GET_TOTAL_INCOMING_STUDENT.RegisterProvider(_ => totalIncoming);
            // Arriving transferees are reported only on day 1; totalTransferees stays set until
            // ResetEntries runs after tuition is paid.
            GameQueries.GET_ARRIVING_STUDENTS_COUNT.RegisterProvider(_ =>
                GameQueries.GET_DAY.Execute() == 1 ? totalTransferees : 0);
            GameQueries.IS_ADMISSION_OPENED.RegisterProvider(_ => isOpened);
        }

        private void OnCloseAll(ISignalParameters parameters)
        {
            GameSignals.CLOSE_ADMISSIONS_PANEL.Dispatch();
        }

        private void OnClearAll(ISignalParameters parameters)
        {
            isOpened = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
            GameSignals.ADD_TRANSFEREE_STUDENTS.RemoveListener(AddTransfereeStudents);
            GameSignals.PREPARE_NEW_STUDENTS.RemoveListener(OnPrepareNewStudents);
        }

        /// <summary>
        /// Ignored once the school year has started. yearLevel is 1-based, so level 1 adds to
        /// rows[0]. The cap is computed again so the new entry count is taken out of that row's
        /// interested pool.
        /// </summary>
        private void AddTransfereeStudents(AddTransfereeStudents parameter)
        {
            if (GameQueries.IS_SCHOOL_STARTED.Execute())
                return;

            rows[parameter.yearLevel - 1].Entry.GrantStudents += parameter.studentCount;
            ComputePopulationCap();
            UpdateReturningStudents(null);
        }

        private void UpdateReturningStudents(ISignalParameters parameters)
        {
            // Once the year has started, the returning counts and the display stay as they were.
            if (GameQueries.IS_SCHOOL_STARTED.Execute())
                return;

            SetReturningStudents();
            UpdateDisplay();
        }

        /// <summary>
        /// A load begins with a new school's rows, no returning or admitted students, before the
        /// first manager's step checks the seats against them; a save's entries replace them.
        /// </summary>
        private void OnDeserializationStarted(ISignalParameters parameters)
        {
            ResetEntries();
            for (var index = 0; index < rows.Length; index++)
            {
                rows[index].UpdateReturningStudent(0);
            }

            UpdateDisplay();
        }

        private void OnOpen(ISignalParameters parameters)
        {
            isOpened = true;
            UpdateDisplay();
        }

        private void UpdateSeatCount(ISignalParameters parameters)
        {
            // The seat display is refreshed only while the panel is open, but the shortage task is
            // checked every time.
            if (panelHandler.Opened)
            {
                studentSeatCountDisplay.UpdateSeats(rows[0].TotalStudents, rows[1].TotalStudents, rows[2].TotalStudents,
                    rows[3].TotalStudents);
            }
            
            DispatchSeatCountNotification();
        }

        private void OnHourChanged(HourChanged parameter)
        {
            // Example with a value of 3: hour 7 gives 1 % 3 = 1, so nothing runs and dispatched is
            // cleared for the next matching hour.
            if ((parameter.hour - 6) % NOTIFY_EVERY_X_HOUR.Value != 0)
            {
                dispatched = false;
                return;
            }

            // Hour 6 always passes the check above, since (6 - 6) is 0. Tuition is therefore paid
            // at 6:00 on day 1 once the year has started.
            if (GameQueries.IS_SCHOOL_STARTED.Execute() && GameQueries.GET_DAY.Execute() == 1 && parameter.hour == 6)
            {
                ProcessTuitionFunds();
            }

            DispatchSeatCountNotification();
        }

        private void DispatchSeatCountNotification()
        {
            var freshmanIndex = YearLevel.FRESHMEN.Level - 1;
            var sophomoreIndex = YearLevel.SOPHOMORE.Level - 1;
            var juniorIndex = YearLevel.JUNIOR.Level - 1;
            var seniorIndex = YearLevel.SENIOR.Level - 1;

            // After the year starts, the level's actual student count is compared with its seats.
            // Before that, the row's planned total of returning plus admitted students is used.
            if (GameQueries.IS_SCHOOL_STARTED.Execute())
            {
                differences[freshmanIndex] = YearLevel.FRESHMEN.StudentCount - YearLevel.FRESHMEN.SeatCount;
                differences[sophomoreIndex] = YearLevel.SOPHOMORE.StudentCount - YearLevel.SOPHOMORE.SeatCount;
                differences[juniorIndex] = YearLevel.JUNIOR.StudentCount - YearLevel.JUNIOR.SeatCount;
                differences[seniorIndex] = YearLevel.SENIOR.StudentCount - YearLevel.SENIOR.SeatCount;
            }
            else
            {
                differences[freshmanIndex] = rows[freshmanIndex].TotalStudents - YearLevel.FRESHMEN.SeatCount;
                differences[sophomoreIndex] = rows[sophomoreIndex].TotalStudents - YearLevel.SOPHOMORE.SeatCount;
                differences[juniorIndex] = rows[juniorIndex].TotalStudents - YearLevel.JUNIOR.SeatCount;
                differences[seniorIndex] = rows[seniorIndex].TotalStudents - YearLevel.SENIOR.SeatCount;
            }

            var totalDifference = 0;

            // Only shortages count: students sit in classrooms of their own level, so spare seats
            // in one level do not seat students of another.
            for (var index = 0; index < differences.Length; ++index)
            {
                // Example: differences of 3, -2, 0 and 1 add up to 4; the spare 2 seats do not
                // lower the total.
                totalDifference += Mathf.Max(0, differences[index]);
            }

            if (totalDifference > 0)
            {
                // The hour is checked here as well, because seat and language signals also call
                // this method at other hours.
                if ((GameQueries.GET_HOUR.Execute() - 6) % NOTIFY_EVERY_X_HOUR.Value == 0 && !dispatched)
                {
                    NotificationManager.AddNotification("LackStudentChairNotification", null);
                    dispatched = true;
                }

                // The shortage is passed to the task text as a string in the reused argument
                // array.
                totalParameterAsObject[0] = totalDifference.ToString();
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoStudentChairsTask",
                    LocalizationCenter.GetTranslation("LackingStudentSeatTask"), totalParameterAsObject));
                return;
            }

            // With no shortage, the to-do task is updated with false.
            GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoStudentChairsTask", false));
        }

        private void UpdatePopulationCap(ISignalParameters parameters)
        {
            // The panel is closed first, because the cap, the pools and the returning counts are
            // all recomputed under it.
            GameSignals.CLOSE_ADMISSIONS_PANEL.Dispatch();
            ComputePopulationCap();
            SetReturningStudents();
            UpdateDisplay();
        }

        private void SetReturningStudents()
        {
            // Returning students are this year's students minus those expelled or dropped out. For
            // example, 40 freshmen with 3 expelled and 2 dropped out gives 35.
            var returningFreshmanStudents =
                YearLevel.FRESHMEN.StudentCount
                - GameQueries.GET_EXPELLED_FRESHMEN_COUNT.Execute()
                - GameQueries.GET_DROPPED_OUT_FRESHMEN_COUNT.Execute();

            var returningSophomoreStudents =
                YearLevel.SOPHOMORE.StudentCount
                - GameQueries.GET_EXPELLED_SOPHOMORE_COUNT.Execute()
                - GameQueries.GET_DROPPED_OUT_SOPHOMORE_COUNT.Execute();

            var returningJuniorStudents =
                YearLevel.JUNIOR.StudentCount
                - GameQueries.GET_EXPELLED_JUNIOR_COUNT.Execute()
                - GameQueries.GET_DROPPED_OUT_JUNIOR_COUNT.Execute();

            var returningSeniorStudents =
                YearLevel.SENIOR.StudentCount
                - GameQueries.GET_EXPELLED_SENIOR_COUNT.Execute()
                - GameQueries.GET_DROPPED_OUT_SENIOR_COUNT.Execute();

            var totalCount = returningFreshmanStudents
                             + returningSophomoreStudents
                             + returningJuniorStudents
                             + returningSeniorStudents;

            rows[0].UpdateReturningStudent(returningFreshmanStudents);
            rows[1].UpdateReturningStudent(returningSophomoreStudents);
            rows[2].UpdateReturningStudent(returningJuniorStudents);
            rows[3].UpdateReturningStudent(returningSeniorStudents);

            totalReturningText.text = totalCount.ToString();
        }

        private void OnPrepareNewStudents(TransitionParameter parameter)
        {
            // Runs as a coroutine because it waits across frames for the new students to appear.
            Timing.RunCoroutine(AddNewStudents(parameter.FinishAction));
        }

        private IEnumerator<float> AddNewStudents(Action finishAction)
        {
            yield return Timing.WaitForOneFrame;

            var currentStudentCount = GameQueries.GET_STUDENT_COUNT.Execute();

            for (var index = 0; index < rows.Length; ++index)
            {
                var row = rows[index];
                var entry = row.Entry;

                // Each row's admitted count is dispatched with its year level. totalTransferees
                // keeps their sum for the wait below and for the arriving-students query.
                GameSignals.ADD_TRANSFEREE_STUDENTS.Dispatch(new AddTransfereeStudents(entry.YearLevel,
                    entry.StudentCount));
                totalTransferees += entry.StudentCount;
            }

            var expectedStudentCount = currentStudentCount + totalTransferees;
            // Checks each frame until the student count equals the earlier count plus the
            // transferees, e.g. 120 + 30 = 150. finishAction and the close signal run only after
            // that.
            while (expectedStudentCount != GameQueries.GET_STUDENT_COUNT.Execute())
            {
                yield return Timing.WaitForOneFrame;
            }

            finishAction?.Invoke();
            GameSignals.CLOSE_ADMISSIONS_PANEL.Dispatch();
        }

        private void ProcessTuitionFunds()
        {
            // Tuition is summed from OverallTotalTuition and paid as one fund under the
            // "TuitionIncome" label.
            totalTuition = 0;
            for (var index = 0; index < rows.Length; ++index)
            {
                totalTuition += rows[index].Entry.OverallTotalTuition;
            }

            GameSignals.ADD_FUNDS.Dispatch(new FundParameters(totalTuition, "TuitionIncome"));
            GameSignals.FINISHED_ADDING_NEW_STUDENTS.Dispatch();

            // Clears admitted counts, totalTransferees and the target, so the next cap computation
            // fetches a fresh interested count.
            ResetEntries();
        }

        private void ResetEntries()
        {
            for (var index = 0; index < rows.Length; index++)
            {
                rows[index].Entry.ResetStudentCount();
            }

            totalTransferees = 0;
            targetInterestedStudents = 0;
        }

        private void ComputePopulationCap()
        {
            // Skipped during a load; DESERIALIZATION_DONE calls it again afterwards.
            if (GameQueries.IS_DESERIALIZING.Execute())
            {
                return;
            }

            // The target is refreshed even after the year has started. Only the row split below is
            // skipped then.
            if (targetInterestedStudents <= 0)
            {
                targetInterestedStudents = GameQueries.GET_YEAR_END_INTERESTED_STUDENTS_COUNT.Execute();
            }

            if (GameQueries.IS_SCHOOL_STARTED.Execute())
            {
                return;
            }

            // In year 0 or earlier, the target is replaced by the level-3 cap in sandbox mode, or
            // by the base student count otherwise.
            if (GameQueries.GET_YEAR.Execute() <= 0)
            {
                targetInterestedStudents = GameQueries.IS_SANDBOX_MODE.Execute()
                    ? POPULATION_CAP_LEVEL_3.Value
                    : BASE_STUDENTS.Value;
            }

            if (GameQueries.GET_YEAR.Execute() == 0)
            {
                // In year 0, every row gets the same share. For example, a target of 100 with
                // WeightYear0 at 0.25 gives 25 per row.
                foreach (var row in rows)
                {
                    row.InterestedStudent = Mathf.RoundToInt(targetInterestedStudents * WEIGHT_YEAR_0.Value);
                }
            }
            else
            {
                // Example: a target of 100 with weights 0.4, 0.3 and 0.2 gives 40, 30 and 20, and
                // seniors get the remaining 10, so the rows always sum to the target.
                rows[0].InterestedStudent = Mathf.RoundToInt(targetInterestedStudents * WEIGHT_FRESHMAN.Value);
                rows[1].InterestedStudent = Mathf.RoundToInt(targetInterestedStudents * WEIGHT_SOPHOMORE.Value);
                rows[2].InterestedStudent = Mathf.RoundToInt(targetInterestedStudents * WEIGHT_JUNIOR.Value);
                rows[3].InterestedStudent = targetInterestedStudents - rows[0].InterestedStudent -
                                            rows[1].InterestedStudent - rows[2].InterestedStudent;
            }

            // Admitted students are taken out of the pool. If admitted exceeds the pool, e.g. 12
            // interested and 15 admitted, admitted drops to 12 and the pool goes to 0.
            foreach (var row in rows)
            {
                row.InterestedStudent -= row.Entry.StudentCount;
                if (row.InterestedStudent < 0)
                {
                    row.Entry.StudentCount += row.InterestedStudent;
                    row.InterestedStudent = 0;
                }
            }
        }

        /// <summary>
        /// Level-3 research unlocked gives cap 3. Otherwise, level 2 still locked gives cap 1, and
        /// level 2 unlocked gives cap 2.
        /// </summary>
        private static int GetPopulationCap()
        {
            if (!ResearchUtils.IsLocked("StudentLimitLevel3"))
            {
                return POPULATION_CAP_LEVEL_3.Value;
            }

            return ResearchUtils.IsLocked("StudentLimitLevel2") ? POPULATION_CAP_LEVEL_1.Value : POPULATION_CAP_LEVEL_2.Value;
        }

        /// <summary>
        /// Moves one student from the row's pool to its entry. The cap is enforced by callers and
        /// by the button state UpdateDisplay sets, not here.
        /// </summary>
        public void IncreaseStudents(int rowIndex)
        {
            var row = rows[rowIndex];
            if (row.InterestedStudent <= 0)
            {
                return ;
            }

            --row.InterestedStudent;
            ++row.Entry.StudentCount;

            UpdateDisplay();
            CheckAdmittedCountForTutorial();
        }

        /// <summary>
        /// Moves one admitted student back to the pool; it does nothing at zero.
        /// </summary>
        public void DecreaseStudents(int rowIndex)
        {
            var row = rows[rowIndex];
            if (row.Entry.StudentCount == 0)
            {
                return ;
            }
            
            --row.Entry.StudentCount;
            ++row.InterestedStudent;

            UpdateDisplay();
        }

        public void AddAll(int rowIndex)
        {
            var row = rows[rowIndex];
            // totalStudents is summed again from the rows so the loop starts from the current
            // total.
            totalStudents = 0;
            for (var index = 0; index < rows.Length; index++)
            {
                totalStudents += rows[index].TotalStudents;
            }

            var populationCap = GetPopulationCap();
            // Moves as many students as fit, the smaller of the pool and the space left under the
            // cap. For example, cap 200, total 185 and pool 30 moves 15.
            while (totalStudents < populationCap && row.InterestedStudent > 0)
            {
                ++row.Entry.StudentCount;
                --row.InterestedStudent;

                totalStudents++;
            }

            UpdateDisplay();
            CheckAdmittedCountForTutorial();
        }

        /// <summary>
        /// Dispatches ALL_YEAR_LEVELS_ADMITTED only when every row has at least one admitted
        /// student, and does so on each call where that holds.
        /// </summary>
        private void CheckAdmittedCountForTutorial()
        {
            for (var index = 0; index < rows.Length; index++)
            {
                if (rows[index].Entry.StudentCount <= 0)
                {
                    return;
                }
            }

            GameSignals.ALL_YEAR_LEVELS_ADMITTED.Dispatch();
        }

        /// <summary>
        /// Returns all of the row's admitted students to its pool, with no cap check needed.
        /// </summary>
        public void RemoveAll(int rowIndex)
        {
            var row = rows[rowIndex];
            var studentCount = row.Entry.StudentCount;
            row.InterestedStudent += studentCount;
            row.Entry.StudentCount = 0;
            
            UpdateDisplay();
        }

        public void OnInputValueChanged(int rowIndex)
        {
            // Non-numeric text leaves the counts as they are. The change is replayed one step at a
            // time through Increase/DecreaseStudents so the interested pool stays in balance;
            // totalStudents is refreshed by each step's UpdateDisplay, so the cap check sees the
            // running total.
            int typedCount;
            if (!int.TryParse(rows[rowIndex].Students.text, out typedCount))
            {
                UpdateDisplay();
                return;
            }

            // Example: typing 25 over 20 admitted gives five increase steps; a step changes
            // nothing once the pool is empty.
            var difference = typedCount - rows[rowIndex].Entry.StudentCount;
            var absDifference = Math.Abs(difference);

            var populationCap = GetPopulationCap();

            for (var count = 0; count < absDifference; count++)
            {
                if (difference > 0)
                {
                    if (targetInterestedStudents <= 0 || totalStudents >= populationCap)
                        break;

                    IncreaseStudents(rowIndex);
                }
                else
                {
                    if (rows[rowIndex].Entry.StudentCount <= 0) break;

                    DecreaseStudents(rowIndex);
                }
            }

            // The final refresh writes the actual admitted count back into the input field,
            // replacing any typed value that could not be applied.
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            // School data is fetched on each refresh for its income modifier.
            playerSchoolData = QuerySystem.Query<SchoolData>("GetSchoolData");

            var totalAvailableStudents = 0;
            var totalSubsidy = 0;
            totalTuition = 0;
            totalIncoming = 0;
            totalStudents = 0;
            
            
            for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                var row = rows[rowIndex];
                totalAvailableStudents += row.InterestedStudent;
                totalIncoming += row.Entry.StudentCount;
                totalTuition += row.Entry.TotalTuition;
                totalSubsidy += row.Entry.TotalSubsidy;

                // row.UpdateDisplay recomputes the row's TotalStudents, so it must run before that
                // total is added.
                row.UpdateDisplay();
                totalStudents += row.TotalStudents;
            }

            studentSeatCountDisplay.UpdateSeats(rows[0].TotalStudents, rows[1].TotalStudents, rows[2].TotalStudents,
                rows[3].TotalStudents);

            totalIncomingText.text = totalIncoming.AsCommaSeparated();

            // Tuition and subsidy are shown scaled by the income modifier and rounded; the stored
            // totalTuition stays unscaled.
            totalTuitionFormat.SetParameter(0,
                Mathf.RoundToInt(totalTuition * playerSchoolData.IncomeModifier).AsCommaSeparated());
            totalTuitionText.text = totalTuitionFormat.ToString();

            availableStudentsText.text = totalAvailableStudents.AsCommaSeparated();

            var dayWord = LocalizationCenter.GetTranslation("Day").ToLower();

            subsidyFormat.SetParameter(0,
                Mathf.RoundToInt(totalSubsidy * playerSchoolData.IncomeModifier).AsCommaSeparated());
            subsidyFormat.SetParameter(1, dayWord);
            totalSubsidyText.text = subsidyFormat.ToString();

            var populationCap = GetPopulationCap();
            // The total color depends on the total against the cap, and the increase buttons are
            // disabled once the cap is reached.
            var color = TextColorDisplayUtils.ResolveTextColor(populationCap, totalStudents);
            totalStudentText.color = color;

            for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                rows[rowIndex].ChangeTextColor(color);
                rows[rowIndex].SetIncreaseButtonInteractable(totalStudents < populationCap);
            }

            totalStudentFormat.SetParameter(0, totalStudents.AsCommaSeparated());
            totalStudentFormat.SetParameter(1, populationCap.AsCommaSeparated());
            totalStudentText.text = totalStudentFormat.ToString();

            // Sent on every refresh, whether or not any count changed.
            GameSignals.INCOMING_STUDENT_CHANGED.Dispatch();
        }

        public override void Serialize(XmlWriter writer)
        {
            // The handler's properties come first, then one entry element per row.
            HANDLER_WRITER.WriteProperties(writer, this);
            for (var index = 0; index < rows.Length; index++)
            {
                ENTRY_WRITER.Write(writer, rows[index].Entry);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            HANDLER_LOADER.Load(node, this);
            // Child elements with any other tag are skipped. The YearLevel attribute is 1-based
            // and picks which row's entry is loaded.
            for (var index = 0; index < node.Children.Count; index++)
            {
                var childNode = node.Children[index];
                if (childNode.TagName != TRANSFEREE_ADMISSIONS_ENTRY_ID)
                    continue;

                var yearLevel = childNode.GetAttributeAsInt("YearLevel");
                ENTRY_LOADER.Load(childNode, rows[yearLevel - 1].Entry);
            }
        }
    }
}
