/*
 * Builds the students' part of the scene under a "Students" root and returns that root. The root
 * holds one "StudentManager" object with the student, classroom, packed-texture, delinquency and
 * visual-effects managers, plus one object per UI panel. Load wires each manager and panel first,
 * then switches them on with SetActive(true). Components get their fields through Scene.Add as
 * name/value pairs, widgets are found by name with Scene.Child, and buttons and fields call
 * handler methods named by string through persistent listeners. The static arrays are shared
 * across the file: YEAR_LEVELS sets the row count and widget suffixes of each per-level panel, and
 * NEEDS names both a student's needs and the profile's need bars.
 */
using System;
using System.Collections.Generic;
using Common;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The students' part of the scene: the students', classrooms' and delinquents' managers with
    /// the student prefab, the portraits' packed atlas, the characters' effects, the admissions and
    /// transferee panels, the unassigned students' rows of the classroom report, the classroom
    /// transfer panel, the classroom's details panel, the student profile with its expel popup,
    /// the selected character's display, the delinquency report and the health report.
    /// </summary>
    public static class StudentsScene
    {
        /// <summary>The year levels, as the panels' widgets are named after them (IncreaseFreshmen).</summary>
        public static readonly string[] YEAR_LEVELS = { "Freshmen", "Sophomore", "Junior", "Senior" };

        /// <summary>The needs of a student, as the profile shows them.</summary>
        public static readonly string[] NEEDS = { "Hunger", "Bladder", "Energy", "Fun", "Social", "Hygiene" };

        /// <summary>
        /// Name pools handed unchanged to the StudentManager's maleFirstNames, femaleFirstNames and
        /// lastNames fields.
        /// </summary>
        public static readonly string[] MALE_FIRST_NAMES = { "Adam", "Ben", "Carlo", "Dan" };
        public static readonly string[] FEMALE_FIRST_NAMES = { "Ana", "Bea", "Cora", "Dina" };
        public static readonly string[] LAST_NAMES = { "Cruz", "Reyes", "Santos", "Tan" };

        /// <summary>
        /// Trait term paths handed to the StudentManager's academicTraits and personalityTraits
        /// fields.
        /// </summary>
        public static readonly string[] ACADEMIC_TRAITS = { "Traits/Studious", "Traits/Lazy" };
        public static readonly string[] PERSONALITY_TRAITS = { "Traits/Cheerful", "Traits/Shy" };

        /// <summary>The sprite sets of the students' parts.</summary>
        public static readonly string[] FACE_SETS = { "StudentFace1", "StudentFace2" };
        /// <summary>
        /// Head and body sprite sets per sex, handed to the StudentManager next to FACE_SETS;
        /// SpriteSetIds also lists them.
        /// </summary>
        public static readonly string[] MALE_HEAD_SETS = { "MaleHead1" };
        public static readonly string[] FEMALE_HEAD_SETS = { "FemaleHead1" };
        public static readonly string[] MALE_BODY_SETS = { "MaleBody1" };
        public static readonly string[] FEMALE_BODY_SETS = { "FemaleBody1" };

        /// <summary>
        /// The students' goal: to attend their classes (`StaffScene.StudentDomain`),
        /// with the basketball games' actions (a period at a court), and before it they ride the
        /// school bus when they have a stop (VehiclesScene.AddSchoolBusRiderActions) and the ambulance
        /// they were sent to (VehiclesScene.AddAmbulanceRiderActions); their other
        /// doings come with the areas that move them.
        /// </summary>
        public const string STUDENT_GOAL = "InClass";

        /// <summary>
        /// Lazily yields every sprite set id in this order: faces, male heads, female heads, male
        /// bodies, female bodies. With the arrays above that is six ids, from StudentFace1 and
        /// StudentFace2 through FemaleBody1.
        /// </summary>
        public static IEnumerable<string> SpriteSetIds()
        {
            // An array of the five arrays, so the nested loop walks them in a fixed order without
            // copying the ids.
            foreach (string[] sets in new[] { FACE_SETS, MALE_HEAD_SETS, FEMALE_HEAD_SETS, MALE_BODY_SETS, FEMALE_BODY_SETS })
            {
                foreach (string set in sets)
                {
                    yield return set;
                }
            }
        }

        /// <summary>
        /// Creates the managers first, because the student prefab and the pools are attached to the
        /// managers' object. It then creates the panels and activates everything in one loop. The
        /// root is returned without being activated here.
        /// </summary>
        public static GameObject Load()
        {
            var root = Scene.Create("Students");

            // The save system fetches the students', classrooms' and textures' managers by their
            // objects' names.
            var managers = Scene.Create("StudentManager", root.transform);
            // The classroom manager sits on its own child object and is activated at once. The
            // components added straight onto the managers' object wait for the loop below.
            Scene.Add<ClassroomManager>(Scene.Create("ClassroomManager", managers.transform)).gameObject.SetActive(true);
            // The student manager's objectPool is a PrefabManager on the same object whose single
            // prefab is the student character. Each following string names a field and is followed
            // by the array it receives.
            Scene.Add<StudentManager>(managers,
                "objectPool", Scene.Add<PrefabManager>(managers, "prefabs", new[] { StudentPrefab() }),
                "maleFirstNames", MALE_FIRST_NAMES,
                "femaleFirstNames", FEMALE_FIRST_NAMES,
                "lastNames", LAST_NAMES,
                "faceSetIds", FACE_SETS,
                "maleHeadSetIds", MALE_HEAD_SETS,
                "femaleHeadSetIds", FEMALE_HEAD_SETS,
                "maleBodySetIds", MALE_BODY_SETS,
                "femaleBodySetIds", FEMALE_BODY_SETS,
                "academicTraits", ACADEMIC_TRAITS,
                "personalityTraits", PERSONALITY_TRAITS);
            // The packed texture manager also has its own child object, activated immediately like
            // the classroom manager.
            Scene.Add<PackedTextureManager>(Scene.Create("PackedTextureManager", managers.transform)).gameObject.SetActive(true);
            Scene.Add<DelinquencyManager>(managers);
            // The effects pool holds two prefabs, in this order: the delinquent smoke effect, then
            // the sickness effect.
            Scene.Add<VisualEffectsManager>(managers, "pool", Scene.Add<PrefabManager>(managers, "prefabs", new[] { EffectPrefab("DelinquentSmokeEffect"), EffectPrefab("SicknessEffect") }));

            // The managers' object and every panel built below are switched on together, only
            // after all of them exist. The array's order is the activation order.
            foreach (var go in new[] { managers, AdmissionsPanel(root), TransfereePanel(root), UnassignedStudents(root), TransferPanel(root), ClassroomPanel(root),
                StudentProfile(root), SelectedCharacter(root), DelinquencyReport(root), HealthReport(root) })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// A student character: the parts every character has, a head and a face drawn over its
        /// body, a student's schedule, health, delinquency, leaving and school bus rides, and its
        /// basketball player's parts.
        /// </summary>
        private static GameObject StudentPrefab()
        {
            // Read this from the inside out. SatisfactionActions starts the domain, and
            // AddPetterActions extends it. StudentDomain then adds the class goal, followed by the
            // basketball, school bus, ambulance and food fight additions.
            // BodiesScene.AddStudentActions comes last, and STUDENT_GOAL is passed both to
            // StudentDomain and to that last call.
            var domain = BodiesScene.AddStudentActions(FoodScene.AddFoodFightActions(VehiclesScene.AddAmbulanceRiderActions(VehiclesScene.AddSchoolBusRiderActions(BasketballScene.AddStudentActions(StaffScene.StudentDomain(CharactersScene.AddPetterActions(DelinquencyScene.SatisfactionActions())), STUDENT_GOAL)))), STUDENT_GOAL);
            // The character prefab named "Student" gets the finished domain, the vehicle and
            // food-fight constants, and the goal.
            var prefab = CharactersScene.CharacterPrefab("Student", domain, VehiclesScene.RODE_AMBULANCE, VehiclesScene.RODE_SCHOOL_BUS, VehiclesScene.WAITED_FOR_SCHOOL_BUS, FoodScene.FOUGHT_FOOD, STUDENT_GOAL);
            // This relies on CharacterPrefab having added a CharacterView. Its head and face
            // fields are pointed at the child SpriteRenderers named Head and Face.
            var view = prefab.GetComponent<CharacterView>();
            Engine.SetField(view, "head", Scene.Child<SpriteRenderer>(prefab, "Head"));
            Engine.SetField(view, "face", Scene.Child<SpriteRenderer>(prefab, "Face"));
            // The student-specific components follow, each added to the same prefab object.
            Scene.Add<Schedule>(prefab);
            BodiesScene.AddStudent(prefab);
            Scene.Add<Health>(prefab);
            Scene.Add<Delinquency>(prefab);
            Scene.Add<CharacterTinter>(prefab);
            Scene.Add<StudentLeavingComponent>(prefab);
            Scene.Add<SchoolBusRider>(prefab);
            // Added with plain AddComponent, so no fields are set on it here.
            prefab.AddComponent<SubjectLearning>();
            Scene.Add<StudentRelationshipActorComponent>(prefab);
            // The student's needNames is the same NEEDS array that names the profile's need bars,
            // so a need's name matches on both sides.
            Scene.Add<Student>(prefab, "needNames", NEEDS);
            BasketballScene.AddPlayer(prefab);
            FoodScene.AddFoodFighter(prefab);
            // An entity of the world, for the learning system.
            Scene.Add<Unity.Entities.GameObjectEntity>(prefab);
            // Returned unparented; Load hands it to the student manager's PrefabManager.
            return prefab;
        }

        /// <summary>An effect played over a character (blank art).</summary>
        private static GameObject EffectPrefab(string name)
        {
            // The effect is a bare object with a SwarmItem, so the effects PrefabManager can pool
            // it, and a VisualEffect with no fields set.
            var prefab = Scene.Create(name);
            prefab.AddComponent<SwarmItem>();
            Scene.Add<VisualEffect>(prefab);
            return prefab;
        }

        /// <summary>
        /// The admissions panel: a row for each year level, with its buttons bound to the handler
        /// with the row's index, and the seats against the students of each level. The rows stay
        /// awake while the panel is closed, so only the totals are in the panel's frame. Its Start
        /// button is the admissions' end, not in the game's sources: the new students come, then the
        /// school year starts.
        /// </summary>
        private static GameObject AdmissionsPanel(GameObject root)
        {
            // Three objects make up the panel: the root, the "Admissions" frame shown and hidden
            // by the GuiPanelHandler, and "AdmissionsRows" as the frame's sibling.
            var panel = Scene.Create("AdmissionsPanelRoot", root.transform);
            var frame = Scene.Create("Admissions", panel.transform);
            var rowsRoot = Scene.Create("AdmissionsRows", panel.transform);
            // One row and one seats label per year level, so four each.
            var rows = new AdmissionsRow[YEAR_LEVELS.Length];
            var seatLabels = new Text[YEAR_LEVELS.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                string level = YEAR_LEVELS[i];
                // Each row and its widgets carry the level as a suffix. For Freshmen these are
                // "AdmissionsRowFreshmen", "StudentsFreshmen", "IncreaseFreshmen" and so on.
                var row = Scene.Create("AdmissionsRow" + level, rowsRoot.transform);
                var students = Scene.Child<InputField>(row, "Students" + level);
                // yearLevel is one-based (Freshmen 1, Senior 4). The handler methods bound below
                // receive the zero-based index instead (Freshmen 0, Senior 3).
                rows[i] = Scene.Add<AdmissionsRow>(row,
                    "yearLevel", i + 1,
                    "students", students,
                    "tuition", Scene.Child<Text>(row, "Tuition" + level),
                    "subsidy", Scene.Child<Text>(row, "Subsidy" + level),
                    "returning", Scene.Child<Text>(row, "Returning" + level),
                    "interested", Scene.Child<Text>(row, "Interested" + level),
                    "total", Scene.Child<Text>(row, "Total" + level),
                    "increaseButton", Scene.Child<Button>(row, "Increase" + level),
                    "addAllButton", Scene.Child<Button>(row, "AddAll" + level));
                // Decrease and RemoveAll are not stored in the row. The second loop's Bind later
                // searches the row's direct children for these names and throws ArgumentException
                // when one is absent.
                Scene.Child<Button>(row, "Decrease" + level);
                Scene.Child<Button>(row, "RemoveAll" + level);
                // The row hears every change of its input field, while the panel handler hears
                // only the end of an edit (set in the second loop).
                students.onValueChanged.AddPersistentListener(rows[i], "OnValueChanged");
                // The seats labels are children of "AdmissionsRows", not of each level's row. They
                // are gathered into one StudentSeatCountDisplay.
                seatLabels[i] = Scene.Child<Text>(rowsRoot, "Seats" + level);
                row.SetActive(true);
            }
            var seats = Scene.Add<StudentSeatCountDisplay>(rowsRoot, "labels", seatLabels);

            // The GuiPanelHandler toggles the frame on the open and close admissions signals,
            // passed by their Name strings.
            var handler = Scene.Add<AdmissionsPanelHandler>(panel,
                "panelHandler", Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_ADMISSIONS_PANEL.Name, "closeSignal", GameSignals.CLOSE_ADMISSIONS_PANEL.Name),
                "availableStudentsText", Scene.Child<Text>(frame, "AvailableStudents"),
                "totalIncomingText", Scene.Child<Text>(frame, "TotalIncoming"),
                "totalStudentText", Scene.Child<Text>(frame, "TotalStudents"),
                "totalTuitionText", Scene.Child<Text>(frame, "TotalTuition"),
                "totalReturningText", Scene.Child<Text>(frame, "TotalReturning"),
                "totalSubsidyText", Scene.Child<Text>(frame, "TotalSubsidy"),
                "rows", rows,
                "studentSeatCountDisplay", seats);
            // This second pass runs after the handler exists, because the buttons need it as their
            // target and the handler needs the full rows array first.
            for (int i = 0; i < rows.Length; i++)
            {
                string level = YEAR_LEVELS[i];
                Transform row = rows[i].transform;
                // Each button calls the handler method with the row's zero-based index. For
                // example, IncreaseJunior calls IncreaseStudents(2).
                Bind(row, "Increase" + level, handler, "IncreaseStudents", i);
                Bind(row, "Decrease" + level, handler, "DecreaseStudents", i);
                Bind(row, "AddAll" + level, handler, "AddAll", i);
                Bind(row, "RemoveAll" + level, handler, "RemoveAll", i);
                // Students exposes the row's input field. Ending an edit calls OnInputValueChanged
                // with the same index.
                rows[i].Students.onEndEdit.AddPersistentListener(handler, "OnInputValueChanged", i);
            }
            // START_SCHOOL_YEAR.Dispatch is passed as a delegate inside the TransitionParameter,
            // not called here. Clicking dispatches only PREPARE_NEW_STUDENTS and leaves starting
            // the year to whoever invokes that delegate.
            Scene.Child<Button>(frame, "StartSchoolYear").onClick.AddListener(() =>
                GameSignals.PREPARE_NEW_STUDENTS.Dispatch(new TransitionParameter(null, GameSignals.START_SCHOOL_YEAR.Dispatch)));
            // Only the rows' holder is activated here; the panel root is activated by Load.
            rowsRoot.SetActive(true);
            return panel;
        }

        /// <summary>
        /// The button of that name under the parent, bound to the handler's method, with the row's
        /// index when it has one.
        /// </summary>
        private static void Bind(Transform parent, string buttonName, Component handler, string method, int? rowIndex = null)
        {
            // Searches only the parent's direct children, not deeper descendants. It stops at the
            // first child whose name matches exactly.
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.gameObject.name != buttonName)
                {
                    continue;
                }
                // The matching child is expected to carry a Button.
                var button = child.GetComponent<Button>();
                // With an index, the persistent listener passes that int to the method; without
                // one, the method is registered with no argument.
                if (rowIndex.HasValue)
                {
                    button.onClick.AddPersistentListener(handler, method, rowIndex.Value);
                }
                else
                {
                    button.onClick.AddPersistentListener(handler, method);
                }
                return;
            }
            // Reached only when no direct child has the name, so a misspelt or misplaced button
            // fails at load rather than staying silently unbound.
            throw new ArgumentException("No button " + buttonName);
        }

        /// <summary>The transferees' panel: a row for each year level with its count, subsidy and buttons.</summary>
        private static GameObject TransfereePanel(GameObject root)
        {
            var panel = Scene.Create("TransfereeAdmissions", root.transform);
            var frame = Scene.Create("Transferees", panel.transform);
            // One display per year level, each on a row named after its level inside the frame,
            // for example "TransfereeRowSenior".
            var displays = new TransfereeAdmissionRowDisplay[YEAR_LEVELS.Length];
            for (int i = 0; i < displays.Length; i++)
            {
                string level = YEAR_LEVELS[i];
                var row = Scene.Create("TransfereeRow" + level, frame.transform);
                displays[i] = Scene.Add<TransfereeAdmissionRowDisplay>(row,
                    "studentCountLabel", Scene.Child<Text>(row, "Transferees" + level),
                    "subsidyLabel", Scene.Child<Text>(row, "TransfereeSubsidy" + level));
                // The add and remove buttons call the row display itself, with no index. Each row
                // keeps its own count.
                Scene.Child<Button>(row, "AddTransferee" + level).onClick.AddPersistentListener(displays[i], "IncrementCount");
                Scene.Child<Button>(row, "RemoveTransferee" + level).onClick.AddPersistentListener(displays[i], "DecrementCount");
                row.SetActive(true);
            }
            // Only an open signal is given to this panel's GuiPanelHandler.
            Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_TRANSFEREE_ADMISSIONS.Name);
            // The handler gets all four row displays and the three totals labels.
            Scene.Add<TransfereeAdmissionsHandler>(panel,
                "entryDisplays", displays,
                "totalSubsidyLabel", Scene.Child<Text>(frame, "TransfereesSubsidy"),
                "tuitionIncomeLabel", Scene.Child<Text>(frame, "TransfereesTuition"),
                "arrivalLabel", Scene.Child<Text>(frame, "TransfereesArrival"));
            return panel;
        }

        /// <summary>
        /// The classroom report's rows of students without a classroom, one for each year level,
        /// each with the button that opens the transfer panel for its level.
        /// </summary>
        private static GameObject UnassignedStudents(GameObject root)
        {
            var report = Scene.Create("UnassignedStudents", root.transform);
            var rows = new UnassignedStudentsRow[YEAR_LEVELS.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                string level = YEAR_LEVELS[i];
                var row = Scene.Create("UnassignedRow" + level, report.transform);
                // yearLevel is one-based here too, so the Sophomore row gets 2.
                rows[i] = Scene.Add<UnassignedStudentsRow>(row,
                    "yearLevel", i + 1,
                    "yearIcon", Scene.Child<Image>(row, "YearIcon" + level),
                    "classSizeLabel", Scene.Child<Text>(row, "Unassigned" + level));
                // Each row's Transfer button calls its own row's OpenTransferClassroom.
                Scene.Child<Button>(row, "Transfer" + level).onClick.AddPersistentListener(rows[i], "OpenTransferClassroom");
                row.SetActive(true);
            }
            // The explicit cast needs the report's transform to be a RectTransform. The handler is
            // given the report itself as its grid root, next to the four rows.
            Scene.Add<UnassignedStudentsHandler>(report, "gridContentRoot", (RectTransform)report.transform, "rows", rows);
            return report;
        }

        /// <summary>
        /// The classroom transfer panel: the classroom (or the students without one) at the top,
        /// the pooled rows of its level's other classrooms below, and the buttons that move
        /// students between them.
        /// </summary>
        private static GameObject TransferPanel(GameObject root)
        {
            var panel = Scene.Create("TransferClassroomPanel", root.transform);
            var frame = Scene.Create("TransferClassroom", panel.transform);
            // "TransferRows" is the parent of the pooled classroom rows and is activated at once.
            var content = Scene.Create("TransferRows", frame.transform);
            content.SetActive(true);
            // The "NoOtherClassroom" row gets its localized label text now but is not activated
            // here. The handler receives it as emptyRow.
            var empty = Scene.Create("NoOtherClassroom", frame.transform);
            Scene.Child<Text>(empty, "NoOtherClassroomLabel").text = LocalizationCenter.GetTranslation("NoOtherClassroom");
            // The frame's ToggleGroup goes to the handler and to the bottom unassigned row. The
            // top unassigned row gets none, so its toggle acts on its own.
            var group = Scene.Add<ToggleGroup>(frame);
            // The top row is built like a pooled row, then moved under the frame. SetParent with
            // false keeps its local position instead of its world position.
            var top = ClassroomRow("TopClassroomRow");
            top.transform.SetParent(frame.transform, false);
            top.SetActive(true);
            Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_TRANSFER_CLASSROOM.Name);
            // The "yearIcons" and "unassignedYearIcons" fields each get four blank sprites, as
            // many as YEAR_LEVELS has entries. The pooled row is a separate object from the top
            // row.
            var handler = Scene.Add<TransferClassroomPanelHandler>(panel,
                "yearIcons", Blanks("YearIcon", 4),
                "topClassroomRow", top.GetComponent<TransferClassroomRow>(),
                "content", content.transform,
                "emptyRow", empty.transform,
                "pool", Scene.Add<PrefabManager>(panel, "prefabs", new[] { ClassroomRow("TransferClassroomRow") }),
                "toggleGroup", group,
                "topUnassignedClassroomRow", UnassignedClassroomRow(frame, "TopUnassignedRow", null),
                "bottomUnassignedClassroomRow", UnassignedClassroomRow(frame, "BottomUnassignedRow", group),
                "unassignedYearIcons", Blanks("UnassignedYearIcon", 4),
                "moveUp", Scene.Child<Button>(frame, "MoveStudentUp"),
                "moveDown", Scene.Child<Button>(frame, "MoveStudentDown"));
            // These buttons are also stored as moveUp and moveDown. Bind looks them up among the
            // frame's direct children, by the same names as the handler methods.
            foreach (string method in new[] { "MoveStudentUp", "MoveStudentDown" })
            {
                Bind(frame.transform, method, handler, method);
            }
            // Each of these buttons is named after the handler method it calls and passes no
            // argument.
            foreach (string method in new[] { "AddAll", "RemoveAll", "OpenDistributionConfirmation" })
            {
                Scene.Child<Button>(frame, method).onClick.AddPersistentListener(handler, method);
            }
            return panel;
        }

        /// <summary>A classroom's row of the transfer panel, with its toggle bound to the row.</summary>
        private static GameObject ClassroomRow(string name)
        {
            // Created unparented and not activated. The pool or the caller places and activates
            // it.
            var row = Scene.Create(name);
            row.AddComponent<SwarmItem>();
            // The toggle's name is the row name plus "Toggle", for example
            // "TransferClassroomRowToggle".
            var toggle = Scene.Child<Toggle>(row, name + "Toggle");
            var display = Scene.Add<TransferClassroomRow>(row,
                "yearIcon", Scene.Child<Image>(row, "YearIcon"),
                "classNameLabel", Scene.Child<Text>(row, "ClassName"),
                "classSizeLabel", Scene.Child<Text>(row, "ClassSize"),
                "seatsLabel", Scene.Child<Text>(row, "Seats"),
                "teachingBonusLabel", Scene.Child<Text>(row, "TeachingBonus"),
                "toggle", toggle);
            toggle.onValueChanged.AddPersistentListener(display, "OnToggle");
            return row;
        }

        /// <summary>
        /// Builds an unassigned-students row under the frame and returns its display rather than
        /// the object. The group argument may be null, which leaves the toggle outside any
        /// ToggleGroup.
        /// </summary>
        private static TransferUnassignedClassroomRow UnassignedClassroomRow(GameObject frame, string name, ToggleGroup group)
        {
            var row = Scene.Create(name, frame.transform);
            var toggle = Scene.Child<Toggle>(row, name + "Toggle");
            toggle.group = group;
            var display = Scene.Add<TransferUnassignedClassroomRow>(row,
                "yearIcon", Scene.Child<Image>(row, "YearIcon"),
                "classSizeLabel", Scene.Child<Text>(row, name + "Count"),
                "toggle", toggle);
            toggle.onValueChanged.AddPersistentListener(display, "OnToggle");
            // Unlike ClassroomRow, this row activates itself before returning.
            row.SetActive(true);
            return display;
        }

        /// <summary>
        /// The student profile, with the traits' and motivation effects' pooled labels, the needs'
        /// and subjects' bars, the health tooltip, the favourite toggle and the expel button, and
        /// the expel popup beside it.
        /// </summary>
        private static GameObject StudentProfile(GameObject root)
        {
            var panel = Scene.Create("StudentProfile", root.transform);
            var frame = Scene.Create("Profile", panel.transform);
            // A single PrefabManager with both label prefabs serves as the pool of the traits
            // display and of the profile handler.
            var labels = Scene.Add<PrefabManager>(panel, "prefabs", new[] { TraitTextPrefab(), MotivationEffectEntryPrefab() });

            var traits = Scene.Create("Traits", frame.transform);
            // The traits display lays its pooled labels out in the "Traits" object's own
            // RectTransform.
            var traitsDisplay = Scene.Add<TraitsDisplay>(traits, "pool", labels, "gridLayoutRect", (RectTransform)traits.transform);
            traits.SetActive(true);
            var motivationEffects = Scene.Create("MotivationEffects", frame.transform);
            var motivationGrid = Scene.Add<GridContainer>(motivationEffects);
            motivationEffects.SetActive(true);

            // The need data type is resolved by name. Array.CreateInstance makes an array of
            // exactly that type, so it can fill the handler's needDisplays field.
            Type needDataType = Scene.ResolveType("StudentProfileNeedDisplayData");
            Array needDisplays = Array.CreateInstance(needDataType, NEEDS.Length);
            for (int i = 0; i < NEEDS.Length; i++)
            {
                // Passing true lets Activator use a non-public parameterless constructor.
                object data = Activator.CreateInstance(needDataType, true);
                Engine.SetField(data, "needName", NEEDS[i]);
                // For Hunger, this builds "HungerNeed" with the label "HungerNeedLabel" and the
                // bar "HungerNeedBar", whose fill is "HungerNeedBarFill".
                Engine.SetField(data, "display", Bar<NeedBarDisplay>(frame, NEEDS[i] + "Need", "nameLabel"));
                needDisplays.SetValue(data, i);
            }
            // One bar per entry of Subject.ALL, numbered from one: Subject1, Subject2 and so on.
            var subjectDisplays = new SubjectBarDisplay[Subject.ALL.Length];
            for (int i = 0; i < subjectDisplays.Length; i++)
            {
                subjectDisplays[i] = Bar<SubjectBarDisplay>(frame, "Subject" + (i + 1), "subjectLabel");
            }

            var health = Scene.Create("Health", frame.transform);
            // The health tooltip uses a pointer-following dispatcher added to the same "Health"
            // object that holds the health bar.
            var healthTooltip = Scene.Add<HealthTooltipHandler>(health, "tooltipDispatcher", Scene.Add<PointerFollowingTooltipDispatcher>(health));
            health.SetActive(true);

            var favorite = Scene.Create("Favorite", frame.transform);
            Scene.Add<StudentProfileFavoriteHandler>(favorite, "favoriteToggle", Scene.Child<Toggle>(favorite, "FavoriteToggle"));
            // The first Toggle found on the favourite object or its children calls IsFavorite on
            // the handler fetched back from the same object.
            favorite.GetComponentInChildren<Toggle>().onValueChanged.AddPersistentListener(favorite.GetComponent<StudentProfileFavoriteHandler>(), "IsFavorite");
            favorite.SetActive(true);

            var expel = Scene.Create("Expel", frame.transform);
            // The Button is on the "Expel" object itself. The lock icon is its child and is handed
            // to ExpelButtonHandler.
            var expelButton = Scene.Add<Button>(expel);
            var lockIcon = Scene.Create("ExpelLock", expel.transform);
            // The handler switches between the enabled tooltip key and the disabled key that names
            // office staff.
            Scene.Add<ExpelButtonHandler>(expel,
                "lockIcon", lockIcon,
                "selectable", expelButton,
                "tooltipDispatcher", Scene.Add<TooltipDispatcher>(expel),
                "enabledTooltipKey", "Expel/Tooltip",
                "disabledTooltipKey", "Expel/NeedsOfficeStaffTooltip");
            expel.SetActive(true);

            // The selection indicator is created unparented and not activated here. The profile
            // handler holds it.
            var indicator = Scene.Create("SelectionIndicator");
            var nameField = Scene.Child<InputField>(frame, "StudentName");
            // The profile handler is added by type name and kept as a plain Component. Both the
            // name field's listener and the expel popup target it.
            Component profile = Scene.Add(panel, "StudentProfileHandler",
                "panelHandler", Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_STUDENT_PROFILE.Name, "closeSignal", GameSignals.CLOSE_STUDENT_PROFILE.Name),
                "nameField", nameField,
                "statusLabel", Scene.Child<Text>(frame, "Status"),
                "faceImage", Scene.Child<RawImage>(frame, "Face"),
                "headImage", Scene.Child<RawImage>(frame, "Head"),
                "bodyImage", Scene.Child<RawImage>(frame, "Body"),
                "yearImage", Scene.Child<Image>(frame, "Year"),
                "yearImageArray", Blanks("YearLevel", 4),
                "classroomNameLabel", Scene.Child<Text>(frame, "Classroom"),
                "motivationGrid", motivationGrid,
                "pool", labels,
                "motivationDisplay", Bar(frame, "Motivation"),
                "motivationChangeIndicator", ChangeIndicator(frame, "MotivationChange"),
                "healthDisplay", Bar(health, "HealthBar"),
                "healthChangeIndicator", ChangeIndicator(frame, "HealthChange"),
                "disciplineDisplay", Bar(frame, "Discipline"),
                "needDisplays", needDisplays,
                "subjectDisplays", subjectDisplays,
                "selectionIndicator", indicator,
                "traitsDisplay", traitsDisplay,
                "expelButton", expelButton,
                "healthTooltipHandler", healthTooltip,
                "studentProfileFavoriteHandler", favorite.GetComponent<StudentProfileFavoriteHandler>(),
                "gameObjectNameLabel", Scene.Child<Text>(frame, "ObjectName"));
            // The student's name is committed when editing ends, not on every keystroke.
            nameField.onEndEdit.AddPersistentListener(profile, "UpdateStudentName");

            // The expel popup is a sibling of the profile frame with its own Canvas.
            var popup = Scene.Create("ExpelStudentHandler", panel.transform);
            var canvas = Scene.Add<Canvas>(popup);
            var raycaster = Scene.Add<GraphicRaycaster>(popup);
            // The canvas and raycaster start disabled, so the popup is neither drawn nor clickable
            // until the expel handler opens it.
            canvas.enabled = false;
            raycaster.enabled = false;
            var expelHandler = Scene.Add<ExpelStudentHandler>(popup,
                "studentProfileHandler", profile,
                "popUpPanelCanvas", canvas,
                "popUpPanelRaycaster", raycaster,
                "popupBody", Scene.Child<Text>(popup, "ExpelWarning"),
                "penaltyText", Scene.Child<TextMeshProUGUI>(popup, "ExpelPenalty"));
            // The profile's expel button opens the modal; the popup's confirm and cancel buttons
            // expel or close.
            expelButton.onClick.AddPersistentListener(expelHandler, "OpenExpelStudentModalPanel");
            Scene.Child<Button>(popup, "ConfirmExpel").onClick.AddPersistentListener(expelHandler, "DoExpelStudent");
            Scene.Child<Button>(popup, "CancelExpel").onClick.AddPersistentListener(expelHandler, "CloseExpelStudentModalPanel");
            // The popup object is activated so its handler is live while its canvas stays hidden.
            popup.SetActive(true);
            return panel;
        }

        private static GameObject TraitTextPrefab()
        {
            var prefab = Scene.Create("TraitText");
            // SwarmItem lets the shared PrefabManager pool the trait label.
            prefab.AddComponent<SwarmItem>();
            prefab.AddComponent<Text>();
            return prefab;
        }

        private static GameObject MotivationEffectEntryPrefab()
        {
            var prefab = Scene.Create("MotivationEffectEntry");
            prefab.AddComponent<SwarmItem>();
            // Each motivation effect entry is a pooled grid row with one "Effect" label.
            prefab.AddComponent<GridRow>();
            Scene.Add<MotivationEffectEntry>(prefab, "label", Scene.Child<Text>(prefab, "Effect"));
            return prefab;
        }

        /// <summary>
        /// A coloured bar whose fill image is its name plus "Fill", for example "MotivationFill".
        /// </summary>
        private static ColoredValueBar Bar(GameObject parent, string name)
        {
            var bar = Scene.Create(name, parent.transform);
            var display = Scene.Add<ColoredValueBar>(bar, "fill", Scene.Child<Image>(bar, name + "Fill"));
            bar.SetActive(true);
            return display;
        }

        /// <summary>A need's or subject's bar: its name label and its coloured bar.</summary>
        private static T Bar<T>(GameObject parent, string name, string labelField) where T : Component
        {
            var bar = Scene.Create(name, parent.transform);
            // labelField picks the component's label field: "nameLabel" for need bars and
            // "subjectLabel" for subject bars. The inner bar is named the bar's name plus "Bar".
            var display = Scene.Add<T>(bar, labelField, Scene.Child<Text>(bar, name + "Label"), "bar", Bar(bar, name + "Bar"));
            bar.SetActive(true);
            return display;
        }

        private static ChangeIndicator ChangeIndicator(GameObject parent, string name)
        {
            var indicator = Scene.Create(name, parent.transform);
            // The up and down arrows are children named after the indicator with "Up" and "Down"
            // appended. They are not activated here, so the indicator decides which one shows.
            var display = Scene.Add<ChangeIndicator>(indicator,
                "increasingArrow", Scene.Create(name + "Up", indicator.transform),
                "decreasingArrow", Scene.Create(name + "Down", indicator.transform));
            indicator.SetActive(true);
            return display;
        }

        /// <summary>
        /// A classroom's details, opened by the zone edit tool: its name, year level, class size,
        /// seats, required objects and detention toggle (locked until its research).
        /// </summary>
        private static GameObject ClassroomPanel(GameObject root)
        {
            var panel = Scene.Create("ClassroomDetailsPanel", root.transform);
            var rows = Scene.Create("ClassroomRequiredObjects", panel.transform);
            // Required objects are laid out in the "ClassroomRequiredObjects" RectTransform.
            var requiredObjects = Scene.Add<RequiredObjectsDisplayHandler>(rows, "requiredObjectDisplayParent", (RectTransform)rows.transform);
            rows.SetActive(true);
            var nameField = Scene.Child<InputField>(panel, "ClassroomName");
            var detention = Scene.Child<Toggle>(panel, "DetentionToggle");
            var detentionLock = Scene.Create("DetentionLock", panel.transform);
            // The details component is added by type name. Its name is the same string as the
            // panel object's name.
            Component details = Scene.Add(panel, "ClassroomDetailsPanel",
                "nameField", nameField,
                "yearLevel", Scene.Child<Text>(panel, "ClassroomYearLevel"),
                "detentionToggle", detention,
                "classSize", Scene.Child<Text>(panel, "ClassroomClassSize"),
                "classSeats", Scene.Child<Text>(panel, "ClassroomSeats"),
                "requiredObjectsDisplay", requiredObjects,
                "detentionLock", detentionLock,
                "detentionLockTooltip", Scene.Add<PointerFollowingTooltipDispatcher>(detentionLock, "titleTermId", "Tooltips/Locked.TTHeader", "bodyTermId", "LockedFeatureTooltip"));
            // The classroom name is passed on every change of the field, unlike the student name,
            // which waits for the end of an edit.
            nameField.onValueChanged.AddPersistentListener(details, "ClassroomName");
            // The detention toggle reports each change to IsDetentionRoom. DetentionLock carries
            // the locked-feature tooltip's two term ids.
            detention.onValueChanged.AddPersistentListener(details, "IsDetentionRoom");
            // Each button is named after the details method it calls and passes no argument.
            foreach (string method in new[] { "NextYearLevel", "PreviousYearLevel", "OpenTeacherSelection" })
            {
                Scene.Child<Button>(panel, method).onClick.AddPersistentListener(details, method);
            }
            return panel;
        }

        /// <summary>
        /// The delinquency report: the delinquents of each type, with the buttons that open their
        /// group, the detention counts (students in detention, detention rooms and their seats), and the pooled list of delinquent students with their portraits.
        /// </summary>
        private static GameObject DelinquencyReport(GameObject root)
        {
            var report = Scene.Create("DelinquencyReport", root.transform);
            // The four per-type count labels are fixed fields of the display, next to the total.
            var display = Scene.Add<DelinquencyDisplay>(report,
                "totalDelinquentText", Scene.Child<Text>(report, "TotalDelinquents"),
                "rowdyText", Scene.Child<Text>(report, "RowdyCount"),
                "bullyText", Scene.Child<Text>(report, "BullyCount"),
                "truantText", Scene.Child<Text>(report, "TruantCount"),
                "smokerText", Scene.Child<Text>(report, "SmokerCount"));
            // One button per entry of DelinquencyType.ALL, named "OpenGroup" plus the type's Text.
            // It passes the type's Id to OpenDelinquencyGroup.
            foreach (DelinquencyType type in DelinquencyType.ALL)
            {
                Scene.Child<Button>(report, "OpenGroup" + type.Text).onClick.AddPersistentListener(display, "OpenDelinquencyGroup", type.Id);
            }
            Scene.Add<DetentionDisplay>(report,
                "detentionStudentsText", Scene.Child<Text>(report, "DetentionStudents"),
                "seatsText", Scene.Child<Text>(report, "DetentionSeats"),
                "roomsText", Scene.Child<Text>(report, "DetentionRooms"));
            // The list's content object is activated at once. The handler fills it from a pool
            // whose single prefab is the delinquent student item.
            var list = Scene.Create("DelinquentStudents", report.transform);
            list.SetActive(true);
            Scene.Add<DelinquentStudentsReportHandler>(report,
                "content", list.transform,
                "pool", Scene.Add<PrefabManager>(report, "prefabs", new[] { DelinquentStudentItemPrefab() }));
            return report;
        }

        private static GameObject DelinquentStudentItemPrefab()
        {
            var prefab = Scene.Create("DelinquentStudentItem");
            prefab.AddComponent<SwarmItem>();
            var portrait = Scene.Create("Portrait", prefab.transform);
            // The portrait stacks three Images (body, head and face) under a "Portrait" child.
            Scene.Add<CharacterUiPortrait>(portrait,
                "body", Scene.Child<Image>(portrait, "PortraitBody"),
                "head", Scene.Child<Image>(portrait, "PortraitHead"),
                "face", Scene.Child<Image>(portrait, "PortraitFace"));
            portrait.SetActive(true);
            // The camera focus setter is added to the portrait object. The progress bar is a
            // Slider directly under the item.
            Scene.Add<DelinquentStudentItem>(prefab,
                "studentPortrait", portrait.GetComponent<CharacterUiPortrait>(),
                "studentFocusSetter", Scene.Add<CharacterCameraFocusSetter>(portrait),
                "progressBar", Scene.Child<Slider>(prefab, "DelinquencyProgress"));
            return prefab;
        }

        /// <summary>The clinic report's counts of the day's health damage by cause.</summary>
        private static GameObject HealthReport(GameObject root)
        {
            var report = Scene.Create("HealthReport", root.transform);
            // Three labels whose order matches the names array and the three field pairs passed to
            // the handler: food quality, low hygiene, injury.
            var labels = new Text[3];
            string[] names = { "FoodQualityDamage", "LowHygieneDamage", "InjuryDamage" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = Scene.Child<Text>(report, names[i]);
                // Each count starts at "0" before the handler sets anything.
                labels[i].text = "0";
            }
            Scene.Add<HealthReportHandler>(report, "foodQualityCount", labels[0], "lowHygieneCount", labels[1], "injuryCount", labels[2]);
            return report;
        }

        /// <summary>The name and action of the character under the pointer.</summary>
        private static GameObject SelectedCharacter(GameObject root)
        {
            var display = Scene.Create("SelectedCharacter", root.transform);
            // The name and the status each have two labels: a legacy Text used by a content
            // fitter, and a TextMeshPro text.
            Scene.Add<SelectedCharacterDisplay>(display,
                "contentFitterNameLabel", Scene.Child<Text>(display, "SelectedName"),
                "nameLabel", Scene.Child<TextMeshProUGUI>(display, "SelectedNameText"),
                "contentFitterStatusLabel", Scene.Child<Text>(display, "SelectedStatus"),
                "statusLabel", Scene.Child<TextMeshProUGUI>(display, "SelectedStatusText"));
            return display;
        }

        /// <summary>Missing art: blank sprites named after what they show.</summary>
        private static Sprite[] Blanks(string name, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                // Each sprite gets its own new 1x1 texture, a rect covering that whole texture,
                // and a centred pivot.
                sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                // Names are numbered from one, so Blanks("YearLevel", 4) gives YearLevel1 through
                // YearLevel4.
                sprites[i].name = name + (i + 1);
            }
            return sprites;
        }
    }
}
