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
    /// panels: the teacher hire panel, the mass firing toggle, and the accountants' and lawyers'
    /// pay and population in their offices' details.
    /// </summary>
    public static class StaffScene
    {
        /// <summary>The kinds of office staff, as their prefabs, views and staff types name them.</summary>
        public static readonly string[] OFFICE_STAFF = { "Principal", "VicePrincipal", "Accountant", "Lawyer" };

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
            var root = Scene.Create("Staff");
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

            var teachers = Scene.Create("TeachersManager", root.transform);
            Scene.Add<TeachersManager>(teachers, "pool", Scene.Add<PrefabManager>(teachers, "prefabs", new[] { TeacherPrefab() }));
            Scene.Add<TeachersPool>(teachers, "candidateCount", CANDIDATES);
            Scene.Add<TeacherAdminDepartmentManager>(teachers);

            foreach (var go in new[] { principals, accountants, lawyers, teachers })
            {
                go.SetActive(true);
            }
            return root;
        }

        public static GameObject LoadPanels()
        {
            var root = Scene.Create("StaffPanels");
            foreach (var go in new[] { HireTeacherPanel(root), MassFiring(root), OfficeStaffInfo(root, "Accountant", GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS), OfficeStaffInfo(root, "Lawyer", GameSignals.OPEN_LAWYER_OFFICE_DETAILS) })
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
            domain.AddAction("Work")
                .AddPrecondition("IsWorkTime", true)
                .AddPrecondition("InOffice", true)
                .AddEffect(OFFICE_STAFF_GOAL, true)
                .AddAtomAction(new StayWhileScheduled { activity = new NamedString("activity", "Work") });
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
        private static GameObject OfficeStaffPrefab(string kind, GoapDomain domain, System.Type component)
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
        /// The teachers' domain: they rest where they are, a while at a time.
        /// </summary>
        public static GoapDomain TeacherDomain()
        {
            var domain = new GoapDomain();
            domain.AddAction("Rest")
                .AddEffect(TEACHER_GOAL, true)
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", IDLE_DURATION) });
            return domain;
        }

        /// <summary>A teacher character: a body with a head and a face, a schedule and its abilities.</summary>
        private static GameObject TeacherPrefab()
        {
            var prefab = CharactersScene.CharacterPrefab("Teacher", TeacherDomain(), TEACHER_GOAL);
            var view = prefab.GetComponent<CharacterView>();
            Engine.SetField(view, "head", Scene.Child<SpriteRenderer>(prefab, "Head"));
            Engine.SetField(view, "face", Scene.Child<SpriteRenderer>(prefab, "Face"));
            Scene.Add<Schedule>(prefab);
            Scene.Add<TeacherAbilities>(prefab);
            Scene.Add<Teacher>(prefab);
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
