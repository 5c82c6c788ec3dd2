using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using CommonEcs;
using Game.Localization;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Signal = Common.Signal.Signal;

namespace Game
{
    public class ScenarioHandler : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Read on every ResolveDataPool call; entryMapping is built from the pool chosen in Start,
        /// so lookups into it assume this value has not changed since then.
        /// </summary>
        private static readonly BoolGameVariable USE_TEST_SCENARIO_DATA_POOL = new BoolGameVariable("UseTestScenarioDataPool");
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(ScenarioHandler));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(ScenarioHandler));

        [SerializeField]
        private PrefabManager objectPool;

        [SerializeField]
        private ScenarioDataPool productionDataPool;

        [SerializeField]
        private ScenarioDataPool testDataPool;

        [SerializeField]
        private ScenarioGoalsDisplayHandler goalsDisplay;

        [SerializeField]
        private RectTransform scenariosParent;

        [SerializeField]
        private ToggleGroup toggleGroup;

        [SerializeField]
        private RawImage scenarioMapImage;

        [SerializeField]
        private Text scenarioDescriptionLabel;

        [SerializeField]
        private StudentExamDetailsStamp stamp;

        /// <summary>
        /// Texture cache keyed by map file name, so switching between scenarios reads each image
        /// from disk once.
        /// </summary>
        private readonly ScenarioMapImageManager imageManager = new ScenarioMapImageManager();
        private readonly ScenarioInstancePool instancePool = new ScenarioInstancePool();
        private readonly ScenarioGoalNotificationHandler notificationHandler = new ScenarioGoalNotificationHandler();
        private readonly ScenarioPlayerDataHandler playerDataHandler = new ScenarioPlayerDataHandler();

        /// <summary>
        /// Filled in Start with one entry per pool scenario. CheckGoals and the
        /// mark-complete/incomplete matchers index it directly, so a ScenarioData not from that
        /// pool would throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ScenarioData, ScenarioEntry> entryMapping = new Dictionary<ScenarioData, ScenarioEntry>();

        /// <summary>
        /// Reused buffer for the parsed target university subjects; ParseUniversitySubjects clears
        /// it before each fill.
        /// </summary>
        private readonly SimpleList<Subject> targetUniversitySubjects = new SimpleList<Subject>(2);

        /// <summary>
        /// Option.Match delegates are created once in Awake and reused, instead of converting a
        /// method group to a new delegate on every call.
        /// </summary>
        private Action<ScenarioData> onSelectMatcher;
        /// <summary>
        /// Set by the SELECT_SCENARIO signal; PlayScenario and SaveLater act on whatever is
        /// selected here.
        /// </summary>
        private Option<ScenarioData> selectedScenario;

        private Action<ScenarioData> playScenarioMatcher;

        /// <summary>
        /// The scenario currently in play, or None for a non-scenario game; the query providers
        /// registered in Awake read it.
        /// </summary>
        private Option<ScenarioData> loadedScenario;
        private Action<ScenarioData> loadOverrideMatcher;

        private Action<ScenarioData> clearTodoItemsMatcher;

        /// <summary>
        /// Set by MarkCheckGoals and consumed by PeriodicCheckGoals, so many signals in one second
        /// cause at most one goal check.
        /// </summary>
        private bool checkGoals;
        private Action<ScenarioData> checkGoalsMatcher;
        /// <summary>
        /// Persisted with the save so a finished scenario does not reopen the completion panel
        /// after reloading; CheckGoals clears it whenever a goal becomes unmet.
        /// </summary>
        private bool completedPanelShown;

        private Action loadScenarioTransitionAction;
        private Action loadScenarioBeginAction;
        private Action loadScenarioFinishAction;
        /// <summary>
        /// True from the load's begin callback until its finish callback or DESERIALIZATION_DONE;
        /// Deserialize returns early while it is set, so the template file cannot overwrite the
        /// scenario state set here.
        /// </summary>
        private bool loadingNewScenario;
        /// <summary>
        /// The cached load callbacks are created once, so they read the scenario from this field
        /// rather than capturing the PlayScenario argument, which would stay fixed to the first
        /// scenario played.
        /// </summary>
        private ScenarioData playingScenario;

        /// <summary>
        /// Searched for in exception messages to pick the localized drive-space text over the raw
        /// message.
        /// </summary>
        private const string NOT_ENOUGH_HARD_DRIVE_SPACE_CODE = "112";

        protected override void Awake()
        {
            base.Awake();
            Assertion.AssertNotNull(objectPool);
            Assertion.AssertNotNull(productionDataPool);
            Assertion.AssertNotNull(testDataPool);
            Assertion.AssertNotNull(goalsDisplay);
            Assertion.AssertNotNull(scenariosParent);
            Assertion.AssertNotNull(toggleGroup);
            Assertion.AssertNotNull(scenarioMapImage);
            Assertion.AssertNotNull(scenarioDescriptionLabel);
            Assertion.AssertNotNull(stamp);

            stamp.Hide();
            playerDataHandler.Load();
            // Starts one second after Awake and repeats every second; nothing is checked unless
            // checkGoals was set in between.
            InvokeRepeating("PeriodicCheckGoals", 1f, 1f);

            onSelectMatcher = SelectScenario;
            clearTodoItemsMatcher = ClearTodoItems;
            playScenarioMatcher = PlayScenario;
            loadOverrideMatcher = LoadOverrides;
            checkGoalsMatcher = CheckGoals;

            AddSignalListener(GameSignals.SELECT_SCENARIO, OnSelectScenario);
            AddSignalListener(GameSignals.REVERT_SCENARIO_OVERRIDES, RevertOverrides);
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, OnDeserializationStarted);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.LOADING_FILE_FROM_LOAD_PANEL_STARTED, ClearLoadedScenario);
            AddSignalListener(GameSignals.NEW_GAME_STARTED, ClearLoadedScenario);
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, OnLanguageChanged);
            AddSignalListener(GameSignals.OBJECT_ADDED, MarkCheckGoals);
            AddSignalListener(GameSignals.ZONE_REQUIREMENTS_CHECKED, MarkCheckGoals);
            AddSignalListener(GameSignals.CASHFLOW_CHANGED, MarkCheckGoals);
            AddSignalListener(GameSignals.LOAN_FULLY_PAID, MarkCheckGoals);
            // A second DESERIALIZATION_DONE listener beside OnDeserializationDone, so goals are
            // re-evaluated once a save has loaded.
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, MarkCheckGoals);
            AddSignalListener(GameSignals.PRINT_SCENARIO_IDS, PrintScenarioIds);
            AddSignalListener(GameSignals.MARK_SCENARIO_COMPLETED, MarkScenarioCompleted);
            AddSignalListener(GameSignals.MARK_SCENARIO_INCOMPLETE, MarkScenarioIncomplete);
            // Returning to the title screen drops any pending goal check.
            AddSignalListener(GameSignals.OPEN_TITLE_SCREEN, a => checkGoals = false);

            GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED.AddListener(OnRanksComputed);

            // Each matcher is passed as its struct default value; when no scenario is loaded, the
            // matcher's OnNone decides the returned modifier.
            GameQueries.GET_SCENARIO_OBJECT_PRICE_MODIFIER.RegisterProvider(_ => loadedScenario.MatchExplicit<GetObjectPriceModifierMatcher, float>(default));
            GameQueries.GET_SCENARIO_WATER_COST_MODIFIER.RegisterProvider(_ => loadedScenario.MatchExplicit<GetWaterCostModifierMatcher, float>(default));
            GameQueries.GET_SCENARIO_ELECTRICITY_COST_MODIFIER.RegisterProvider(_ => loadedScenario.MatchExplicit<GetElectricityCostModifier, float>(default));
            GameQueries.GET_SCENARIO_TEACHER_SALARY_MODIFIER.RegisterProvider(_ => loadedScenario.MatchExplicit<GetTeacherSalaryModifierMatcher, float>(default));
            GameQueries.IS_SCENARIO_GAME.RegisterProvider(_ => loadedScenario.IsSome);
        }

        /// <summary>
        /// The rank data itself is unused; new ranks only flag a goal check.
        /// </summary>
        private void OnRanksComputed(SchoolAndRivalRanksParameter parameter)
        {
            MarkCheckGoals(null);
        }

        /// <summary>
        /// Each entry is requested from the prefab pool, parented under scenariosParent with its
        /// scale reset to one, and initialized with its saved completion state. Only index 0 is
        /// selected, and an empty pool creates and selects nothing.
        /// </summary>
        private void Start()
        {
            ScenarioDataPool pool = ResolveDataPool();
            for (int i = 0; i < pool.Count; i++)
            {
                ScenarioData data = pool.GetAt(i);
                GameObject instance = objectPool.Request("ScenarioEntry");
                Transform instanceTransform = instance.transform;
                instanceTransform.SetParent(scenariosParent);
                instanceTransform.localScale = VectorUtils.ONE;
                ScenarioEntry entry = instance.GetRequiredComponent<ScenarioEntry>();
                var isCompleted = playerDataHandler.IsCompleted(data.IntId);
                entry.Init(objectPool, data, toggleGroup, isCompleted);
                entryMapping[data] = entry;

                if (i == 0)
                {
                    entry.Select();
                }
            }
        }

        /// <summary>
        /// Labels are refreshed first, and then the first scenario is reselected so that its
        /// description is translated again.
        /// </summary>
        private void OnLanguageChanged(ISignalParameters parameters)
        {
            foreach (var entry in entryMapping)
            {
                entry.Value.UpdateLabel();
            }

            SelectFirstEntry();
        }

        /// <summary>
        /// Goes through the SELECT_SCENARIO signal rather than calling SelectScenario directly, so
        /// selectedScenario is updated as well; the "ScenarioData" key must match the one read in
        /// OnSelectScenario.
        /// </summary>
        private void SelectFirstEntry()
        {
            ScenarioData data = ResolveDataPool().GetAt(0);
            Signal signal = GameSignals.SELECT_SCENARIO;
            signal.ClearParameters();
            signal.AddParameter("ScenarioData", data);
            signal.Dispatch();
        }

        private ScenarioDataPool ResolveDataPool()
        {
            return !USE_TEST_SCENARIO_DATA_POOL.Value ? productionDataPool : testDataPool;
        }

        /// <summary>
        /// If the signal lacks the parameter, selectedScenario becomes None, SelectScenario is not
        /// called, and PlayScenario does nothing afterwards.
        /// </summary>
        private void OnSelectScenario(ISignalParameters parameters)
        {
            selectedScenario = parameters.GetParameterAsOption<ScenarioData>("ScenarioData");
            selectedScenario.Match(onSelectMatcher);
        }

        /// <summary>
        /// Refreshes the detail panel: the description is translated from "Scenario/" plus the term
        /// id, the map texture comes from the cache, and the goals display uses the pooled
        /// instance. The "Passed" stamp is shown only if player data marks this scenario completed.
        /// </summary>
        private void SelectScenario(ScenarioData scenarioData)
        {
            scenarioDescriptionLabel.text = LocalizationCenter.GetTranslation("Scenario/" + scenarioData.DescriptionTermId);
            scenarioMapImage.texture = imageManager.Get(scenarioData.MapImageFileName);

            ScenarioInstance instance = instancePool.Request(scenarioData);
            goalsDisplay.UpdateDisplay(instance);

            var isCompleted = playerDataHandler.IsCompleted(scenarioData.IntId);
            if (isCompleted)
            {
                string translationPassed = LocalizationCenter.GetTranslation("Passed");
                stamp.UpdateDisplay(translationPassed, 1);
            }
            else
            {
                stamp.Hide();
            }
        }

        /// <summary>
        /// Saved with the game as the scenario id, or as an empty string when none is loaded. On
        /// load, an empty value clears the scenario. Otherwise the id is looked up in the active
        /// pool, and only a found scenario gets its overrides applied; an unknown id leaves no
        /// scenario loaded.
        /// </summary>
        [Persist("")]
        public string LoadedScenario
        {
            get => loadedScenario.MatchExplicit<GetScenarioNameId, string>(default);
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SetLoadedScenario(Option<ScenarioData>.NONE);
                    return;
                }

                SetLoadedScenario(ResolveDataPool().FindAsOption(value));
                loadedScenario.Match(loadOverrideMatcher);
            }
        }

        /// <summary>
        /// On None it returns string.Empty, which is the value the setter reads as "no scenario".
        /// </summary>
        private readonly struct GetScenarioNameId : IFuncOptionMatcher<ScenarioData, string>
        {
            public string OnSome(ScenarioData data)
            {
                return data.Id;
            }

            public string OnNone()
            {
                return string.Empty;
            }
        }
        
        [Persist(false)]
        public bool CompletedPanelShown
        {
            get => completedPanelShown;
            set => completedPanelShown = value;
        }

        /// <summary>
        /// Reset before loading, so the flag ends up with whatever the loaded save holds.
        /// </summary>
        private void OnDeserializationStarted(ISignalParameters parameters)
        {
            CompletedPanelShown = false;
        }

        /// <summary>
        /// Ends the new-scenario loading window and lets player data check achievements after any
        /// load.
        /// </summary>
        private void OnDeserializationDone(ISignalParameters parameters)
        {
            loadingNewScenario = false;
            playerDataHandler.CheckAchievements();
        }

        private void ClearLoadedScenario(ISignalParameters parameters)
        {
            SetLoadedScenario(Option<ScenarioData>.NONE);
            notificationHandler.Clear();
        }

        private void SetLoadedScenario(Option<ScenarioData> scenarioData)
        {
            loadedScenario.Match(clearTodoItemsMatcher);
            loadedScenario = scenarioData;
        }

        private void ClearTodoItems(ScenarioData data)
        {
            ScenarioInstance instance = instancePool.Request(data);
            for (int i = 0; i < instance.GoalCount; i++)
            {
                ScenarioGoal goal = instance.GetGoalAt(i);
                OtherTasksParameter parameter = new OtherTasksParameter(goal.TodoId, goal.TodoText, false);
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(parameter);
            }
        }

        /// <summary>
        /// Does nothing when no scenario is loaded, so sandbox games never run goal checks.
        /// </summary>
        private void MarkCheckGoals(ISignalParameters parameters)
        {
            if (loadedScenario.IsSome)
            {
                checkGoals = true;
            }
        }

        /// <summary>
        /// While a load is in progress it returns without clearing checkGoals, so the pending check
        /// runs on a later tick once deserialization ends.
        /// </summary>
        private void PeriodicCheckGoals()
        {
            if (GameQueries.IS_DESERIALIZING.Execute())
            {
                return;
            }

            if (checkGoals)
            {
                loadedScenario.Match(checkGoalsMatcher);
                checkGoals = false;
            }
        }

        private void CheckGoals(ScenarioData data)
        {
            bool allGoalsMet = true;

            ScenarioInstance instance = instancePool.Request(data);
            for (int i = 0; i < instance.GoalCount; i++)
            {
                ScenarioGoal goal = instance.GetGoalAt(i);
                var isGoalMet = goal.IsMet;

                var parameter = new ScenarioTasksParameter(goal.TodoId, goal.TodoText, isGoalMet);
                GameSignals.UPDATE_SCENARIO_TASK_IN_TODO_PANEL.Dispatch(parameter);

                if (isGoalMet)
                {
                    notificationHandler.MarkGoalAsMet(goal.TodoId);
                }
                else
                {
                    notificationHandler.MarkGoalAsUnmet(goal.TodoId);
                    allGoalsMet = false;
                }
            }

            if (allGoalsMet)
            {
                playerDataHandler.MarkCompleted(data.IntId);
                // The panel and SCENARIO_COMPLETED fire only once per completion, but the scenario
                // is marked completed in player data on every check where all goals hold.
                if (!CompletedPanelShown)
                {
                    GameSignals.SCENARIO_COMPLETED.Dispatch();
                    GameSignals.TRY_OPEN_SCENARIO_COMPLETE_PANEL.Dispatch();
                    CompletedPanelShown = true;
                }

                entryMapping[data].ShowAsCompleted();
            }
            else
            {
                if (CompletedPanelShown)
                {
                    CompletedPanelShown = false;
                }
            }
        }

        private Action transitionAction;

        /// <summary>
        /// Hands the closing and opening sequence to the scene transition as a cached callback: it
        /// closes the modal and the completion panel, then opens the title screen and then the
        /// scenarios screen.
        /// </summary>
        public void TransitionToScenarioSelection()
        {
            transitionAction ??= () =>
            {
                GameSignals.CLOSE_MODAL_MESSAGE.Dispatch();
                GameSignals.CLOSE_SCENARIO_COMPLETE_PANEL.Dispatch();
                GameSignals.OPEN_TITLE_SCREEN.Dispatch();
                GameSignals.OPEN_SCENARIOS_SCREEN.Dispatch();
            };
            GameSignals.REQUEST_SCENE_TRANSITION.Dispatch(new TransitionParameter(transitionAction, null, false));
        }

        /// <summary>
        /// Logs the id of each scenario in the active pool.
        /// </summary>
        private void PrintScenarioIds(ISignalParameters parameters)
        {
            ScenarioDataPool pool = ResolveDataPool();
            for (int i = 0; i < pool.Count; i++)
            {
                Debug.Log(pool.GetAt(i).Id);
            }
        }

        /// <summary>
        /// Resolves id to data through two matchers; a missing parameter or an id not found in the
        /// active pool does nothing.
        /// </summary>
        private void MarkScenarioCompleted(ISignalParameters parameters)
        {
            parameters.GetParameterAsOption<string>("ScenarioId").Match(new MarkScenarioCompleteById(this));
        }

        private readonly struct MarkScenarioCompleteById : IOptionMatcher<string>
        {
            private readonly ScenarioHandler handler;
            public MarkScenarioCompleteById(ScenarioHandler handler)
            {
                this.handler = handler;
            }

            /// <summary>
            /// Looks the id up in the active pool; only a found scenario is passed on to
            /// MarkScenarioCompleteByData.
            /// </summary>
            public void OnSome(string scenarioId)
            {
                handler.ResolveDataPool().FindAsOption(scenarioId).Match(new MarkScenarioCompleteByData(handler));
            }

            public void OnNone()
            {
            }
        }

        private readonly struct MarkScenarioCompleteByData : IOptionMatcher<ScenarioData>
        {
            private readonly ScenarioHandler handler;
            public MarkScenarioCompleteByData(ScenarioHandler handler)
            {
                this.handler = handler;
            }

            /// <summary>
            /// Records completion in player data and updates the matching list entry.
            /// </summary>
            public void OnSome(ScenarioData data)
            {
                handler.playerDataHandler.MarkCompleted(data.IntId);
                handler.entryMapping[data].ShowAsCompleted();
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// The inverse of MarkScenarioCompleted, with the same id-to-data lookup and the same no-op
        /// on a missing or unknown id.
        /// </summary>
        private void MarkScenarioIncomplete(ISignalParameters parameters)
        {
            parameters.GetParameterAsOption<string>("ScenarioId").Match(new MarkScenarioIncompleteById(this));
        }

        private readonly struct MarkScenarioIncompleteById : IOptionMatcher<string>
        {
            private readonly ScenarioHandler handler;
            public MarkScenarioIncompleteById(ScenarioHandler handler)
            {
                this.handler = handler;
            }

            public void OnSome(string scenarioId)
            {
                handler.ResolveDataPool().FindAsOption(scenarioId).Match(new MarkScenarioIncompleteByData(handler));
            }

            public void OnNone()
            {
            }
        }

        private readonly struct MarkScenarioIncompleteByData : IOptionMatcher<ScenarioData>
        {
            private readonly ScenarioHandler handler;
            public MarkScenarioIncompleteByData(ScenarioHandler handler)
            {
                this.handler = handler;
            }

            public void OnSome(ScenarioData data)
            {
                handler.playerDataHandler.MarkIncomplete(data.IntId);
                handler.entryMapping[data].ShowAsIncomplete();
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Does nothing when no scenario is selected.
        /// </summary>
        public void PlayScenario()
        {
            selectedScenario.Match(playScenarioMatcher);
        }

        private void PlayScenario(ScenarioData data)
        {
            SetLoadedScenario(Option<ScenarioData>.Some(data));
            playingScenario = data;

            loadScenarioTransitionAction ??= () =>
            {
                GameSignals.CLOSE_SCENARIOS_SCREEN.Dispatch();
                GameSignals.CLEAR_BLOCKING_UI.Dispatch();
            };

            // Runs when loading begins. It raises loadingNewScenario so Deserialize skips this
            // handler's saved state from the template, then applies the scenario's overrides.
            loadScenarioBeginAction ??= () =>
            {
                loadingNewScenario = true;
                LoadOverrides(playingScenario);
            };

            // Runs after the template has loaded. It applies starting money, prestige, loan and
            // research, leaves sandbox mode, starts play and schedules the initial save.
            loadScenarioFinishAction ??= () =>
            {
                ApplyOnStartOverrides(playingScenario);
                SetAsNonSandbox();

                GameSignals.UPDATE_SEAL.Dispatch();
                GameSignals.TOGGLE_ON_TODO_PANEL.Dispatch();
                GameSignals.PLAY.Dispatch();
                StartCoroutine(SaveLater());

                loadingNewScenario = false;
            };

            try
            {
                // The template at
                // StreamingAssets/BaseGame/Scenario/SaveTemplates/<MapFileName>.xml overwrites the
                // same temporary file in the saves folder each time, and that copy is what gets
                // loaded.
                string tempScenarioSaveFilePath = GameQueries.GET_SAVES_FOLDER.Execute() + "/TempScenario (System Generated).xml";
                File.Copy(Path.Combine(Application.streamingAssetsPath, "BaseGame/Scenario/SaveTemplates/" + data.MapFileName + ".xml"), tempScenarioSaveFilePath, true);
                var loadingParameter = new LoadingParameter(tempScenarioSaveFilePath, loadScenarioTransitionAction, loadScenarioBeginAction, loadScenarioFinishAction);
                GameSignals.LOAD_GAME_FILE.Dispatch(loadingParameter);
            }
            catch (Exception error)
            {
                string promptHeader = LocalizationCenter.GetTranslation("Error");

                if (error.Message.Contains(NOT_ENOUGH_HARD_DRIVE_SPACE_CODE))
                {
                    string promptMessage = LocalizationCenter.GetTranslation("NotEnoughDriveSpace");
                    MessageModalHandler.OpenModalMessage(promptHeader, promptMessage);
                }
                else
                {
                    MessageModalHandler.OpenModalMessage(promptHeader, error.Message);
                }
            }
        }

        private static void RevertOverrides(ISignalParameters parameters)
        {
            RevertOverrides();
        }

        /// <summary>
        /// The loan is set and applied only for a positive StartingLoan; prestige and funds are
        /// always set, even to zero.
        /// </summary>
        private static void ApplyOnStartOverrides(ScenarioData data)
        {
            if (data.StartingLoan > 0)
            {
                GameSignals.SET_LOAN.Dispatch(new SetLoan(data.StartingLoan, 0));
                GameSignals.APPLY_LOAN.Dispatch();
            }

            GameSignals.SET_PRESTIGE.Dispatch(data.StartingPrestige);
            GameSignals.SET_FUNDS.Dispatch(data.StartingFunds);
            ApplyResearchOverrides(data);
        }

        private static void SetAsNonSandbox()
        {
            // Clears the sandbox flag on the school data returned by the "GetSchoolData" query.
            SchoolData schoolData = QuerySystem.Query<SchoolData>("GetSchoolData");
            Assertion.AssertNotNull(schoolData);
            schoolData.SandboxMode = false;
        }

        /// <summary>
        /// Disabled research is locked. Enabled research is completed together with its parents
        /// when marked completed, and otherwise un-completed together with its children, so every
        /// listed entry ends in a definite state.
        /// </summary>
        private static void ApplyResearchOverrides(ScenarioData data)
        {
            IReadOnlyList<ScenarioResearchData> list = data.ResearchDataList;
            for (int i = 0; i < list.Count; i++)
            {
                ScenarioResearchData researchData = list[i];
                if (!researchData.Enabled)
                {
                    Signal lockSignal = GameSignals.LOCK_RESEARCH;
                    lockSignal.ClearParameters();
                    lockSignal.AddParameter("ResearchCategory", researchData.Id);
                    lockSignal.Dispatch();
                }
                else
                {
                    Signal completionSignal = researchData.ResearchCompleted ? GameSignals.COMPLETE_RESEARCH_WITH_PARENTS : GameSignals.UNCOMPLETE_RESEARCH_WITH_CHILDREN;
                    completionSignal.ClearParameters();
                    completionSignal.AddParameter("ResearchCategory", researchData.Id);
                    completionSignal.Dispatch();
                }
            }
        }

        /// <summary>
        /// Called from the load's begin callback and from the LoadedScenario setter, so overrides
        /// are in place both for a new scenario and for a reloaded scenario save. Target
        /// universities are sent only when at least one subject was parsed.
        /// </summary>
        private void LoadOverrides(ScenarioData data)
        {
            notificationHandler.Reset(instancePool.Request(data));

            GameSignals.SET_TUITION_OVERRIDE.Dispatch(new TuitionOverride(data.Year1Tuition, data.Year2Tuition, data.Year3Tuition, data.Year4Tuition));
            GameSignals.SET_DAILY_LOAN_PAYMENT_RATE.Dispatch(data.DailyLoanPaymentRate);
            ParseUniversitySubjects(data.TargetUniversitySubjects);
            if (targetUniversitySubjects.Count > 0)
            {
                GraduatePedigreeUniversitiesHandler.SET_TARGET_UNIVERSITIES.Dispatch(new ReadOnlySimpleList<Subject>(targetUniversitySubjects));
            }

            GameSignals.TOGGLE_TODO_SCENARIO_MODE.Dispatch(true);
        }

        /// <summary>
        /// The buffer is cleared first so subjects from the previous scenario do not carry over. A
        /// null or empty string leaves it empty, and each split piece is trimmed before conversion.
        /// </summary>
        private void ParseUniversitySubjects(string targetUniversitySubjects)
        {
            this.targetUniversitySubjects.Clear();
            if (string.IsNullOrEmpty(targetUniversitySubjects))
            {
                return;
            }

            foreach (string subjectAsString in StringArraysPool.Request(targetUniversitySubjects))
            {
                Subject subject = Subject.Convert(subjectAsString.Trim());
                this.targetUniversitySubjects.Add(subject);
            }
        }

        /// <summary>
        /// Undoes what LoadOverrides set and turns grants on.
        /// </summary>
        private static void RevertOverrides()
        {
            GameSignals.CLEAR_TUITION_OVERRIDE.Dispatch();
            GameSignals.REVERT_DAILY_LOAN_PAYMENT_RATE.Dispatch();
            GraduatePedigreeUniversitiesHandler.CLEAR_TARGET_UNIVERSITIES.Dispatch();
            GameSignals.TOGGLE_TODO_SCENARIO_MODE.Dispatch(false);
            GameSignals.TOGGLE_GRANTS_ON.Dispatch();
        }

        private Action<ScenarioData> saveLaterMatcher;

        /// <summary>
        /// Waits half a second after the load finishes, then saves under the translated scenario
        /// name. The name comes from selectedScenario, not playingScenario. Save errors are logged
        /// and shown as a modal instead of being rethrown.
        /// </summary>
        private IEnumerator SaveLater()
        {
            yield return new WaitForSeconds(0.5f);
            saveLaterMatcher ??= data =>
            {
                try
                {
                    Signal signal = GameSignals.PROCESS_SAVE;
                    signal.ClearParameters();
                    signal.AddParameter("Name", LocalizationCenter.GetTranslation("Scenario/" + data.Id));
                    signal.Dispatch();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    Debug.LogError(e.StackTrace);
                    ShowModal(e.Message.Contains(NOT_ENOUGH_HARD_DRIVE_SPACE_CODE) ? LocalizationCenter.GetTranslation("NotEnoughDriveSpace") :
                        LocalizationCenter.GetTranslation("ErrorWhileSavingFile"));
                }
            };

            selectedScenario.Match(saveLaterMatcher);
        }

        /// <summary>
        /// Shows body under the translated "SaveGame" header.
        /// </summary>
        private static void ShowModal(string body)
        {
            Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("SaveGame"));
            signal.AddParameter("BodyText", body);
            signal.Dispatch();
        }

        /// <summary>
        /// Writes the persisted properties, then the notification state.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
            notificationHandler.Serialize(writer);
        }

        /// <summary>
        /// While a new scenario loads from its template, nothing is read, so the state set by
        /// PlayScenario is kept.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            if (loadingNewScenario)
            {
                return;
            }

            LOADER.Load(node, this);
            notificationHandler.Deserialize(node);
        }
    }
}
