using System.Reflection;
using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// The game's signals.
    /// </summary>
    public static class GameSignals
    {
        // Start, title screen and scene transitions
        public static readonly TypedSignal<TransitionParameter> REQUEST_SCENE_TRANSITION = new TypedSignal<TransitionParameter>();
        public static readonly Signal START_TEXTURE_PACKING_PROCESS = new Signal("StartTexturePackingProcess");
        public static readonly Signal OPEN_LOADING_ANIMATION_SCREEN = new Signal("OpenLoadingAnimationScreen");
        public static readonly TypedSignal<UpdateLoadingProgress> UPDATE_LOADING_PROGRESS = new TypedSignal<UpdateLoadingProgress>();
        public static readonly TypedSignal<UpdateLoadingProgress> UPDATE_LOADING_LABEL = new TypedSignal<UpdateLoadingProgress>();
        public static readonly Signal CLOSE_TITLE_SCREEN = new Signal("CloseTitleScreen");
        public static readonly Signal OPEN_CUSTOM_LOGO_PANEL = new Signal("OpenCustomLogoPanel");
        public static readonly Signal REMOVE_TITLE_VIDEO = new Signal("RemoveTitleVideo");
        public static readonly Signal RESTORE_TITLE_VIDEO = new Signal("RestoreTitleVideo");
        public static readonly Signal SHOW_TIME_SINCE_START = new Signal("ShowTimeSinceStart");

        // Developer console
        public static readonly Signal PRINT_STUDENTS = new Signal("PrintStudents");
        public static readonly Signal PRINT_SICK_STUDENTS = new Signal("PrintSickStudents");
        public static readonly TypedSignal<PrintClassrooms> PRINT_CLASSROOMS = new TypedSignal<PrintClassrooms>();
        public static readonly Signal PRINT_ZONE_TILE_COUNT = new Signal("PrintZoneTileCount");
        public static readonly Signal PRINT_CLASSROOMS_STATES = new Signal("PrintClassroomsStates");
        public static readonly Signal PRINT_SELL_SCHOOL_PRICE = new Signal("PrintSellSchoolPrice");
        public static readonly Signal PRINT_SCENARIO_IDS = new Signal("PrintScenarioIds");
        public static readonly Signal MARK_SCENARIO_COMPLETED = new Signal("MarkScenarioCompleted");
        public static readonly Signal MARK_SCENARIO_INCOMPLETE = new Signal("MarkScenarioIncomplete");
        public static readonly TypedSignal<AchievementConsoleParameter> ACHIEVEMENT_CONSOLE_COMMAND = new TypedSignal<AchievementConsoleParameter>();
        public static readonly TypedSignal<AchievementConsoleParameter> STEAM_ACHIEVEMENT_SIGNAL = new TypedSignal<AchievementConsoleParameter>();

        // Research
        public static readonly Signal COMPLETE_ALL_RESEARCH = new Signal("CompleteAllResearch");
        public static readonly Signal COMPLETE_RESEARCH = new Signal("CompleteResearch");
        public static readonly Signal COMPLETE_RESEARCH_WITH_PARENTS = new Signal("CompleteResearchWithParents");
        public static readonly Signal UNCOMPLETE_RESEARCH = new Signal("UncompleteResearch");
        public static readonly Signal UNCOMPLETE_RESEARCH_WITH_CHILDREN = new Signal("UncompleteResearchWithChildren");
        public static readonly Signal LOCK_RESEARCH = new Signal("LockResearch");

        // Clock
        public static readonly TypedSignal<HourChanged> HOUR_CHANGED = new TypedSignal<HourChanged>();
        public static readonly Signal DAY_CHANGED = new Signal("DayChanged");
        public static readonly Signal YEAR_CHANGED = new Signal("YearChanged");
        public static readonly Signal START_SCHOOL_YEAR = new Signal("StartSchoolYear");
        public static readonly Signal SCHOOL_YEAR_STARTED = new Signal("SchoolYearStarted");
        public static readonly Signal TRANSITION_TO_NEXT_DAY = new Signal("TransitionToNextDay");
        public static readonly Signal PLAY = new Signal("Play");
        public static readonly Signal PLAY_FORWARD = new Signal("PlayForward");
        public static readonly Signal PLAY_FASTER_FORWARD = new Signal("PlayFasterForward");
        public static readonly Signal PAUSE = new Signal("Pause");
        public static readonly Signal LOCK_TIME_CONTROLS = new Signal("LockTimeControls");
        public static readonly Signal UNLOCK_TIME_CONTROLS = new Signal("UnlockTimeControls");
        public static readonly TypedSignal<float> SCALED_TIME_CHANGED = new TypedSignal<float>();
        public static readonly Signal HIDE_LIGHT_OVERLAY = new Signal("HideLightOverlay");
        public static readonly Signal SHOW_LIGHT_OVERLAY = new Signal("ShowLightOverlay");

        // Funds and prestige
        public static readonly TypedSignal<FundParameters> ADD_FUNDS = new TypedSignal<FundParameters>();
        public static readonly TypedSignal<FundParameters> USE_FUNDS = new TypedSignal<FundParameters>();
        public static readonly TypedSignal<int> SET_FUNDS = new TypedSignal<int>();
        public static readonly TypedSignal<DeltaPrestige> ADD_PRESTIGE = new TypedSignal<DeltaPrestige>();
        public static readonly TypedSignal<DeltaPrestige> SUBTRACT_PRESTIGE = new TypedSignal<DeltaPrestige>();
        public static readonly TypedSignal<int> SET_PRESTIGE = new TypedSignal<int>();
        public static readonly Signal CASHFLOW_CHANGED = new Signal("CashflowChanged");
        public static readonly Signal CASHFLOW_PROCESSED = new Signal("CashflowProcessed");
        public static readonly TypedSignal<TuitionOverride> SET_TUITION_OVERRIDE = new TypedSignal<TuitionOverride>();
        public static readonly Signal CLEAR_TUITION_OVERRIDE = new Signal("ClearTuitionOverride");

        // Bank loans
        public static readonly Signal OPEN_BANK_LOAN = new Signal("OpenBankLoan");
        public static readonly Signal CLOSE_BANK_LOAN = new Signal("CloseBankLoan");
        public static readonly Signal TOGGLE_ON_BANK_LOAN = new Signal("ToggleOnBankLoan");
        public static readonly Signal TOGGLE_OFF_BANK_LOAN = new Signal("ToggleOffBankLoan");
        public static readonly TypedSignal<SetLoan> SET_LOAN = new TypedSignal<SetLoan>();
        public static readonly Signal APPLY_LOAN = new Signal("ApplyLoan");
        public static readonly Signal PAY_LOAN = new Signal("PayLoan");
        public static readonly Signal LOAN_FULLY_PAID = new Signal("LoanFullyPaid");
        public static readonly TypedSignal<int> UPDATE_LOAN_EXPENSE = new TypedSignal<int>();
        public static readonly TypedSignal<float> SET_DAILY_LOAN_PAYMENT_RATE = new TypedSignal<float>();
        public static readonly Signal REVERT_DAILY_LOAN_PAYMENT_RATE = new Signal("RevertDailyLoanPaymentRate");
        public static readonly Signal OPEN_EMERGENCY_LOAN_SCREEN = new Signal("OpenEmergencyLoanScreen");
        public static readonly Signal CLOSE_EMERGENCY_LOAN_SCREEN = new Signal("CloseEmergencyLoanScreen");

        // HUD and panels
        public static readonly Signal CLOSE_ALL_PANELS = new Signal("CloseAllPanels");
        public static readonly Signal CHANGE_POINTER_BEHAVIOUR = new Signal("ChangePointerBehaviour");
        public static readonly Signal GRANT_COMPLETED = new Signal("GrantCompleted");
        public static readonly TypedSignal<AchievementRequirementParams> UPDATE_ACHIEVEMENT_REQUIREMENT = new TypedSignal<AchievementRequirementParams>();

        // Game events
        public static readonly Signal OPEN_EVENT_POPUP = new Signal("OpenEventPopup");
        public static readonly Signal ACCEPT_EVENT = new Signal("AcceptEvent");
        public static readonly Signal IGNORE_EVENT = new Signal("IgnoreEvent");
        public static readonly Signal OPEN_EVENT_PANEL = new Signal("OpenEventPanel");
        public static readonly Signal SELECT_EVENT_OPTION = new Signal("SelectEventOption");
        public static readonly TypedSignal<int> OPEN_EVENT = new TypedSignal<int>();
        public static readonly TypedSignal<bool> SET_ALLOW_GAME_EVENTS = new TypedSignal<bool>();
        public static readonly TypedSignal<ShakeCamera> SHAKE_CAMERA = new TypedSignal<ShakeCamera>();
        public static readonly Signal EARTHQUAKE = new Signal("Earthquake");
        public static readonly Signal CREATE_RANDOM_PET = new Signal("CreateRandomPet");
        public static readonly Signal DESTROY_ALL_PETS = new Signal("DestroyAllPets");

        // Saving and loading
        public static readonly Signal OPEN_TITLE_SCREEN = new Signal("OpenTitleScreen");
        public static readonly Signal LOAD_PROCESS_STARTED = new Signal("LoadProcessStarted");
        public static readonly Signal LOAD_GAME_FILE_DONE_AFTER_TRANSITION = new Signal("LoadGameFileDoneAfterTransition");
        public static readonly Signal DESERIALIZATION_STARTED = new Signal("DeserializationStarted");
        public static readonly Signal DESERIALIZATION_DONE = new Signal("DeserializationDone");
        public static readonly Signal CLEAR_ALL = new Signal("ClearAll");

        // Students and staff
        public static readonly TypedSignal<AddTransfereeStudents> ADD_TRANSFEREE_STUDENTS = new TypedSignal<AddTransfereeStudents>();
        public static readonly TypedSignal<StudentLeaveParameter> EXPEL_RANDOM_NUMBER_OF_STUDENTS = new TypedSignal<StudentLeaveParameter>();
        public static readonly TypedSignal<StudentLeaveParameter> FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE = new TypedSignal<StudentLeaveParameter>();
        public static readonly Signal FORCE_DROPOUT_A_STUDENT = new Signal("ForceDropOutAStudent");
        public static readonly TypedSignal<SetDelinquents> SET_DELINQUENTS = new TypedSignal<SetDelinquents>();
        public static readonly TypedSignal<FireTeacherInDepartment> FIRE_TEACHER_IN_DEPARTMENT = new TypedSignal<FireTeacherInDepartment>();
        public static readonly Signal HIRE_PRINCIPAL = new Signal("HirePrincipal");
        public static readonly Signal PRINCIPAL_HIRED = new Signal("PrincipalHired");
        public static readonly Signal PRINCIPAL_FIRED = new Signal("PrincipalFired");

        // Zones and objects
        public static readonly Signal CREATE_ZONE = new Signal("CreateZone");
        public static readonly Signal ZONE_CREATED = new Signal("ZoneCreated");
        public static readonly TypedSignal<ZoneDetailsParameter> REMOVE_ZONE = new TypedSignal<ZoneDetailsParameter>();
        public static readonly Signal ZONE_REMOVED = new Signal("ZoneRemoved");
        public static readonly Signal ZONE_REQUIREMENTS_CHECKED = new Signal("ZoneRequirementsChecked");
        public static readonly Signal ZONE_LABEL_UPDATED = new Signal("ZoneLabelUpdated");
        public static readonly Signal ADD_OBJECT = new Signal("AddObject");
        public static readonly Signal FORCE_ADD_OBJECT = new Signal("ForceAddObject");
        public static readonly Signal OBJECT_ADDED = new Signal("ObjectAdded");

        // World
        public static readonly Signal REMOVE_NON_ROAD_OBJECTS = new Signal("RemoveNonRoadObjects");
        public static readonly TypedSignal<int> STOP_TRASH_COLLECTION_BY_DAYS = new TypedSignal<int>();
        public static readonly TypedSignal<float> SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER = new TypedSignal<float>();
        public static readonly TypedSignal<bool> SET_FLAGS_VISIBILITY = new TypedSignal<bool>();

        // Zone details
        public static readonly Signal OPEN_ACCOUNTANT_OFFICE_DETAILS = new Signal("OpenAccountantOfficeDetails");
        public static readonly Signal OPEN_ART_ROOM_DETAILS = new Signal("OpenArtRoomDetails");
        public static readonly Signal OPEN_AV_ROOM_DETAILS = new Signal("OpenAVRoomDetails");
        public static readonly Signal OPEN_COMMON_AREA_DETAILS = new Signal("OpenCommonAreaDetails");
        public static readonly Signal OPEN_COMPUTER_LAB_DETAILS = new Signal("OpenComputerLabDetails");
        public static readonly Signal OPEN_COURT_DETAILS = new Signal("OpenCourtDetails");
        public static readonly Signal CLOSE_COURT_DETAILS = new Signal("CloseCourtDetails");
        public static readonly Signal OPEN_FIELD_DETAILS = new Signal("OpenFieldDetails");
        public static readonly Signal OPEN_GARBAGE_ZONE_DETAILS = new Signal("OpenGarbageZoneDetails");
        public static readonly Signal OPEN_LAWYER_OFFICE_DETAILS = new Signal("OpenLawyerOfficeDetails");
        public static readonly Signal OPEN_LIBRARY_DETAILS = new Signal("OpenLibraryDetails");
        public static readonly Signal OPEN_MUSIC_ROOM_DETAILS = new Signal("OpenMusicRoomDetails");
        public static readonly Signal OPEN_POOL_DETAILS = new Signal("OpenPoolDetails");
        public static readonly Signal CLOSE_POOL_DETAILS = new Signal("ClosePoolDetails");
        public static readonly Signal OPEN_SCHOOL_PARK_ZONE_DETAILS = new Signal("OpenSchoolParkZoneDetails");
        public static readonly Signal OPEN_SCIENCE_LAB_DETAILS = new Signal("OpenScienceLabDetails");
        public static readonly Signal CLOSE_SCIENCE_LAB_DETAILS = new Signal("CloseScienceLabDetails");
        public static readonly Signal OPEN_TRACK_DETAILS = new Signal("OpenTrackDetails");
        public static readonly Signal CLOSE_TRACK_DETAILS = new Signal("CloseTrackDetails");
        public static readonly Signal BOUGHT_LAND = new Signal("BoughtLand");
        public static readonly Signal RESOLVE_ENTRY_POSITIONS = new Signal("ResolveEntryPositions");
        public static readonly Signal OUTDOOR_LABELS_CHANGED = new Signal("OutdoorLabelsChanged");

        /// <summary>
        /// The signal of that name (as its constructor names it), for components whose signal is
        /// named in the scene.
        /// </summary>
        public static Signal GetSignal(string name)
        {
            foreach (FieldInfo field in typeof(GameSignals).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null) is Signal signal && signal.Name == name)
                {
                    return signal;
                }
            }
            Assertion.Assert(false, "No signal named " + name);
            return null;
        }
    }
}
