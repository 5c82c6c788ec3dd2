/*
 * Saves and restores game state as one XML document, built from an ordered list of components that
 * each read and write their own part. Awake sets up the saves folder, the autosave and quicksave
 * handlers, the signal listeners and the query providers. Start fills the list in a fixed order,
 * and that order is used both for writing and for loading. Save walks the list on one frame,
 * writing one child element per key under an "AcademiaSave" root. Loading checks the file's build
 * number, then a coroutine spreads the per-component Load and Deserialize calls over several
 * frames with the game paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using MEC;
using UnityEngine;
using UnityEngine.Scripting;
using Object = UnityEngine.Object;

namespace Game
{
    /// <summary>
    /// Handles the save, temp save, load, autosave and quicksave signals, and answers the queries
    /// for the last save name, the loaded build number, the saves folder and whether a load is in
    /// progress.
    /// </summary>
    class PersistenceManager : AcademiaComponent
    {
        /// <summary>
        /// Ordered key/component pairs. Each key becomes the name of an XML element on save and is
        /// looked up again by name on load, so the order here is the order in which components are
        /// both written and loaded.
        /// </summary>
        readonly SimpleList<ManagerEntry> persistingManagers = new SimpleList<ManagerEntry>();
        /// <summary>
        /// Shared by every component's multi-frame deserialization. It is reset before each
        /// component, so a leftover exception from an earlier component cannot be mistaken for a
        /// new one.
        /// </summary>
        readonly PersistenceExceptionHandler exceptionHandler = new PersistenceExceptionHandler();
        
        static readonly BoolGameVariable AUTO_LOAD_SAVE_FILE = new BoolGameVariable("AutoLoadSaveFile");
        static readonly StringGameVariable DEFAULT_SAVE_FILE = new StringGameVariable("DefaultSaveFile");

        /// <summary>
        /// Absolute path of the saves folder, set in Awake from the persistent data path plus
        /// PATH_SUFFIX.
        /// </summary>
        string savesFolder;
        /// <summary>
        /// Path of the most recent save or load target. Load, ProcessTempSave and ProcessSave
        /// overwrite it; autosave, quicksave and loading by full path leave it unchanged.
        /// </summary>
        string savePath;
        /// <summary>
        /// Set by both save handlers and by name-based loads, and returned by the
        /// GET_LAST_SAVE_FILENAME query provider.
        /// </summary>
        string lastSaveFilename;

        // Game Variables
        static readonly System.Xml.XmlWriterSettings WRITER_SETTINGS = new System.Xml.XmlWriterSettings {Indent = true};
        
        static readonly BoolGameVariable LOAD_TIME_CALCULATION_ENABLED = new BoolGameVariable("LoadTimeCalculationEnabled");
        static readonly BoolGameVariable AUTO_SAVE_ENABLED = new BoolGameVariable("AutoSaveEnabled");

        /// <summary>
        /// Has four placeholders and is handed to the regular-game AutosaveHandler.
        /// </summary>
        const string REGULAR_GAME_AUTOSAVE_FORMAT = "{0} {1} Y{2} D{3}";
        AutosaveHandler regularGameAutosave;

        /// <summary>
        /// The literal word "Scenario" in this format matches the file-name test given to the
        /// handlers in Awake, which is how scenario autosaves are told apart from regular ones.
        /// </summary>
        const string SCENARIO_AUTOSAVE_FORMAT = "{0} Scenario {1} Y{2} D{3}";
        AutosaveHandler scenarioAutosave;

        QuickSaveHandler quickSave;

        /// <summary>
        /// Build attribute read from the last loaded file; GET_LOADED_FILE_BUILD_NUMBER returns it.
        /// </summary>
        int buildNumber;
        /// <summary>
        /// Oldest build number LoadXml accepts. A file whose Build is 90 is rejected, while 91 or
        /// higher goes on to load.
        /// </summary>
        public const int LAST_SUPPORTED_BUILD = 91;

        /// <summary>
        /// Progress and error callback for the current load, replaced on each ProcessLoad. When it
        /// is null, every processor?. call in LoadFromManagers does nothing.
        /// </summary>
        LoadingProcessor processor;

        /// <summary>
        /// True from the start of LoadFromManagers until all components have loaded; read through
        /// the IS_DESERIALIZING query.
        /// </summary>
        bool deserializing;

        /// <summary>
        /// Paths and handlers are set up here, before Start builds the component list, because
        /// Start's autosave resolution and the signal listeners depend on them.
        /// </summary>
        void Awake()
        {
            savesFolder = Application.persistentDataPath + PATH_SUFFIX;
            Debug.Log("Saves Folder: " + savesFolder);
            // Default target path; it is only a starting value, since later saves and loads
            // replace it.
            savePath = savesFolder + "/" + DEFAULT_SAVE_FILE.Value;

            if (!Directory.Exists(savesFolder))
                Directory.CreateDirectory(savesFolder);

            // Each handler gets a file-name test. Regular autosaves accept only names without
            // "Scenario", and scenario autosaves accept only names that contain it.
            regularGameAutosave = new AutosaveHandler(REGULAR_GAME_AUTOSAVE_FORMAT, (file) => !file.Name.Contains("Scenario"));
            scenarioAutosave = new AutosaveHandler(SCENARIO_AUTOSAVE_FORMAT, (file) => file.Name.Contains("Scenario"));

            quickSave = new QuickSaveHandler();

            // Every save and load entry point arrives through these signals; none of the save or
            // load methods are public.
            GameSignals.PROCESS_TEMP_SAVE.AddListener(ProcessTempSave);
            GameSignals.PROCESS_SAVE.AddListener(ProcessSave);
            GameSignals.PROCESS_LOAD.AddListener(ProcessLoad);
            GameSignals.AUTO_SAVE.AddListener(DoAutoSave);
            GameSignals.QUICK_SAVE.AddListener(DoQuickSave);
            
            // The lambdas read the fields when a query runs, so callers always get current values
            // instead of copies taken in Awake.
            GameQueries.GET_LAST_SAVE_FILENAME.RegisterProvider((_) => lastSaveFilename);
            GameQueries.GET_LOADED_FILE_BUILD_NUMBER.RegisterProvider((_) => buildNumber);
            GameQueries.GET_SAVES_FOLDER.RegisterProvider((_) => savesFolder);
            GameQueries.IS_DESERIALIZING.RegisterProvider((_) => deserializing);
        }

        /// <summary>
        /// Removes the same five listeners added in Awake, so a destroyed instance no longer
        /// receives save or load signals.
        /// </summary>
        void OnDestroy()
        {
            GameSignals.PROCESS_TEMP_SAVE.RemoveListener(ProcessTempSave);
            GameSignals.PROCESS_SAVE.RemoveListener(ProcessSave);
            GameSignals.PROCESS_LOAD.RemoveListener(ProcessLoad);
            GameSignals.AUTO_SAVE.RemoveListener(DoAutoSave);
            GameSignals.QUICK_SAVE.RemoveListener(DoQuickSave);
        }

        /// <summary>
        /// XML element names for each component's section of a save. Loading finds sections by
        /// these exact strings, so renaming one makes older files lose that section: the component
        /// is still loaded, but it is never deserialized.
        /// </summary>
        const string SCENARIO_HANDLER = "ScenarioHandler";
        const string PACKED_TEXTURE_MANAGER = "PackedTextureManager";
        const string GROUND_GENERATOR = "GroundGenerator";
        const string DAY_TIMER = "DayTimer";
        const string CLASSROOM_MANAGER = "ClassroomManager";
        const string CLINIC_MEDICINE_MANAGER = "ClinicMedicineManager";
        const string FOOD_MANAGER = "FoodManager";
        const string REFRIGERATOR_MANAGER = "RefrigeratorManager";
        const string TABLE_MANAGER = "TableManager";
        const string CANTEEN_TABLE_MANAGER = "CanteenTableManager";
        const string KITCHEN_SINK_MANAGER = "KitchenSinkManager";
        const string PLATE_COUNTER_MANAGER = "PlateCounterManager";
        const string DOOR_MANAGER = "DoorManager";
        const string FENCE_DOOR_MANAGER = "FenceDoorManager";
        const string DIRT_MANAGER = "DirtManager";
        const string LITTER_MANAGER = "LitterManager";
        const string TRASH_CAN_MANAGER = "TrashCanManager";
        const string TRASH_DUMPSTER_MANAGER = "TrashDumpsterManager";
        const string DURABILITY_MANAGER = "DurabilityManager";
        const string OBJECTS_MANAGER = "ObjectsManager";
        const string ZONE_MANAGER = "ZoneManager";
        const string STUDENT_MANAGER = "StudentManager";
        const string TEACHERS_MANAGER = "TeachersManager";
        const string SCHOOL_MANAGER = "SchoolManager";
        const string ANNUAL_FINANCE_MANAGER = "AnnualFinanceManager";
        const string LOAN_HANDLER = "LoanHandler";
        const string WORLD_CAMERA = "WorldCamera";
        const string WORKERS_MANAGER = "WorkersManager";
        const string COOKS_MANAGER = "CooksManager";
        const string JANITORS_MANAGER = "JanitorsManager";
        const string MONITORS_MANAGER = "MonitorsManager";
        const string NURSES_MANAGER = "NursesManager";
        const string BAKERS_MANAGER = "BakersManager";
        const string BAKE_SALE_CUSTOMERS_MANAGER = "BakeSaleCustomersManager";
        const string CAREER_DAY_ORGANIZERS_MANAGER = "CareerDayOrganizersManager";
        const string LEADERSHIP_WORKSHOP_ORGANIZERS_MANAGER = "LeadershipWorkshopOrganizersManager";
        const string GRANTS_HANDLER = "GrantsHandler";
        const string EVALUATION_HANDLER = "EvaluationHandler";
        const string NAMES_POOL = "NamesPool";
        const string TEACHERS_POOL = "TeachersPool";
        const string OFFICE_MANAGER = "OfficeManager";
        const string PRINCIPAL_MANAGER = "PrincipalManager";
        const string COUNSELOR_MANAGER = "CounselorManager";
        const string ACCOUNTANT_MANAGER = "AccountantManager";
        const string LAWYER_MANAGER = "LawyerManager";
        const string COUNSELLING_QUEUE_HANDLER = "CounsellingQueueHandler";
        const string ROUTE_MANAGER = "RouteManager";
        /// <summary>
        /// The element written for the school rank handler is "SchoolRankEntries"; that stored
        /// string is what must stay stable, not the constant's name.
        /// </summary>
        const string SCHOOL_RANKING_MANAGER = "SchoolRankEntries";
        const string DAILY_SPENDING_DISPLAY_MANAGER = "DailySpendingDisplay";
        const string EVALUATION_MANAGER = "MainHUDEvaluationManager";
        const string SCHEDULE_HANDLER1 = "ScheduleHandler1";
        const string SCHEDULE_HANDLER2 = "ScheduleHandler2";
        const string SCHEDULE_HANDLER3 = "ScheduleHandler3";
        const string SCHEDULE_HANDLER4 = "ScheduleHandler4";
        const string FOOD_DELIVERY = "FoodDelivery";
        const string RESEARCH_HANDLER = "ResearchHandler";
        const string LEARNING_SYSTEM = "LearningSystem";
        const string TOILET_REPORT = "ToiletReportHandler";
        const string FACULTY_LOUNGE_REPORT_HANDLER = "FacultyLoungeReportHandler";
        const string STAFF_LOUNGE_REPORT_HANDLER = "StaffLoungeReportHandler";
        const string KITCHEN_REPORT = "KitchenReportHandler";
        const string KITCHEN_MANAGER = "KitchenManager";
        const string CAFETERIA_REPORT = "CafeteriaReportHandler";
        const string CLINIC_REPORT = "ClinicReportHandler";
        const string ACHIEVEMENT_SYSTEM = "AchievementsHandler";
        const string SCHOOL_RANKING_HANDLER = "SchoolRankingHandler";
        const string RIVAL_SCHOOL_HANDLER = "RivalSchoolHandler";
        const string EXPEL_STUDENT_HANDLER = "ExpelStudentHandler";
        const string GANG_MEMBER_MANAGER = "GangMemberManager";
        const string BUY_LAND_HANDLER = "BuyLandHandler";
        const string BUS_STOP_ZONE_MANAGER = "BusStopZoneManager";
        const string BUS_STOP_DETAILS_PANEL = "BusStopDetailsPanel";
        const string SCHOOL_BUS = "SchoolBus";
        const string SPECIAL_PRINCIPAL_HANDLER = "SpecialPrincipalHandler";
        const string TRASH_PICKUP_TRUCK = "TrashPickupTruck";
        const string VARIABLE_CASHFLOW_MANAGER = "VariableCashflowManager";
        const string USE_COUNT_TRACKER_MANAGER = "UseCountTrackerManager";
        const string ADMISSIONS_PANEL_HANDLER = "AdmissionsPanelHandler";
        const string ZONE_ASSIGNMENT_CENTER = "ZoneAssignmentCenter";
        const string PETS_MANAGER = "PetsManager";
        const string GAME_EVENTS_HANDLER = "GameEventsHandler";
        const string TIMELINE_HANDLER = "TimelineHandler";
        const string UNPAVED_GROUND_HANDLER = "UnpavedGroundHandler";
        const string GRADUATES_MANAGER = "GraduatesManager";
        const string DISMANTLED_OR_DEMOLISHED_OBJECTS_MANAGER = "DismantledOrDemolishedObjectsManager";
        const string ACTIVITY_PANEL_HANDLER = "ActivityPanelHandler";
        const string TOILET_PAPER_MANAGER = "ToiletPaperManager";
        const string COFFEE_ZONES_MANAGER = "CoffeeZonesManager";
        const string DELINQUENCY_GROUP_HANDLER = "DelinquencyGroupHandler";
        const string FAVORITE_HANDLER = "FavoriteHandler";
        const string GRANT_REQUIREMENT_HANDLER = "GrantRequirementHandler"; 
        const string SATISFACTION_REPORTS_HANDLER = "SatisfactionReportsHandler";
        const string FLAGPOLE_HANDLER = "FlagpoleHandler";
        
        /// <summary>
        /// Registration order below is the order of save output and of loading. Entries added
        /// through GetRequiredComponent must exist. FindAndAddPersistingManager with false skips a
        /// missing object, so no element is written for it and nothing is loaded for it.
        /// </summary>
        void Start()
        {
            // The scenario handler is registered first, so it is the first component loaded.
            FindAndAddPersistingManager<ScenarioHandler>(SCENARIO_HANDLER, SCENARIO_HANDLER, false);
            AddPersistingManager(PACKED_TEXTURE_MANAGER, UnityUtils.GetRequiredComponent<PackedTextureManager>(PACKED_TEXTURE_MANAGER));
            FindAndAddPersistingManager<GridMeshHandler>(GROUND_GENERATOR, "GroundRoot", false);
            AddPersistingManager(SCHOOL_MANAGER, UnityUtils.GetRequiredComponent<SchoolManager>("SchoolRoot"));
            FindAndAddPersistingManager<AchievementsHandler>(ACHIEVEMENT_SYSTEM, ACHIEVEMENT_SYSTEM, false);
            FindAndAddPersistingManager<FlagpoleHandler>(FLAGPOLE_HANDLER, FLAGPOLE_HANDLER, false);
            AddPersistingManager(RESEARCH_HANDLER, UnityUtils.GetRequiredComponent<ResearchHandler>(RESEARCH_HANDLER));
            AddPersistingManager(SPECIAL_PRINCIPAL_HANDLER, UnityUtils.GetRequiredComponent<SpecialPrincipalHandler>(SPECIAL_PRINCIPAL_HANDLER));
            AddPersistingManager(DAY_TIMER, UnityUtils.GetRequiredComponent<DayTimer>("DayTimerRoot"));
            AddPersistingManager(DIRT_MANAGER, UnityUtils.GetRequiredComponent<DirtManager>(DIRT_MANAGER));
            AddPersistingManager(USE_COUNT_TRACKER_MANAGER, UnityUtils.GetRequiredComponent<UseCountTrackerManager>(USE_COUNT_TRACKER_MANAGER));
            AddPersistingManager(FOOD_MANAGER, UnityUtils.GetRequiredComponent<FoodManager>(FOOD_MANAGER));
            AddPersistingManager(REFRIGERATOR_MANAGER, UnityUtils.GetRequiredComponent<RefrigeratorManager>(REFRIGERATOR_MANAGER));
            AddPersistingManager(TABLE_MANAGER, UnityUtils.GetRequiredComponent<TableManager>(TABLE_MANAGER));
            // The same component type is registered twice under different keys and objects, which
            // gives two separate sections in the save.
            AddPersistingManager(CANTEEN_TABLE_MANAGER, UnityUtils.GetRequiredComponent<TableManager>(CANTEEN_TABLE_MANAGER));
            AddPersistingManager(KITCHEN_SINK_MANAGER, UnityUtils.GetRequiredComponent<KitchenSinkManager>(KITCHEN_SINK_MANAGER));
            AddPersistingManager(PLATE_COUNTER_MANAGER, UnityUtils.GetRequiredComponent<PlateCounterManager>(PLATE_COUNTER_MANAGER));
            AddPersistingManager(DOOR_MANAGER, UnityUtils.GetRequiredComponent<DoorManager>(DOOR_MANAGER));
            // As with the tables, one door type serves both doors and fence doors under separate
            // keys.
            AddPersistingManager(FENCE_DOOR_MANAGER, UnityUtils.GetRequiredComponent<DoorManager>(FENCE_DOOR_MANAGER));
            AddPersistingManager(LITTER_MANAGER, UnityUtils.GetRequiredComponent<LitterManager>(LITTER_MANAGER));
            AddPersistingManager(TRASH_CAN_MANAGER, UnityUtils.GetRequiredComponent<TrashCanManager>(TRASH_CAN_MANAGER));
            AddPersistingManager(TRASH_DUMPSTER_MANAGER, UnityUtils.GetRequiredComponent<TrashDumpsterManager>(TRASH_DUMPSTER_MANAGER));
            AddPersistingManager(DURABILITY_MANAGER, UnityUtils.GetRequiredComponent<DurabilityManager>(DURABILITY_MANAGER));
            AddPersistingManager(OBJECTS_MANAGER, UnityUtils.GetRequiredComponent<ObjectsManager>("ObjectsRoot"));
            FindAndAddPersistingManager<DismantledOrDemolishedObjectsManager>(DISMANTLED_OR_DEMOLISHED_OBJECTS_MANAGER, DISMANTLED_OR_DEMOLISHED_OBJECTS_MANAGER, false);
            FindAndAddPersistingManager<ScheduleHandler>(SCHEDULE_HANDLER1, SCHEDULE_HANDLER1, false);
            FindAndAddPersistingManager<ScheduleHandler>(SCHEDULE_HANDLER2, SCHEDULE_HANDLER2, false);
            FindAndAddPersistingManager<ScheduleHandler>(SCHEDULE_HANDLER3, SCHEDULE_HANDLER3, false);
            FindAndAddPersistingManager<ScheduleHandler>(SCHEDULE_HANDLER4, SCHEDULE_HANDLER4, false);
            AddPersistingManager(CLASSROOM_MANAGER, UnityUtils.GetRequiredComponent<ClassroomManager>(CLASSROOM_MANAGER));
            // These two lookups pass true, so their objects must exist even though they go through
            // the optional-lookup helper.
            FindAndAddPersistingManager<ClinicMedicineManager>(CLINIC_MEDICINE_MANAGER, CLINIC_MEDICINE_MANAGER, true);
            FindAndAddPersistingManager<ToiletPaperManager>(TOILET_PAPER_MANAGER, TOILET_PAPER_MANAGER, true);
            FindAndAddPersistingManager<BusStopZoneManager>(BUS_STOP_ZONE_MANAGER, BUS_STOP_ZONE_MANAGER, false);
            FindAndAddPersistingManager<BusStopDetailsPanel>(BUS_STOP_DETAILS_PANEL, BUS_STOP_DETAILS_PANEL, false);
            FindAndAddPersistingManager<CoffeeZonesManager>(COFFEE_ZONES_MANAGER, COFFEE_ZONES_MANAGER, false);
            AddPersistingManager(OFFICE_MANAGER, UnityUtils.GetRequiredComponent<OfficeManager>(OFFICE_MANAGER));
            AddPersistingManager(ZONE_MANAGER, UnityUtils.GetRequiredComponent<ZoneManager>("ZoneRoot"));
            AddPersistingManager(ZONE_ASSIGNMENT_CENTER, UnityUtils.GetRequiredComponent<ZoneAssignmentCenter>(ZONE_ASSIGNMENT_CENTER));
            FindAndAddPersistingManager<LoanHandler>(LOAN_HANDLER, "BankLoanRoot", false);
            FindAndAddPersistingManager<BuyLandHandler>(BUY_LAND_HANDLER, BUY_LAND_HANDLER, false);
            FindAndAddPersistingManager<AnnualFinanceManager>(ANNUAL_FINANCE_MANAGER, ANNUAL_FINANCE_MANAGER, false);
            FindAndAddPersistingManager<PetsManager>(PETS_MANAGER, "PetsRoot", false);
            AddPersistingManager(COUNSELOR_MANAGER, UnityUtils.GetRequiredComponent<CounselorManager>(COUNSELOR_MANAGER));
            AddPersistingManager(STUDENT_MANAGER, UnityUtils.GetRequiredComponent<StudentManager>(STUDENT_MANAGER));
            FindAndAddPersistingManager<FavoriteHandler>(FAVORITE_HANDLER, FAVORITE_HANDLER, false);
            AddPersistingManager(GANG_MEMBER_MANAGER, UnityUtils.GetRequiredComponent<GangMemberManager>(GANG_MEMBER_MANAGER));
            AddPersistingManager(TEACHERS_MANAGER, UnityUtils.GetRequiredComponent<TeachersManager>(TEACHERS_MANAGER));
            AddPersistingManager(WORKERS_MANAGER, UnityUtils.GetRequiredComponent<WorkersManager>("WorkersRoot"));
            AddPersistingManager(COOKS_MANAGER, UnityUtils.GetRequiredComponent<CooksManager>(COOKS_MANAGER));
            AddPersistingManager(JANITORS_MANAGER, UnityUtils.GetRequiredComponent<JanitorsManager>(JANITORS_MANAGER));
            AddPersistingManager(MONITORS_MANAGER, UnityUtils.GetRequiredComponent<MonitorsManager>(MONITORS_MANAGER));
            AddPersistingManager(NURSES_MANAGER, UnityUtils.GetRequiredComponent<NursesManager>(NURSES_MANAGER));
            FindAndAddPersistingManager<BakersManager>(BAKERS_MANAGER, BAKERS_MANAGER, false);
            FindAndAddPersistingManager<BakeSaleCustomersManager>(BAKE_SALE_CUSTOMERS_MANAGER, BAKE_SALE_CUSTOMERS_MANAGER, false);
            FindAndAddPersistingManager<CareerDayOrganizersManager>(CAREER_DAY_ORGANIZERS_MANAGER, CAREER_DAY_ORGANIZERS_MANAGER, false);
            FindAndAddPersistingManager<LeadershipWorkshopOrganizersManager>(LEADERSHIP_WORKSHOP_ORGANIZERS_MANAGER, LEADERSHIP_WORKSHOP_ORGANIZERS_MANAGER, false);
            AddPersistingManager(FOOD_DELIVERY, UnityUtils.GetRequiredComponent<FoodDelivery>("FoodDeliveryTruck"));
            AddPersistingManager(SCHOOL_BUS, UnityUtils.GetRequiredComponent<SchoolBus>(SCHOOL_BUS));
            AddPersistingManager(GRANTS_HANDLER, UnityUtils.GetRequiredComponent<GrantsHandler>(GRANTS_HANDLER));
            AddPersistingManager(GRANT_REQUIREMENT_HANDLER, UnityUtils.GetRequiredComponent<GrantRequirementHandler>(GRANT_REQUIREMENT_HANDLER));
            FindAndAddPersistingManager<DailySpendingManager>(DAILY_SPENDING_DISPLAY_MANAGER, "DailySpendingPanelRoot", false);
            AddPersistingManager(NAMES_POOL, UnityUtils.GetRequiredComponent<NamesPool>(NAMES_POOL));
            AddPersistingManager(TEACHERS_POOL, UnityUtils.GetRequiredComponent<TeachersPool>(TEACHERS_POOL));
            AddPersistingManager(ROUTE_MANAGER, UnityUtils.GetRequiredComponent<RouteManager>("RoutesRoot"));
            AddPersistingManager(PRINCIPAL_MANAGER, UnityUtils.GetRequiredComponent<PrincipalManager>(PRINCIPAL_MANAGER));
            AddPersistingManager(ACCOUNTANT_MANAGER, UnityUtils.GetRequiredComponent<AccountantManager>(ACCOUNTANT_MANAGER));
            AddPersistingManager(LAWYER_MANAGER, UnityUtils.GetRequiredComponent<LawyerManager>(LAWYER_MANAGER));
            // Two different component types are taken from the same object name and saved under
            // different keys.
            AddPersistingManager(RIVAL_SCHOOL_HANDLER, UnityUtils.GetRequiredComponent<RivalSchoolManager>(SCHOOL_RANKING_HANDLER));
            AddPersistingManager(SCHOOL_RANKING_MANAGER, UnityUtils.GetRequiredComponent<SchoolRankHandler>(SCHOOL_RANKING_HANDLER));
            AddPersistingManager(EVALUATION_HANDLER, UnityUtils.GetRequiredComponent<EvaluationPanelHandler>(EVALUATION_MANAGER));
            AddPersistingManager(VARIABLE_CASHFLOW_MANAGER, UnityUtils.GetRequiredComponent<VariableCashflowManager>(VARIABLE_CASHFLOW_MANAGER));
            FindAndAddPersistingManager<KitchenZoneManager>(KITCHEN_MANAGER, KITCHEN_MANAGER, false);
            FindAndAddPersistingManager<KitchenReportHandler>(KITCHEN_REPORT, "KitchenReportRoot", false);
            FindAndAddPersistingManager<CafeteriaReportHandler>(CAFETERIA_REPORT, "CafeteriaReportRoot", false);
            FindAndAddPersistingManager<ClinicReportHandler>(CLINIC_REPORT, "ClinicReportRoot", false);
            FindAndAddPersistingManager<ToiletReportHandler>(TOILET_REPORT, "ToiletReportRoot", false);
            FindAndAddPersistingManager<FacultyLoungeReportHandler>(FACULTY_LOUNGE_REPORT_HANDLER, FACULTY_LOUNGE_REPORT_HANDLER, false);
            FindAndAddPersistingManager<StaffLoungeReportHandler>(STAFF_LOUNGE_REPORT_HANDLER, STAFF_LOUNGE_REPORT_HANDLER, false);
            AddPersistingManager(EXPEL_STUDENT_HANDLER, UnityUtils.GetRequiredComponent<ExpelStudentHandler>(EXPEL_STUDENT_HANDLER));
            AddPersistingManager(TRASH_PICKUP_TRUCK, UnityUtils.GetRequiredComponent<TrashPickup>(TRASH_PICKUP_TRUCK));
            // The counselling queue is read from the counselor manager's object but kept under its
            // own key.
            AddPersistingManager(COUNSELLING_QUEUE_HANDLER, UnityUtils.GetRequiredComponent<CounsellingQueueHandler>(COUNSELOR_MANAGER));
            AddPersistingManager(LEARNING_SYSTEM, UnityUtils.GetRequiredComponent<LearningSystemData>(LEARNING_SYSTEM));
            AddPersistingManager(WORLD_CAMERA, UnityUtils.GetRequiredComponent<WorldCamera>(WORLD_CAMERA));
            AddPersistingManager(ADMISSIONS_PANEL_HANDLER, UnityUtils.GetRequiredComponent<AdmissionsPanelHandler>("AdmissionsPanelRoot"));
            FindAndAddPersistingManager<GameEventsHandler>(GAME_EVENTS_HANDLER, "GameEventsRoot", false);
            FindAndAddPersistingManager<TimelineHandler>(TIMELINE_HANDLER, TIMELINE_HANDLER, false);
            FindAndAddPersistingManager<UnpavedGroundHandler>(UNPAVED_GROUND_HANDLER, UNPAVED_GROUND_HANDLER, false);
            FindAndAddPersistingManager<GraduatesManager>(GRADUATES_MANAGER, GRADUATES_MANAGER, false);
            FindAndAddPersistingManager<ActivityPanelHandler>(ACTIVITY_PANEL_HANDLER, "ActivityPanelRoot", false);
            FindAndAddPersistingManager<DelinquencyGroupHandler>(DELINQUENCY_GROUP_HANDLER, DELINQUENCY_GROUP_HANDLER, false);
            FindAndAddPersistingManager<SatisfactionReportsHandler>(SATISFACTION_REPORTS_HANDLER, SATISFACTION_REPORTS_HANDLER, false);

            // Auto-loading runs as a coroutine so that it can wait one frame first.
            if (AUTO_LOAD_SAVE_FILE.Value)
                StartCoroutine(LoadDefault());

            // Autosave files are resolved for both kinds at startup, whether or not a game is
            // auto-loaded.
            regularGameAutosave.ResolveAutosaveFiles();
            scenarioAutosave.ResolveAutosaveFiles();
        }

        /// <summary>
        /// Waits one frame, clears the game state, then loads the configured default file, posting
        /// timing labels around each step. Load only parses the file and starts the
        /// LoadFromManagers coroutine, so "Game Load End" is posted before the components have
        /// actually finished loading.
        /// </summary>
        IEnumerator LoadDefault()
        {
            yield return null;
            // An empty default file name skips the whole load, including the CLEAR_ALL signal.
            if (!string.IsNullOrEmpty(DEFAULT_SAVE_FILE.Value))
            {
                GameSignals.SHOW_TIME_SINCE_START.ClearParameters();
                GameSignals.SHOW_TIME_SINCE_START.AddParameter("Label", "Game Load Start");
                GameSignals.SHOW_TIME_SINCE_START.Dispatch();
                GameSignals.CLEAR_ALL.Dispatch();
                GameSignals.SHOW_TIME_SINCE_START.ClearParameters();
                GameSignals.SHOW_TIME_SINCE_START.AddParameter("Label", "After Clear All");
                GameSignals.SHOW_TIME_SINCE_START.Dispatch();
                Load(DEFAULT_SAVE_FILE.Value);
                GameSignals.SHOW_TIME_SINCE_START.ClearParameters();
                GameSignals.SHOW_TIME_SINCE_START.AddParameter("Label", "Game Load End");
                GameSignals.SHOW_TIME_SINCE_START.Dispatch();
            }
        }

        /// <summary>
        /// Lets optional components be skipped. With required false, a null lookup result means no
        /// entry is added, and that component is left out of both saving and loading.
        /// </summary>
        void FindAndAddPersistingManager<T>(string key, string goName, bool required = true) where T : AcademiaComponent
        {
            var manager = required ? UnityUtils.GetRequiredComponent<T>(goName) : UnityUtils.GetComponent<T>(goName);

            if (manager != null)
                AddPersistingManager(key, manager);
        }

        /// <summary>
        /// Appends without checking for duplicate keys or components, so calling this twice with
        /// one key writes two elements that share a name.
        /// </summary>
        void AddPersistingManager(string key, AcademiaComponent manager)
        {
            ManagerEntry entry =  new ManagerEntry();
            entry.First = key;
            entry.Second = manager;
            persistingManagers.Add(entry);
        }

        /// <summary>
        /// Writes the whole file synchronously on the calling frame. FileMode.Create replaces any
        /// existing file of the same name.
        /// </summary>
        void Save(string path)
        {
            using (FileStream fileStream =
                new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 1024,
                    FileOptions.WriteThrough))
            {
                using (System.Xml.XmlWriter writer =
                    System.Xml.XmlWriter.Create(fileStream, WRITER_SETTINGS))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("AcademiaSave");
                    // Loading compares this Build attribute with LAST_SUPPORTED_BUILD.
                    // BuildNumberText and Timestamp are written only for information and are not
                    // read in this class.
                    writer.WriteAttributeString("Build", BuildNumber.BuildNumberAsInt.ToString());
                    writer.WriteAttributeString("BuildNumberText", BuildNumber.BuildText);
                    // Written in month-name, day, year and 24-hour time form, using the local
                    // clock.
                    writer.WriteAttributeString("Timestamp", DateTime.Now.ToString("MMMM dd yyyy HH:mm:ss"));
                    for (int i = 0; i < persistingManagers.Count; i++)
                    {
                        // Each component writes inside an element named by its key, so its
                        // Serialize only sees its own subtree.
                        writer.WriteStartElement(persistingManagers[i].First);
                        try
                        {
                            persistingManagers[i].Second.Serialize(writer);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.Message);
                            Debug.LogError(e.StackTrace);
                            // The failure is logged and then rethrown, which stops the loop. The
                            // later components are not written, and "Saved to" is not logged.
                            throw;
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            Debug.Log("Saved to " + path);
        }

        /// <summary>
        /// Takes a file name relative to the saves folder, not a full path, and sets savePath even
        /// if the file turns out to be missing.
        /// </summary>
        void Load(string fileName)
        {
            savePath = savesFolder + "/" + fileName;
            if (File.Exists(savePath))
                LoadXml(savePath);
            else
                throw new Exception("File does not exist: " + savePath);
        }

        /// <summary>
        /// Reads and parses the whole file, checks it, and returns once the loading coroutine has
        /// started, before any component has loaded. A missing root or an old build throws before
        /// anything in the game is paused or changed.
        /// </summary>
        void LoadXml(string fullPath)
        {
            var root = SimpleXmlReader.Read(File.ReadAllText(fullPath));

            SimpleXmlNode rootNode = root.FindFirstNodeInChildren("AcademiaSave");

            if (rootNode == null)
                throw new Exception("No root node");
            
            buildNumber = rootNode.GetAttributeAsInt("Build");
            if (buildNumber < LAST_SUPPORTED_BUILD)
                throw new SaveNoLongerSupportedException();

            GameSignals.SET_LOADING_SAVE_FILE_NAME.Dispatch(new FilePathParameter(fullPath));
            // Loading runs on the Timing coroutine runner, not on this component's own coroutines.
            Timing.RunCoroutine(LoadFromManagers(rootNode));
        }

        /// <summary>
        /// Loads each registered component in list order. For each one it reports progress, waits a
        /// frame, calls Load, then Deserialize with its element if the file has one, then runs the
        /// multi-frame deserialization to completion. Any failure ends the coroutine at once, so
        /// the steps after the loop do not run: deserializing is not cleared, and
        /// DESERIALIZATION_DONE and PLAY are not dispatched.
        /// </summary>
        IEnumerator<float> LoadFromManagers(SimpleXmlNode root)
        {
            // Prompts, sound and panels are shut off and the game is paused before any component
            // state changes.
            GameSignals.PAUSE_PLAYER_PROMPTS.Dispatch();
            GameSignals.DISABLE_SOUND_EFFECTS.Dispatch();
            GameSignals.CLOSE_SETTINGS_PANEL.Dispatch();
            GameSignals.CLOSE_ALL_PANELS.Dispatch();
            GameSignals.PAUSE.Dispatch();
            deserializing = true;
            GameSignals.DESERIALIZATION_STARTED.Dispatch();
            int managerCount = persistingManagers.Count;
            for (int index = 0; index < managerCount; index++)
            {
                string managerId = persistingManagers[index].First;
                // Can be null when the file has no section for this key, for example when that
                // component was missing at save time.
                SimpleXmlNode parseNode = root.FindFirstNodeInChildren(managerId);
                AcademiaComponent loader = persistingManagers[index].Second;
                Assertion.AssertNotNull(loader, persistingManagers[index].First);

                // Progress counts the current step as done. With 80 components, the third one
                // reports 3 / 80 = 0.0375 and the last one reports 1.0.
                processor?.OnLoadStep(loader, (index + 1) / (float) managerCount, managerId);
                // Yields one frame before each component so that progress can be shown between
                // steps.
                yield return 0f;

                try
                {
                    // Load runs for every component, even one with no saved section.
                    loader.Load();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    Debug.LogError(e.StackTrace);
                    processor?.OnLoadError();
                    yield break;
                }

                if (parseNode != null)
                {
                    try
                    {
                        loader.Deserialize(parseNode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(loader.gameObject.name);
                        Debug.LogError(e.Message);
                        Debug.LogError(e.StackTrace);
                        processor?.OnLoadError();
                        yield break;
                    }

                    exceptionHandler.Reset();
                    // A try/catch cannot wrap a yield return, so exceptions from the multi-frame
                    // part are captured by exceptionHandler through RunThrowingIterator and
                    // checked once it is done.
                    yield return Timing.WaitUntilDone(Timing.RunCoroutine(loader.DeserializeInMultipleFrames(parseNode).RunThrowingIterator(exceptionHandler)));
                    if (exceptionHandler.HasException)
                    {
                        Debug.LogError(exceptionHandler.Message);
                        Debug.LogError(exceptionHandler.StackTrace);
                        processor?.OnLoadError();
                        yield break;
                    }
                }
                // The timing label is posted after each component, whether or not it had a saved
                // section.
                LoadTimeCheckpoint(managerId);
            }
            
            // Runs only after every component has loaded, so achievement processing sees the fully
            // restored state.
            ProcessLoadedAchievements();
            // Gives the incremental collector a slice of 1,000,000,000 nanoseconds, which is one
            // second, then forces a full collection and unloads assets no longer referenced.
            GarbageCollector.CollectIncremental(1000000000);
            GC.Collect();
            Resources.UnloadUnusedAssets();
            // Cleared before DONE is dispatched, so listeners to that signal already see
            // IS_DESERIALIZING as false.
            deserializing = false;
            GameSignals.DESERIALIZATION_DONE.Dispatch();

            try
            {
                // An exception from Finish is logged and reported, but unlike the loop it does not
                // stop the method, so play, prompts and sound still resume.
                processor?.Finish();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                processor?.OnLoadError();
            }
            
            GameSignals.PLAY.Dispatch();
            GameSignals.RESUME_PLAYER_PROMPTS.Dispatch();
            GameSignals.ENABLE_SOUND_EFFECTS.Dispatch();
        }

        void ProcessLoadedAchievements()
        {
            GameSignals.UPDATE_LOADING_LABEL.Dispatch(new UpdateLoadingProgress(LocalizationCenter.GetTranslation("LoadingTexts/AchievementsHandler")));
            GameSignals.PROCESS_LOADED_ACHIEVEMENTS.Dispatch();
        }

        /// <summary>
        /// Posts a timing label named after the component, but only when load-time calculation is
        /// enabled.
        /// </summary>
        void LoadTimeCheckpoint(string managerId)
        {
            if (LOAD_TIME_CALCULATION_ENABLED.Value)
            {
                GameSignals.SHOW_TIME_SINCE_START.ClearParameters();
                GameSignals.SHOW_TIME_SINCE_START.AddParameter("Label", managerId);
                GameSignals.SHOW_TIME_SINCE_START.Dispatch();
            }
        }

        /// <summary>
        /// Appended to Application.persistentDataPath by Awake, FileCount and HasFile.
        /// </summary>
        public const string PATH_SUFFIX = "/Saves";
        public const string FILE_EXTENSION = "xml";

        /// <summary>
        /// Counts files in the saves folder whose extension contains "xml". ".xml" counts, and so
        /// would any longer extension that contains those letters. Returns 0 when the folder does
        /// not exist.
        /// </summary>
        public static int FileCount
        {
            get
            {
                int count = 0;
                DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);

                if (!dir.Exists)
                    return count;

                FileInfo[] allFiles = dir.GetFiles();

                for (int i = 0; i < allFiles.Length; i++)
                {
                    if (allFiles[i].Extension.Contains(FILE_EXTENSION))
                        count++;
                }

                return count;
            }
        }

        /// <summary>
        /// Takes a bare name with no extension and needs an exact, case-sensitive match on name
        /// plus ".xml". HasFile("Slot1") is true only if "Slot1.xml" exists, and false when the
        /// folder is missing.
        /// </summary>
        public static bool HasFile(string fileName)
        {
            DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);

            if (dir.Exists)
            {
                FileInfo[] allFiles = dir.GetFiles();

                for (int i = 0; i < allFiles.Length; i++)
                    if (allFiles[i].Name == fileName + ".xml")
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Saves into a folder chosen by the caller, creating it if needed. The name is used as
        /// given, without the character trimming that ProcessSave applies.
        /// </summary>
        void ProcessTempSave(ISignalParameters parameters)
        {
            lastSaveFilename = parameters.GetParameter("Name").ToString();
            string folderPath = parameters.GetParameter("Path").ToString();

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            savePath =  folderPath + "/" + lastSaveFilename + ".xml";

            Save(savePath);
        }

        /// <summary>
        /// Saves into the saves folder under the given name, after passing it through
        /// TrimInvalidFileNameCharacters.
        /// </summary>
        void ProcessSave(ISignalParameters parameters)
        {
            string parameterFilename = parameters.GetParameter("Name").ToString();
            lastSaveFilename = parameterFilename.TrimInvalidFileNameCharacters();
            savePath = savesFolder +"/" + lastSaveFilename + ".xml";

            Save(savePath);
        }

        /// <summary>
        /// The processor is chosen first, so LoadFromManagers reports to the right one. A "Path"
        /// parameter loads that full path directly and leaves lastSaveFilename and savePath
        /// unchanged. Otherwise "Name" is resolved inside the saves folder with ".xml" added.
        /// </summary>
        void ProcessLoad(ISignalParameters parameters)
        {
            if (parameters.HasParameter("Processor"))
                processor = parameters.GetParameter("Processor") as LoadingProcessor;
            else
                processor = null;

            if (parameters.HasParameter("Path"))
                LoadXml(parameters.GetParameter("Path") as string);
            else
            {
                lastSaveFilename = parameters.GetParameter("Name") as string;
                Load(lastSaveFilename + ".xml");
            }
        }

        /// <summary>
        /// Does nothing when autosave is disabled. Otherwise it picks the scenario or regular
        /// handler from the current game type, saves under the name that handler returns, and then
        /// has the handler resolve its files again so it sees the new one.
        /// </summary>
        void DoAutoSave(ISignalParameters parameters)
        {
            if (!AUTO_SAVE_ENABLED.Value)
                return;

            AutosaveHandler handler = GameQueries.IS_SCENARIO_GAME.Execute() ? scenarioAutosave : regularGameAutosave;
            var filename = handler.ResolveNewAutosaveFilename();
            Save(savesFolder + "/" + filename + ".xml");
            handler.ResolveAutosaveFiles();
        }
        
        /// <summary>
        /// Unlike autosave, quicksave has no enable check and always writes a file.
        /// </summary>
        void DoQuickSave(ISignalParameters parameters)
        {
            var filename = quickSave.ResolveNewQuickSaveFilename();
            Save(savesFolder +"/" + filename + ".xml");
            quickSave.ResolveQuickSaveFiles();
        }
        
        /// <summary>
        /// One list entry: First is the XML element key and Second is the component that saves and
        /// loads under it.
        /// </summary>
        class ManagerEntry : SerializedPair<string, AcademiaComponent>
        {
        }
    }
}
