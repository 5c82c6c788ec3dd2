/*
 * Exposes debug console commands. Each public static method carries a command attribute giving its
 * alias, description and usage text. Most bodies turn the typed arguments into a dispatch of a
 * GameSignals signal, either with a parameter object or by clearing the signal's parameters and
 * adding named ones. PrintSchoolGrades instead runs four GameQueries and logs the results.
 * ConsoleCommandsInstaller, on Awake, hands the console a ConsoleCommandsProvider whose type list
 * holds only ConsoleCommands.
 */
#pragma warning disable 0067 // since RTC uses reflection to get the commands, it would appear that some are unused when they are actually not

using System;
using Common.Signal;
using UnityEngine;
using RTC.Interface;
using RTC.Core;
using RTC.Core.Extension;
using Game;

namespace Game.Console
{
    public class ConsoleCommands
    {
        /// <summary>
        /// Dispatches PRINT_STUDENTS with no payload; the output comes from the signal's listeners,
        /// not from this method.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintStudents", Description = "Prints students' info", Usage = "Just type 'PrintStudents'.")]
        public static void PrintStudents()
        {
            GameSignals.PRINT_STUDENTS.Dispatch();
        }
        /// <summary>
        /// Same pattern as PrintStudents, dispatching PRINT_SICK_STUDENTS without a payload.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintSickStudents", Description = "Prints the sick students", Usage = "Just type 'PrintSickStudents'.")]
        public static void PrintSickStudents()
        {
            GameSignals.PRINT_SICK_STUDENTS.Dispatch();
        }
        /// <summary>
        /// The int year level is wrapped unchanged in a PrintClassrooms payload.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintClassrooms", Description = "Prints classrooms' info.", Usage = "Type 'PrintClassrooms X' where X is the year level.")]
        public static void PrintClassrooms(int yearLevel)
        {
            GameSignals.PRINT_CLASSROOMS.Dispatch(new PrintClassrooms(yearLevel));
        }
        /// <summary>
        /// Wraps the amount with the source label "ConsoleCommand" in FundParameters; a negative
        /// amount is passed through as typed.
        /// </summary>
        [RTC.Base.Command(Alias = "AddFunds", Description = "Adds funds", Usage = "Type 'AddFunds X' where X is the amount to add.")]
        public static void AddFunds(int amount)
        {
            GameSignals.ADD_FUNDS.Dispatch(new FundParameters(amount, "ConsoleCommand"));
        }

        /// <summary>
        /// Dispatches COMPLETE_ALL_RESEARCH with no parameters; unlike the single-research
        /// commands, it does not clear the signal's parameters first.
        /// </summary>
        [RTC.Base.Command(Alias = "CompleteAllResearch", Description = "Completes all research", Usage = "Just type 'CompleteAllResearch'.")]
        public static void CompleteAllResearch()
        {
            var signal = GameSignals.COMPLETE_ALL_RESEARCH;
            signal.Dispatch();
        }

        /// <summary>
        /// Clears the signal's parameters first, then stores the id under "ResearchCategory" before
        /// dispatching; the four other research commands below use the same key and sequence with
        /// different signals.
        /// </summary>
        [RTC.Base.Command(Alias = "CompleteResearch", Description = "Complete a specified research using it's research id.", Usage = "Type 'CompleteResearch \"ID\"' where ID is the research id. Must enclose ID with \"")]
        public static void CompleteResearch(string id)
        {
            var signal = GameSignals.COMPLETE_RESEARCH;
            signal.ClearParameters();
            signal.AddParameter("ResearchCategory", id);
            signal.Dispatch();
        }

        /// <summary>
        /// Same sequence as CompleteResearch, dispatched on COMPLETE_RESEARCH_WITH_PARENTS.
        /// </summary>
        [RTC.Base.Command(Alias = "CompleteResearchWithParents", Description = "Complete a specified research using it's research id along with its parents.", Usage = "Type 'CompleteResearch \"ID\"' where ID is the research id. Must enclose ID with \"")]
        public static void CompleteResearchWithParents(string id)
        {
            var signal = GameSignals.COMPLETE_RESEARCH_WITH_PARENTS;
            signal.ClearParameters();
            signal.AddParameter("ResearchCategory", id);
            signal.Dispatch();
        }

        /// <summary>
        /// Same clear-then-add sequence, dispatched on UNCOMPLETE_RESEARCH.
        /// </summary>
        [RTC.Base.Command(Alias = "UncompleteResearch", Description = "Uncomplete a specified research using it's research id.", Usage = "Type 'UncompleteResearch \"ID\"' where ID is the research id. Must enclose ID with \"")]
        public static void UncompleteResearch(string id)
        {
            var signal = GameSignals.UNCOMPLETE_RESEARCH;
            signal.ClearParameters();
            signal.AddParameter("ResearchCategory", id);
            signal.Dispatch();
        }

        /// <summary>
        /// Same sequence on UNCOMPLETE_RESEARCH_WITH_CHILDREN; the local is typed Signal
        /// explicitly, as in the scenario commands.
        /// </summary>
        [RTC.Base.Command(Alias = "UncompleteResearchWithChildren", Description = "Uncomplete a specified research using it's research id along with its children.", Usage = "Type 'UncompleteResearchWithChildren \"ID\"' where ID is the research id. Must enclose ID with \"")]
        public static void UncompleteResearchWithChildren(string id)
        {
            Signal signal = GameSignals.UNCOMPLETE_RESEARCH_WITH_CHILDREN;
            signal.ClearParameters();
            signal.AddParameter("ResearchCategory", id);
            signal.Dispatch();
        }

        /// <summary>
        /// Same clear-then-add sequence, dispatched on LOCK_RESEARCH.
        /// </summary>
        [RTC.Base.Command(Alias = "LockResearch", Description = "Lock a specified research using it's research id.", Usage = "Type 'LockResearch \"ID\"' where ID is the research id. Must enclose ID with \"")]
        public static void LockResearch(string id)
        {
            var signal = GameSignals.LOCK_RESEARCH;
            signal.ClearParameters();
            signal.AddParameter("ResearchCategory", id);
            signal.Dispatch();
        }

        /// <summary>
        /// The achievement commands share one signal, ACHIEVEMENT_CONSOLE_COMMAND, and differ in
        /// the name string passed first to AchievementConsoleParameter, which here and below equals
        /// the command's alias.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintAllAchievements", Description = "Prints all achievements and their progress", Usage = "Just type 'PrintAllAchievements'.")]
        public static void PrintAllAchievements()
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("PrintAllAchievements"));
        }

        /// <summary>
        /// Passes the name and the achievement id; the id is forwarded as typed, with no check here
        /// that it exists.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintAchievementProgress", Description = "Prints an achievement's progress", Usage = "Type 'PrintAchievementProgress \"ID\"' where ID is the achievement id. Must enclose ID with \"")]
        public static void PrintAchievementProgress(string id)
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("PrintAchievementProgress", id));
        }

        /// <summary>
        /// Name-only payload, as with PrintAllAchievements.
        /// </summary>
        [RTC.Base.Command(Alias = "ResetAchievements", Description = "Resets all achievements to 0 progress", Usage = "Just type 'ResetAchievements'.")]
        public static void ResetAchievements()
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("ResetAchievements"));
        }

        /// <summary>
        /// Name-only payload; what the deletion covers is decided by the signal's listener.
        /// </summary>
        [RTC.Base.Command(Alias = "DeleteAchievements", Description = "Deletes all achievements from PlayerPrefs", Usage = "Just type 'DeleteAchievements'.")]
        public static void DeleteAchievements()
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("DeleteAchievements"));
        }

        /// <summary>
        /// The three-argument form carries the name, the id and the int progress value to set; for
        /// example, SetAchievement "X" 5 sends ("SetAchievement", "X", 5).
        /// </summary>
        [RTC.Base.Command(Alias = "SetAchievement", Description = "Sets the progress of a specified achievement, by ID, to the indicated value", Usage = "Type 'SetAchievement \"ID\" Value' where ID is the achievement id and value is the desired value. Include brackets.")]
        public static void SetAchievement(string id, int value)
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("SetAchievement", id, value));
        }
        /// <summary>
        /// Unlike the other achievement commands, this sends STEAM_ACHIEVEMENT_SIGNAL, with the id
        /// first, 0 second and no command name.
        /// </summary>
        [RTC.Base.Command(Alias = "LockAchievement", Description = "FOR TESTING ONLY. Lock achievement using an ID.", Usage = "Type 'LockAchievement \"ID\"' where ID is the achievement id. Must enclose ID with \"")]
        public static void LockAchievement(string id)
        {
            GameSignals.STEAM_ACHIEVEMENT_SIGNAL.Dispatch(new AchievementConsoleParameter(id, 0));
        }
        /// <summary>
        /// Name plus id on the shared achievement signal; this method returns nothing, so any
        /// answer comes from the listener.
        /// </summary>
        [RTC.Base.Command(Alias = "IsAchievementDone", Description = "Check if an achievement is done using a query.", Usage = "Type 'IsAchievementDone \"ID\"' where ID is the achievement id. Must enclose ID with \"")]
        public static void IsAchievementDone(string id)
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("IsAchievementDone", id));

        }

        /// <summary>
        /// Payload-free dispatch of PRINT_ZONE_TILE_COUNT.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintZoneTileCount", Description = "Prints Zone Tile Count", Usage = "Just type 'PrintZoneTileCount'.")]
        public static void PrintZoneTileCount()
        {
            GameSignals.PRINT_ZONE_TILE_COUNT.Dispatch();
        }

        /// <summary>
        /// Payload-free dispatch of PRINT_CLASSROOMS_STATES.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintClassroomsStates", Description = "Prints states of all classrooms", Usage = "Just type 'PrintClassroomsStates'.")]
        public static void PrintClassroomsStates()
        {
            GameSignals.PRINT_CLASSROOMS_STATES.Dispatch();
        }

        /// <summary>
        /// Name-only payload on the shared achievement signal.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintFinishedAchievementsCount", Description = "Prints out the number of finished achievements", Usage = "Just type 'PrintFinishedAchievementsCount'.")]
        public static void PrintFinishedAchievementsCount()
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("PrintFinishedAchievementsCount"));
        }

        /// <summary>
        /// Name plus id, the same shape as PrintAchievementProgress.
        /// </summary>
        [RTC.Base.Command(Alias = "ResetSingleAchievement", Description = "Resets a single achievement", Usage = "Type 'ResetSingleAchievement \"ID\"' where ID is the achievement id. Must enclose ID with \"")]
        public static void ResetSingleAchievement(string id)
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("ResetSingleAchievement", id));
        }

        /// <summary>
        /// Name-only payload on the shared achievement signal.
        /// </summary>
        [RTC.Base.Command(Alias = "CompleteAllAchievements", Description = "Completes all achievements including on Steam", Usage = "Just type 'CompleteAllAchievements'.")]
        public static void CompleteAllAchievements()
        {
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.Dispatch(new AchievementConsoleParameter("CompleteAllAchievements"));
        }

        /// <summary>
        /// Uses the two-argument AddTransfereeStudents constructor with the year level and the
        /// count.
        /// </summary>
        [RTC.Base.Command(Alias = "AddStudents", Description = "Adds student.", Usage = "Type 'AddStudents X Y' where X is the year level, and Y is the student count.")]
        public static void AddStudents(int yearLevel, int studentCount)
        {
            GameSignals.ADD_TRANSFEREE_STUDENTS.Dispatch(new AddTransfereeStudents(yearLevel, studentCount));
        }

        /// <summary>
        /// Shares ADD_TRANSFEREE_STUDENTS with AddStudents but uses the six-argument constructor:
        /// the delinquency type is passed as a raw int alongside two true flags and
        /// IntVector2.ZERO.
        /// </summary>
        [RTC.Base.Command(Alias = "AddDelinquentStudents", Description = "Adds delinquent student.", Usage = "Type 'AddDelinquentStudents X Y Z' where X is the year level, Y is the student count, and Z is the delinquent type.")]
        public static void AddDelinquentStudents(int yearLevel, int studentCount, int delinquencyType)
        {
            GameSignals.ADD_TRANSFEREE_STUDENTS.Dispatch(new AddTransfereeStudents(yearLevel, studentCount, true, delinquencyType, true, Common.Math.IntVector2.ZERO));
        }

        /// <summary>
        /// Payload-free dispatch of REMOVE_NON_ROAD_OBJECTS.
        /// </summary>
        [RTC.Base.Command(Alias = "RemoveNonRoadObjects", Description = "Removes non road objects. This is used for making a default map.", Usage = "Type 'RemoveNonRoadObjects' then enter")]
        public static void RemoveNonRoadObjects()
        {
            GameSignals.REMOVE_NON_ROAD_OBJECTS.Dispatch();
        }

        /// <summary>
        /// Runs the four letter-grade queries in the order cleanliness, delinquency, graduate
        /// pedigree, passing rate and logs them on one line; no signal is dispatched.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintSchoolGrades", Description = "Print all letter grades.", Usage = "Type 'PrintSchoolGrades' then enter")]
        public static void PrintSchoolGrades()
        {
            Debug.Log("Cleanliness: " + GameQueries.GET_CLEANLINESS_LETTER_GRADE.Execute() + " " +
                "Delinquency: " + GameQueries.GET_DELINQUENCY_LETTER_GRADE.Execute() + " " +
                "Graduate Pedigree: " + GameQueries.GET_GRADUATE_PEDIGREE_LETTER_GRADE.Execute() + " " +
                "Passing Rate: " + GameQueries.GET_PASSING_RATE_LETTER_GRADE.Execute());
        }

        /// <summary>
        /// bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace; any
        /// other text throws a FormatException before anything is dispatched. The parsed flag
        /// becomes the second StudentLeaveParameter argument.
        /// </summary>
        [RTC.Base.Command(Alias = "ExpelNumberOfStudents", Description = "Expels random number of students.", Usage = "Type 'ExpelNumberOfStudents {value} '{shouldDispatchNotifAsString'''' then enter")]
        public static void ExpelNumberOfStudents(int value, string shouldDispatchAsString)
        {
            GameSignals.EXPEL_RANDOM_NUMBER_OF_STUDENTS.Dispatch(new StudentLeaveParameter(value, bool.Parse(shouldDispatchAsString)));
        }


        /// <summary>
        /// Same payload type as ExpelNumberOfStudents, but the second argument is always true and
        /// the signal is FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE.
        /// </summary>
        [RTC.Base.Command(Alias = "FlagNumberOfStudentsToLeave", Description = "Flags a number of random students to leave the school.", Usage = "Type 'FlagNumberOfStudentsToLeave {value}' then enter")]
        public static void FlagNumberOfStudentsToLeave(int value)
        {
            GameSignals.FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE.Dispatch(new StudentLeaveParameter(value, true));
        }

        /// <summary>
        /// Wraps the amount in DeltaPrestige and dispatches it on ADD_PRESTIGE.
        /// </summary>
        [RTC.Base.Command(Alias = "AddPrestige", Description = "Adds prestige.", Usage = "Type 'AddPrestige {amount} then enter")]
        public static void AddPrestige(int amount)
        {
            GameSignals.ADD_PRESTIGE.Dispatch(new DeltaPrestige(amount));
        }

        /// <summary>
        /// Uses the same DeltaPrestige payload as AddPrestige with the amount as typed; only the
        /// signal, SUBTRACT_PRESTIGE, differs, so the amount is not negated here.
        /// </summary>
        [RTC.Base.Command(Alias = "DeductPrestige", Description = "Deducts prestige.", Usage = "Type 'DeductPrestige {amount} then enter")]
        public static void DeductPrestige(int amount)
        {
            GameSignals.SUBTRACT_PRESTIGE.Dispatch(new DeltaPrestige(amount));
        }

        /// <summary>
        /// The day count is dispatched as a bare int rather than in a parameter object.
        /// </summary>
        [RTC.Base.Command(Alias = "StopGarbageCollection", Description = "Stops garbage collection by X number of days", Usage = "Type 'StopGarbageCollection {numberOfDays} then enter")]
        public static void StopGarbageCollection(int numberOfDays)
        {
            GameSignals.STOP_TRASH_COLLECTION_BY_DAYS.Dispatch(numberOfDays);
        }

        /// <summary>
        /// The multiplier is dispatched as a bare float.
        /// </summary>
        [RTC.Base.Command(Alias = "SetGangMemberVisitChanceMultiplier", Description = "Set the gang member visit chance to X", Usage = "Type 'SetGangMemberVisitChanceMultiplier {multiplier} then enter")]
        public static void SetGangMemberVisitChanceMultiplier(float multiplier)
        {
            GameSignals.SET_GANG_MEMBER_VISIT_CHANCE_MULTIPLIER.Dispatch(multiplier);
        }

        /// <summary>
        /// The typed state is dispatched directly as a bool.
        /// </summary>
        [RTC.Base.Command(Alias = "SetFlagVisibility", Description = "Set if the flags should be visible or not.", Usage = "Type 'SetFlagVisibility {state}'")]
        public static void SetFlagVisibility(bool isVisible)
        {
            GameSignals.SET_FLAGS_VISIBILITY.Dispatch(isVisible);
        }

        /// <summary>
        /// Payload-free dispatch of PRINT_SELL_SCHOOL_PRICE.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintSchoolCost", Description = "Prints the current selling price of the school.", Usage = "Type 'PrintSchoolCost'")]
        public static void PrintSchoolCost()
        {
            GameSignals.PRINT_SELL_SCHOOL_PRICE.Dispatch();
        }

        /// <summary>
        /// Passes the count and the department text, as typed, in a FireTeacherInDepartment
        /// payload.
        /// </summary>
        [RTC.Base.Command(Alias = "FireTeacherInDepartment", Description = "Fires number of teachers in department.", Usage = "Type 'FireTeacherInDepartment {number} {department}'")]
        public static void FireTeacherInDepartment(int number, string department)
        {
            GameSignals.FIRE_TEACHER_IN_DEPARTMENT.Dispatch(new FireTeacherInDepartment(number, department));
        }

        /// <summary>
        /// The type text is converted with DelinquencyType.ConvertFromText, and only its Id goes
        /// into the payload together with the count.
        /// </summary>
        [RTC.Base.Command(Alias = "SetDelinquents", Description = "Sets a number of existing students into delinquents", Usage = "Type 'SetDelinquents \"{type}\" {count}'. Values for type are Rowdy, Bully, Truant, Smoker.")]
        public static void SetDelinquents(string type, int count)
        {
            GameSignals.SET_DELINQUENTS.Dispatch(new SetDelinquents(DelinquencyType.ConvertFromText(type).Id, count));
        }

        /// <summary>
        /// Payload-free dispatch of FORCE_DROPOUT_A_STUDENT.
        /// </summary>
        [RTC.Base.Command(Alias = "ForceDropOut", Description = "Forces a student to dropout because of a random cause", Usage = "Type 'ForceDropOut'.")]
        public static void ForceDropOut()
        {
            GameSignals.FORCE_DROPOUT_A_STUDENT.Dispatch();
        }

        /// <summary>
        /// Payload-free dispatch of PRINT_SCENARIO_IDS.
        /// </summary>
        [RTC.Base.Command(Alias = "PrintScenarioIds", Description = "Prints scenario IDs that can be used for scenario related commands", Usage = "Type 'PrintScenarioIds' then press Enter.")]
        public static void PrintScenarioIds()
        {
            GameSignals.PRINT_SCENARIO_IDS.Dispatch();
        }

        /// <summary>
        /// Clears the signal's parameters, stores the id under "ScenarioId" and dispatches. The log
        /// line is written unconditionally after Dispatch returns, so it does not confirm the id
        /// was known.
        /// </summary>
        [RTC.Base.Command(Alias = "MarkScenarioCompleted", Description = "Marks the scenario with the specified ID as completed", Usage = "Type 'MarkScenarioCompleted \"<Scenario ID>\"' then press Enter.")]
        public static void MarkScenarioCompleted(string scenarioId)
        {
            Signal signal = GameSignals.MARK_SCENARIO_COMPLETED;
            signal.ClearParameters();
            signal.AddParameter("ScenarioId", scenarioId);

            signal.Dispatch();
            Debug.Log("Marked completed: " + scenarioId);
        }

        /// <summary>
        /// Mirror of MarkScenarioCompleted on MARK_SCENARIO_INCOMPLETE, with the same key and the
        /// same unconditional log.
        /// </summary>
        [RTC.Base.Command(Alias = "MarkScenarioIncomplete", Description = "Marks the scenario with the specified ID as incomplete", Usage = "Type 'MarkScenarioIncomplete \"<Scenario ID>\"' then press Enter.")]
        public static void MarkScenarioIncomplete(string scenarioId)
        {
            Signal signal = GameSignals.MARK_SCENARIO_INCOMPLETE;
            signal.ClearParameters();
            signal.AddParameter("ScenarioId", scenarioId);

            signal.Dispatch();
            Debug.Log("Marked incomplete: " + scenarioId);
        }
    }

    /// <summary>
    /// When placed on an active scene object, its Awake sets the console's type provider; assigning
    /// Types replaces any provider set before.
    /// </summary>
    public class ConsoleCommandsInstaller : MonoBehaviour
    {
        private void Awake()
        {
            // Registers the console commands with RTConsole.
            RTConsole.Instance.Types = new ConsoleCommandsProvider();
        }
    }

    /// <summary>
    /// Gives the console a one-item array holding the ConsoleCommands type, the class whose
    /// attributed methods above are the commands.
    /// </summary>
    public class ConsoleCommandsProvider : ITypesProvider
    {
        public Type[] GetTypes()
        {
            return typeof(ConsoleCommands).ToOneItemArray();
        }
    }
}
#pragma warning restore 0067
