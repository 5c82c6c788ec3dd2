/*
 * Builds the scene objects and the event data for staff, learning, needs, object durability and
 * student events. Load creates a root that holds two things: the special principal handler, filled
 * with three entries made by Principal, and a staff build menu whose single button gets a
 * StaffBuildSelector wired to its toggle, icon, tooltip and portrait, initialised once everything
 * is switched on. Events and MoreEvents are lazy iterators that EventsScene.EventsPool drains into
 * the shared pool, building each event and option through EventsScene.Event and
 * EventsScene.Option. WithRequirements, Learning, Int and Text are small builders that fill
 * requirement and option fields by name.
 */
using System.Collections.Generic;
using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The events' pieces on staff, learning, needs, durability and students: the durability's
    /// owner, the special principal's owner with the kinds of principal, the build menu's staff
    /// button for the special principal, and the events of the pool whose options carry them.
    /// </summary>
    public static class EventPiecesScene
    {
        /// <summary>
        /// Integer ids for the events built below, running from 201 to 218. They stay clear of the
        /// ids that EventsScene uses for its own three events (93, 94 and 1), so no two events in
        /// the pool share an intId.
        /// </summary>
        public const int STUDENT_FEES = 201;
        public const int STAFF_REVIEW = 202;
        public const int STUDY_WEEK = 203;
        public const int CAMPUS_FAIR = 204;
        public const int POWER_SURGE = 205;
        public const int SCHOOL_VISIT = 206;
        public const int FLU_SEASON = 207;
        public const int UTILITY_BILLS = 208;
        public const int STRAY_DOG = 209;
        public const int BAD_CROWD = 210;
        public const int PARENTS_COMPLAIN = 211;
        public const int SPONSOR = 212;
        public const int SCHOOL_CALENDAR = 213;
        public const int BUDGET_AND_CAMPUS = 214;
        public const int REVIEW_BOARD = 215;
        public const int RESEARCH_GRANT = 216;
        public const int MAINTENANCE = 217;
        public const int BUDGET_CUTS = 218;

        public static GameObject Load()
        {
            // The handler and the menu are parented to this root, so their own SetActive calls
            // only take effect in the hierarchy once the root is activated near the end of Load.
            var root = Scene.Create("EventPieces");
            var principals = Scene.Create("SpecialPrincipalHandler", root.transform);
            // The three entries differ in which art fields they fill. Regular names body, head and
            // face sets, Strict names only a body set, and Celebrity names only an image id; the
            // fields each one leaves out stay null.
            Scene.Add<SpecialPrincipalHandler>(principals, "principals", new[] {
                Principal("Regular", null, "PrincipalMaleBody", "TeacherMaleHead", "GenericMaleFace"),
                Principal("Strict", null, "PrincipalFemaleBodyDown", null, null),
                Principal("Celebrity", "CelebrityPrincipal", null, null, null) });
            principals.SetActive(true);

            // The build menu's staff category, with the special principal's button.
            var menu = Scene.Create("StaffBuildMenu", root.transform);
            // The button carries the Toggle and the tooltip dispatcher itself, and its icon is the
            // RawImage child named Icon. The portrait is a separate child whose Body, Head and
            // Face images feed the CharacterUiPortrait.
            var button = Scene.Create("SpecialPrincipalButton", menu.transform);
            var portrait = Scene.Create("Portrait", button.transform);
            var selector = Scene.Add<StaffBuildSelector>(button,
                "toggle", Scene.Add<Toggle>(button),
                "selectorRawImage", Scene.Child<RawImage>(button, "Icon"),
                "tooltipDispatcher", Scene.Add<PointerFollowingTooltipDispatcher>(button),
                "characterUiPortrait", Scene.Add<CharacterUiPortrait>(portrait,
                    "body", Scene.Child<Image>(portrait, "Body"),
                    "head", Scene.Child<Image>(portrait, "Head"),
                    "face", Scene.Child<Image>(portrait, "Face")));
            // Button, menu and root are switched on in that order, all before Init below, so the
            // selector is live in the hierarchy when it is initialised with the ToggleGroup added
            // to the menu.
            button.SetActive(true);
            menu.SetActive(true);
            root.SetActive(true);
            // The build menu makes its buttons from its entries as it opens.
            selector.Init(new BuildSelectorObject("Principal", "HireStaff", "HirePrincipal", "SpecialPrincipal"), menu.AddComponent<ToggleGroup>());
            return root;
        }

        /// <summary>
        /// Fills a fresh SpecialPrincipalItem field by field through Engine.SetField. The name
        /// strings must match the item's serialized field names, since the compiler does not check
        /// them.
        /// </summary>
        private static SpecialPrincipalItem Principal(string name, string imageId, string bodySetId, string headId, string faceSetId)
        {
            var item = new SpecialPrincipalItem();
            Engine.SetField(item, "principalName", name);
            Engine.SetField(item, "imageId", imageId);
            Engine.SetField(item, "bodySetId", bodySetId);
            Engine.SetField(item, "headId", headId);
            Engine.SetField(item, "faceSetId", faceSetId);
            return item;
        }

        /// <summary>
        /// The events whose options carry these pieces; each asks for students or a principal,
        /// so none can happen at the start.
        /// </summary>
        public static IEnumerable<GameEvent.EventData> Events()
        {
            // Holds a single requirement, at least one student. The list is built once and the
            // same instance is passed to every student-gated event of this iterator: StudentFees,
            // StudyWeek, CampusFair, SchoolVisit and FluSeason.
            var hasStudents = new List<GameEvent.Requirement> { new IsStudentCountGreaterThanOrEqual { valueToCompare = new NamedInt("valueToCompare", 1) } };
            // ChargeFieldTripFee carries a per-student funds cost of 50 and a per-student funds
            // gain of 80, while PayFieldTrip carries only a per-student deduction of 20.
            // WaiveTheFees carries two student-count requirements: equal to 1 and at most 10.
            yield return EventsScene.Event(STUDENT_FEES, "StudentFees", true, hasStudents,
                EventsScene.Option("ChargeFieldTripFee", 100, EventsScene.Costs(new FundsPerStudentCost { fundsAmount = Int("fundsAmount", 50) }), EventsScene.Effects(new AddFundsPerStudent { fundsAmount = Int("fundsAmount", 80) })),
                EventsScene.Option("PayFieldTrip", 100, EventsScene.Costs(), EventsScene.Effects(new DeductFundsPerStudent { fundsAmount = Int("fundsAmount", 20) })),
                WithRequirements(EventsScene.Option("WaiveTheFees", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new IsStudentCountEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new IsStudentCountLesserThanOrEqual { valueToCompare = Int("valueToCompare", 10) }));
            // Gated by having at least one Principal on staff rather than by students.
            // HireAccountants lists two costs for the same two accountants, one in funds per hire
            // and one for the hiring itself. The lawyer requirements of TradeAccountantForLawyer
            // (at most 0) and Downsize (exactly 1) can never hold together, and with two or more
            // lawyers neither holds.
            yield return EventsScene.Event(STAFF_REVIEW, "StaffReview", true,
                new List<GameEvent.Requirement> { new HasStaffGreaterThanOrEqual { staffType = Text("staffType", "Principal"), valueToCompare = Int("valueToCompare", 1) } },
                EventsScene.Option("HireAccountants", 100, EventsScene.Costs(
                    new FundsPerStaffHiringCost { staffTypeId = Text("staffTypeId", "Accountant"), hireCount = Int("hireCount", 2) },
                    new HireStaffCost { staffTypeId = Text("staffTypeId", "Accountant"), hireCount = Int("hireCount", 2) }), EventsScene.Effects()),
                WithRequirements(EventsScene.Option("TradeAccountantForLawyer", 100, EventsScene.Costs(
                    new RemoveStaffCost { staffTypeId = Text("staffTypeId", "Accountant"), removeCount = Int("removeCount", 1) },
                    new HireStaffCost { staffTypeId = Text("staffTypeId", "Lawyer"), hireCount = Int("hireCount", 1) }), EventsScene.Effects()),
                    new HasStaffLesserThanOrEqual { staffType = Text("staffType", "Lawyer"), valueToCompare = Int("valueToCompare", 0) }),
                WithRequirements(EventsScene.Option("Downsize", 100, EventsScene.Costs(new StaffCost { staffTypeId = Text("staffTypeId", "Accountant"), removeCount = Int("removeCount", 1) }),
                    EventsScene.Effects(new RemoveStaff { staffTypeId = Text("staffTypeId", "Lawyer"), removeCount = Int("removeCount", 1), descriptionTextId = Text("descriptionTextId", "Effect.LawyersLeave") })),
                    new HasStaffEqualTo { staffType = Text("staffType", "Lawyer"), valueToCompare = Int("valueToCompare", 1) }));
            // StudyCamp and SportsFestival mirror each other on the same targets, Math for all
            // students and Science for year level 1. One adds 10 and 5, the other deducts 4 and 2.
            yield return EventsScene.Event(STUDY_WEEK, "StudyWeek", true, hasStudents,
                EventsScene.Option("StudyCamp", 100, EventsScene.Costs(), EventsScene.Effects(
                    new AddLearningToAllStudents { subject = Text("subject", "Math"), amount = Int("amount", 10) },
                    new AddLearningToYearLevel { subject = Text("subject", "Science"), amount = Int("amount", 5), yearLevel = Int("yearLevel", 1) })),
                EventsScene.Option("SportsFestival", 100, EventsScene.Costs(), EventsScene.Effects(
                    new DeductLearningToAllStudents { subject = Text("subject", "Math"), amount = Int("amount", 4) },
                    new DeductLearningToYearLevel { subject = Text("subject", "Science"), amount = Int("amount", 2), yearLevel = Int("yearLevel", 1) })),
                // The whole school's averages carry a real year level too: their text names it.
                WithRequirements(EventsScene.Option("HonorRoll", 100, EventsScene.Costs(), EventsScene.Effects()),
                    Learning(new HasAverageLearningPointsGreaterThanOrEqual(), "Math", true, 4, 10),
                    Learning(new HasAverageLearningPointsLesserThanOrEqual(), "Science", false, 1, 50),
                    Learning(new HasAverageLearningPointsEqualTo(), "History", true, 4, 0)));
            // Works on needs rather than learning. ExamCram takes 30 Energy from every student and
            // 10 Fun from year level 1, and FunFair gives back 20 and 5 on the same needs.
            yield return EventsScene.Event(CAMPUS_FAIR, "CampusFair", true, hasStudents,
                EventsScene.Option("ExamCram", 100, EventsScene.Costs(), EventsScene.Effects(
                    new DeductNeedToAllStudents { need = Text("need", "Energy"), amount = Int("amount", 30) },
                    new DeductNeedToYearLevel { need = Text("need", "Fun"), amount = Int("amount", 10), yearLevel = Int("yearLevel", 1) })),
                EventsScene.Option("FunFair", 100, EventsScene.Costs(), EventsScene.Effects(
                    new AddNeedToAllStudents { need = Text("need", "Energy"), amount = Int("amount", 20) },
                    new AddNeedToYearLevel { need = Text("need", "Fun"), amount = Int("amount", 5), yearLevel = Int("yearLevel", 1) })));
            // The only event in this iterator gated on an object rather than on students: it needs
            // a Fax. UnplugTheOffice names its targets as one comma-separated string, Fax and
            // Computer, with a count of 1, and RideItOut breaks 2 random objects. CallTheRepairman
            // costs 500 funds for 1 prestige and needs at least 2 broken objects.
            yield return EventsScene.Event(POWER_SURGE, "PowerSurge", true,
                new List<GameEvent.Requirement> { new HasObjectEventRequirement { objectId = Text("objectId", "Fax") } },
                EventsScene.Option("UnplugTheOffice", 100, EventsScene.Costs(), EventsScene.Effects(
                    new BreakSpecificObjects { objectsToDestroy = Text("objectsToDestroy", "Fax,Computer"), count = Int("count", 1), textId = Text("textId", "Effect.OfficeObjectsBreak") })),
                EventsScene.Option("RideItOut", 100, EventsScene.Costs(), EventsScene.Effects(
                    new BreakRandomObjects { count = Int("count", 2), customTextId = Text("customTextId", "") })),
                WithRequirements(EventsScene.Option("CallTheRepairman", 100, EventsScene.Costs(new FundsCost { amount = Int("amount", 500) }), EventsScene.Effects(new AddPrestige { amount = Int("amount", 1) })),
                    new HasBrokenObjectsGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 2) }));
            // Each option has a requirement of its own: a Strict principal, a male student, or a
            // Math teacher with knowledge of at least 1. The prestige gained falls from 3 to 2 to
            // 1 in that order. Strict matches one of the principal names given in Load.
            yield return EventsScene.Event(SCHOOL_VISIT, "SchoolVisit", true, hasStudents,
                WithRequirements(EventsScene.Option("StrictWelcome", 100, EventsScene.Costs(), EventsScene.Effects(new AddPrestige { amount = Int("amount", 3) })),
                    new HasPrincipalType { principalType = Text("principalType", "Strict") }),
                WithRequirements(EventsScene.Option("BoysTeamShow", 100, EventsScene.Costs(), EventsScene.Effects(new AddPrestige { amount = Int("amount", 2) })),
                    new HasMaleStudent()),
                WithRequirements(EventsScene.Option("MathDemonstration", 100, EventsScene.Costs(), EventsScene.Effects(new AddPrestige { amount = Int("amount", 1) })),
                    new HasTeacherWithKnowledgeGreaterThanOrEqual { subject = Text("subject", "Math"), valueToCompare = Int("valueToCompare", 1) }));
            // SkipTheFluShots makes 3 students sick as its only effect.
            yield return EventsScene.Event(FLU_SEASON, "FluSeason", true, hasStudents,
                EventsScene.Option("SkipTheFluShots", 100, EventsScene.Costs(), EventsScene.Effects(new StudentsWillGetSick { sickCount = Int("sickCount", 3), customTextId = Text("customTextId", "") })),
                // Nothing in the game cures the sick: never available.
                WithRequirements(EventsScene.Option("VaccinateEveryone", 100, EventsScene.Costs(), EventsScene.Effects()), new CantBeMet()));
        }

        /// <summary>
        /// The events whose options carry the remaining effects, costs and requirements, one
        /// option each where they belong together; as the others, each asks for students.
        /// </summary>
        public static IEnumerable<GameEvent.EventData> MoreEvents()
        {
            // Holds the same single requirement as hasStudents in Events, at least one student. It
            // is built again here and the one instance is shared by every event this iterator
            // yields.
            var none = new List<GameEvent.Requirement> { new IsStudentCountGreaterThanOrEqual { valueToCompare = new NamedInt("valueToCompare", 1) } };
            // The three options use the same three bases: per Fax, per electric object and per
            // water object. ClaimTheRebate adds 100, 10 and 10 as effects, PayTheAudit charges 50,
            // 5 and 5 as costs, and PayTheFines deducts 20, 5 and 5 as effects plus a flat 100.
            yield return EventsScene.Event(UTILITY_BILLS, "UtilityBills", true, none,
                EventsScene.Option("ClaimTheRebate", 100, EventsScene.Costs(), EventsScene.Effects(
                    new AddFundsPerObject { objectName = Text("objectName", "Fax"), fundsAmount = Int("fundsAmount", 100) },
                    new AddFundsPerElectricObject { fundsAmount = Int("fundsAmount", 10) },
                    new AddFundsPerWaterObject { fundsAmount = Int("fundsAmount", 10) })),
                EventsScene.Option("PayTheAudit", 100, EventsScene.Costs(
                    new FundsPerObjectCost { objectName = Text("objectName", "Fax"), fundsAmount = Int("fundsAmount", 50) },
                    new FundsPerElectrictObjectCost { fundsAmount = Int("fundsAmount", 5) },
                    new FundsPerWaterObjectCost { fundsAmount = Int("fundsAmount", 5) }), EventsScene.Effects()),
                EventsScene.Option("PayTheFines", 100, EventsScene.Costs(), EventsScene.Effects(
                    new DeductFundsPerObject { objectName = Text("objectName", "Fax"), fundsAmount = Int("fundsAmount", 20) },
                    new DeductFundsPerElectricObject { fundsAmount = Int("fundsAmount", 5) },
                    new DeductFundsPerWaterObject { fundsAmount = Int("fundsAmount", 5) },
                    new DeductFunds { amount = Int("amount", 100) })));
            // AdoptTheDog needs HasNoPet before it creates a random pet, while GiveThePetAway
            // carries no requirement of its own.
            yield return EventsScene.Event(STRAY_DOG, "StrayDog", true, none,
                WithRequirements(EventsScene.Option("AdoptTheDog", 100, EventsScene.Costs(), EventsScene.Effects(new CreateRandomPet())), new HasNoPet()),
                EventsScene.Option("GiveThePetAway", 100, EventsScene.Costs(), EventsScene.Effects(new RemovePet())));
            // LookAway turns one student into each of four kinds: bully, rowdy, smoker and truant.
            // BlameTheBoys limits its single truant to the Male gender.
            yield return EventsScene.Event(BAD_CROWD, "BadCrowd", true, none,
                EventsScene.Option("LookAway", 100, EventsScene.Costs(), EventsScene.Effects(
                    new StudentsBecomeBullies { studentCount = Int("studentCount", 1) },
                    new StudentsBecomeRowdy { studentCount = Int("studentCount", 1) },
                    new StudentsBecomeSmokers { studentCount = Int("studentCount", 1) },
                    new StudentsBecomeTruants { studentCount = Int("studentCount", 1) })),
                EventsScene.Option("BlameTheBoys", 100, EventsScene.Costs(), EventsScene.Effects(
                    new StudentsWithGenderBecomeTruants { studentCount = Int("studentCount", 1), gender = Text("gender", "Male") })));
            // LetThemGo has one student leave and one Female student leave, as two separate
            // effects. MakeAnExample pays by expelling one student as a cost and then skips trash
            // pickup for 2 days.
            yield return EventsScene.Event(PARENTS_COMPLAIN, "ParentsComplain", true, none,
                EventsScene.Option("LetThemGo", 100, EventsScene.Costs(), EventsScene.Effects(
                    new StudentsWillLeave { studentCount = Int("studentCount", 1) },
                    new StudentsWithGenderWillLeave { studentCount = Int("studentCount", 1), gender = Text("gender", "Female") })),
                EventsScene.Option("ExpelTheTroublemakers", 100, EventsScene.Costs(), EventsScene.Effects(
                    new ExpelRandomStudents { studentCount = Int("studentCount", 1), gender = Text("gender", "") })),
                EventsScene.Option("MakeAnExample", 100, EventsScene.Costs(new ExpelStudentsCost { studentCount = Int("studentCount", 1) }), EventsScene.Effects(
                    new SkipTrashPickup { numberOfDays = Int("numberOfDays", 2) })));
            // AcceptTheFountain does all its work through costs: it places a Fountain at x 30, y
            // 30 and gains 1000 funds and 2 prestige. CutAMathTeacher is offered under
            // CanRemoveTeachers with the same count of 1 that it removes. HireSecurity is the only
            // option in the document with float amounts, 0.5 as a cost and 0.25 as an effect.
            yield return EventsScene.Event(SPONSOR, "Sponsor", true, none,
                EventsScene.Option("AcceptTheFountain", 100, EventsScene.Costs(
                    new AddObjectCost { objectId = Text("objectId", "Fountain"), xPosition = Int("xPosition", 30), yPosition = Int("yPosition", 30) },
                    new FundsGainCost { amount = Int("amount", 1000) },
                    new PrestigeGainCost { amount = Int("amount", 2) }), EventsScene.Effects()),
                WithRequirements(EventsScene.Option("CutAMathTeacher", 100, EventsScene.Costs(
                    new RemoveTeacherInDepartment { department = Text("department", "Math"), removeCount = Int("removeCount", 1) }), EventsScene.Effects()),
                    new CanRemoveTeachers { count = Int("count", 1) }),
                // Gang members are not in the game's sources: their visit chance ends at its signal.
                EventsScene.Option("HireSecurity", 100, EventsScene.Costs(new ReduceGoonsVisitChanceCost { amount = new NamedFloat("amount", 0.5f) }),
                    EventsScene.Effects(new ReduceGoonsVisitChance { amount = new NamedFloat("amount", 0.25f) })));
            // Both options test only the clock. MorningAssembly needs an hour from 6 to 12, with
            // day and school year at least 1. FirstDayParade needs hour 8 of day 1 in school year
            // 1; its at-most-5 and at-most-1 bounds already hold whenever those equalities do.
            yield return EventsScene.Event(SCHOOL_CALENDAR, "SchoolCalendar", true, none,
                WithRequirements(EventsScene.Option("MorningAssembly", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new IsHourGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 6) },
                    new IsHourLesserThanOrEqual { valueToCompare = Int("valueToCompare", 12) },
                    new IsDayGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 1) },
                    new IsSchoolYearGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 1) }),
                WithRequirements(EventsScene.Option("FirstDayParade", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new IsHourEqualTo { valueToCompare = Int("valueToCompare", 8) },
                    new IsDayEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new IsDayLesserThanOrEqual { valueToCompare = Int("valueToCompare", 5) },
                    new IsSchoolYearEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new IsSchoolYearLesserThanOrEqual { valueToCompare = Int("valueToCompare", 1) }));
            // BudgetReview and CleanUpDay each stack a lower bound, an upper bound and an equality
            // on one measure, and the equality lies inside the bounds, so each reduces to it:
            // funds of exactly 50000 and dirt of exactly 1. CampusTour instead tests three
            // different zone types: at least 1 office, at most 4 classrooms and no library.
            yield return EventsScene.Event(BUDGET_AND_CAMPUS, "BudgetAndCampus", true, none,
                WithRequirements(EventsScene.Option("BudgetReview", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new HasFundsGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 10000) },
                    new HasFundsLesserThanOrEqual { valueToCompare = Int("valueToCompare", 100000) },
                    new HasFundsEqualTo { valueToCompare = Int("valueToCompare", 50000) }),
                WithRequirements(EventsScene.Option("CampusTour", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new HasZonesGreaterThanOrEqual { zoneType = Text("zoneType", "OfficeZone"), valueToCompare = Int("valueToCompare", 1) },
                    new HasZonesLesserThanOrEqual { zoneType = Text("zoneType", "ClassroomZone"), valueToCompare = Int("valueToCompare", 4) },
                    new HasZonesEqualTo { zoneType = Text("zoneType", "LibraryZone"), valueToCompare = Int("valueToCompare", 0) }),
                WithRequirements(EventsScene.Option("CleanUpDay", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new HasDirtCountGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 1) },
                    new HasDirtCountLesserThanOrEqual { valueToCompare = Int("valueToCompare", 100) },
                    new HasDirtCountEqualTo { valueToCompare = Int("valueToCompare", 1) }));
            // ShowTheReportCard needs an A in all four grades. ShowTheRankings pins the player to
            // rank 1 and the rival to rank 2, and its other four rank bounds allow both.
            // ShowTheDisciplineRecord comes down to exactly 1 delinquent, which its other two
            // bounds also allow.
            yield return EventsScene.Event(REVIEW_BOARD, "ReviewBoard", true, none,
                WithRequirements(EventsScene.Option("ShowTheReportCard", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new IsCleanlinessGradeEqualTo { gradeToCompare = Text("gradeToCompare", "A") },
                    new IsDelinquencyGradeEqualTo { gradeToCompare = Text("gradeToCompare", "A") },
                    new IsGraduatePedigreeGradeEqualTo { gradeToCompare = Text("gradeToCompare", "A") },
                    new IsPassingRateGradeEqualTo { gradeToCompare = Text("gradeToCompare", "A") }),
                WithRequirements(EventsScene.Option("ShowTheRankings", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new IsPlayerRankEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new IsPlayerRankGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 1) },
                    new IsPlayerRankLesserThanOrEqual { valueToCompare = Int("valueToCompare", 3) },
                    new IsRivalRankEqualTo { valueToCompare = Int("valueToCompare", 2) },
                    new IsRivalRankGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 1) },
                    new IsRivalRankLesserThanOrEqual { valueToCompare = Int("valueToCompare", 3) }),
                WithRequirements(EventsScene.Option("ShowTheDisciplineRecord", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new IsDelinquentsEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new IsDelinquentsGreaterThanOrEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new IsDelinquentsLesserThanOrEqualTo { valueToCompare = Int("valueToCompare", 2) }));
            // Both options test the same Counseling research category; one asks for it locked and
            // the other for it unlocked.
            yield return EventsScene.Event(RESEARCH_GRANT, "ResearchGrant", true, none,
                WithRequirements(EventsScene.Option("StartCounseling", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new ResearchLocked { researchCategory = Text("researchCategory", "Counseling") }),
                WithRequirements(EventsScene.Option("ExpandCounseling", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new ResearchUnlocked { researchCategory = Text("researchCategory", "Counseling") }));
            // ServiceTheWornObjects needs at least one almost broken object. PassTheInspection and
            // ReplaceTheBrokenOne both need none almost broken and differ only in the broken
            // count, 0 against exactly 1, so neither can hold together with ServiceTheWornObjects.
            yield return EventsScene.Event(MAINTENANCE, "Maintenance", true, none,
                WithRequirements(EventsScene.Option("ServiceTheWornObjects", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new HasAlmostBrokenObjectsGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 1) }),
                WithRequirements(EventsScene.Option("PassTheInspection", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new HasAlmostBrokenObjectsLesserThanOrEqual { valueToCompare = Int("valueToCompare", 0) },
                    new HasBrokenObjectsLesserThanOrEqual { valueToCompare = Int("valueToCompare", 0) }),
                WithRequirements(EventsScene.Option("ReplaceTheBrokenOne", 100, EventsScene.Costs(), EventsScene.Effects()),
                    new HasBrokenObjectsEqualTo { valueToCompare = Int("valueToCompare", 1) },
                    new HasAlmostBrokenObjectsEqualTo { valueToCompare = Int("valueToCompare", 0) }));
            // The staff hired by count and the counselors, removed at random through their kind's signal.
            yield return EventsScene.Event(BUDGET_CUTS, "BudgetCuts", true, none,
                EventsScene.Option("CutTheClinicAndCounseling", 100, EventsScene.Costs(
                    new RemoveStaffCost { staffTypeId = Text("staffTypeId", "Nurse"), removeCount = Int("removeCount", 2) },
                    new StaffCost { staffTypeId = Text("staffTypeId", "Counselor"), removeCount = Int("removeCount", 1) }), EventsScene.Effects()),
                EventsScene.Option("CutTheSupportStaff", 100, EventsScene.Costs(), EventsScene.Effects(
                    new RemoveStaff { staffTypeId = Text("staffTypeId", "Worker"), removeCount = Int("removeCount", 1), descriptionTextId = Text("descriptionTextId", "Effect.WorkersLeave") },
                    new RemoveStaff { staffTypeId = Text("staffTypeId", "Cook"), removeCount = Int("removeCount", 1), descriptionTextId = Text("descriptionTextId", "Effect.CooksLeave") },
                    new RemoveStaff { staffTypeId = Text("staffTypeId", "Janitor"), removeCount = Int("removeCount", 1), descriptionTextId = Text("descriptionTextId", "Effect.JanitorsLeave") },
                    new RemoveStaff { staffTypeId = Text("staffTypeId", "Monitor"), removeCount = Int("removeCount", 1), descriptionTextId = Text("descriptionTextId", "Effect.MonitorsLeave") })));
        }

        /// <summary>An average learning requirement in the subject, of the year level (1 to 4) or of every one.</summary>
        private static GameEvent.Requirement Learning(HasAverageLearningPointsComparison requirement, string subject, bool allYearLevel, int yearLevel, int value)
        {
            // Takes the shared comparison type, so one helper serves the greater-or-equal,
            // lesser-or-equal and equal-to kinds. For example, Learning(new
            // HasAverageLearningPointsLesserThanOrEqual(), "Science", false, 1, 50) sets subject
            // Science, allYearLevel false, yearLevel 1 and valueToCompare 50 on the object it was
            // given, and returns that same object.
            requirement.subject = Text("subject", subject);
            requirement.allYearLevel = new NamedBool("allYearLevel", allYearLevel);
            requirement.yearLevel = Int("yearLevel", yearLevel);
            requirement.valueToCompare = Int("valueToCompare", value);
            return requirement;
        }

        /// <summary>
        /// Replaces the option's requirements field with a new list of the given requirements and
        /// hands back the same option, so it can wrap an Option call inline. Called with no
        /// requirements, it writes an empty list. It is internal so that EventsScene can gate its
        /// own options the same way.
        /// </summary>
        internal static GameEvent.OptionData WithRequirements(GameEvent.OptionData option, params GameEvent.Requirement[] requirements)
        {
            Engine.SetField(option, "requirements", new List<GameEvent.Requirement>(requirements));
            return option;
        }

        /// <summary>
        /// Int and Text pair each value with the name of the field it is assigned to, so the first
        /// argument repeats that field's name, as in Int("count", 2) for a count field.
        /// </summary>
        private static NamedInt Int(string name, int value) => new NamedInt(name, value);

        private static NamedString Text(string name, string value) => new NamedString(name, value);
    }
}
