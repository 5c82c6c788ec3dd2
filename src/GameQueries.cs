/*
 * Declares the typed queries through which one component asks another for a value. Each field is a
 * static readonly Query<TParam, TResult> shared by the whole game. The component that owns the
 * value registers a provider on it, as FlagpoleHandler, FoodManager and GameOverCutSceneHandler do
 * in Awake. Any caller then runs Execute with the parameter, as Flagpole does for a flag's sprite
 * and FoodDelivery for the lot's last column. An answer is computed by the owner's provider at the
 * moment of the call, so it reflects that owner's state then, not when the query was declared.
 */
using System.Collections.Generic;
using Common;
using Unity.Entities;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's typed queries. A query without a parameter takes object and is executed with
    /// none.
    /// </summary>
    public static class GameQueries
    {
        public static readonly Query<object, bool> IS_SCENE_TRANSITION_IDLE = new Query<object, bool>();

        // Tile context: the character panels that hold it back, zone edit, the flags
        public static readonly Query<object, bool> IS_GOON_CONTEXT_OPENED = new Query<object, bool>();
        /// <summary>
        /// Like IS_GOON_CONTEXT_OPENED above, this and the next two answer a bool with no
        /// parameter, one flag for each character panel named.
        /// </summary>
        public static readonly Query<object, bool> IS_STAFF_CONTEXT_OPENED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_PRINCIPAL_CONTEXT_OPENED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_TEACHER_CONTEXT_OPENED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_ZONE_EDIT_MODE = new Query<object, bool>();
        /// <summary>
        /// FlagpoleHandler answers with its schoolFlagId. That is 0, the first flag, after Load,
        /// until a save's SchoolFlagId attribute replaces it. The id indexes flagNames and
        /// flagSprites, so it can be passed to the two flag queries below.
        /// </summary>
        public static readonly Query<object, int> GET_SCHOOL_FLAG_ID = new Query<object, int>();
        /// <summary>
        /// Takes a flag id, not a flagpole. FlagpoleHandler answers by translating flagNames[id]
        /// through LocalizationCenter. The id must lie between 0 and the flag count minus one,
        /// since it indexes the array directly. Passing GET_SCHOOL_FLAG_ID's answer gives the
        /// school flag's name.
        /// </summary>
        public static readonly Query<int, string> GET_CURRENT_FLAG_LOCALIZED_NAME = new Query<int, string>();
        /// <summary>
        /// FlagpoleHandler answers flagSprites[id], and Flagpole.UpdateView executes this with its
        /// own FlagId. For example, SELECT_FLAG with 2 sets the current flagpole's FlagId to 2, and
        /// UpdateView then sets its FlagSprite to flagSprites[2]. A flagpole still at FlagId -1 has
        /// no sprite to ask for, because -1 is outside the array.
        /// </summary>
        public static readonly Query<int, Sprite> GET_FLAG_SPRITE_FROM_ID = new Query<int, Sprite>();

        // Clock
        public static readonly Query<object, int> GET_MINUTES = new Query<object, int>();
        public static readonly Query<object, int> GET_HOUR = new Query<object, int>();
        public static readonly Query<object, int> GET_DAY = new Query<object, int>();
        public static readonly Query<object, int> GET_TOTAL_DAYS = new Query<object, int>();
        public static readonly Query<object, int> GET_YEAR = new Query<object, int>();
        /// <summary>
        /// The only clock query here that answers a float rather than an int.
        /// </summary>
        public static readonly Query<object, float> GET_SECONDS_PER_GAME_MINUTE = new Query<object, float>();
        public static readonly Query<object, bool> IS_PAUSED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_TIME_CONTROLS_LOCKED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_SCHOOL_STARTED = new Query<object, bool>();

        // Funds, prestige and loans
        public static readonly Query<object, int> GET_FUNDS = new Query<object, int>();
        public static readonly Query<object, int> GET_CURRENT_PRESTIGE_VALUE = new Query<object, int>();
        public static readonly Query<object, int> GET_DAILY_CASHFLOW = new Query<object, int>();
        /// <summary>
        /// Unlike the other funds queries, this one is keyed by an int parameter, and its answer
        /// depends on that key.
        /// </summary>
        public static readonly Query<int, int> GET_TUITION = new Query<int, int>();
        public static readonly Query<object, bool> HAS_ACTIVE_LOAN = new Query<object, bool>();
        public static readonly Query<object, int> GET_REMAINING_UNPAID_LOAN_AMOUNT = new Query<object, int>();
        /// <summary>
        /// A separate query from GET_REMAINING_UNPAID_LOAN_AMOUNT above. Each answers its own int,
        /// and neither takes a parameter.
        /// </summary>
        public static readonly Query<object, int> GET_LOAN_AMOUNT_OWED = new Query<object, int>();

        // Research
        public static readonly Query<IsResearchLocked, bool> IS_RESEARCH_LOCKED = new Query<IsResearchLocked, bool>();

        // Staff
        public static readonly Query<object, int> GET_PRINCIPAL_COUNT = new Query<object, int>();
        /// <summary>
        /// Answers a zone id as an int. That is the same form ZoneUtils.GetZoneWithId takes next to
        /// a zone type's Id, as FoodManager calls it with a cafeteria's id.
        /// </summary>
        public static readonly Query<object, int> GET_PRINCIPAL_OFFICE_ZONE_ID = new Query<object, int>();

        // Students, staff and objects
        public static readonly Query<object, int> GET_STUDENT_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by a year level given as an int, while GET_TOTAL_SICK_COUNT below is asked with no
        /// parameter.
        /// </summary>
        public static readonly Query<int, int> GET_SICK_COUNT_BY_YEAR_LEVEL = new Query<int, int>();
        public static readonly Query<object, int> GET_TOTAL_SICK_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by an int, like GET_CAFETERIA_DAILY_USAGE, whose shown provider reads its key as a
        /// zone id.
        /// </summary>
        public static readonly Query<int, int> GET_CLINIC_DAILY_USAGE = new Query<int, int>();
        /// <summary>
        /// Both coffee queries take an int and answer an int. Coffee choices are kept in that form:
        /// FacultyLoungeSelectorHandler stores CoffeeChoice.IntId as a CoffeeZone's CoffeeChoiceId,
        /// and CoffeeChoice.Convert turns such an int back into a choice.
        /// </summary>
        public static readonly Query<int, int> GET_FACULTY_COFFEE_CHOICE = new Query<int, int>();
        public static readonly Query<int, int> GET_STAFF_LOUNGE_COFFEE_CHOICE = new Query<int, int>();
        public static readonly Query<object, int> GET_NURSE_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_WORKER_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_COOK_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_JANITOR_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_MONITOR_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DELINQUENTS_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by an int. The variant below is keyed instead by a
        /// GetDelinquentGroupCountByDelinquentType value.
        /// </summary>
        public static readonly Query<int, int> GET_DELINQUENTS_GROUP_COUNT = new Query<int, int>();
        public static readonly Query<GetDelinquentGroupCountByDelinquentType, int> GET_DELINQUENTS_GROUP_COUNT_BY_TYPE = new Query<GetDelinquentGroupCountByDelinquentType, int>();
        public static readonly Query<object, int> GET_DETENTION_SEAT_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_COUNSELOR_COUNT = new Query<object, int>();
        /// <summary>
        /// This and IS_STUDENT_ID_FAVORITE are each keyed by a student's int id and answer a bool.
        /// </summary>
        public static readonly Query<int, bool> IS_STUDENT_EXPELLED = new Query<int, bool>();
        public static readonly Query<int, bool> IS_STUDENT_ID_FAVORITE = new Query<int, bool>();
        public static readonly Query<object, string> GET_RIVAL_SCHOOL_NAME = new Query<object, string>();
        /// <summary>
        /// GameOverCutSceneHandler answers this query. It turns true on OPEN_GAME_OVER_SCREEN and
        /// stays true until DESERIALIZATION_STARTED resets it to false, so loading a save clears
        /// it.
        /// </summary>
        public static readonly Query<object, bool> HAS_GAME_OVER_CUT_SCENE_STARTED = new Query<object, bool>();
        public static readonly Query<object, int> GET_REMOVABLE_TEACHER_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by a department name as a string, the same type that
        /// GET_CURRENT_SELECTED_DEPARTMENT answers.
        /// </summary>
        public static readonly Query<string, int> GET_DEPARTMENT_POPULATION = new Query<string, int>();
        /// <summary>
        /// Also keyed by a department string, but answers a float average rather than a count.
        /// </summary>
        public static readonly Query<string, float> GET_AVERAGE_LEARNING_POINTS = new Query<string, float>();
        /// <summary>
        /// Keyed by a YearLevelAndSubject value, so one call names both the year level and the
        /// subject.
        /// </summary>
        public static readonly Query<YearLevelAndSubject, float> GET_AVERAGE_LEARNING_BY_YEAR_LEVEL = new Query<YearLevelAndSubject, float>();
        public static readonly Query<object, int> GET_BROKEN_OBJECTS_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_ALMOST_BROKEN_OBJECTS_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DIRT_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by an ObjectName value, so a single query serves the count of every kind of
        /// object.
        /// </summary>
        public static readonly Query<ObjectName, int> GET_OBJECT_COUNT = new Query<ObjectName, int>();
        /// <summary>
        /// Answers a ReadOnlySimpleList of object names, the same return type as the electricity
        /// and water finance lists below.
        /// </summary>
        public static readonly Query<object, ReadOnlySimpleList<string>> GET_OBJECT_NAMES_WITH_DURABILITY = new Query<object, ReadOnlySimpleList<string>>();
        public static readonly Query<object, string> GET_SPECIAL_PRINCIPAL_IMAGE_ID = new Query<object, string>();
        public static readonly Query<object, ReadOnlySimpleList<string>> GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE = new Query<object, ReadOnlySimpleList<string>>();
        public static readonly Query<object, ReadOnlySimpleList<string>> GET_OBJECT_NAMES_WITH_WATER_FINANCE = new Query<object, ReadOnlySimpleList<string>>();

        // School ranking
        public static readonly Query<object, int> GET_PLAYER_SCHOOL_RANK = new Query<object, int>();
        public static readonly Query<object, int> GET_RIVAL_SCHOOL_RANK = new Query<object, int>();

        // School grades
        public static readonly Query<object, string> GET_CLEANLINESS_LETTER_GRADE = new Query<object, string>();
        /// <summary>
        /// Like GET_CLEANLINESS_LETTER_GRADE above, this and the next two answer a letter grade as
        /// a string, not a number.
        /// </summary>
        public static readonly Query<object, string> GET_DELINQUENCY_LETTER_GRADE = new Query<object, string>();
        public static readonly Query<object, string> GET_GRADUATE_PEDIGREE_LETTER_GRADE = new Query<object, string>();
        public static readonly Query<object, string> GET_PASSING_RATE_LETTER_GRADE = new Query<object, string>();

        // Tile grid
        public static readonly Query<object, Maybe<Entity>> GET_GRID_ENTITY = new Query<object, Maybe<Entity>>();

        // Mods, languages and achievements
        public static readonly Query<object, IReadOnlyList<string>> GET_TERMS_WITH_ERRORS_FROM_TRANSLATION_FILE = new Query<object, IReadOnlyList<string>>();
        public static readonly Query<object, bool> IS_TRANSLATION_LOADING_SUCCESSFUL = new Query<object, bool>();
        /// <summary>
        /// Keyed by a HasSubscribedMod value and answers a bool.
        /// </summary>
        public static readonly Query<HasSubscribedMod, bool> HAS_SUBSCRIBED_MOD = new Query<HasSubscribedMod, bool>();
        public static readonly Query<object, string> GET_SUBSCRIBED_MODS_PATH = new Query<object, string>();
        /// <summary>
        /// Keyed by an achievement's string id.
        /// </summary>
        public static readonly Query<string, bool> IS_ACHIEVEMENT_UNLOCKED_ON_STEAM = new Query<string, bool>();

        // Tutorials
        public static readonly Query<object, string> GET_SAVES_FOLDER = new Query<object, string>();

        // World simulation
        public static readonly Query<object, int> GET_UNPAVED_GROUND_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by a string id. This query answers a Color, and the next answers a Sprite.
        /// </summary>
        public static readonly Query<string, Color> GET_GAME_COLOR = new Query<string, Color>();
        public static readonly Query<string, Sprite> GET_GAME_ICON = new Query<string, Sprite>();

        // Reports and graphs
        public static readonly Query<object, int> GET_TOTAL_STUDENT_COUNT = new Query<object, int>();

        // Zone details
        public static readonly Query<object, GameObject> REQUEST_REQUIRED_OBJECT_DISPLAY = new Query<object, GameObject>();
        /// <summary>
        /// This and the water modifier answer floats with no parameter.
        /// </summary>
        public static readonly Query<object, float> GET_SCENARIO_ELECTRICITY_COST_MODIFIER = new Query<object, float>();
        public static readonly Query<object, float> GET_SCENARIO_WATER_COST_MODIFIER = new Query<object, float>();
        /// <summary>
        /// FoodDelivery clamps the food truck's column to between DELIVERY_BOUNDARY_CAP and this
        /// answer minus DELIVERY_BOUNDARY_CAP. For example, with an answer of 100 and a cap of 5, a
        /// delivery zone centred at column 2 puts the truck at 5, one at 98 puts it at 95, and one
        /// at 40 stays at 40.
        /// </summary>
        public static readonly Query<object, int> GET_LOT_MAX_POS_X = new Query<object, int>();
        /// <summary>
        /// This and IS_INDOOR are each keyed by their own parameter struct.
        /// </summary>
        public static readonly Query<IsRoomLabelingSync, bool> IS_ROOM_LABELING_SYNC = new Query<IsRoomLabelingSync, bool>();
        public static readonly Query<IsIndoor, bool> IS_INDOOR = new Query<IsIndoor, bool>();

        // Scenarios
        public static readonly Query<object, bool> IS_SCENARIO_GAME = new Query<object, bool>();
        /// <summary>
        /// Like the cost modifiers above, this and the teacher salary modifier answer floats.
        /// </summary>
        public static readonly Query<object, float> GET_SCENARIO_OBJECT_PRICE_MODIFIER = new Query<object, float>();
        public static readonly Query<object, float> GET_SCENARIO_TEACHER_SALARY_MODIFIER = new Query<object, float>();
        /// <summary>
        /// A query read on demand, separate from the DESERIALIZATION_STARTED signal that
        /// GameOverCutSceneHandler listens to.
        /// </summary>
        public static readonly Query<object, bool> IS_DESERIALIZING = new Query<object, bool>();
        public static readonly Query<object, string> GET_LAST_SAVE_FILENAME = new Query<object, string>();
        /// <summary>
        /// Answers a path, while GET_LAST_SAVE_FILENAME above answers a file name. Each is its own
        /// query.
        /// </summary>
        public static readonly Query<object, string> GET_LAST_SAVED_FILE_PATH = new Query<object, string>();
        public static readonly Query<object, int> GET_LOADED_FILE_BUILD_NUMBER = new Query<object, int>();
        public static readonly Query<object, bool> IS_WORKSHOP_SAVE_FILE = new Query<object, bool>();
        public static readonly Query<object, string> GET_SCHOOL_NAME = new Query<object, string>();
        public static readonly Query<object, int> GET_LITTER_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DISMANTLED_OR_DEMOLISHED_OBJECTS_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_FUNDS_EARNED_FROM_DISMANTLED_OR_DEMOLISHED_OBJECTS = new Query<object, int>();
        public static readonly Query<object, int> GET_FUNDS_EARNED_FROM_RECYCLING = new Query<object, int>();
        public static readonly Query<object, int> GET_ACCUMULATED_GRADUATES_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by an int subject.
        /// </summary>
        public static readonly Query<int, int> GET_NUMBER_OF_ELITE_UNIVERSITY_PASSERS_BY_SUBJECT = new Query<int, int>();
        public static readonly Query<object, int> GET_OVERALL_GRADE_POINTS = new Query<object, int>();
        /// <summary>
        /// Keyed by a string and answers an int.
        /// </summary>
        public static readonly Query<string, int> GET_OVERALL_GRADE_MIN_RANGE = new Query<string, int>();

        // Building tools
        public static readonly Query<object, int> GET_LOT_MAX_POS_Y = new Query<object, int>();

        // Zone links
        public static readonly Query<GetAssignedZones, AssignedZones> GET_ASSIGNED_ZONES = new Query<GetAssignedZones, AssignedZones>();
        /// <summary>
        /// Unity.Entities.Entity is the same type as Entity in GET_GRID_ENTITY, which the using
        /// directive brings in. Here it comes directly, not wrapped in Maybe.
        /// </summary>
        public static readonly Query<GetSpriteLayerEntity, Unity.Entities.Entity> GET_SPRITE_LAYER_ENTITY = new Query<GetSpriteLayerEntity, Unity.Entities.Entity>();
        public static readonly Query<object, bool> IS_ZONE_LINK_MINI_PANELS_VISIBLE = new Query<object, bool>();

        // Students
        public static readonly Query<object, int> GET_POPULATION_CAP = new Query<object, int>();
        public static readonly Query<object, int> GET_YEAR_END_INTERESTED_STUDENTS_COUNT = new Query<object, int>();
        /// <summary>
        /// The previous year's count, asked separately from GET_YEAR_END_INTERESTED_STUDENTS_COUNT
        /// above.
        /// </summary>
        public static readonly Query<object, int> GET_LAST_YEAR_END_INTERESTED_STUDENTS_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_TOTAL_INCOMING_STUDENT = new Query<object, int>();
        public static readonly Query<object, int> GET_ARRIVING_STUDENTS_COUNT = new Query<object, int>();
        public static readonly Query<object, bool> IS_ADMISSION_OPENED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_SANDBOX_MODE = new Query<object, bool>();
        /// <summary>
        /// The expelled and dropped-out counts are one query for each of the four year levels.
        /// GET_EXPELLED_STUDENTS_COUNT below is a separate query.
        /// </summary>
        public static readonly Query<object, int> GET_EXPELLED_FRESHMEN_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_EXPELLED_SOPHOMORE_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_EXPELLED_JUNIOR_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_EXPELLED_SENIOR_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DROPPED_OUT_FRESHMEN_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DROPPED_OUT_SOPHOMORE_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DROPPED_OUT_JUNIOR_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_DROPPED_OUT_SENIOR_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_EXPELLED_STUDENTS_COUNT = new Query<object, int>();
        /// <summary>
        /// Keyed by a year level as an int, and answers a HashSet of ints rather than a count.
        /// </summary>
        public static readonly Query<int, HashSet<int>> GET_UNASSIGNED_STUDENTS_BY_YEAR = new Query<int, HashSet<int>>();
        public static readonly Query<object, int> GET_TOTAL_UNASSIGNED_STUDENTS_COUNT = new Query<object, int>();
        public static readonly Query<object, bool> IS_STUDENT_PROFILE_OPENED = new Query<object, bool>();
        public static readonly Query<object, bool> ARE_SPRITES_PACKED = new Query<object, bool>();
        /// <summary>
        /// Answers the packed Texture2D atlas. It sits beside ARE_SPRITES_PACKED, which answers
        /// whether packing has happened.
        /// </summary>
        public static readonly Query<object, Texture2D> GET_PACKED_ATLAS = new Query<object, Texture2D>();

        // Basketball
        public static readonly Query<object, GameObject> GET_MOVABLE_BASKETBALL = new Query<object, GameObject>();

        // Vehicles
        public static readonly Query<object, int> GET_TRASH_PICKUP_TIME = new Query<object, int>();
        /// <summary>
        /// Answers a tile as Common.Math.IntVector2, the type FoodDelivery uses for a zone's
        /// Center.
        /// </summary>
        public static readonly Query<object, Common.Math.IntVector2> GET_TRASH_PICKUP_TILE = new Query<object, Common.Math.IntVector2>();
        public static readonly Query<object, bool> IS_TRASH_TRUCK_PARKED = new Query<object, bool>();
        public static readonly Query<object, int> GET_TRASH_BAG_FEE = new Query<object, int>();
        public static readonly Query<object, int> GET_ACTUAL_RECYCLABLES_BAGS_VALUE = new Query<object, int>();
        public static readonly Query<object, int> GET_TOTAL_FOOD_DELIVERY_STOCK_COUNT = new Query<object, int>();
        /// <summary>
        /// Separate from GET_TOTAL_FOOD_DELIVERY_STOCK_COUNT above. Both take no parameter.
        /// </summary>
        public static readonly Query<object, int> GET_FOOD_DELIVERY_STOCK_COUNT = new Query<object, int>();
        /// <summary>
        /// Answers a float average, while each FoodQuality's FoodCrateCost is an int.
        /// </summary>
        public static readonly Query<object, float> GET_INGREDIENTS_AVERAGE_COST = new Query<object, float>();
        /// <summary>
        /// Keyed by an int, like the cafeteria query below.
        /// </summary>
        public static readonly Query<int, int> GET_KITCHEN_DAILY_USAGE = new Query<int, int>();
        /// <summary>
        /// FoodManager answers this for a cafeteria's zone id by summing the ClassSize of each
        /// classroom linked to it through CLASSROOM_TO_CAFETERIA. For example, two linked
        /// classrooms of 30 and 25 give 55. A linked zone with no classroom adds nothing, and a
        /// cafeteria with no links gives 0.
        /// </summary>
        public static readonly Query<int, int> GET_CAFETERIA_DAILY_USAGE = new Query<int, int>();
        public static readonly Query<object, GameObject> GET_FOOD_PROJECTILE = new Query<object, GameObject>();
        public static readonly Query<object, int> GET_SCHOOL_POPULATION = new Query<object, int>();
        public static readonly Query<object, bool> IS_SCHOOL_BUS_PARKED = new Query<object, bool>();
        public static readonly Query<object, bool> IS_SCHOOL_BUS_INSIDE_MAP = new Query<object, bool>();
        public static readonly Query<object, int> GET_CURRENT_BUS_STOP_LOCATION_ZONE_ID = new Query<object, int>();
        public static readonly Query<object, Vector3> GET_BUS_STOP_ENTRY_POSITION = new Query<object, Vector3>();
        /// <summary>
        /// Keyed by a float and answers a bool.
        /// </summary>
        public static readonly Query<float, bool> SCHOOL_BUS_HAS_PASSED = new Query<float, bool>();
        public static readonly Query<object, int> GET_BUS_STOP_AUTO_YEAR_LEVEL = new Query<object, int>();
        public static readonly Query<object, bool> HAS_BUS_STOP_ZONES = new Query<object, bool>();
        /// <summary>
        /// Like the three queries after it, this one is keyed by a year level as an int.
        /// </summary>
        public static readonly Query<int, int> GET_RIGHTMOST_BUS_STOP_ID_BY_YEAR_LEVEL = new Query<int, int>();
        public static readonly Query<int, int> GET_NUMBER_OF_STUDENTS_IN_BUS_STOP = new Query<int, int>();
        public static readonly Query<object, int> GET_CURRENT_BUS_STOP_LOCATION_YEAR_LEVEL = new Query<object, int>();
        public static readonly Query<int, int> GET_AVAILABLE_SCHOOL_BUS_SLOT_BY_YEAR_LEVEL = new Query<int, int>();
        public static readonly Query<int, int> GET_ALLOWED_STUDENTS_AT_BUS_STOP_BY_YEAR_LEVEL = new Query<int, int>();
        public static readonly Query<object, int> GET_TOTAL_AVAILABLE_STUDENT_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_TOTAL_ALLOWED_BUS_STOP_STUDENTS = new Query<object, int>();
        public static readonly Query<object, int> GET_TOTAL_COST_OF_BUS_STOP_USAGE = new Query<object, int>();
        /// <summary>
        /// Answers a world position as a Vector3, as GET_BUS_STOP_ENTRY_POSITION does for the bus.
        /// </summary>
        public static readonly Query<object, Vector3> GET_AMBULANCE_ENTRY_POSITION = new Query<object, Vector3>();
        public static readonly Query<object, bool> IS_AMBULANCE_PARKED = new Query<object, bool>();

        // Staff and teachers
        public static readonly Query<object, int> GET_ACCOUNTANT_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_LAWYER_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_VICE_PRINCIPAL_COUNT = new Query<object, int>();
        public static readonly Query<object, bool> IS_MASS_FIRING_ENABLED = new Query<object, bool>();
        /// <summary>
        /// Answers a department name as a string, a form GET_DEPARTMENT_POPULATION and
        /// GET_AVERAGE_LEARNING_POINTS can take.
        /// </summary>
        public static readonly Query<object, string> GET_CURRENT_SELECTED_DEPARTMENT = new Query<object, string>();
        /// <summary>
        /// This and IS_LUNCH_AT_HOUR are keyed by an hour alone. The two below take a
        /// YearLevelAndHour, so one year level's schedule can be asked about.
        /// </summary>
        public static readonly Query<int, bool> IS_RECESS_AT_HOUR = new Query<int, bool>();
        public static readonly Query<int, bool> IS_LUNCH_AT_HOUR = new Query<int, bool>();
        public static readonly Query<YearLevelAndHour, bool> IS_RECESS_AT_HOUR_FOR_YEAR_LEVEL = new Query<YearLevelAndHour, bool>();
        public static readonly Query<YearLevelAndHour, bool> IS_LUNCH_AT_HOUR_FOR_YEAR_LEVEL = new Query<YearLevelAndHour, bool>();

        // Sanitation
        public static readonly Query<object, int> GET_PEE_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_FECES_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_TRASH_BAG_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_CIGARETTE_BUTT_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_FOOD_WASTE_COUNT = new Query<object, int>();
        public static readonly Query<object, int> GET_RECYCLABLES_BAGS_COUNT = new Query<object, int>();
        /// <summary>
        /// Answers a value, while GET_RECYCLABLES_BAGS_COUNT above answers a count.
        /// GET_ACTUAL_RECYCLABLES_BAGS_VALUE is another separate value query.
        /// </summary>
        public static readonly Query<object, int> GET_RECYCLABLES_BAGS_IN_ZONE_VALUE = new Query<object, int>();
    }
}
