using System.Collections.Generic;
using Common;
using Game;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The staff's part of the scene: the offices' owner, the principal's, accountants' and
    /// lawyers' managers with their staff prefabs and the office staff's domain, the teachers'
    /// manager with its prefab and domain, the candidates' pool and the departments (early, as the
    /// panels that the office staff unlock ask for the principal when they wake), then the staff
    /// panels: the teacher hire panel, the teacher training and its results, the mass firing
    /// toggle, the accountants' and lawyers' pay and population in their offices' details, and
    /// the class schedule.
    /// </summary>
    public static class StaffScene
    {
        /// <summary>The kinds of office staff, as their prefabs, views and staff types name them.</summary>
        public static readonly string[] OFFICE_STAFF = { "Principal", "VicePrincipal", "Accountant", "Lawyer", "Counselor" };

        public static readonly string[] GENDERS = { "Male", "Female" };

        /// <summary>The office staff's goal: to have done what their schedule has them do.</summary>
        public const string OFFICE_STAFF_GOAL = "Worked";

        /// <summary>The teachers' goal: to have done what their schedule has them do.</summary>
        public const string TEACHER_GOAL = "Taught";

        /// <summary>How many candidates the hire panel shows, and the pool keeps.</summary>
        public const int CANDIDATES = 3;

        /// <summary>The thumbnails of the hire panel's pool tab: the school's teachers it shows.</summary>
        public const int POOL_THUMBNAILS = 6;

        /// <summary>A teacher's degrees, a medal each.</summary>
        public const int DEGREE_MEDALS = 5;

        /// <summary>Seconds of world time that office staff stay put while they have no work.</summary>
        public const float IDLE_DURATION = 10f;

        /// <summary>The sprite sets of the staff's bodies, heads and faces, by kind and gender.</summary>
        public static IEnumerable<string> SpriteSetIds()
        {
            foreach (string gender in GENDERS)
            {
                foreach (string kind in OFFICE_STAFF)
                {
                    yield return kind + gender + "Body";
                }
                yield return "Teacher" + gender + "Body";
                yield return "Teacher" + gender + "Head";
                yield return "Generic" + gender + "Face";
            }
        }

        public static GameObject LoadManagers()
        {
            var root = Scene.Create("OfficeManager");
            Scene.Add<OfficeManager>(root);
            var domain = OfficeStaffDomain();

            var principals = Scene.Create("PrincipalManager", root.transform);
            Scene.Add<PrincipalManager>(principals, "pool", Scene.Add<PrefabManager>(principals, "prefabs", new[] {
                OfficeStaffPrefab("Principal", domain, typeof(Principal)),
                OfficeStaffPrefab("VicePrincipal", domain, typeof(Principal)) }));
            var accountants = Scene.Create("AccountantManager", root.transform);
            Scene.Add<AccountantManager>(accountants, "pool", Scene.Add<PrefabManager>(accountants, "prefabs", new[] { OfficeStaffPrefab("Accountant", domain, typeof(Accountant)) }));
            var lawyers = Scene.Create("LawyerManager", root.transform);
            Scene.Add<LawyerManager>(lawyers, "pool", Scene.Add<PrefabManager>(lawyers, "prefabs", new[] { OfficeStaffPrefab("Lawyer", domain, typeof(Lawyer)) }));

            // The learning system's record of the ten-minute marks it has awarded, an entity of
            // the world.
            var learning = Scene.Create("LearningSystem", root.transform);
            Scene.Add<LearningSystemData>(learning);
            Scene.Add<Unity.Entities.GameObjectEntity>(learning);
            learning.SetActive(true);
            // The same for the teaching traits' system.
            var traits = Scene.Create("TeachingTraitSystemData", root.transform);
            Scene.Add<TeachingTraitSystemData>(traits);
            Scene.Add<Unity.Entities.GameObjectEntity>(traits);
            traits.SetActive(true);

            var teachers = Scene.Create("TeachersManager", root.transform);
            Scene.Add<TeachersManager>(teachers, "pool", Scene.Add<PrefabManager>(teachers, "prefabs", new[] { TeacherPrefab() }));
            Scene.Add<TeachersPool>(Scene.Create("TeachersPool", teachers.transform), "candidateCount", CANDIDATES).gameObject.SetActive(true);
            var teacherAdmin = Scene.Create("TeacherAdmin", teachers.transform);
            Scene.Add<TeacherAdminDepartmentManager>(teacherAdmin,
                "pool", Scene.Add<PrefabManager>(teacherAdmin, "prefabs", new[] { TeacherStaffDisplayPrefab() }),
                "content", ActiveChild(teacherAdmin, "TeacherCards").transform);
            teacherAdmin.SetActive(true);

            foreach (var go in new[] { principals, accountants, lawyers, teachers })
            {
                go.SetActive(true);
            }
            return root;
        }

        public static GameObject LoadPanels()
        {
            var root = Scene.Create("StaffPanels");
            foreach (var go in new[] { SchedulePanel(root), HireTeacherPanel(root), TeacherTrainingPanel(root), TrainingResultsPanel(root), MassFiring(root), OfficeStaffInfo(root, "Accountant", GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS), OfficeStaffInfo(root, "Lawyer", GameSignals.OPEN_LAWYER_OFFICE_DETAILS) })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The office staff's domain: while their schedule has them work they go to their office
        /// and work there until the work hours end; at lunch they go to a cafeteria, if the lot
        /// has one, until lunch ends; otherwise (before and after work, no office, no cafeteria)
        /// they stay where they are for a while.
        /// </summary>
        public static GoapDomain OfficeStaffDomain()
        {
            var domain = new GoapDomain();
            domain.AddConditionResolver("IsWorkTime", new IsScheduledActivity { activity = new NamedString("activity", "Work") });
            domain.AddConditionResolver("HasOffice", new HasOffice());
            domain.AddConditionResolver("InOffice", new IsInOffice());
            domain.AddConditionResolver("IsLunchTime", new IsScheduledActivity { activity = new NamedString("activity", "Lunch") });
            domain.AddConditionResolver("HasCafeteria", new HasZoneOfType { zoneType = new NamedString("zoneType", ZoneType.CAFETERIA.Id) });
            domain.AddAction("GoToOffice")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("HasOffice", true)
                .AddPrecondition("InOffice", false)
                .AddEffect("InOffice", true)
                .AddAtomAction(new MoveToOffice());
            BodiesScene.EndDeskWork(BodiesScene.AddDeskWork(domain, domain.AddAction("Work")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("InOffice", true)
                .AddEffect(OFFICE_STAFF_GOAL, true))
                .AddAtomAction(new StayWhileScheduled { activity = new NamedString("activity", "Work") }));
            domain.AddAction("HaveLunch")
                .AddPrecondition("IsLunchTime", true)
                .AddPrecondition("HasCafeteria", true)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString("zoneType", ZoneType.CAFETERIA.Id) })
                .AddAtomAction(new StayWhileScheduled { activity = new NamedString("activity", "Lunch") });
            domain.AddAction("Rest")
                .AddPrecondition("IsWorkTime", false)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            domain.AddAction("WaitForOffice")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("HasOffice", false)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            return domain;
        }

        /// <summary>
        /// An office staff character: a body with a head and a face, a schedule, an office, and the
        /// kind's own component.
        /// </summary>
        public static GameObject OfficeStaffPrefab(string kind, GoapDomain domain, System.Type component)
        {
            var prefab = CharactersScene.CharacterPrefab(kind, domain, OFFICE_STAFF_GOAL);
            var view = prefab.GetComponent<CharacterView>();
            Engine.SetField(view, "head", Scene.Child<SpriteRenderer>(prefab, "Head"));
            Engine.SetField(view, "face", Scene.Child<SpriteRenderer>(prefab, "Face"));
            Scene.Add<Schedule>(prefab);
            Scene.Add<OfficeOccupant>(prefab, "staffTypeId", kind);
            Scene.Add(prefab, component.FullName);
            return prefab;
        }

        /// <summary>
        /// The teachers' domain: while their schedule has them teach a class they go to its
        /// classroom (or the special room where it is held; at an oval track they instruct, at a
        /// court they referee its game) and teach it until it ends; at lunch they go to a
        /// cafeteria, if the lot has one, until lunch ends; otherwise they stay where they are for
        /// a while.
        /// </summary>
        public static GoapDomain TeacherDomain()
        {
            var domain = BasketballScene.AddRefereeActions(BodiesScene.AddTeacherActions(new GoapDomain(), TEACHER_GOAL), TEACHER_GOAL);
            domain.AddConditionResolver("HasClass", new HasClassNow());
            domain.AddConditionResolver("InClassroom", new IsInClassroom());
            domain.AddConditionResolver("IsLunchTime", new IsScheduledActivity { activity = new NamedString("activity", "Lunch") });
            domain.AddConditionResolver("HasCafeteria", new HasZoneOfType { zoneType = new NamedString("zoneType", ZoneType.CAFETERIA.Id) });
            domain.AddAction("GoToClass")
                .AddPrecondition("HasClass", true)
                .AddPrecondition(BasketballScene.COURT_PERIOD, false)
                .AddPrecondition("InClassroom", false)
                .AddEffect("InClassroom", true)
                .AddAtomAction(new MoveToClassroom());
            domain.AddAction("Teach")
                .AddPrecondition("HasClass", true)
                .AddPrecondition(BasketballScene.COURT_PERIOD, false)
                .AddPrecondition("InClassroom", true)
                .AddEffect(TEACHER_GOAL, true)
                .AddAtomAction(new StayForCurrentEntry());
            domain.AddAction("HaveLunch")
                .AddPrecondition("IsLunchTime", true)
                .AddPrecondition("HasCafeteria", true)
                .AddEffect(TEACHER_GOAL, true)
                .AddAtomAction(new MoveToZoneTile { zoneType = new NamedString("zoneType", ZoneType.CAFETERIA.Id) })
                .AddAtomAction(new StayWhileScheduled { activity = new NamedString("activity", "Lunch") });
            domain.AddAction("Rest")
                .AddPrecondition("HasClass", false)
                .AddEffect(TEACHER_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            return domain;
        }

        /// <summary>
        /// The students' domain: in school hours, while their schedule has them at a class, they
        /// go to their classroom (or the special room where the class is held) and attend it until
        /// it ends; between classes they stay where
        /// they are for a while. Outside school hours they have no plan (their other doings come
        /// with the areas that move them).
        /// </summary>
        public static GoapDomain StudentDomain(GoapDomain domain = null)
        {
            domain ??= new GoapDomain();
            domain.AddConditionResolver("IsInSchool", new IsInSchoolHours());
            domain.AddConditionResolver("IsClassTime", new IsClassTime());
            domain.AddConditionResolver("HasSeat", new HasSeat());
            domain.AddConditionResolver("InClassroom", new IsInOwnClassroom());
            // A class at a court, an oval track or a pool is taken by their own actions
            // (BasketballScene's, and BodiesScene's, which resolve the last two).
            domain.AddConditionResolver("IsCourtPeriod", new IsScheduledAtZoneType { zoneType = new NamedString("zoneType", ZoneType.COURT.Id) });
            domain.AddAction("GoToClass")
                .AddPrecondition("IsClassTime", true)
                .AddPrecondition("HasSeat", true)
                .AddPrecondition("IsCourtPeriod", false)
                .AddPrecondition("IsOvalTrackPeriod", false)
                .AddPrecondition("IsPoolPeriod", false)
                .AddPrecondition("InClassroom", false)
                .AddEffect("InClassroom", true)
                .AddAtomAction(new MoveToOwnClassroom());
            domain.AddAction("AttendClass")
                .AddPrecondition("IsClassTime", true)
                .AddPrecondition("HasSeat", true)
                .AddPrecondition("IsCourtPeriod", false)
                .AddPrecondition("IsOvalTrackPeriod", false)
                .AddPrecondition("IsPoolPeriod", false)
                .AddPrecondition("InClassroom", true)
                .AddEffect(StudentsScene.STUDENT_GOAL, true)
                .AddAtomAction(new StayForCurrentEntry());
            domain.AddAction("TakeBreak")
                .AddPrecondition("IsInSchool", true)
                .AddPrecondition("IsClassTime", false)
                .AddEffect(StudentsScene.STUDENT_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            return domain;
        }

        /// <summary>
        /// A teacher character: a body with a head and a face, a schedule, its abilities, and its
        /// referee's part (with the ball it holds).
        /// </summary>
        private static GameObject TeacherPrefab()
        {
            var prefab = CharactersScene.CharacterPrefab("Teacher", TeacherDomain(), TEACHER_GOAL);
            var view = prefab.GetComponent<CharacterView>();
            Engine.SetField(view, "head", Scene.Child<SpriteRenderer>(prefab, "Head"));
            Engine.SetField(view, "face", Scene.Child<SpriteRenderer>(prefab, "Face"));
            Scene.Add<Schedule>(prefab);
            Scene.Add<TeacherAbilities>(prefab);
            Scene.Add<Teacher>(prefab);
            Scene.Add<Staff>(prefab);
            Scene.Add<TeacherTraining>(prefab);
            Scene.Add<TaskDoer>(prefab);
            Scene.Add<BasketballReferee>(prefab);
            return prefab;
        }

        /// <summary>
        /// The teacher hire panel, closed until the hire teacher tool opens it: the candidates'
        /// thumbnails (a toggle each, the first is the first candidate's), the chosen candidate's
        /// details with its hire button, the find more button, and the pool tab with the school's
        /// teachers.
        /// </summary>
        private static GameObject HireTeacherPanel(GameObject root)
        {
            var panel = Scene.Create("HireTeacherPanel", root.transform);
            var frame = Scene.Create("HireTeacher", panel.transform);
            Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_HIRE_TEACHER_PANEL.Name, "closeSignal", GameSignals.CLOSE_HIRE_TEACHER_PANEL.Name);
            Scene.Add<Common.Signal.SignalIntegrityHandler>(panel);

            var candidates = Scene.Create("Candidates", frame.transform);
            var group = candidates.AddComponent<ToggleGroup>();
            var selectors = new Component[CANDIDATES];
            for (int i = 0; i < selectors.Length; i++)
            {
                var thumbnail = Thumbnail(candidates, "TeacherCandidate" + (i + 1));
                var toggle = thumbnail.AddComponent<Toggle>();
                toggle.group = group;
                selectors[i] = thumbnail.GetComponent(Scene.ResolveType("TeacherThumbnailDisplay"));
                toggle.onValueChanged.AddPersistentListener(selectors[i], "ToggleValue");
                thumbnail.SetActive(true);
            }
            candidates.SetActive(true);

            var details = Scene.Create("SelectedTeacher", frame.transform);
            var selected = Thumbnail(details, "SelectedTeacherThumbnail");
            selected.SetActive(true);
            var subjects = new Component[Subject.ALL.Length];
            for (int i = 0; i < subjects.Length; i++)
            {
                var subject = Scene.Create("TeacherSubject" + (i + 1), details.transform);
                subjects[i] = Scene.Add<TeacherSubjectInfoDisplay>(subject,
                    "subjectLabel", Scene.Child<Text>(subject, "TeacherSubjectName" + (i + 1)),
                    "pointsLabel", Scene.Child<Text>(subject, "TeacherSubjectPoints" + (i + 1)));
                subject.SetActive(true);
            }
            var hireButton = Scene.Child<Button>(details, "HireSelectedTeacher");
            var info = Scene.Add(details, "TeacherInfoDisplay",
                "thumbnailDisplay", selected.GetComponent(Scene.ResolveType("TeacherThumbnailDisplay")),
                "degreeLabel", Scene.Child<Text>(details, "TeacherDegree"),
                "traitLabel", Scene.Child<Text>(details, "TeacherTrait"),
                "signingBonusLabel", Scene.Child<Text>(details, "TeacherSigningBonus"),
                "salaryLabel", Scene.Child<Text>(details, "TeacherSalary"),
                "subjectInfo", ToArray<TeacherSubjectInfoDisplay>(subjects),
                "hireLabel", Scene.Child<TMPro.TextMeshProUGUI>(hireButton.gameObject, "HireLabel"));
            details.SetActive(true);

            var pool = Scene.Create("TeacherPool", frame.transform);
            var poolThumbnails = new Component[POOL_THUMBNAILS];
            for (int i = 0; i < poolThumbnails.Length; i++)
            {
                var thumbnail = Thumbnail(pool, "PoolTeacher" + (i + 1));
                poolThumbnails[i] = thumbnail.GetComponent(Scene.ResolveType("TeacherThumbnailDisplay"));
            }
            var poolHandler = Scene.Add<TeacherAdminPoolHandler>(pool, "thumbnails", ToArray(poolThumbnails, Scene.ResolveType("TeacherThumbnailDisplay")));
            pool.SetActive(true);

            var findMore = Scene.Child<Button>(frame, "FindMoreTeachers");
            var poolTab = Scene.Child<Toggle>(frame, "TeacherPoolTab");
            var handler = Scene.Add<HireTeacherPanelHandler>(panel,
                "infoDisplay", info,
                "teacherSelectors", ToArray(selectors, Scene.ResolveType("TeacherThumbnailDisplay")),
                "firstTeacherSelector", selectors[0].GetComponent<Toggle>(),
                "findMoreButtonLabel", Scene.Child<TMPro.TextMeshProUGUI>(findMore.gameObject, "FindMoreLabel"),
                "findMoreButton", findMore,
                "adminPoolHandler", poolHandler);
            hireButton.onClick.AddPersistentListener(handler, "DoHire");
            findMore.onClick.AddPersistentListener(handler, "FindMore");
            poolTab.onValueChanged.AddPersistentListener(handler, "ToggleIsInPool");
            return panel;
        }

        /// <summary>
        /// A teacher's thumbnail: its name, degree medals, trait and the layers of its portrait.
        /// </summary>
        private static GameObject Thumbnail(GameObject parent, string name)
        {
            var thumbnail = Scene.Create(name, parent.transform);
            var medals = new GameObject[DEGREE_MEDALS];
            for (int i = 0; i < medals.Length; i++)
            {
                medals[i] = Scene.Create(name + "Medal" + (i + 1), thumbnail.transform);
            }
            var trait = Scene.Create(name + "Trait", thumbnail.transform);
            Scene.Add<TeacherTraitDisplay>(trait, "traitLabel", Scene.Child<Text>(trait, name + "TraitName"));
            trait.SetActive(true);
            Scene.Add(thumbnail, "TeacherThumbnailDisplay",
                "degreeMedals", medals,
                "nameLabel", Scene.Child<Text>(thumbnail, name + "Name"),
                "faceImage", Scene.Child<RawImage>(thumbnail, name + "Face"),
                "headImage", Scene.Child<RawImage>(thumbnail, name + "Head"),
                "bodyImage", Scene.Child<RawImage>(thumbnail, name + "Body"),
                "teacherTraitDisplay", trait.GetComponent<TeacherTraitDisplay>());
            return thumbnail;
        }

        /// <summary>An array of the components' own type, as a serialized field of that type holds them.</summary>
        private static System.Array ToArray(Component[] components, System.Type type)
        {
            var array = System.Array.CreateInstance(type, components.Length);
            for (int i = 0; i < components.Length; i++)
            {
                array.SetValue(components[i], i);
            }
            return array;
        }

        private static T[] ToArray<T>(Component[] components) where T : Component
        {
            return (T[])ToArray(components, typeof(T));
        }

        /// <summary>
        /// A teacher's card in the teacher admin's departments: its name, degree and department,
        /// a toggle for each year level it teaches (on at first) and its fire button.
        /// </summary>
        private static GameObject TeacherStaffDisplayPrefab()
        {
            var prefab = Scene.Create("TeacherStaffDisplay");
            prefab.AddComponent<SwarmItem>();
            TeacherCard(prefab, "Staff");
            return prefab;
        }

        /// <summary>A teacher's card on the object, its parts named with the prefix.</summary>
        private static TeacherStaffDisplay TeacherCard(GameObject card, string prefix)
        {
            var toggles = new Toggle[StudentsScene.YEAR_LEVELS.Length];
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i] = Scene.Child<Toggle>(card, prefix + "Teaches" + StudentsScene.YEAR_LEVELS[i]);
                toggles[i].isOn = true;
            }
            var fire = Scene.Child<Button>(card, prefix + "FireTeacher");
            var display = Scene.Add<TeacherStaffDisplay>(card,
                "nameLabel", Scene.Child<Text>(card, prefix + "Name"),
                "degreeLabel", Scene.Child<Text>(card, prefix + "Degree"),
                "departmentLabel", Scene.Child<Text>(card, prefix + "Department"),
                "yearLevelToggles", toggles,
                "fireButton", fire);
            foreach (var toggle in toggles)
            {
                toggle.onValueChanged.AddPersistentListener(display, "OnYearLevelToggled");
            }
            fire.onClick.AddPersistentListener(display, "Fire");
            return display;
        }

        /// <summary>
        /// The teacher training panel, which the teacher's training button opens
        /// (OPEN_TEACHER_TRAINING) and a started training closes: the teacher's card and points,
        /// the review and seminar tabs, the duration and (for a seminar) the subject with their
        /// buttons, the random trait toggle, the effect with the seminar's bonuses, the train button
        /// with its price, and the warning for a teacher with classes.
        /// </summary>
        private static GameObject TeacherTrainingPanel(GameObject root)
        {
            var panel = Scene.Create("TeacherTrainingPanel", root.transform);
            var frame = Scene.Create("TeacherTraining", panel.transform);
            Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_TEACHER_TRAINING.Name, "closeSignal", GameSignals.TEACHER_TRAINING_STARTED.Name);

            var card = Scene.Create("TrainingTeacher", frame.transform);
            var teacherDisplay = TeacherCard(card, "Training");
            card.SetActive(true);
            var subjectsView = SubjectsView(frame, "TrainingPoints");

            var warning = Scene.Create("TrainingWarning", panel.transform);
            var popup = Scene.Create("TrainingWarningPopup", warning.transform);
            var warningHandler = Scene.Add<TeacherTrainingWarningHandler>(warning, "popup", popup, "message", Scene.Child<Text>(popup, "TrainingWarningMessage"));
            Scene.Child<Button>(popup, "ConfirmTraining").onClick.AddPersistentListener(warningHandler, "Confirm");
            Scene.Child<Button>(popup, "CancelTraining").onClick.AddPersistentListener(warningHandler, "Cancel");
            warning.SetActive(true);

            foreach (var (tab, id) in new[] { ("ReviewTab", (byte)1), ("SeminarTab", (byte)2) })
            {
                var toggle = Scene.Child<Toggle>(frame, tab);
                var selector = Scene.Add<TeacherTrainingTypeSelector>(toggle.gameObject, "teacherTrainingTypeId", id);
                toggle.onValueChanged.AddPersistentListener(selector, "ToggleValue");
            }

            var seminar = ActiveChild(frame, "SeminarSection");
            var arrows = new GameObject[Subject.ALL.Length];
            for (int i = 0; i < arrows.Length; i++)
            {
                arrows[i] = ActiveChild(frame, "Arrow" + Subject.ALL[i].textId);
            }
            var buttons = new[] { "IncreaseDays", "DecreaseDays", "NextSubject", "PreviousSubject" };
            var selectionButtons = new Button[buttons.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                selectionButtons[i] = Scene.Child<Button>(frame, buttons[i]);
            }
            var train = Scene.Child<Button>(frame, "Train");
            var effect = Scene.Child<Text>(frame, "TrainingEffect");
            var zoneBonus = Scene.Child<Text>(seminar, "ZoneBonus");
            var addTrait = Scene.Child<Toggle>(frame, "AddRandomTrait");
            var handler = Scene.Add<TeacherTrainingHandler>(panel,
                "teacherDisplay", teacherDisplay,
                "subjectsView", subjectsView,
                "warningHandler", warningHandler,
                "seminarSections", new[] { seminar },
                "subjectLabel", Scene.Child<Text>(seminar, "TrainingSubject"),
                "durationLabel", Scene.Child<Text>(frame, "TrainingDuration"),
                "selectionButtons", selectionButtons,
                "trainButton", train,
                "effectLabel", effect,
                "effectTooltip", effect.gameObject.AddComponent<PointerFollowingTooltipDispatcher>(),
                "trainButtonLabel", Scene.Child<Text>(train.gameObject, "TrainLabel"),
                "trainButtonTooltip", train.gameObject.AddComponent<PointerFollowingTooltipDispatcher>(),
                "addTraitToggle", addTrait,
                "baseEffectLabel", Scene.Child<Text>(seminar, "BaseEffect"),
                "zoneBonusLabel", zoneBonus,
                "zoneBonusTooltip", zoneBonus.gameObject.AddComponent<PointerFollowingTooltipDispatcher>(),
                "knowledgeBonusLabel", Scene.Child<Text>(seminar, "KnowledgeBonus"),
                "subjectArrows", arrows);
            for (int i = 0; i < buttons.Length; i++)
            {
                selectionButtons[i].onClick.AddPersistentListener(handler, buttons[i]);
            }
            addTrait.onValueChanged.AddPersistentListener(handler, "AddRandomTraitChanged");
            return panel;
        }

        /// <summary>
        /// The training results panel, which a finished training's notice opens
        /// (OPEN_TRAINING_RESULTS): the kind of training, the teacher's card and points, the
        /// points each subject gained and the trait gained or lost; Continue closes it.
        /// </summary>
        private static GameObject TrainingResultsPanel(GameObject root)
        {
            var panel = Scene.Create("TrainingResultsPanel", root.transform);
            var frame = Scene.Create("TrainingResults", panel.transform);
            Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_TRAINING_RESULTS.Name, "closeSignal", GameSignals.CLOSE_TRAINING_RESULTS.Name);
            var card = Scene.Create("ResultsTeacher", frame.transform);
            var teacherDisplay = TeacherCard(card, "Results");
            card.SetActive(true);
            var added = new Text[TeacherTrainingSubjectsView.SUBJECTS_ORDER.Length];
            for (int i = 0; i < added.Length; i++)
            {
                added[i] = Scene.Child<Text>(frame, "PointsAdded" + TeacherTrainingSubjectsView.SUBJECTS_ORDER[i].textId);
            }
            var trait = Scene.Create("ChangedTrait", frame.transform);
            Scene.Add<TeacherTraitDisplay>(trait, "traitLabel", Scene.Child<Text>(trait, "ChangedTraitName"));
            trait.SetActive(true);
            var handler = Scene.Add<TeacherTrainingResultsHandler>(panel,
                "teacherDisplay", teacherDisplay,
                "reviewToggle", Scene.Child<Toggle>(frame, "ResultReview"),
                "seminarToggle", Scene.Child<Toggle>(frame, "ResultSeminar"),
                "subjectsView", SubjectsView(frame, "ResultsPoints"),
                "pointsAddedLabels", added,
                "plusOrNegativeLabel", Scene.Child<Text>(frame, "TraitChangeSign"),
                "noChangeLabel", Scene.Child<Text>(frame, "NoTraitChange"),
                "changedTraitDisplay", trait.GetComponent<TeacherTraitDisplay>());
            Scene.Child<Button>(frame, "ContinueTrainingResults").onClick.AddPersistentListener(handler, "Continue");
            return panel;
        }

        /// <summary>A teacher's points in each subject, a label each named with the prefix.</summary>
        private static TeacherTrainingSubjectsView SubjectsView(GameObject parent, string prefix)
        {
            var view = Scene.Create(prefix, parent.transform);
            var labels = new Text[TeacherTrainingSubjectsView.SUBJECTS_ORDER.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = Scene.Child<Text>(view, prefix + TeacherTrainingSubjectsView.SUBJECTS_ORDER[i].textId);
            }
            var display = Scene.Add<TeacherTrainingSubjectsView>(view, "pointsLabels", labels);
            view.SetActive(true);
            return display;
        }

        /// <summary>
        /// The class schedule: the curriculum, the timetables' database with a handler for each year
        /// level (its sections' rows from a pool, and its rule switch's buttons), and the panel with
        /// a tab for each year level, closed until it is opened (OPEN_SCHEDULE_PANEL). The handlers
        /// follow the classrooms whether the panel is open or not.
        /// </summary>
        private static GameObject SchedulePanel(GameObject root)
        {
            var panel = Scene.Create("SchedulePanel", root.transform);
            Scene.Add<Common.Signal.SignalIntegrityHandler>(panel);
            Scene.Add(panel, "CurriculumManager", "streamingRoot", "BaseGame");
            var frame = Scene.Create("Schedule", panel.transform);
            Scene.Add<GuiPanelHandler>(panel, "root", frame, "openSignal", GameSignals.OPEN_SCHEDULE_PANEL.Name, "closeSignal", GameSignals.CLOSE_SCHEDULE_PANEL.Name);

            var tabs = new Toggle[StudentsScene.YEAR_LEVELS.Length];
            var group = frame.AddComponent<ToggleGroup>();
            var handlers = new ScheduleHandler[tabs.Length];
            var sectionPrefab = SectionScheduleDisplayPrefab();
            for (int i = 0; i < tabs.Length; i++)
            {
                string level = StudentsScene.YEAR_LEVELS[i];
                tabs[i] = Scene.Child<Toggle>(frame, "ScheduleTab" + level);
                tabs[i].group = group;

                // The save system fetches each year's handler by this name.
                var year = Scene.Create("ScheduleHandler" + (i + 1), panel.transform);
                var sections = ActiveChild(year, "Sections" + level);
                var endBorder = ActiveChild(sections, "EndBorder" + level);
                var ruleSwitch = Scene.Create("RuleSwitch" + level, year.transform);
                var switchHandler = Scene.Add<ScheduleRuleSwitch>(ruleSwitch, "teacherSwitchText", Scene.Child<Text>(ruleSwitch, "TeacherSwitch" + level), "yearLevel", i + 1);
                Scene.Child<Button>(ruleSwitch, "IncreaseTeacherSwitch" + level).onClick.AddPersistentListener(switchHandler, "OnIncreaseButtonClicked");
                Scene.Child<Button>(ruleSwitch, "DecreaseTeacherSwitch" + level).onClick.AddPersistentListener(switchHandler, "OnDecreaseButtonClicked");
                ruleSwitch.SetActive(true);
                handlers[i] = Scene.Add<ScheduleHandler>(year,
                    "yearLevel", i + 1,
                    "pool", Scene.Add<PrefabManager>(year, "prefabs", new[] { sectionPrefab }),
                    "contentRoot", (RectTransform)sections.transform,
                    "endBorderLine", (RectTransform)endBorder.transform,
                    "scheduleRuleSwitch", switchHandler);
                year.SetActive(true);
            }
            Scene.Add<ScheduleNotificationHandler>(panel, "toggle", tabs);
            Scene.Add<ScheduleDatabase>(panel, "schedules", handlers);
            return panel;
        }

        /// <summary>The subjects of a section's day, in the order the timetable starts with (recess third, lunch fifth).</summary>
        public static readonly string[] DAY = { "Language", "Math", "Recess", "Science", "Lunch", "Art", "History", "PE" };

        /// <summary>
        /// A section's row of the timetable: its name, a cell for each hour from eight (named so
        /// that their names sort in the day's first order), with the border lines between them and
        /// a move up and down button each, and the dismissal cell after the last hour.
        /// </summary>
        private static GameObject SectionScheduleDisplayPrefab()
        {
            var prefab = Scene.Create("SectionScheduleDisplay");
            prefab.AddComponent<SwarmItem>();
            var section = Scene.Child<Text>(prefab, "SectionName");
            ActiveChild(prefab, "SectionHeader");
            ActiveChild(prefab, "SectionHeaderBorder");
            var cells = new List<ScheduleCellDisplay>();
            for (int i = 0; i < DAY.Length; i++)
            {
                cells.Add(Cell(prefab, "Cell" + (i + 1) + DAY[i], DAY[i]));
                ActiveChild(prefab, "CellBorder" + (i + 1));
            }
            var lastBorder = ActiveChild(prefab, "LastBorder");
            var dismissalBorder = ActiveChild(prefab, "DismissalBorder");
            var dismissal = Cell(prefab, "DismissalCell", "Dismissal");
            var display = Scene.Add<ScheduleDisplay>(prefab,
                "cellDisplay", cells,
                "section", section,
                "lastBorderLine", lastBorder.transform,
                "dismissalCellDisplay", dismissal,
                "dismissalBorderline", (RectTransform)dismissalBorder.transform);
            foreach (ScheduleCellDisplay cell in cells)
            {
                string subject = cell.SubjectId;
                Scene.Child<Button>(cell.gameObject, "MoveUp" + subject).onClick.AddPersistentListener(display, "OnMoveSubjectUp", cell);
                Scene.Child<Button>(cell.gameObject, "MoveDown" + subject).onClick.AddPersistentListener(display, "OnMoveSubjectDown", cell);
            }
            return prefab;
        }

        /// <summary>A timetable cell of the subject: its colour, its subject, teacher and rating labels.</summary>
        private static ScheduleCellDisplay Cell(GameObject parent, string name, string subjectId)
        {
            var cell = Scene.Create(name, parent.transform);
            var display = Scene.Add<ScheduleCellDisplay>(cell,
                "subjectId", subjectId,
                "backgroundColor", Scene.Add<Image>(cell),
                "teacherLabelColor", Scene.Child<Image>(cell, subjectId + "TeacherLabel"),
                "ratingLabelColor", Scene.Child<Image>(cell, subjectId + "RatingLabel"),
                "subject", Scene.Child<Text>(cell, subjectId + "Subject"),
                "teacherText", Scene.Child<Text>(cell, subjectId + "Teacher"),
                "rating", Scene.Child<Text>(cell, subjectId + "Rating"));
            cell.SetActive(true);
            return display;
        }

        private static GameObject ActiveChild(GameObject parent, string name)
        {
            var child = Scene.Create(name, parent.transform);
            child.SetActive(true);
            return child;
        }

        /// <summary>The staff panel's mass firing toggle, locked until the principal is in a usable office.</summary>
        private static GameObject MassFiring(GameObject root)
        {
            var massFiring = Scene.Create("MassFiring", root.transform);
            var toggle = Scene.Child<Toggle>(massFiring, "MassFiringToggle");
            var lockIcon = Scene.Create("MassFiringLock", massFiring.transform);
            lockIcon.SetActive(true);
            Scene.Add<MassFiringHandler>(massFiring,
                "massFiringToggle", toggle,
                "lockIcon", lockIcon,
                "researchLockIcon", Scene.Create("MassFiringResearchLock", massFiring.transform),
                "selectable", toggle,
                "tooltipDispatcher", Scene.Add<TooltipDispatcher>(massFiring),
                "enabledTooltipKey", "MassFiring/Tooltip",
                "disabledTooltipKey", "MassFiring/NeedsOfficeStaffTooltip");
            return massFiring;
        }

        /// <summary>
        /// What an office's details show of its kind of staff: how many the school has and what
        /// they are paid a day, refreshed as the office is opened.
        /// </summary>
        private static GameObject OfficeStaffInfo(GameObject root, string kind, Common.Signal.Signal openSignal)
        {
            var info = Scene.Create(kind + "Info", root.transform);
            Scene.Add<SalaryDisplay>(info, "openSignal", openSignal.Name, "salary", Scene.Child<Text>(info, kind + "Salary"), "staff", kind);
            var population = Scene.Child<Text>(info, kind + "Population");
            Component manager = kind == "Accountant" ? Engine.FindObjectOfType<AccountantManager>() : Engine.FindObjectOfType<LawyerManager>();
            Scene.Add(info, kind + "PopulationDisplay", "manager", manager, "populationLabel", population);
            return info;
        }
    }
}
