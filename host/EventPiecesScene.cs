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
        public const int STUDENT_FEES = 201;
        public const int STAFF_REVIEW = 202;
        public const int STUDY_WEEK = 203;
        public const int CAMPUS_FAIR = 204;
        public const int POWER_SURGE = 205;
        public const int SCHOOL_VISIT = 206;
        public const int FLU_SEASON = 207;

        public static GameObject Load()
        {
            var root = Scene.Create("EventPieces");
            var principals = Scene.Create("SpecialPrincipalHandler", root.transform);
            Scene.Add<SpecialPrincipalHandler>(principals, "principals", new[] {
                Principal("Regular", null, "PrincipalMaleBody", "TeacherMaleHead", "GenericMaleFace"),
                Principal("Strict", null, "PrincipalFemaleBodyDown", null, null),
                Principal("Celebrity", "CelebrityPrincipal", null, null, null) });
            principals.SetActive(true);

            // The build menu's staff category, with the special principal's button.
            var menu = Scene.Create("StaffBuildMenu", root.transform);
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
            button.SetActive(true);
            menu.SetActive(true);
            root.SetActive(true);
            // The build menu makes its buttons from its entries as it opens.
            selector.Init(new BuildSelectorObject("Principal", "HireStaff", "HirePrincipal", "SpecialPrincipal"), menu.AddComponent<ToggleGroup>());
            return root;
        }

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
            var hasStudents = new List<GameEvent.Requirement> { new IsStudentCountGreaterThanOrEqual { valueToCompare = new NamedInt("valueToCompare", 1) } };
            yield return EventsScene.Event(STUDENT_FEES, "StudentFees", true, hasStudents,
                EventsScene.Option("ChargeFieldTripFee", 100, EventsScene.Costs(new FundsPerStudentCost { fundsAmount = Int("fundsAmount", 50) }), EventsScene.Effects(new AddFundsPerStudent { fundsAmount = Int("fundsAmount", 80) })),
                EventsScene.Option("PayFieldTrip", 100, EventsScene.Costs(), EventsScene.Effects(new DeductFundsPerStudent { fundsAmount = Int("fundsAmount", 20) })));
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
            yield return EventsScene.Event(STUDY_WEEK, "StudyWeek", true, hasStudents,
                EventsScene.Option("StudyCamp", 100, EventsScene.Costs(), EventsScene.Effects(
                    new AddLearningToAllStudents { subject = Text("subject", "Math"), amount = Int("amount", 10) },
                    new AddLearningToYearLevel { subject = Text("subject", "Science"), amount = Int("amount", 5), yearLevel = Int("yearLevel", 1) })),
                EventsScene.Option("SportsFestival", 100, EventsScene.Costs(), EventsScene.Effects(
                    new DeductLearningToAllStudents { subject = Text("subject", "Math"), amount = Int("amount", 4) },
                    new DeductLearningToYearLevel { subject = Text("subject", "Science"), amount = Int("amount", 2), yearLevel = Int("yearLevel", 1) })));
            yield return EventsScene.Event(CAMPUS_FAIR, "CampusFair", true, hasStudents,
                EventsScene.Option("ExamCram", 100, EventsScene.Costs(), EventsScene.Effects(
                    new DeductNeedToAllStudents { need = Text("need", "Energy"), amount = Int("amount", 30) },
                    new DeductNeedToYearLevel { need = Text("need", "Fun"), amount = Int("amount", 10), yearLevel = Int("yearLevel", 1) })),
                EventsScene.Option("FunFair", 100, EventsScene.Costs(), EventsScene.Effects(
                    new AddNeedToAllStudents { need = Text("need", "Energy"), amount = Int("amount", 20) },
                    new AddNeedToYearLevel { need = Text("need", "Fun"), amount = Int("amount", 5), yearLevel = Int("yearLevel", 1) })));
            yield return EventsScene.Event(POWER_SURGE, "PowerSurge", true,
                new List<GameEvent.Requirement> { new HasObjectEventRequirement { objectId = Text("objectId", "Fax") } },
                EventsScene.Option("UnplugTheOffice", 100, EventsScene.Costs(), EventsScene.Effects(
                    new BreakSpecificObjects { objectsToDestroy = Text("objectsToDestroy", "Fax,Computer"), count = Int("count", 1), textId = Text("textId", "Effect.OfficeObjectsBreak") })),
                EventsScene.Option("RideItOut", 100, EventsScene.Costs(), EventsScene.Effects(
                    new BreakRandomObjects { count = Int("count", 2), customTextId = Text("customTextId", "") })),
                WithRequirements(EventsScene.Option("CallTheRepairman", 100, EventsScene.Costs(new FundsCost { amount = Int("amount", 500) }), EventsScene.Effects(new AddPrestige { amount = Int("amount", 1) })),
                    new HasBrokenObjectsGreaterThanOrEqual { valueToCompare = Int("valueToCompare", 2) }));
            yield return EventsScene.Event(SCHOOL_VISIT, "SchoolVisit", true, hasStudents,
                WithRequirements(EventsScene.Option("StrictWelcome", 100, EventsScene.Costs(), EventsScene.Effects(new AddPrestige { amount = Int("amount", 3) })),
                    new HasPrincipalType { principalType = Text("principalType", "Strict") }),
                WithRequirements(EventsScene.Option("BoysTeamShow", 100, EventsScene.Costs(), EventsScene.Effects(new AddPrestige { amount = Int("amount", 2) })),
                    new HasMaleStudent()),
                WithRequirements(EventsScene.Option("MathDemonstration", 100, EventsScene.Costs(), EventsScene.Effects(new AddPrestige { amount = Int("amount", 1) })),
                    new HasTeacherWithKnowledgeGreaterThanOrEqual { subject = Text("subject", "Math"), valueToCompare = Int("valueToCompare", 1) }));
            yield return EventsScene.Event(FLU_SEASON, "FluSeason", true, hasStudents,
                EventsScene.Option("SkipTheFluShots", 100, EventsScene.Costs(), EventsScene.Effects(new StudentsWillGetSick { sickCount = Int("sickCount", 3), customTextId = Text("customTextId", "") })));
        }

        private static GameEvent.OptionData WithRequirements(GameEvent.OptionData option, params GameEvent.Requirement[] requirements)
        {
            Engine.SetField(option, "requirements", new List<GameEvent.Requirement>(requirements));
            return option;
        }

        private static NamedInt Int(string name, int value) => new NamedInt(name, value);

        private static NamedString Text(string name, string value) => new NamedString(name, value);
    }
}
