/*
 * Holds the game's signals as public static readonly fields of one static class, and finds a
 * Signal by its text name. Each field is either a Signal, built with a text name, or a
 * TypedSignal<T>, built without one, whose type argument is the payload it carries. Code that
 * knows a signal refers to its field directly, while data that only holds text goes through
 * GetSignal. GetSignal walks these fields by reflection on every call and compares each Signal's
 * Name with the requested text, so a new public static Signal field can be looked up at once with
 * no registration step. The comment groups only sort the fields for readers and have no effect on
 * lookups.
 */
using Common;
using System.Reflection;
using System;
using Common.Signal;
using Unity.Mathematics;

namespace Game
{
    /// <summary>
    /// The game's signals.
    /// </summary>
    public static class GameSignals
    {
        // Start, title screen and scene transitions
        public static readonly TypedSignal<TransitionParameter> REQUEST_SCENE_TRANSITION = new TypedSignal<TransitionParameter>();
        /// <summary>
        /// The string passed to each Signal constructor is the name GetSignal reads back through
        /// Name and compares with ordinal, case-sensitive equality. So "StartTexturePackingProcess"
        /// finds this field, while "START_TEXTURE_PACKING_PROCESS" or "startTexturePackingProcess"
        /// finds nothing and takes the no-match path at the end of GetSignal.
        /// </summary>
        public static readonly Signal START_TEXTURE_PACKING_PROCESS = new Signal("StartTexturePackingProcess");
        public static readonly Signal OPEN_LOADING_ANIMATION_SCREEN = new Signal("OpenLoadingAnimationScreen");
        /// <summary>
        /// UPDATE_LOADING_PROGRESS and UPDATE_LOADING_LABEL share the payload type
        /// UpdateLoadingProgress but are two separate objects. The field that is raised, not the
        /// payload type, is what tells them apart, so a value built for one can be sent on the
        /// other without any compile error.
        /// </summary>
        public static readonly TypedSignal<UpdateLoadingProgress> UPDATE_LOADING_PROGRESS = new TypedSignal<UpdateLoadingProgress>();
        public static readonly TypedSignal<UpdateLoadingProgress> UPDATE_LOADING_LABEL = new TypedSignal<UpdateLoadingProgress>();
        /// <summary>
        /// CLOSE_TITLE_SCREEN carries no payload. Like every plain Signal, it says only that
        /// something happened, so any detail a listener needs must come from somewhere other than
        /// the signal.
        /// </summary>
        public static readonly Signal CLOSE_TITLE_SCREEN = new Signal("CloseTitleScreen");
        public static readonly Signal OPEN_CUSTOM_LOGO_PANEL = new Signal("OpenCustomLogoPanel");
        /// <summary>
        /// REMOVE_TITLE_VIDEO and RESTORE_TITLE_VIDEO are a pair of payload-free signals with
        /// distinct names. Text lookups must use the exact names "RemoveTitleVideo" and
        /// "RestoreTitleVideo".
        /// </summary>
        public static readonly Signal REMOVE_TITLE_VIDEO = new Signal("RemoveTitleVideo");
        public static readonly Signal RESTORE_TITLE_VIDEO = new Signal("RestoreTitleVideo");
        public static readonly Signal SHOW_TIME_SINCE_START = new Signal("ShowTimeSinceStart");

        // Tile context (TileContextPanel, GridSelector) and object durability
        public static readonly Signal OPEN_TILE_CONTEXT = new Signal("OpenTileContext");
        /// <summary>
        /// OPEN_TILE_CONTEXT, declared just above, and CLOSE_TILE_CONTEXT form an open/close pair.
        /// The pointer context signals at the end of this group form a second pair with names of
        /// their own, so neither pair answers for the other.
        /// </summary>
        public static readonly Signal CLOSE_TILE_CONTEXT = new Signal("CloseTileContext");
        public static readonly Signal OPEN_FLAGS_PANEL = new Signal("OpenFlagsPanel");
        public static readonly Signal OPEN_ACHIEVEMENTS_PANEL = new Signal("OpenAchievementsPanel");
        public static readonly Signal DOOR_PERMISSION_CHANGED = new Signal("DoorPermissionChanged");
        /// <summary>
        /// FLAGPOLE_UPDATED carries a bare int with no wrapper type. The declaration gives that
        /// number no unit or meaning, so what it holds is fixed by the code that raises it.
        /// </summary>
        public static readonly TypedSignal<int> FLAGPOLE_UPDATED = new TypedSignal<int>();
        public static readonly Signal CREATE_DISMANTLE_TASK_OBJECT = new Signal("CreateDismantleTaskObject");
        public static readonly Signal PRIORITIZE_REPAIR_OBJECT = new Signal("PrioritizeRepairObject");
        /// <summary>
        /// RESOLVE_DURABILITY_VIEW has no payload. Which objects it concerns is not carried by the
        /// signal itself.
        /// </summary>
        public static readonly Signal RESOLVE_DURABILITY_VIEW = new Signal("ResolveDurabilityView");
        public static readonly Signal OPEN_POINTER_CONTEXT = new Signal("OpenPointerContext");
        public static readonly Signal CLOSE_POINTER_CONTEXT = new Signal("ClosePointerContext");

        // Path search debug views (JumpPointSearchResolution)
        public static readonly Signal START_JPE = new Signal("StartJpe");
        /// <summary>
        /// PROCESSED_NODE and START_JPE, declared just above, are plain named signals, so GetSignal
        /// can reach them by the exact texts "ProcessedNode" and "StartJpe".
        /// </summary>
        public static readonly Signal PROCESSED_NODE = new Signal("ProcessedNode");

        // Developer console
        public static readonly Signal PRINT_STUDENTS = new Signal("PrintStudents");
        public static readonly Signal PRINT_SICK_STUDENTS = new Signal("PrintSickStudents");
        /// <summary>
        /// PRINT_CLASSROOMS is the one typed signal among these console print commands. It is built
        /// without a name string, so it can be matched by GetSignal only if
        /// TypedSignal&lt;PrintClassrooms&gt; is itself a Signal whose Name equals the requested
        /// text.
        /// </summary>
        public static readonly TypedSignal<PrintClassrooms> PRINT_CLASSROOMS = new TypedSignal<PrintClassrooms>();
        public static readonly Signal PRINT_ZONE_TILE_COUNT = new Signal("PrintZoneTileCount");
        public static readonly Signal PRINT_CLASSROOMS_STATES = new Signal("PrintClassroomsStates");
        public static readonly Signal PRINT_SELL_SCHOOL_PRICE = new Signal("PrintSellSchoolPrice");
        public static readonly Signal PRINT_SCENARIO_IDS = new Signal("PrintScenarioIds");
        /// <summary>
        /// MARK_SCENARIO_COMPLETED and MARK_SCENARIO_INCOMPLETE carry no payload, so the signal
        /// itself does not say which scenario is meant.
        /// </summary>
        public static readonly Signal MARK_SCENARIO_COMPLETED = new Signal("MarkScenarioCompleted");
        public static readonly Signal MARK_SCENARIO_INCOMPLETE = new Signal("MarkScenarioIncomplete");
        /// <summary>
        /// ACHIEVEMENT_CONSOLE_COMMAND and STEAM_ACHIEVEMENT_SIGNAL take the same
        /// AchievementConsoleParameter payload but remain separate signal objects. A value prepared
        /// for one fits the other, so raising the wrong field still compiles.
        /// </summary>
        public static readonly TypedSignal<AchievementConsoleParameter> ACHIEVEMENT_CONSOLE_COMMAND = new TypedSignal<AchievementConsoleParameter>();
        public static readonly TypedSignal<AchievementConsoleParameter> STEAM_ACHIEVEMENT_SIGNAL = new TypedSignal<AchievementConsoleParameter>();

        // Research
        public static readonly Signal COMPLETE_ALL_RESEARCH = new Signal("CompleteAllResearch");
        /// <summary>
        /// COMPLETE_RESEARCH and the other research signals in this group carry no payload, so the
        /// research item they act on is not part of the signal. The WITH_PARENTS and WITH_CHILDREN
        /// variants are separate names, and GetSignal compares whole strings, so "CompleteResearch"
        /// returns COMPLETE_RESEARCH and never COMPLETE_RESEARCH_WITH_PARENTS.
        /// </summary>
        public static readonly Signal COMPLETE_RESEARCH = new Signal("CompleteResearch");
        public static readonly Signal COMPLETE_RESEARCH_WITH_PARENTS = new Signal("CompleteResearchWithParents");
        public static readonly Signal UNCOMPLETE_RESEARCH = new Signal("UncompleteResearch");
        public static readonly Signal UNCOMPLETE_RESEARCH_WITH_CHILDREN = new Signal("UncompleteResearchWithChildren");
        public static readonly Signal LOCK_RESEARCH = new Signal("LockResearch");

        // Clock
        public static readonly TypedSignal<HourChanged> HOUR_CHANGED = new TypedSignal<HourChanged>();
        /// <summary>
        /// DAY_CHANGED and YEAR_CHANGED carry nothing, unlike HOUR_CHANGED just above, which
        /// carries an HourChanged value. A listener to these two must read the current date from
        /// elsewhere.
        /// </summary>
        public static readonly Signal DAY_CHANGED = new Signal("DayChanged");
        public static readonly Signal YEAR_CHANGED = new Signal("YearChanged");
        /// <summary>
        /// START_SCHOOL_YEAR and SCHOOL_YEAR_STARTED are distinct signals whose names differ only
        /// in tense. A text lookup must use the exact one intended, "StartSchoolYear" or
        /// "SchoolYearStarted".
        /// </summary>
        public static readonly Signal START_SCHOOL_YEAR = new Signal("StartSchoolYear");
        public static readonly Signal SCHOOL_YEAR_STARTED = new Signal("SchoolYearStarted");
        public static readonly Signal TRANSITION_TO_NEXT_DAY = new Signal("TransitionToNextDay");
        /// <summary>
        /// PLAY, PLAY_FORWARD, PLAY_FASTER_FORWARD and PAUSE are separate payload-free signals. No
        /// speed value travels with them, so the speed each one stands for is not set here.
        /// </summary>
        public static readonly Signal PLAY = new Signal("Play");
        public static readonly Signal PLAY_FORWARD = new Signal("PlayForward");
        public static readonly Signal PLAY_FASTER_FORWARD = new Signal("PlayFasterForward");
        public static readonly Signal PAUSE = new Signal("Pause");
        /// <summary>
        /// LOCK_TIME_CONTROLS and UNLOCK_TIME_CONTROLS are a payload-free pair.
        /// </summary>
        public static readonly Signal LOCK_TIME_CONTROLS = new Signal("LockTimeControls");
        public static readonly Signal UNLOCK_TIME_CONTROLS = new Signal("UnlockTimeControls");
        /// <summary>
        /// SCALED_TIME_CHANGED carries a float. It, SET_DAILY_LOAN_PAYMENT_RATE and
        /// SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER are the three float-payload signals declared in
        /// this class.
        /// </summary>
        public static readonly TypedSignal<float> SCALED_TIME_CHANGED = new TypedSignal<float>();
        /// <summary>
        /// HIDE_LIGHT_OVERLAY and SHOW_LIGHT_OVERLAY are a payload-free pair.
        /// </summary>
        public static readonly Signal HIDE_LIGHT_OVERLAY = new Signal("HideLightOverlay");
        public static readonly Signal SHOW_LIGHT_OVERLAY = new Signal("ShowLightOverlay");

        // Funds and prestige
        public static readonly TypedSignal<FundParameters> ADD_FUNDS = new TypedSignal<FundParameters>();
        /// <summary>
        /// ADD_FUNDS, declared just above, and USE_FUNDS take the same FundParameters payload,
        /// while SET_FUNDS takes a plain int. The field chosen, rather than the payload type,
        /// separates adding from using.
        /// </summary>
        public static readonly TypedSignal<FundParameters> USE_FUNDS = new TypedSignal<FundParameters>();
        public static readonly TypedSignal<int> SET_FUNDS = new TypedSignal<int>();
        /// <summary>
        /// ADD_PRESTIGE and SUBTRACT_PRESTIGE share DeltaPrestige, just as the fund signals share
        /// FundParameters. SET_PRESTIGE below takes a plain int instead of a delta.
        /// </summary>
        public static readonly TypedSignal<DeltaPrestige> ADD_PRESTIGE = new TypedSignal<DeltaPrestige>();
        public static readonly TypedSignal<DeltaPrestige> SUBTRACT_PRESTIGE = new TypedSignal<DeltaPrestige>();
        public static readonly TypedSignal<int> SET_PRESTIGE = new TypedSignal<int>();
        /// <summary>
        /// CASHFLOW_CHANGED and CASHFLOW_PROCESSED are separate payload-free signals with different
        /// names.
        /// </summary>
        public static readonly Signal CASHFLOW_CHANGED = new Signal("CashflowChanged");
        public static readonly Signal CASHFLOW_PROCESSED = new Signal("CashflowProcessed");
        /// <summary>
        /// SET_TUITION_OVERRIDE carries its TuitionOverride value, while CLEAR_TUITION_OVERRIDE
        /// carries nothing. Clearing therefore needs no value from the caller.
        /// </summary>
        public static readonly TypedSignal<TuitionOverride> SET_TUITION_OVERRIDE = new TypedSignal<TuitionOverride>();
        public static readonly Signal CLEAR_TUITION_OVERRIDE = new Signal("ClearTuitionOverride");

        // Bank loans
        public static readonly Signal OPEN_BANK_LOAN = new Signal("OpenBankLoan");
        /// <summary>
        /// CLOSE_BANK_LOAN pairs with OPEN_BANK_LOAN just above. The toggle-on and toggle-off
        /// signals that follow are two more separate names, not one signal with a flag.
        /// </summary>
        public static readonly Signal CLOSE_BANK_LOAN = new Signal("CloseBankLoan");
        public static readonly Signal TOGGLE_ON_BANK_LOAN = new Signal("ToggleOnBankLoan");
        public static readonly Signal TOGGLE_OFF_BANK_LOAN = new Signal("ToggleOffBankLoan");
        /// <summary>
        /// SET_LOAN is the only signal in this group that carries a loan description, a SetLoan
        /// value. APPLY_LOAN and PAY_LOAN carry nothing.
        /// </summary>
        public static readonly TypedSignal<SetLoan> SET_LOAN = new TypedSignal<SetLoan>();
        public static readonly Signal APPLY_LOAN = new Signal("ApplyLoan");
        public static readonly Signal PAY_LOAN = new Signal("PayLoan");
        public static readonly Signal LOAN_FULLY_PAID = new Signal("LoanFullyPaid");
        /// <summary>
        /// UPDATE_LOAN_EXPENSE carries a bare int. The declaration gives the number no currency
        /// unit.
        /// </summary>
        public static readonly TypedSignal<int> UPDATE_LOAN_EXPENSE = new TypedSignal<int>();
        /// <summary>
        /// SET_DAILY_LOAN_PAYMENT_RATE carries a float, and REVERT_DAILY_LOAN_PAYMENT_RATE carries
        /// nothing. Reverting therefore needs no value from the caller.
        /// </summary>
        public static readonly TypedSignal<float> SET_DAILY_LOAN_PAYMENT_RATE = new TypedSignal<float>();
        public static readonly Signal REVERT_DAILY_LOAN_PAYMENT_RATE = new Signal("RevertDailyLoanPaymentRate");
        /// <summary>
        /// OPEN_EMERGENCY_LOAN_SCREEN and CLOSE_EMERGENCY_LOAN_SCREEN are a payload-free pair,
        /// distinct from the bank loan panel signals above.
        /// </summary>
        public static readonly Signal OPEN_EMERGENCY_LOAN_SCREEN = new Signal("OpenEmergencyLoanScreen");
        public static readonly Signal CLOSE_EMERGENCY_LOAN_SCREEN = new Signal("CloseEmergencyLoanScreen");

        // HUD and panels
        public static readonly Signal CLOSE_ALL_PANELS = new Signal("CloseAllPanels");
        /// <summary>
        /// CHANGE_POINTER_BEHAVIOUR is a different signal from CHANGE_POINTER,
        /// CHANGE_TO_DEFAULT_POINTER_BEHAVIOUR and POP_POINTER_BEHAVIOUR further down. Each has its
        /// own name for text lookups.
        /// </summary>
        public static readonly Signal CHANGE_POINTER_BEHAVIOUR = new Signal("ChangePointerBehaviour");
        public static readonly Signal GRANT_COMPLETED = new Signal("GrantCompleted");
        /// <summary>
        /// UPDATE_ACHIEVEMENT_REQUIREMENT carries an AchievementRequirementParams value and has no
        /// name string of its own.
        /// </summary>
        public static readonly TypedSignal<AchievementRequirementParams> UPDATE_ACHIEVEMENT_REQUIREMENT = new TypedSignal<AchievementRequirementParams>();

        // Game events
        public static readonly Signal OPEN_EVENT_POPUP = new Signal("OpenEventPopup");
        /// <summary>
        /// ACCEPT_EVENT and IGNORE_EVENT carry no payload, so the event they answer is not part of
        /// the signal.
        /// </summary>
        public static readonly Signal ACCEPT_EVENT = new Signal("AcceptEvent");
        public static readonly Signal IGNORE_EVENT = new Signal("IgnoreEvent");
        public static readonly Signal OPEN_EVENT_PANEL = new Signal("OpenEventPanel");
        public static readonly Signal SELECT_EVENT_OPTION = new Signal("SelectEventOption");
        /// <summary>
        /// OPEN_EVENT carries an int, while OPEN_EVENT_POPUP and OPEN_EVENT_PANEL above carry
        /// nothing. The int's meaning is not stated by this declaration.
        /// </summary>
        public static readonly TypedSignal<int> OPEN_EVENT = new TypedSignal<int>();
        /// <summary>
        /// SET_ALLOW_GAME_EVENTS carries a bool. It is one of several SET_ALLOW_ signals, each a
        /// separate TypedSignal&lt;bool&gt;.
        /// </summary>
        public static readonly TypedSignal<bool> SET_ALLOW_GAME_EVENTS = new TypedSignal<bool>();
        /// <summary>
        /// SHAKE_CAMERA carries its parameters in a ShakeCamera value, while EARTHQUAKE carries
        /// none.
        /// </summary>
        public static readonly TypedSignal<ShakeCamera> SHAKE_CAMERA = new TypedSignal<ShakeCamera>();
        public static readonly Signal EARTHQUAKE = new Signal("Earthquake");
        /// <summary>
        /// CREATE_RANDOM_PET and DESTROY_ALL_PETS carry no payload. CREATE_PET further down is a
        /// separate signal.
        /// </summary>
        public static readonly Signal CREATE_RANDOM_PET = new Signal("CreateRandomPet");
        public static readonly Signal DESTROY_ALL_PETS = new Signal("DestroyAllPets");

        // Saving and loading
        public static readonly Signal OPEN_TITLE_SCREEN = new Signal("OpenTitleScreen");
        /// <summary>
        /// LOAD_PROCESS_STARTED and the load, save and deserialization signals that follow are
        /// payload-free.
        /// </summary>
        public static readonly Signal LOAD_PROCESS_STARTED = new Signal("LoadProcessStarted");
        /// <summary>
        /// LOAD_GAME_FILE_DONE_AFTER_TRANSITION and LOAD_GAME_FILE_DONE further down are different
        /// signals. GetSignal compares whole strings, so "LoadGameFileDone" returns only
        /// LOAD_GAME_FILE_DONE, never the longer name that starts with the same text.
        /// </summary>
        public static readonly Signal LOAD_GAME_FILE_DONE_AFTER_TRANSITION = new Signal("LoadGameFileDoneAfterTransition");
        /// <summary>
        /// DESERIALIZATION_STARTED and DESERIALIZATION_DONE bracket deserialization by name only.
        /// Nothing in this class ties one to the other.
        /// </summary>
        public static readonly Signal DESERIALIZATION_STARTED = new Signal("DeserializationStarted");
        public static readonly Signal DESERIALIZATION_DONE = new Signal("DeserializationDone");
        public static readonly Signal CLEAR_ALL = new Signal("ClearAll");
        public static readonly Signal OPEN_SAVE_PANEL = new Signal("OpenSavePanel");
        public static readonly Signal CLOSE_SAVE_PANEL = new Signal("CloseSavePanel");
        /// <summary>
        /// DO_SAVE, QUICK_SAVE, PROCESS_TEMP_SAVE, AUTO_SAVE and PROCESS_SAVE are five distinct
        /// save-related names. Text that names one of them never reaches the others.
        /// </summary>
        public static readonly Signal DO_SAVE = new Signal("DoSave");
        public static readonly Signal OPEN_LOAD_PANEL = new Signal("OpenLoadPanel");
        /// <summary>
        /// OPEN_LOAD_PANEL_HIDE_BACK_BUTTON is a separate signal from OPEN_LOAD_PANEL, not
        /// OPEN_LOAD_PANEL with an option. The variant is chosen by field or by its full name.
        /// </summary>
        public static readonly Signal OPEN_LOAD_PANEL_HIDE_BACK_BUTTON = new Signal("OpenLoadPanelHideBackButton");
        public static readonly Signal CLOSE_LOAD_PANEL = new Signal("CloseLoadPanel");
        public static readonly Signal SELECT_SAVE_SLOT = new Signal("SelectSaveSlot");
        public static readonly Signal PROCESS_TEMP_SAVE = new Signal("ProcessTempSave");
        public static readonly Signal QUICK_SAVE = new Signal("QuickSave");
        public static readonly Signal CONTINUE_GAME = new Signal("ContinueGame");
        public static readonly Signal LOAD_GAME_FILE_DONE = new Signal("LoadGameFileDone");
        public static readonly Signal CLEAR_TILES = new Signal("ClearTiles");
        public static readonly Signal CLOSE_LOADING_ANIMATION_SCREEN = new Signal("CloseLoadingAnimationScreen");
        /// <summary>
        /// PAUSE_PLAYER_PROMPTS and RESUME_PLAYER_PROMPTS, like DISABLE_SOUND_EFFECTS and
        /// ENABLE_SOUND_EFFECTS after them, are payload-free pairs.
        /// </summary>
        public static readonly Signal PAUSE_PLAYER_PROMPTS = new Signal("PausePlayerPrompts");
        public static readonly Signal RESUME_PLAYER_PROMPTS = new Signal("ResumePlayerPrompts");
        public static readonly Signal DISABLE_SOUND_EFFECTS = new Signal("DisableSoundEffects");
        public static readonly Signal ENABLE_SOUND_EFFECTS = new Signal("EnableSoundEffects");
        public static readonly Signal CLOSE_SETTINGS_PANEL = new Signal("CloseSettingsPanel");
        public static readonly Signal PROCESS_LOADED_ACHIEVEMENTS = new Signal("ProcessLoadedAchievements");
        public static readonly Signal OPEN_UPLOAD_MAP_PANEL = new Signal("OpenUploadMapPanel");
        public static readonly Signal CLOSE_UPLOAD_MAP_PANEL = new Signal("CloseUploadMapPanel");
        /// <summary>
        /// SET_LOADING_SAVE_FILE_NAME carries a FilePathParameter. It is the only signal in this
        /// group with a payload.
        /// </summary>
        public static readonly TypedSignal<FilePathParameter> SET_LOADING_SAVE_FILE_NAME = new TypedSignal<FilePathParameter>();

        // Students and staff
        public static readonly TypedSignal<AddTransfereeStudents> ADD_TRANSFEREE_STUDENTS = new TypedSignal<AddTransfereeStudents>();
        /// <summary>
        /// EXPEL_RANDOM_NUMBER_OF_STUDENTS and FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE take the
        /// same StudentLeaveParameter payload as separate signals.
        /// </summary>
        public static readonly TypedSignal<StudentLeaveParameter> EXPEL_RANDOM_NUMBER_OF_STUDENTS = new TypedSignal<StudentLeaveParameter>();
        public static readonly TypedSignal<StudentLeaveParameter> FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE = new TypedSignal<StudentLeaveParameter>();
        /// <summary>
        /// The name here is "ForceDropOutAStudent", with a capital O that the field name does not
        /// suggest. Because the comparison is case-sensitive, GetSignal("ForceDropoutAStudent")
        /// finds nothing.
        /// </summary>
        public static readonly Signal FORCE_DROPOUT_A_STUDENT = new Signal("ForceDropOutAStudent");
        /// <summary>
        /// SET_DELINQUENTS and FIRE_TEACHER_IN_DEPARTMENT each carry their own parameter type.
        /// </summary>
        public static readonly TypedSignal<SetDelinquents> SET_DELINQUENTS = new TypedSignal<SetDelinquents>();
        public static readonly TypedSignal<FireTeacherInDepartment> FIRE_TEACHER_IN_DEPARTMENT = new TypedSignal<FireTeacherInDepartment>();
        /// <summary>
        /// HIRE_PRINCIPAL, PRINCIPAL_HIRED and PRINCIPAL_FIRED are three payload-free signals with
        /// distinct names.
        /// </summary>
        public static readonly Signal HIRE_PRINCIPAL = new Signal("HirePrincipal");
        public static readonly Signal PRINCIPAL_HIRED = new Signal("PrincipalHired");
        public static readonly Signal PRINCIPAL_FIRED = new Signal("PrincipalFired");

        // Zones and objects
        public static readonly Signal CREATE_ZONE = new Signal("CreateZone");
        /// <summary>
        /// ZONE_CREATED sits next to CREATE_ZONE, declared just above, and both carry nothing.
        /// REMOVE_ZONE, by contrast, carries a ZoneDetailsParameter.
        /// </summary>
        public static readonly Signal ZONE_CREATED = new Signal("ZoneCreated");
        /// <summary>
        /// REMOVE_ZONE shares the ZoneDetailsParameter payload type with REMOVE_AMBIENT_PLAYER
        /// further down, as two separate signal objects.
        /// </summary>
        public static readonly TypedSignal<ZoneDetailsParameter> REMOVE_ZONE = new TypedSignal<ZoneDetailsParameter>();
        public static readonly Signal ZONE_REMOVED = new Signal("ZoneRemoved");
        public static readonly Signal ZONE_REQUIREMENTS_CHECKED = new Signal("ZoneRequirementsChecked");
        public static readonly Signal ZONE_LABEL_UPDATED = new Signal("ZoneLabelUpdated");
        /// <summary>
        /// ADD_OBJECT and FORCE_ADD_OBJECT are separate payload-free signals. The forced variant is
        /// a distinct name, not a flag on ADD_OBJECT.
        /// </summary>
        public static readonly Signal ADD_OBJECT = new Signal("AddObject");
        public static readonly Signal FORCE_ADD_OBJECT = new Signal("ForceAddObject");
        public static readonly Signal OBJECT_ADDED = new Signal("ObjectAdded");
        public static readonly Signal OBJECT_REMOVED = new Signal("ObjectRemoved");

        // World
        public static readonly Signal REMOVE_NON_ROAD_OBJECTS = new Signal("RemoveNonRoadObjects");
        /// <summary>
        /// STOP_TRASH_COLLECTION_BY_DAYS carries a bare int, which the field name takes to be a
        /// count of days.
        /// </summary>
        public static readonly TypedSignal<int> STOP_TRASH_COLLECTION_BY_DAYS = new TypedSignal<int>();
        public static readonly TypedSignal<float> SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER = new TypedSignal<float>();
        /// <summary>
        /// SET_FLAGS_VISIBILITY carries a bool, while OPEN_FLAGS_PANEL earlier carries nothing.
        /// </summary>
        public static readonly TypedSignal<bool> SET_FLAGS_VISIBILITY = new TypedSignal<bool>();

        // Help, credits and feedback
        public static readonly Signal LANGUAGE_CHANGED = new Signal("LanguageChanged");
        /// <summary>
        /// CLEAR_BLOCKING_UI and the help, popup and feedback signals here carry no payload.
        /// </summary>
        public static readonly Signal CLEAR_BLOCKING_UI = new Signal("ClearBlockingUi");
        public static readonly Signal CLOSE_HELP_PANEL = new Signal("CloseHelpPanel");
        public static readonly Signal OPEN_BIND_KEY_POPUP = new Signal("OpenBindKeyPopup");
        public static readonly Signal CLOSE_BIND_KEY_POPUP = new Signal("CloseBindKeyPopup");
        /// <summary>
        /// SHOW_MODAL_MESSAGE carries no payload, so the message text is not carried by the signal.
        /// CLOSE_MODAL_MESSAGE is declared further down in the scenario group.
        /// </summary>
        public static readonly Signal SHOW_MODAL_MESSAGE = new Signal("ShowModalMessage");
        public static readonly Signal CLOSE_FEEDBACK_POPUP = new Signal("CloseFeedbackPopup");
        public static readonly Signal OPEN_USER_REPORT_PANEL = new Signal("OpenUserReportPanel");
        public static readonly Signal AUTO_SAVE = new Signal("AutoSave");

        // Mods, languages and achievements
        public static readonly Signal CLOSE_LANGUAGE_SELECTION = new Signal("CloseLanguageSelection");
        /// <summary>
        /// FIX_FONT_STYLES and the other mod, language and workshop signals in this group are
        /// payload-free.
        /// </summary>
        public static readonly Signal FIX_FONT_STYLES = new Signal("FixFontStyles");
        public static readonly Signal OPEN_CONFIRMATION_MODAL = new Signal("OpenConfirmationModal");
        public static readonly Signal OPEN_MODS_BROWSER = new Signal("OpenModsBrowser");
        public static readonly Signal OPEN_LANGUAGE_MODS_BROWSER = new Signal("OpenLanguageModsBrowser");
        public static readonly Signal OPEN_SCHOOLS_BROWSER = new Signal("OpenSchoolsBrowser");
        public static readonly Signal CLOSE_LOCALIZATION_PROMPT = new Signal("CloseLocalizationPrompt");
        /// <summary>
        /// SUBSCRIBED_MODS_CHANGED, SUBSCRIBED_MODS_ORDER_CHANGED and MARK_SUBSCRIBED_MODS_AS_DIRTY
        /// are three different names. A lookup for "SubscribedModsChanged" returns only the first.
        /// </summary>
        public static readonly Signal SUBSCRIBED_MODS_CHANGED = new Signal("SubscribedModsChanged");
        public static readonly Signal SUBSCRIBED_MODS_ORDER_CHANGED = new Signal("SubscribedModsOrderChanged");
        public static readonly Signal MARK_SUBSCRIBED_MODS_AS_DIRTY = new Signal("MarkSubscribedModsAsDirty");
        public static readonly Signal SELECT_SUBSCRIBED_MOD = new Signal("SelectSubscribedMod");
        /// <summary>
        /// MOVE_UP_MOD and MOVE_DOWN_MOD carry nothing, so the mod being moved is not part of the
        /// signal.
        /// </summary>
        public static readonly Signal MOVE_UP_MOD = new Signal("MoveUpMod");
        public static readonly Signal MOVE_DOWN_MOD = new Signal("MoveDownMod");
        public static readonly Signal UNSUBSCRIBE_MOD = new Signal("UnsubscribeMod");
        public static readonly Signal UPDATE_MOD = new Signal("UpdateMod");
        public static readonly Signal SELECT_MOD_DEV_ENTRY = new Signal("SelectModDevEntry");
        public static readonly Signal SUBSCRIBE_MOD_IN_DEVELOPMENT = new Signal("SubscribeModInDevelopment");
        public static readonly Signal UPLOAD_WORKSHOP_ITEM = new Signal("UploadWorkshopItem");
        public static readonly Signal WORKSHOP_ITEM_UPLOADED = new Signal("WorkshopItemUploaded");
        /// <summary>
        /// INSTALL_MODS and INSTALL_LANGUAGE_MODS are separate, and MODS_INSTALLED carries no
        /// payload that tells which of them finished.
        /// </summary>
        public static readonly Signal INSTALL_MODS = new Signal("InstallMods");
        public static readonly Signal INSTALL_LANGUAGE_MODS = new Signal("InstallLanguageMods");
        public static readonly Signal MODS_INSTALLED = new Signal("ModsInstalled");
        public static readonly Signal PARSE_TILE_SPRITE_MAPPING = new Signal("ParseTileSpriteMapping");
        public static readonly Signal INSTALL_SCHOOL = new Signal("InstallSchool");
        /// <summary>
        /// ENABLE_BUILD_SELECTORS carries a ReadOnlySimpleList&lt;string&gt;, the only
        /// collection-typed payload declared in this class.
        /// </summary>
        public static readonly TypedSignal<ReadOnlySimpleList<string>> ENABLE_BUILD_SELECTORS = new TypedSignal<ReadOnlySimpleList<string>>();

        // Reports and graphs
        public static readonly TypedSignal<AnnualFinanceParameters> ANNUAL_FINANCE_COMPUTED = new TypedSignal<AnnualFinanceParameters>();
        /// <summary>
        /// ANNUAL_FINANCE_COMPUTED, declared just above, and the population, rank and exam result
        /// signals each carry their computed data in a payload type of their own. None of these
        /// takes a name string.
        /// </summary>
        public static readonly TypedSignal<AnnualPopulationParameters> ANNUAL_POPULATION_COMPUTED = new TypedSignal<AnnualPopulationParameters>();
        public static readonly TypedSignal<SchoolAndRivalRanksParameter> SCHOOL_AND_RIVAL_RANKS_COMPUTED = new TypedSignal<SchoolAndRivalRanksParameter>();
        public static readonly TypedSignal<ExamResultsParameters> EXAM_RESULTS_COUNTS_PROCESSING_DONE = new TypedSignal<ExamResultsParameters>();
        /// <summary>
        /// AGGREGATE_EXAM_RESULTS_COMPUTED carries AggregateExamResults, a different type from the
        /// ExamResultsParameters carried by EXAM_RESULTS_COUNTS_PROCESSING_DONE.
        /// </summary>
        public static readonly TypedSignal<AggregateExamResults> AGGREGATE_EXAM_RESULTS_COMPUTED = new TypedSignal<AggregateExamResults>();

        /// <summary>
        /// The signal with that name (its Name, such as "OpenModsBrowser"), for a signal that a
        /// scene names by text.

        // Tutorials
        public static readonly Signal ADMIN_SELECTED = new Signal("AdminSelected");
        /// <summary>
        /// The plain Signals of this tutorial group run in alphabetical order of field name, and
        /// the typed ones follow them. The order has no effect on GetSignal, which matches by Name
        /// wherever a field sits.
        /// </summary>
        public static readonly Signal APPLY_GRANT = new Signal("ApplyGrant");
        public static readonly Signal CLOSE_BUILDING_FLOW_PANEL = new Signal("CloseBuildingFlowPanel");
        public static readonly Signal CLOSE_TUTORIAL_COMPLETE_MESSAGE = new Signal("CloseTutorialCompleteMessage");
        public static readonly Signal CLOSE_TUTORIAL_MENU = new Signal("CloseTutorialMenu");
        /// <summary>
        /// CLOSE_TUTORIAL_OPT and OPEN_TUTORIAL_OPT use the names "CloseTutorialOpt" and
        /// "OpenTutorialOpt"; text lookups must use that exact spelling.
        /// </summary>
        public static readonly Signal CLOSE_TUTORIAL_OPT = new Signal("CloseTutorialOpt");
        public static readonly Signal DEPARTMENT_SUBJECT_SELECTED = new Signal("DepartmentSubjectSelected");
        public static readonly Signal DOORS_TAB_SELECTED = new Signal("DoorsTabSelected");
        public static readonly Signal FLOORS_TAB_SELECTED = new Signal("FloorsTabSelected");
        public static readonly Signal HIDE_ALL_VISIBILITY_ITEMS = new Signal("HideAllVisibilityItems");
        /// <summary>
        /// LOCK_ALL_ITEMS and UNLOCK_ALL_ITEMS carry no payload, unlike LOCK_UI_ITEM and
        /// UNLOCK_UI_ITEM below, which carry a UiLockingParameter to pick a single item.
        /// </summary>
        public static readonly Signal LOCK_ALL_ITEMS = new Signal("LockAllItems");
        public static readonly Signal MATH_DEPARTMENT_SELECTED = new Signal("MathDepartmentSelected");
        public static readonly Signal NEW_GAME_LOADED = new Signal("NewGameLoaded");
        public static readonly Signal OBJECTS_OFFICE_TAB_SELECTED = new Signal("ObjectsOfficeTabSelected");
        public static readonly Signal OFFICE_OBJECTS_COMPLETED = new Signal("OfficeObjectsCompleted");
        public static readonly Signal OFFICE_ZONE_CREATED = new Signal("OfficeZoneCreated");
        public static readonly Signal OPEN_BUILDING_FLOW_PANEL = new Signal("OpenBuildingFlowPanel");
        public static readonly Signal OPEN_TODO_PANEL = new Signal("OpenTodoPanel");
        public static readonly Signal OPEN_TUTORIAL_MENU = new Signal("OpenTutorialMenu");
        public static readonly Signal OPEN_TUTORIAL_OPT = new Signal("OpenTutorialOpt");
        /// <summary>
        /// PROCESS_LOAD and PROCESS_SAVE are distinct from PROCESS_TEMP_SAVE in the saving group.
        /// Each text name matches one field only.
        /// </summary>
        public static readonly Signal PROCESS_LOAD = new Signal("ProcessLoad");
        public static readonly Signal PROCESS_SAVE = new Signal("ProcessSave");
        public static readonly Signal REFRESH_BUILD_PANEL = new Signal("RefreshBuildPanel");
        public static readonly Signal REFRESH_OBJECTS_PANEL = new Signal("RefreshObjectsPanel");
        public static readonly Signal REFRESH_ZONES_PANEL = new Signal("RefreshZonesPanel");
        /// <summary>
        /// REMOVE_OBJECT is a different signal from DELAYED_REMOVE_OBJECT in the world simulation
        /// group, and from OBJECT_REMOVED.
        /// </summary>
        public static readonly Signal REMOVE_OBJECT = new Signal("RemoveObject");
        public static readonly Signal SCIENCE_DEPARTMENT_SELECTED = new Signal("ScienceDepartmentSelected");
        public static readonly Signal SELECT_TUTORIAL = new Signal("SelectTutorial");
        public static readonly Signal START_CAMERA_TUTORIAL = new Signal("StartCameraTutorial");
        public static readonly Signal START_TUTORIAL = new Signal("StartTutorial");
        public static readonly Signal TOGGLE_GRANTS_ON = new Signal("ToggleGrantsOn");
        /// <summary>
        /// TURN_OFF_ALL_HIGHLIGHT_ITEMS carries nothing, while TURN_ON_UI_HIGHLIGHT and
        /// TURN_OFF_UI_HIGHLIGHT below each carry a UiHighlightParameter.
        /// </summary>
        public static readonly Signal TURN_OFF_ALL_HIGHLIGHT_ITEMS = new Signal("TurnOffAllHighlightItems");
        public static readonly Signal TUTORIAL_DOOR_BUILT = new Signal("TutorialDoorBuilt");
        public static readonly Signal TUTORIAL_FLOORS_BUILT = new Signal("TutorialFloorsBuilt");
        public static readonly Signal TUTORIAL_MESSAGE_DISMISSED = new Signal("TutorialMessageDismissed");
        public static readonly Signal TUTORIAL_WALLS_BUILT = new Signal("TutorialWallsBuilt");
        public static readonly Signal UNLOCK_ALL_ITEMS = new Signal("UnlockAllItems");
        /// <summary>
        /// UNLOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR pairs by name with
        /// LOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR in the zone links group.
        /// SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED below is a separate bool-carrying signal.
        /// </summary>
        public static readonly Signal UNLOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR = new Signal("UnlockCafeteriaToClassroomLinkSubjectSelector");
        public static readonly Signal UNLOCK_SELECTED_ZONE = new Signal("UnlockSelectedZone");
        public static readonly Signal UPDATE_SEAL = new Signal("UpdateSeal");
        public static readonly Signal WALLS_TAB_SELECTED = new Signal("WallsTabSelected");
        public static readonly Signal ZONE_MERGED = new Signal("ZoneMerged");
        public static readonly Signal ZONE_OFFICE_SELECTED = new Signal("ZoneOfficeSelected");
        /// <summary>
        /// LOAD_GAME_FILE carries a LoadingParameter and is the typed counterpart in name to the
        /// payload-free LOAD_GAME_FILE_DONE.
        /// </summary>
        public static readonly TypedSignal<LoadingParameter> LOAD_GAME_FILE = new TypedSignal<LoadingParameter>();
        /// <summary>
        /// LOCK_UI_ITEM and UNLOCK_UI_ITEM share UiLockingParameter, so one value type serves both
        /// directions, and the field chosen decides which one happens.
        /// </summary>
        public static readonly TypedSignal<UiLockingParameter> LOCK_UI_ITEM = new TypedSignal<UiLockingParameter>();
        public static readonly TypedSignal<UiLockingParameter> UNLOCK_UI_ITEM = new TypedSignal<UiLockingParameter>();
        /// <summary>
        /// TURN_ON_UI_HIGHLIGHT and TURN_OFF_UI_HIGHLIGHT likewise share UiHighlightParameter.
        /// </summary>
        public static readonly TypedSignal<UiHighlightParameter> TURN_ON_UI_HIGHLIGHT = new TypedSignal<UiHighlightParameter>();
        public static readonly TypedSignal<UiHighlightParameter> TURN_OFF_UI_HIGHLIGHT = new TypedSignal<UiHighlightParameter>();
        public static readonly TypedSignal<SetUiVisibility> SET_UI_VISIBILITY = new TypedSignal<SetUiVisibility>();
        /// <summary>
        /// REGISTER_UI_VISIBILITY and REMOVE_UI_VISIBILITY share the RegisterUiVisibility type,
        /// while SET_UI_VISIBILITY above has its own SetUiVisibility type.
        /// </summary>
        public static readonly TypedSignal<RegisterUiVisibility> REGISTER_UI_VISIBILITY = new TypedSignal<RegisterUiVisibility>();
        public static readonly TypedSignal<RegisterUiVisibility> REMOVE_UI_VISIBILITY = new TypedSignal<RegisterUiVisibility>();
        /// <summary>
        /// The SET_ALLOW_ signals here each carry a bool. They are separate instances, so raising
        /// SET_ALLOW_ACHIEVEMENTS with false has no bearing on SET_ALLOW_CAMERA_PAN_AND_ZOOM.
        /// </summary>
        public static readonly TypedSignal<bool> SET_ALLOW_ACHIEVEMENTS = new TypedSignal<bool>();
        public static readonly TypedSignal<bool> SET_ALLOW_CAMERA_PAN_AND_ZOOM = new TypedSignal<bool>();
        public static readonly TypedSignal<bool> SET_ALLOW_CHARACTER_SELECTION = new TypedSignal<bool>();
        public static readonly TypedSignal<bool> SET_ALLOW_NOTIFICATION_ACTIONS = new TypedSignal<bool>();
        public static readonly TypedSignal<bool> SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED = new TypedSignal<bool>();
        /// <summary>
        /// SET_CAMERA_FOCUS carries a SetCameraFocus value, while SET_CAMERA_WASD_ENABLED carries
        /// only a bool.
        /// </summary>
        public static readonly TypedSignal<SetCameraFocus> SET_CAMERA_FOCUS = new TypedSignal<SetCameraFocus>();
        public static readonly TypedSignal<bool> SET_CAMERA_WASD_ENABLED = new TypedSignal<bool>();

        /// <summary>
        /// The signal of this class whose name is given, as authored data names it ("StartTutorial");
        /// null when none has it.

        // World simulation
        public static readonly TypedSignal<int2> ADD_FOOTPRINTS = new TypedSignal<int2>();
        /// <summary>
        /// DELAYED_REMOVE_OBJECT and TILE_GRID_INITIALIZATION_DONE follow ADD_FOOTPRINTS, which
        /// carries an int2 from Unity.Mathematics.
        /// </summary>
        public static readonly Signal DELAYED_REMOVE_OBJECT = new Signal("DelayedRemoveObject");
        public static readonly Signal TILE_GRID_INITIALIZATION_DONE = new Signal("TileGridInitializationDone");
        /// <summary>
        /// APPLY_CLOUDS_SETTINGS_TOGGLE carries a VideoSettingsParameter.
        /// </summary>
        public static readonly TypedSignal<VideoSettingsParameter> APPLY_CLOUDS_SETTINGS_TOGGLE = new TypedSignal<VideoSettingsParameter>();

        /// <summary>
        /// The signal of the name (its Name, such as "DayChanged"), for components that name their
        /// signal in the scene.

        // Zone details
        public static readonly Signal OPEN_ACCOUNTANT_OFFICE_DETAILS = new Signal("OpenAccountantOfficeDetails");
        /// <summary>
        /// The zone detail signals carry no payload, so which zone they show is not part of the
        /// signal. For several rooms the matching close signal is declared further down, from
        /// CLOSE_ACCOUNTANT_OFFICE_DETAILS onward, which does not affect lookups.
        /// </summary>
        public static readonly Signal OPEN_ART_ROOM_DETAILS = new Signal("OpenArtRoomDetails");
        /// <summary>
        /// The name here is "OpenAVRoomDetails", with both letters of AV in capitals.
        /// GetSignal("OpenAvRoomDetails") finds nothing, and CLOSE_AV_ROOM_DETAILS uses the same
        /// casing.
        /// </summary>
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
        /// <summary>
        /// BOUGHT_LAND, RESOLVE_ENTRY_POSITIONS and OUTDOOR_LABELS_CHANGED carry no payload.
        /// </summary>
        public static readonly Signal BOUGHT_LAND = new Signal("BoughtLand");
        public static readonly Signal RESOLVE_ENTRY_POSITIONS = new Signal("ResolveEntryPositions");
        public static readonly Signal OUTDOOR_LABELS_CHANGED = new Signal("OutdoorLabelsChanged");

        // Scenarios
        public static readonly Signal SELECT_SCENARIO = new Signal("SelectScenario");
        /// <summary>
        /// OPEN_SCENARIOS_SCREEN and CLOSE_SCENARIOS_SCREEN pair with each other and carry no
        /// payload. SELECT_SCENARIO, declared just above, likewise names no scenario in the signal.
        /// </summary>
        public static readonly Signal OPEN_SCENARIOS_SCREEN = new Signal("OpenScenariosScreen");
        public static readonly Signal CLOSE_SCENARIOS_SCREEN = new Signal("CloseScenariosScreen");
        /// <summary>
        /// NEW_GAME_STARTED is a separate signal from NEW_GAME_LOADED in the tutorial group.
        /// </summary>
        public static readonly Signal NEW_GAME_STARTED = new Signal("NewGameStarted");
        public static readonly Signal LOADING_FILE_FROM_LOAD_PANEL_STARTED = new Signal("LoadingFileFromLoadPanelStarted");
        public static readonly Signal REVERT_SCENARIO_OVERRIDES = new Signal("RevertScenarioOverrides");
        /// <summary>
        /// TOGGLE_TODO_SCENARIO_MODE carries a bool, while TOGGLE_ON_TODO_PANEL carries nothing.
        /// The two are unrelated objects despite the similar names.
        /// </summary>
        public static readonly TypedSignal<bool> TOGGLE_TODO_SCENARIO_MODE = new TypedSignal<bool>();
        public static readonly Signal TOGGLE_ON_TODO_PANEL = new Signal("ToggleOnTodoPanel");
        /// <summary>
        /// UPDATE_SCENARIO_TASK_IN_TODO_PANEL and UPDATE_OTHER_TASK_IN_TODO_PANEL use two different
        /// payload types, ScenarioTasksParameter and OtherTasksParameter.
        /// </summary>
        public static readonly TypedSignal<ScenarioTasksParameter> UPDATE_SCENARIO_TASK_IN_TODO_PANEL = new TypedSignal<ScenarioTasksParameter>();
        public static readonly TypedSignal<OtherTasksParameter> UPDATE_OTHER_TASK_IN_TODO_PANEL = new TypedSignal<OtherTasksParameter>();
        public static readonly Signal SCENARIO_COMPLETED = new Signal("ScenarioCompleted");
        public static readonly Signal PROCESS_EXAMS = new Signal("ProcessExams");
        /// <summary>
        /// TRY_OPEN_SCENARIO_COMPLETE_PANEL, CHECK_OPEN_SCENARIO_COMPLETE_PANEL and
        /// OPEN_SCENARIO_COMPLETE_PANEL are three separate signals. "OpenScenarioCompletePanel"
        /// matches only the last, since GetSignal compares whole names.
        /// </summary>
        public static readonly Signal TRY_OPEN_SCENARIO_COMPLETE_PANEL = new Signal("TryOpenScenarioCompletePanel");
        public static readonly Signal CHECK_OPEN_SCENARIO_COMPLETE_PANEL = new Signal("CheckOpenScenarioCompletePanel");
        public static readonly Signal OPEN_SCENARIO_COMPLETE_PANEL = new Signal("OpenScenarioCompletePanel");
        public static readonly Signal CLOSE_SCENARIO_COMPLETE_PANEL = new Signal("CloseScenarioCompletePanel");
        /// <summary>
        /// CLOSE_MODAL_MESSAGE pairs by name with SHOW_MODAL_MESSAGE in the help group.
        /// </summary>
        public static readonly Signal CLOSE_MODAL_MESSAGE = new Signal("CloseModalMessage");

        // Characters and pets
        public static readonly Signal CREATE_PET = new Signal("CreatePet");
        /// <summary>
        /// SET_SCHOOL_PET_DATA_ID is a plain Signal, so despite its name it carries no id value.
        /// </summary>
        public static readonly Signal SET_SCHOOL_PET_DATA_ID = new Signal("SetSchoolPetDataId");
        public static readonly Signal TILED_TEXTURE_POOL_LOADED = new Signal("TiledTexturePoolLoaded");
        public static readonly Signal RANDOMIZE_SCHOOL_CUSTOMIZATION = new Signal("RandomizeSchoolCustomization");
        public static readonly Signal PREPARE_SCHOOL_DATA = new Signal("PrepareSchoolData");
        public static readonly Signal OPEN_PET_CONTEXT_PANEL = new Signal("OpenPetContextPanel");
        public static readonly Signal CLOSE_PET_CONTEXT_PANEL = new Signal("ClosePetContextPanel");
        public static readonly Signal OPEN_STAFF_CONTEXT = new Signal("OpenStaffContext");
        public static readonly Signal OPEN_GOON_CONTEXT_PANEL = new Signal("OpenGoonContextPanel");
        public static readonly Signal OPEN_TEACHER_CONTEXT = new Signal("OpenTeacherContext");
        public static readonly Signal TEACHER_CONTEXT_OPENED = new Signal("TeacherContextOpened");
        public static readonly Signal CLOSE_TEACHER_CONTEXT = new Signal("CloseTeacherContext");
        public static readonly Signal UI_HOVERED = new Signal("UiHovered");
        public static readonly Signal MOVE_CAMERA = new Signal("MoveCamera");
        /// <summary>
        /// START_GAME_OVER_CUT_SCENE carries a GameOverStartedParameter, a different type from the
        /// GameOverParameter of CHECK_GAME_OVER_WARNING_CONDITIONS.
        /// </summary>
        public static readonly TypedSignal<GameOverStartedParameter> START_GAME_OVER_CUT_SCENE = new TypedSignal<GameOverStartedParameter>();
        /// <summary>
        /// CAT_SELECTED and DOG_SELECTED are two payload-free signals rather than one signal with a
        /// kind value.
        /// </summary>
        public static readonly Signal CAT_SELECTED = new Signal("CatSelected");
        public static readonly Signal DOG_SELECTED = new Signal("DogSelected");

        // Building tools
        public static readonly Signal ADD_ROUTE_POSITION = new Signal("AddRoutePosition");
        public static readonly Signal CANCEL_OPEN_ROUTE = new Signal("CancelOpenRoute");
        public static readonly Signal CANCEL_TASKS_WITHIN_BOUNDS = new Signal("CancelTasksWithinBounds");
        public static readonly Signal CHANGE_POINTER = new Signal("ChangePointer");
        /// <summary>
        /// CHANGE_POINTER_TO_NORMAL and CHANGE_TO_DEFAULT_POINTER_BEHAVIOUR are separate names.
        /// Neither is reached by a lookup for the other.
        /// </summary>
        public static readonly Signal CHANGE_POINTER_TO_NORMAL = new Signal("ChangePointerToNormal");
        public static readonly Signal CHANGE_TOILET_AUTO_GENDER = new Signal("ChangeToiletAutoGender");
        public static readonly Signal CHANGE_TO_DEFAULT_POINTER_BEHAVIOUR = new Signal("ChangeToDefaultPointerBehaviour");
        public static readonly Signal POINTER_BEHAVIOUR_CHANGED = new Signal("PointerBehaviourChanged");
        public static readonly Signal POP_POINTER_BEHAVIOUR = new Signal("PopPointerBehaviour");
        /// <summary>
        /// SHOW_TILE_SELECTOR and HIDE_TILE_SELECTOR are a payload-free pair.
        /// </summary>
        public static readonly Signal SHOW_TILE_SELECTOR = new Signal("ShowTileSelector");
        public static readonly Signal HIDE_TILE_SELECTOR = new Signal("HideTileSelector");
        /// <summary>
        /// UI_CLICKED differs from UI_CLICKED_NEGATIVE in the zone links group.
        /// GetSignal("UiClicked") returns only this one.
        /// </summary>
        public static readonly Signal UI_CLICKED = new Signal("UiClicked");
        public static readonly Signal ZONE_DIMENSION_CHANGED = new Signal("ZoneDimensionChanged");
        public static readonly Signal FLOOR_DIMENSION_CHANGED = new Signal("FloorDimensionChanged");
        /// <summary>
        /// The field name is spelled DEMOLISH_DIMENION_CHANGED, but its Name is
        /// "DemolishDimensionChanged". GetSignal matches the Name, so "DemolishDimensionChanged"
        /// returns this field and "DemolishDimenionChanged" returns nothing. Renaming the field
        /// would leave text lookups unchanged.
        /// </summary>
        public static readonly Signal DEMOLISH_DIMENION_CHANGED = new Signal("DemolishDimensionChanged");
        public static readonly Signal DEMOLISH_WITHIN_BOUNDS = new Signal("DemolishWithinBounds");
        public static readonly Signal ZONE_EDIT_STARTED = new Signal("ZoneEditStarted");
        /// <summary>
        /// LOCK_SELECTED_ZONE pairs by name with UNLOCK_SELECTED_ZONE in the tutorial group.
        /// </summary>
        public static readonly Signal LOCK_SELECTED_ZONE = new Signal("LockSelectedZone");
        public static readonly Signal ON_CAMERA_MOVE_AND_ZOOM = new Signal("OnCameraMoveAndZoom");
        public static readonly Signal OPEN_CAFETERIA_DETAILS = new Signal("OpenCafeteriaDetails");
        public static readonly Signal CLOSE_CAFETERIA_DETAILS = new Signal("CloseCafeteriaDetails");
        public static readonly Signal OPEN_CLASSROOM_DETAILS = new Signal("OpenClassroomDetails");
        public static readonly Signal CLOSE_CLASSROOM_DETAILS = new Signal("CloseClassroomDetails");
        public static readonly Signal OPEN_CLINIC_DETAILS = new Signal("OpenClinicDetails");
        public static readonly Signal CLOSE_CLINIC_DETAILS = new Signal("CloseClinicDetails");
        public static readonly Signal OPEN_BUS_STOP_DETAILS = new Signal("OpenBusStopDetails");
        public static readonly Signal CLOSE_BUS_STOP_DETAILS = new Signal("CloseBusStopDetails");
        public static readonly Signal OPEN_DELIVERY_DETAILS = new Signal("OpenDeliveryDetails");
        public static readonly Signal CLOSE_DELIVERY_DETAILS = new Signal("CloseDeliveryDetails");
        public static readonly Signal OPEN_KITCHEN_DETAILS = new Signal("OpenKitchenDetails");
        public static readonly Signal CLOSE_KITCHEN_DETAILS = new Signal("CloseKitchenDetails");
        public static readonly Signal OPEN_TOILET_DETAILS = new Signal("OpenToiletDetails");
        public static readonly Signal CLOSE_TOILET_DETAILS = new Signal("CloseToiletDetails");
        public static readonly Signal OPEN_STAFF_LOUNGE_DETAILS = new Signal("OpenStaffLoungeDetails");
        public static readonly Signal CLOSE_STAFF_LOUNGE_DETAILS = new Signal("CloseStaffLoungeDetails");
        public static readonly Signal OPEN_FACULTY_LOUNGE_DETAILS = new Signal("OpenFacultyLoungeDetails");
        public static readonly Signal CLOSE_FACULTY_LOUNGE_DETAILS = new Signal("CloseFacultyLoungeDetails");
        public static readonly Signal OPEN_RECYCLING_ZONE_DETAILS = new Signal("OpenRecyclingZoneDetails");
        public static readonly Signal CLOSE_RECYCLING_ZONE_DETAILS = new Signal("CloseRecyclingZoneDetails");
        public static readonly Signal OPEN_ACTIVITY_HALL_DETAILS = new Signal("OpenActivityHallDetails");
        public static readonly Signal CLOSE_ACTIVITY_HALL_DETAILS = new Signal("CloseActivityHallDetails");
        public static readonly Signal OPEN_COUNSELOR_DETAILS = new Signal("OpenCounselorDetails");
        public static readonly Signal CLOSE_COUNSELOR_DETAILS = new Signal("CloseCounselorDetails");
        public static readonly Signal OPEN_PRINCIPAL_ZONE_DETAILS = new Signal("OpenPrincipalZoneDetails");
        public static readonly Signal CLOSE_PRINCIPAL_ZONE_DETAILS = new Signal("ClosePrincipalZoneDetails");
        public static readonly Signal OPEN_VICE_PRINCIPAL_ZONE_DETAILS = new Signal("OpenVicePrincipalZoneDetails");
        /// <summary>
        /// These close signals complete open signals declared in the zone details group. Placement
        /// apart from their openers does not matter to GetSignal.
        /// </summary>
        public static readonly Signal CLOSE_ACCOUNTANT_OFFICE_DETAILS = new Signal("CloseAccountantOfficeDetails");
        public static readonly Signal CLOSE_LAWYER_OFFICE_DETAILS = new Signal("CloseLawyerOfficeDetails");
        public static readonly Signal CLOSE_GARBAGE_ZONE_DETAILS = new Signal("CloseGarbageZoneDetails");
        public static readonly Signal CLOSE_AV_ROOM_DETAILS = new Signal("CloseAVRoomDetails");
        public static readonly Signal CLOSE_ART_ROOM_DETAILS = new Signal("CloseArtRoomDetails");
        public static readonly Signal CLOSE_COMMON_AREA_DETAILS = new Signal("CloseCommonAreaDetails");
        public static readonly Signal CLOSE_COMPUTER_LAB_DETAILS = new Signal("CloseComputerLabDetails");
        public static readonly Signal CLOSE_MUSIC_ROOM_DETAILS = new Signal("CloseMusicRoomDetails");
        public static readonly Signal CLOSE_FIELD_DETAILS = new Signal("CloseFieldDetails");
        public static readonly Signal CLOSE_LIBRARY_DETAILS = new Signal("CloseLibraryDetails");
        public static readonly Signal CLOSE_SCHOOL_PARK_ZONE_DETAILS = new Signal("CloseSchoolParkZoneDetails");
        public static readonly Signal OPEN_HIRE_TEACHER_PANEL = new Signal("OpenHireTeacherPanel");
        public static readonly Signal CLOSE_HIRE_TEACHER_PANEL = new Signal("CloseHireTeacherPanel");
        /// <summary>
        /// The HIRE_ signals carry no payload, so the candidate hired is not part of the signal.
        /// The REMOVE_RANDOM_ staff signals later carry an int instead.
        /// </summary>
        public static readonly Signal HIRE_TEACHER = new Signal("HireTeacher");
        public static readonly Signal HIRE_WORKER = new Signal("HireWorker");
        public static readonly Signal HIRE_COOK = new Signal("HireCook");
        public static readonly Signal HIRE_JANITOR = new Signal("HireJanitor");
        public static readonly Signal HIRE_NURSE = new Signal("HireNurse");
        public static readonly Signal HIRE_MONITOR = new Signal("HireMonitor");
        public static readonly Signal HIRE_COUNSELOR = new Signal("HireCounselor");
        public static readonly Signal HIRE_ACCOUNTANT = new Signal("HireAccountant");
        public static readonly Signal HIRE_LAWYER = new Signal("HireLawyer");
        /// <summary>
        /// REMOVE_ALL_DIRT carries nothing, while ADD_DIRT below carries AddDirtParameters.
        /// </summary>
        public static readonly Signal REMOVE_ALL_DIRT = new Signal("RemoveAllDirt");
        public static readonly Signal OPEN_CLASSROOM_SUBPANEL = new Signal("OpenClassroomSubpanel");
        public static readonly Signal OPEN_TOILET_SUBPANEL = new Signal("OpenToiletSubpanel");
        /// <summary>
        /// The routing subpanel signals come in open/close pairs per role, and
        /// JANITOR_ROUTE_CLOSED, MONITOR_ROUTE_CLOSED and WORKER_ROUTE_CLOSED below are further
        /// separate names per role.
        /// </summary>
        public static readonly Signal OPEN_JANITOR_ROUTING_SUBPANEL = new Signal("OpenJanitorRoutingSubpanel");
        public static readonly Signal CLOSE_JANITOR_ROUTING_SUBPANEL = new Signal("CloseJanitorRoutingSubpanel");
        public static readonly Signal OPEN_MONITOR_ROUTING_SUBPANEL = new Signal("OpenMonitorRoutingSubpanel");
        public static readonly Signal CLOSE_MONITOR_ROUTING_SUBPANEL = new Signal("CloseMonitorRoutingSubpanel");
        public static readonly Signal OPEN_WORKER_ROUTING_SUBPANEL = new Signal("OpenWorkerRoutingSubpanel");
        public static readonly Signal CLOSE_WORKER_ROUTING_SUBPANEL = new Signal("CloseWorkerRoutingSubpanel");
        public static readonly Signal OPEN_ZONE_LINK = new Signal("OpenZoneLink");
        public static readonly Signal CLOSE_ZONE_LINK = new Signal("CloseZoneLink");
        /// <summary>
        /// OPEN_NEW_ROUTE and CLOSE_ROUTE carry nothing. ADD_ROUTE_POSITION and CANCEL_OPEN_ROUTE
        /// at the top of this group are their neighbours by name only.
        /// </summary>
        public static readonly Signal OPEN_NEW_ROUTE = new Signal("OpenNewRoute");
        public static readonly Signal CLOSE_ROUTE = new Signal("CloseRoute");
        public static readonly Signal REDRAW_OPEN_LINE_ROUTE = new Signal("RedrawOpenLineRoute");
        public static readonly Signal HIDE_OPEN_LINE_ROUTE = new Signal("HideOpenLineRoute");
        public static readonly Signal HIDE_ROUTE_DISTANCE_PANEL = new Signal("HideRouteDistancePanel");
        public static readonly Signal SHOW_ROUTES = new Signal("ShowRoutes");
        public static readonly Signal DISABLE_CLOSE_ROUTE = new Signal("DisableCloseRoute");
        public static readonly Signal JANITOR_ROUTE_CLOSED = new Signal("JanitorRouteClosed");
        public static readonly Signal MONITOR_ROUTE_CLOSED = new Signal("MonitorRouteClosed");
        public static readonly Signal WORKER_ROUTE_CLOSED = new Signal("WorkerRouteClosed");
        public static readonly TypedSignal<AddDirtParameters> ADD_DIRT = new TypedSignal<AddDirtParameters>();
        /// <summary>
        /// CHANGE_AUTO_YEAR_LEVEL and CHANGE_BUS_STOP_AUTO_YEAR_LEVEL each carry a bare int as
        /// separate signals.
        /// </summary>
        public static readonly TypedSignal<int> CHANGE_AUTO_YEAR_LEVEL = new TypedSignal<int>();
        public static readonly TypedSignal<int> CHANGE_BUS_STOP_AUTO_YEAR_LEVEL = new TypedSignal<int>();
        /// <summary>
        /// CHANGE_CAFETERIA_AUTO_STAFF_ONLY and CHANGE_TOILET_AUTO_STAFF_ONLY each carry a bool.
        /// CHANGE_TOILET_AUTO_GENDER above carries nothing.
        /// </summary>
        public static readonly TypedSignal<bool> CHANGE_CAFETERIA_AUTO_STAFF_ONLY = new TypedSignal<bool>();
        public static readonly TypedSignal<bool> CHANGE_TOILET_AUTO_STAFF_ONLY = new TypedSignal<bool>();
        /// <summary>
        /// PLAY_SFX_BY_STRING carries a MusicIdParameter.
        /// </summary>
        public static readonly TypedSignal<MusicIdParameter> PLAY_SFX_BY_STRING = new TypedSignal<MusicIdParameter>();
        /// <summary>
        /// PRIORITIZE_WITHIN_BOUNDS carries a TaskPriorityActor, while PRIORITIZE_REPAIR_OBJECT in
        /// the tile context group carries nothing.
        /// </summary>
        public static readonly TypedSignal<TaskPriorityActor> PRIORITIZE_WITHIN_BOUNDS = new TypedSignal<TaskPriorityActor>();
        public static readonly TypedSignal<ZoneDetailsParameter> REMOVE_AMBIENT_PLAYER = new TypedSignal<ZoneDetailsParameter>();
        /// <summary>
        /// REMOVE_PRIORITY_MARKER and REMOVE_PRIORITY_TASK share PriorityTaskPosition as separate
        /// signals.
        /// </summary>
        public static readonly TypedSignal<PriorityTaskPosition> REMOVE_PRIORITY_MARKER = new TypedSignal<PriorityTaskPosition>();
        public static readonly TypedSignal<PriorityTaskPosition> REMOVE_PRIORITY_TASK = new TypedSignal<PriorityTaskPosition>();
        public static readonly TypedSignal<ShowFundsText> SHOW_FUNDS_TEXT = new TypedSignal<ShowFundsText>();

        // Zone links
        public static readonly Signal ADD_EXISTING_LINK_ICON = new Signal("AddExistingLinkIcon");
        /// <summary>
        /// The zone link signals here carry no payload except the bool and Vector3 signals at the
        /// end of the group.
        /// </summary>
        public static readonly Signal APPLY_ZONE_LINK_MINI_PANELS_VISIBILITY = new Signal("ApplyZoneLinkMiniPanelsVisibility");
        public static readonly Signal CLEAR_ALL_EXISTING_LINK_ICONS = new Signal("ClearAllExistingLinkIcons");
        public static readonly Signal CLEAR_ALL_ZONE_LINK_LINE_VIEWS = new Signal("ClearAllZoneLinkLineViews");
        public static readonly Signal CREATE_EXISTING_LINK_ICONS = new Signal("CreateExistingLinkIcons");
        public static readonly Signal HIDE_FLOATING_ZONE_LINK_ICONS = new Signal("HideFloatingZoneLinkIcons");
        public static readonly Signal HIDE_TENTATIVE_ZONE_LINK_VIEW = new Signal("HideTentativeZoneLinkView");
        public static readonly Signal LOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR = new Signal("LockCafeteriaToClassroomLinkSubjectSelector");
        public static readonly Signal REMOVE_EXISTING_LINK_ICON = new Signal("RemoveExistingLinkIcon");
        public static readonly Signal REMOVE_ZONE_LINK_VIEW = new Signal("RemoveZoneLinkView");
        public static readonly Signal RESOLVE_PATH = new Signal("ResolvePath");
        public static readonly Signal SHOW_ZONE_LINK_AS_ASSIGNED = new Signal("ShowZoneLinkAsAssigned");
        public static readonly Signal SHOW_ZONE_LINK_AS_TO_BE_UNASSIGNED = new Signal("ShowZoneLinkAsToBeUnassigned");
        /// <summary>
        /// UI_CLICKED_NEGATIVE is distinct from UI_CLICKED, and each has its own text name.
        /// </summary>
        public static readonly Signal UI_CLICKED_NEGATIVE = new Signal("UiClickedNegative");
        public static readonly Signal ZONE_ASSIGNMENT_ADDED = new Signal("ZoneAssignmentAdded");
        public static readonly Signal ZONE_ASSIGNMENT_REMOVED = new Signal("ZoneAssignmentRemoved");
        public static readonly Signal ZONE_LINK_SELECTED_ZONE_CHANGED = new Signal("ZoneLinkSelectedZoneChanged");
        /// <summary>
        /// SET_CHARACTER_SPRITES_ENABLED and SET_DURABILITY_BLINKERS_VISIBILITY_BY_BOOL each carry
        /// a bool.
        /// </summary>
        public static readonly TypedSignal<bool> SET_CHARACTER_SPRITES_ENABLED = new TypedSignal<bool>();
        public static readonly TypedSignal<bool> SET_DURABILITY_BLINKERS_VISIBILITY_BY_BOOL = new TypedSignal<bool>();
        /// <summary>
        /// The zone link icon signals carry a UnityEngine.Vector3. The type is written in full
        /// because this file imports Unity.Mathematics but not UnityEngine.
        /// </summary>
        public static readonly TypedSignal<UnityEngine.Vector3> SHOW_ADD_ZONE_LINK_ICON = new TypedSignal<UnityEngine.Vector3>();
        public static readonly TypedSignal<UnityEngine.Vector3> SHOW_DISABLED_ZONE_LINK_ICON = new TypedSignal<UnityEngine.Vector3>();
        public static readonly TypedSignal<UnityEngine.Vector3> SHOW_REMOVE_ZONE_LINK_ICON = new TypedSignal<UnityEngine.Vector3>();

        // Students
        public static readonly Signal OPEN_ADMISSIONS_PANEL = new Signal("OpenAdmissionsPanel");
        /// <summary>
        /// CLOSE_ADMISSIONS_PANEL pairs with OPEN_ADMISSIONS_PANEL, declared just above, and both
        /// carry nothing.
        /// </summary>
        public static readonly Signal CLOSE_ADMISSIONS_PANEL = new Signal("CloseAdmissionsPanel");
        public static readonly Signal NOTIFY_SCHOOL_YEAR_NOT_STARTED = new Signal("NotifySchoolYearNotStarted");
        /// <summary>
        /// PREPARE_NEW_STUDENTS carries a TransitionParameter, the same payload type as
        /// REQUEST_SCENE_TRANSITION in the first group, as a separate signal.
        /// </summary>
        public static readonly TypedSignal<TransitionParameter> PREPARE_NEW_STUDENTS = new TypedSignal<TransitionParameter>();
        public static readonly Signal FINISHED_ADDING_NEW_STUDENTS = new Signal("FinishedAddingNewStudents");
        public static readonly Signal ALL_YEAR_LEVELS_ADMITTED = new Signal("AllYearLevelsAdmitted");
        public static readonly Signal INCOMING_STUDENT_CHANGED = new Signal("IncomingStudentChanged");
        public static readonly Signal OPEN_TRANSFEREE_ADMISSIONS = new Signal("OpenTransfereeAdmissions");
        public static readonly Signal TRANSFEREE_STUDENTS_ADDED = new Signal("TransfereeStudentsAdded");
        /// <summary>
        /// ASSIGN_CLASS and the classroom added, removed and changed signals carry no payload.
        /// </summary>
        public static readonly Signal ASSIGN_CLASS = new Signal("AssignClass");
        public static readonly Signal CLASSROOM_ADDED = new Signal("ClassroomAdded");
        public static readonly Signal CLASSROOM_REMOVED = new Signal("ClassroomRemoved");
        public static readonly Signal CLASSROOM_CHANGED = new Signal("ClassroomChanged");
        public static readonly Signal OPEN_CLASSROOM_REPORT = new Signal("OpenClassroomReport");
        public static readonly Signal EXAM_RESULTS_DONE = new Signal("ExamResultsDone");
        public static readonly Signal CLOSE_YEAR_END_RESULTS_SCREEN = new Signal("CloseYearEndResultsScreen");
        /// <summary>
        /// STUDENT_ASSIGNED and STUDENT_UNASSIGNED share StudentAssignedParameter. The field chosen
        /// decides whether the student is assigned or unassigned.
        /// </summary>
        public static readonly TypedSignal<StudentAssignedParameter> STUDENT_ASSIGNED = new TypedSignal<StudentAssignedParameter>();
        public static readonly TypedSignal<StudentAssignedParameter> STUDENT_UNASSIGNED = new TypedSignal<StudentAssignedParameter>();
        public static readonly Signal STUDENT_YEAR_LEVEL_CHANGED = new Signal("StudentYearLevelChanged");
        public static readonly Signal NOTIFY_STUDENT_LEFT = new Signal("NotifyStudentLeft");
        public static readonly Signal OPEN_TRANSFER_CLASSROOM = new Signal("OpenTransferClassroom");
        /// <summary>
        /// TRANSFER_CLASSROOM_PARAMETER and SELECT_TRANSFER_CLASSROOM share
        /// TransferClassroomParameter, while OPEN_TRANSFER_CLASSROOM above carries nothing.
        /// </summary>
        public static readonly TypedSignal<TransferClassroomParameter> TRANSFER_CLASSROOM_PARAMETER = new TypedSignal<TransferClassroomParameter>();
        public static readonly TypedSignal<TransferClassroomParameter> SELECT_TRANSFER_CLASSROOM = new TypedSignal<TransferClassroomParameter>();
        public static readonly Signal HIDE_TOOLTIP = new Signal("HideTooltip");
        public static readonly Signal OPEN_STUDENT_PROFILE = new Signal("OpenStudentProfile");
        public static readonly Signal CLOSE_STUDENT_PROFILE = new Signal("CloseStudentProfile");
        public static readonly Signal UPDATE_STUDENT_PROFILE = new Signal("UpdateStudentProfile");
        public static readonly Signal MOVE_SCHEDULE_CLASSROOM_YEAR = new Signal("MoveScheduleClassroomYear");
        /// <summary>
        /// CLEAR_STUDENT_SLOT carries a ClearStudentSlot value.
        /// </summary>
        public static readonly TypedSignal<ClearStudentSlot> CLEAR_STUDENT_SLOT = new TypedSignal<ClearStudentSlot>();
        public static readonly Signal DETENTION_ROOM_COUNT_CHANGED = new Signal("DetentionRoomCountChanged");
        public static readonly Signal ASSIGN_DETENTION_FACILITATOR = new Signal("AssignDetentionFacilitator");
        public static readonly Signal OPEN_TEACHER_SELECTOR = new Signal("OpenTeacherSelector");
        public static readonly Signal TEACHER_FOR_CLASSROOM_SELECTED = new Signal("TeacherForClassroomSelected");
        public static readonly Signal OPEN_DELINQUENCY_REPORT = new Signal("OpenDelinquencyReport");
        public static readonly Signal OPEN_DELINQUENCY_GROUP = new Signal("OpenDelinquencyGroup");
        /// <summary>
        /// TOGGLE_DELINQUENCY_TYPE_IN_DELINQUENCY_GROUP and SELECT_DELINQUENCY_TYPE each carry an
        /// int. The two variants below carry nothing and are matched by their own full names.
        /// </summary>
        public static readonly TypedSignal<int> TOGGLE_DELINQUENCY_TYPE_IN_DELINQUENCY_GROUP = new TypedSignal<int>();
        public static readonly TypedSignal<int> SELECT_DELINQUENCY_TYPE = new TypedSignal<int>();
        public static readonly Signal SELECT_DELINQUENCY_TYPE_WITH_UNASSIGNED = new Signal("SelectDelinquencyTypeWithUnassigned");
        public static readonly Signal SELECT_DELINQUENCY_TYPE_WITH_COUNSELING_ASSIGNMENT = new Signal("SelectDelinquencyTypeWithCounselingAssignment");
        /// <summary>
        /// ADD_SATISFACTION_TO_REPORTS carries a SatisfactionStudentReportsEntryParameter.
        /// </summary>
        public static readonly TypedSignal<SatisfactionStudentReportsEntryParameter> ADD_SATISFACTION_TO_REPORTS = new TypedSignal<SatisfactionStudentReportsEntryParameter>();
        public static readonly Signal OPEN_SATISFACTION_REPORT = new Signal("OpenSatisfactionReport");
        /// <summary>
        /// PROCESS_DROPOUT carries a StudentInfo, while FORCE_DROPOUT_A_STUDENT earlier carries
        /// nothing.
        /// </summary>
        public static readonly TypedSignal<StudentInfo> PROCESS_DROPOUT = new TypedSignal<StudentInfo>();
        public static readonly Signal MANAGED_CHARACTER_ADDED = new Signal("ManagedCharacterAdded");
        public static readonly Signal MANAGED_CHARACTER_REMOVED = new Signal("ManagedCharacterRemoved");
        /// <summary>
        /// ADD_STUDENT_TO_DELINQUENT_LIST and REMOVE_STUDENT_FROM_DELINQUENT_LIST carry
        /// CharacterParameter, the payload type shared with the sickness and ambulance signals
        /// later on.
        /// </summary>
        public static readonly TypedSignal<CharacterParameter> ADD_STUDENT_TO_DELINQUENT_LIST = new TypedSignal<CharacterParameter>();
        public static readonly TypedSignal<CharacterParameter> REMOVE_STUDENT_FROM_DELINQUENT_LIST = new TypedSignal<CharacterParameter>();
        /// <summary>
        /// ADD_HEALTH_DAMAGE_CAUSE_TO_REPORTS carries a bare int whose meaning is not stated here.
        /// </summary>
        public static readonly TypedSignal<int> ADD_HEALTH_DAMAGE_CAUSE_TO_REPORTS = new TypedSignal<int>();

        // Basketball
        public static readonly TypedSignal<ScheduleChanged> SCHEDULE_CHANGED = new TypedSignal<ScheduleChanged>();

        // Vehicles
        public static readonly Signal START_TRASH_COLLECTION = new Signal("StartTrashCollection");
        /// <summary>
        /// TRASH_COLLECTION_STARTED follows START_TRASH_COLLECTION, declared just above, as a
        /// separate name. Both carry nothing.
        /// </summary>
        public static readonly Signal TRASH_COLLECTION_STARTED = new Signal("TrashCollectionStarted");
        public static readonly Signal TRASH_TRUCK_LEFT = new Signal("TrashTruckLeft");
        public static readonly Signal FOOD_DELIVERED = new Signal("FoodDelivered");
        public static readonly Signal GET_FOOD_DELIVERY_STOCK = new Signal("GetFoodDeliveryStock");
        public static readonly Signal ADD_CARRY_FOOD_DELIVERY_TASK = new Signal("AddCarryFoodDeliveryTask");
        public static readonly Signal FOOD_QUALITY_CHANGED = new Signal("FoodQualityChanged");
        public static readonly Signal REFRIGERATOR_ADDED = new Signal("RefrigeratorAdded");
        public static readonly Signal REFRIGERATOR_REMOVED = new Signal("RefrigeratorRemoved");
        /// <summary>
        /// SCHOOL_POPULATION_CHANGED carries a SchoolPopulationChanged value.
        /// </summary>
        public static readonly TypedSignal<SchoolPopulationChanged> SCHOOL_POPULATION_CHANGED = new TypedSignal<SchoolPopulationChanged>();
        public static readonly Signal COLLECT_SCHOOL_BUS_RIDERS = new Signal("CollectSchoolBusRiders");
        /// <summary>
        /// SCHOOL_BUS_IS_PARKED_AT_BUS_STOP and ASSIGNED_STUDENT_TO_BUS_STOP each carry a bare int.
        /// </summary>
        public static readonly TypedSignal<int> SCHOOL_BUS_IS_PARKED_AT_BUS_STOP = new TypedSignal<int>();
        public static readonly Signal SCHOOL_BUS_LEFT_THE_SCHOOL = new Signal("SchoolBusLeftTheSchool");
        public static readonly TypedSignal<int> ASSIGNED_STUDENT_TO_BUS_STOP = new TypedSignal<int>();
        public static readonly Signal RESET_BUS_STOP_STUDENT_COUNTS = new Signal("ResetBusStopStudentCounts");
        /// <summary>
        /// SCHOOL_BUS_REPORTS_ROW_CHANGED and SCHOOL_BUS_COST_CHANGED each carry a payload type of
        /// their own.
        /// </summary>
        public static readonly TypedSignal<SchoolBusRowTextChangedParameter> SCHOOL_BUS_REPORTS_ROW_CHANGED = new TypedSignal<SchoolBusRowTextChangedParameter>();
        public static readonly TypedSignal<SchoolBusCosts> SCHOOL_BUS_COST_CHANGED = new TypedSignal<SchoolBusCosts>();
        public static readonly Signal NOTIFY_AMBULANCE_TO_ENTER_SCHOOL = new Signal("NotifyAmbulanceToEnterSchool");
        // Health, the clinic, toilets and lounges
        public static readonly TypedSignal<CharacterParameter> STUDENT_GOT_SICK = new TypedSignal<CharacterParameter>();
        /// <summary>
        /// STUDENT_GOT_SICK, declared just above, STUDENT_GOT_CURED and
        /// STUDENT_STARTED_RECOVERY_AT_HOME all carry CharacterParameter. The field raised is what
        /// tells the three outcomes apart.
        /// </summary>
        public static readonly TypedSignal<CharacterParameter> STUDENT_GOT_CURED = new TypedSignal<CharacterParameter>();
        public static readonly TypedSignal<CharacterParameter> STUDENT_STARTED_RECOVERY_AT_HOME = new TypedSignal<CharacterParameter>();
        /// <summary>
        /// CHECK_GAME_OVER_WARNING_CONDITIONS carries a GameOverParameter.
        /// </summary>
        public static readonly TypedSignal<GameOverParameter> CHECK_GAME_OVER_WARNING_CONDITIONS = new TypedSignal<GameOverParameter>();
        public static readonly Signal OPEN_AMBULANCE_PANEL = new Signal("OpenAmbulancePanel");
        public static readonly Signal CLOSE_AMBULANCE_PANEL = new Signal("CloseAmbulancePanel");
        public static readonly Signal OPEN_CLINIC_REPORT = new Signal("OpenClinicReport");
        public static readonly Signal CLOSE_CLINIC_REPORT = new Signal("CloseClinicReport");
        public static readonly Signal OPEN_TOILET_REPORT = new Signal("OpenToiletReport");
        public static readonly Signal OPEN_FACULTY_LOUNGE_REPORT = new Signal("OpenFacultyLoungeReport");
        public static readonly Signal OPEN_STAFF_LOUNGE_REPORT = new Signal("OpenStaffLoungeReport");
        public static readonly Signal TOGGLE_OFF_REPORTS_PANEL = new Signal("ToggleOffReportsPanel");
        public static readonly Signal FIRE_NURSE = new Signal("FireNurse");
        public static readonly Signal TOILET_OPTION_CHANGED = new Signal("ToiletOptionChanged");
        /// <summary>
        /// ADD_STUDENT_TO_AMBULANCE and REMOVE_STUDENT_FROM_AMBULANCE_LIST share
        /// CharacterParameter, while AMBULANCE_LEFT carries nothing.
        /// </summary>
        public static readonly TypedSignal<CharacterParameter> ADD_STUDENT_TO_AMBULANCE = new TypedSignal<CharacterParameter>();
        public static readonly TypedSignal<CharacterParameter> REMOVE_STUDENT_FROM_AMBULANCE_LIST = new TypedSignal<CharacterParameter>();
        public static readonly Signal AMBULANCE_LEFT = new Signal("AmbulanceLeft");
        /// <summary>
        /// YEAR_LEVEL_STUDENT_COUNT_CHANGED carries a YearLevelStudentCountChanged value.
        /// </summary>
        public static readonly TypedSignal<YearLevelStudentCountChanged> YEAR_LEVEL_STUDENT_COUNT_CHANGED = new TypedSignal<YearLevelStudentCountChanged>();

        // Staff and teachers
        public static readonly Signal FIRE_ACCOUNTANT = new Signal("FireAccountant");
        /// <summary>
        /// FIRE_LAWYER pairs with FIRE_ACCOUNTANT, declared just above, and both carry nothing.
        /// </summary>
        public static readonly Signal FIRE_LAWYER = new Signal("FireLawyer");
        /// <summary>
        /// Each REMOVE_RANDOM_ signal carries a bare int and is its own instance per staff role, so
        /// a value sent on one affects only the listeners of that field.
        /// </summary>
        public static readonly TypedSignal<int> REMOVE_RANDOM_ACCOUNTANTS = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_LAWYERS = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_WORKERS = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_COOKS = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_JANITORS = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_NURSES = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_MONITORS = new TypedSignal<int>();
        public static readonly TypedSignal<int> REMOVE_RANDOM_COUNSELORS = new TypedSignal<int>();
        /// <summary>
        /// APPLY_SPECIAL_PRINCIPAL_EFFECTS carries nothing.
        /// </summary>
        public static readonly Signal APPLY_SPECIAL_PRINCIPAL_EFFECTS = new Signal("ApplySpecialPrincipalEffects");
        public static readonly Signal ASSIGN_OFFICE_OCCUPANT_ID = new Signal("AssignOfficeOccupantId");
        public static readonly Signal ASSIGN_OFFICE_AT_TILE = new Signal("AssignOfficeAtTile");
        public static readonly Signal STAFF_ADDED = new Signal("StaffAdded");
        public static readonly Signal SELECT_AVAILABLE_TEACHER = new Signal("SelectAvailableTeacher");
        public static readonly Signal REFRESH_HIRE_TEACHER_PANEL = new Signal("RefreshHireTeacherPanel");
        public static readonly Signal SELECT_TEACHER_ADMIN_POOL_TAB = new Signal("SelectTeacherAdminPoolTab");
        public static readonly Signal TEACHER_POOL_OPENED = new Signal("TeacherPoolOpened");
        public static readonly Signal LOCK_BUILD_SELECTOR = new Signal("LockBuildSelector");
        public static readonly Signal UNLOCK_BUILD_SELECTOR = new Signal("UnlockBuildSelector");
        public static readonly Signal OPEN_GAME_OVER_SCREEN = new Signal("OpenGameOverScreen");
        /// <summary>
        /// SET_TEACHER_FOR_HIRE, GENERATE_TEACHERS_FOR_HIRE and GENERATE_NEW_TEACHERS_FOR_HIRE are
        /// separate names. "GenerateTeachersForHire" returns only the second of the three.
        /// </summary>
        public static readonly Signal SET_TEACHER_FOR_HIRE = new Signal("SetTeacherForHire");
        public static readonly Signal GENERATE_TEACHERS_FOR_HIRE = new Signal("GenerateTeachersForHire");
        public static readonly Signal GENERATE_NEW_TEACHERS_FOR_HIRE = new Signal("GenerateNewTeachersForHire");
        public static readonly Signal FIRE_TEACHER = new Signal("FireTeacher");
        public static readonly Signal UPDATE_SCHEDULE = new Signal("UpdateSchedule");
        /// <summary>
        /// CHECK_EMPTY_SCHEDULE_SLOT and NOTIFY_EMPTY_SCHEDULE_SLOT are distinct payload-free
        /// signals.
        /// </summary>
        public static readonly Signal CHECK_EMPTY_SCHEDULE_SLOT = new Signal("CheckEmptyScheduleSlot");
        public static readonly Signal NOTIFY_EMPTY_SCHEDULE_SLOT = new Signal("NotifyEmptyScheduleSlot");
        public static readonly Signal CLEAR_TEACHER_SCHEDULE_SET = new Signal("ClearTeacherScheduleSet");
        public static readonly Signal SCHEDULE_ENTRIES_UPDATED = new Signal("ScheduleEntriesUpdated");
        public static readonly Signal UPDATE_TEACHER_SCHEDULE_DISPLAY = new Signal("UpdateTeacherScheduleDisplay");
        public static readonly Signal OPEN_SCHEDULE_PANEL = new Signal("OpenSchedulePanel");
        public static readonly Signal CLOSE_SCHEDULE_PANEL = new Signal("CloseSchedulePanel");
        /// <summary>
        /// POST_OPEN_SCHEDULE_PANEL carries an int, while OPEN_SCHEDULE_PANEL above carries
        /// nothing.
        /// </summary>
        public static readonly TypedSignal<int> POST_OPEN_SCHEDULE_PANEL = new TypedSignal<int>();
        /// <summary>
        /// MOVE_SUBJECT and TEACHER_SWITCH each carry their own payload type.
        /// </summary>
        public static readonly TypedSignal<MoveSubject> MOVE_SUBJECT = new TypedSignal<MoveSubject>();
        public static readonly TypedSignal<TeacherSwitch> TEACHER_SWITCH = new TypedSignal<TeacherSwitch>();
        public static readonly Signal OPEN_TEACHER_TRAINING = new Signal("OpenTeacherTraining");
        /// <summary>
        /// START_TEACHER_TRAINING and TEACHER_TRAINING_STARTED are separate names that differ in
        /// tense. Text lookups must use the exact one.
        /// </summary>
        public static readonly Signal START_TEACHER_TRAINING = new Signal("StartTeacherTraining");
        public static readonly Signal TEACHER_TRAINING_STARTED = new Signal("TeacherTrainingStarted");
        public static readonly Signal SEMINAR_TAB_SELECTED = new Signal("SeminarTabSelected");
        public static readonly Signal OPEN_TRAINING_RESULTS = new Signal("OpenTrainingResults");
        public static readonly Signal CLOSE_TRAINING_RESULTS = new Signal("CloseTrainingResults");
        public static readonly Signal TEACHER_TRAINING_REVIEWED = new Signal("TeacherTrainingReviewed");

        // Sanitation
        public static readonly Signal OPEN_SANITATION_REPORT = new Signal("OpenSanitationReport");
        /// <summary>
        /// INSTANCE_ADDED and INSTANCE_REMOVED carry no payload, so the instance concerned is not
        /// part of the signal.
        /// </summary>
        public static readonly Signal INSTANCE_ADDED = new Signal("InstanceAdded");
        public static readonly Signal INSTANCE_REMOVED = new Signal("InstanceRemoved");
        /// <summary>
        /// OPEN_GAMEPLAY_EVALUATION_PANEL_HIDE_CLOSE_BUTTON is a separate signal from
        /// OPEN_GAMEPLAY_EVALUATION_PANEL, not an option on it.
        /// </summary>
        public static readonly Signal OPEN_GAMEPLAY_EVALUATION_PANEL = new Signal("OpenGameplayEvaluationPanel");
        public static readonly Signal OPEN_GAMEPLAY_EVALUATION_PANEL_HIDE_CLOSE_BUTTON = new Signal("OpenGameplayEvaluationPanelHideCloseButton");

        /// <summary>
        /// The signal of that name (as its constructor names it), for components whose signal is
        /// named in the scene.
        /// </summary>
        public static Signal GetSignal(string name)
        {
            // GetFields with Public and Static returns the public static fields of this class, the
            // typed ones included. Reflection does not promise an order, so if two Signals ever
            // shared a Name, which one came back could differ. Each call walks all fields again,
            // so its cost grows with the number of fields declared.
            foreach (FieldInfo field in typeof(GameSignals).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // GetValue(null) reads a static field without an instance. The pattern test keeps
                // only values that are a Signal, so a TypedSignal field matches only if its type
                // derives from Signal. The comparison is ordinal and case-sensitive: "DayChanged"
                // matches DAY_CHANGED, while "daychanged" matches nothing.
                if (field.GetValue(null) is Signal signal && signal.Name == name)
                {
                    // The first match ends the search, and the fields after it are not read.
                    return signal;
                }
            }
            // Reached only when no field matched. Assertion.Assert is called with a false
            // condition and a message made of "No signal named " followed by the requested text,
            // for example "No signal named OpenTodoPanl".
            Assertion.Assert(false, "No signal named " + name);

            // When the assertion call returns, the caller gets null and has to check for it before
            // using the result.
            return null;

            throw new ArgumentException("No signal is named " + name);

            return null;
        }
    }
}
