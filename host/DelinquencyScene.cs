using Common;
using Game;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The delinquency groups' and counselling's part of the scene: the counselors' manager with
    /// the counselling sessions' line (on "CounselorManager", as the saves fetch them), the
    /// delinquency group panel (on "DelinquencyGroupHandler"), the delinquency report's session
    /// list and the counselor's office panel with its own session list.
    /// </summary>
    public static class DelinquencyScene
    {
        /// <summary>The groups of the panel's rows; the last two can be a type's default.</summary>
        private static readonly DelinquencyGroupType[] GROUPS = { DelinquencyGroupType.UNASSIGNED, DelinquencyGroupType.FREE, DelinquencyGroupType.DETENTION, DelinquencyGroupType.COUNSELING };

        private static readonly string[] MOVES = { "MoveDelinquentsUp", "MoveAllDelinquentsUp", "MoveDelinquentsDown", "MoveAllDelinquentsDown" };

        public static GameObject Load()
        {
            var root = Scene.Create("Delinquency");
            var counselors = Scene.Create("CounselorManager", root.transform);
            Scene.Add<CounselorManager>(counselors, "pool", Scene.Add<PrefabManager>(counselors, "prefabs",
                new[] { StaffScene.OfficeStaffPrefab("Counselor", StaffScene.OfficeStaffDomain(), typeof(Counselor)) }));
            Scene.Add<CounsellingQueueHandler>(counselors);
            var relationships = Scene.Create("StudentRelationshipData", root.transform);
            Scene.Add<StudentRelationshipData>(relationships);
            var gameOver = Scene.Create("GameOverCutSceneHandler", root.transform);
            Scene.Add<GameOverCutSceneHandler>(gameOver);
            foreach (var go in new[] { counselors, GroupPanel(root), Sessions(root, "DelinquencyReportSessions"), CounselorOffice(root), relationships, gameOver, SatisfactionReport(root) })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The group panel: a toggle for each delinquency type, a row for each group (its toggle
        /// selects the row; detention's and counselling's default toggle sends the type's new
        /// delinquents there), the move
        /// buttons, the detention seats and the counselors.
        /// </summary>
        private static GameObject GroupPanel(GameObject root)
        {
            var panel = Scene.Create("DelinquencyGroupHandler", root.transform);
            var typeToggles = new Toggle[DelinquencyType.ALL.Length];
            var typeGroup = panel.AddComponent<ToggleGroup>();
            // The handler turns a type's toggle off and on again to select it anew.
            typeGroup.allowSwitchOff = true;
            for (int i = 0; i < typeToggles.Length; i++)
            {
                var toggle = Scene.Create("Type" + DelinquencyType.ALL[i].Text, panel.transform);
                var dispatcher = Scene.Add<SelectDelinquencyTypeDispatcher>(toggle, "delinquencyType", DelinquencyType.ALL[i].Id);
                typeToggles[i] = Scene.Add<Toggle>(toggle, "m_Group", typeGroup);
                typeToggles[i].onValueChanged.AddPersistentListener(dispatcher, "ToggleValue");
                toggle.SetActive(true);
            }
            var handler = Scene.Add<DelinquencyGroupHandler>(panel,
                "detentionSeatsLabel", Scene.Child<Text>(panel, "GroupDetentionSeats"),
                "counselorCountLabel", Scene.Child<Text>(panel, "GroupCounselorCount"),
                "delinquencyTypeToggles", typeToggles);
            var rowsGroup = Scene.Create("GroupRows", panel.transform);
            var toggleGroup = rowsGroup.AddComponent<ToggleGroup>();
            var defaultsGroup = Scene.Child<ToggleGroup>(panel, "DefaultGroups");
            defaultsGroup.allowSwitchOff = true;
            var rows = new DelinquencyGroupRow[GROUPS.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                string name = GROUPS[i].Description;
                var row = Scene.Create("GroupRow" + name, rowsGroup.transform);
                var rowToggle = Scene.Add<Toggle>(row, "m_Group", toggleGroup);
                rowToggle.onValueChanged.AddPersistentListener(handler, "SelectRow", GROUPS[i].Id);
                Toggle defaultToggle = null;
                if (i >= 2)
                {
                    defaultToggle = Scene.Child<Toggle>(row, "Default" + name);
                    defaultToggle.group = defaultsGroup;
                }
                rows[i] = Scene.Add<DelinquencyGroupRow>(row,
                    "delinquencyGroupNameLabel", Scene.Child<Text>(row, "Group" + name + "Name"),
                    "delinquentsLabel", Scene.Child<Text>(row, "Group" + name + "Count"),
                    "toggle", rowToggle,
                    "defaultGroupToggle", defaultToggle,
                    "delinquencyGroupTypeInt", GROUPS[i].Id);
                defaultToggle?.onValueChanged.AddPersistentListener(rows[i], "SetDefaultDelinquencyGroup");
                row.SetActive(true);
            }
            rowsGroup.SetActive(true);
            var buttons = new Button[MOVES.Length];
            for (int i = 0; i < MOVES.Length; i++)
            {
                buttons[i] = Scene.Child<Button>(panel, MOVES[i]);
                buttons[i].onClick.AddPersistentListener(handler, MOVES[i]);
            }
            Engine.SetField(handler, "rowsToggleGroup", toggleGroup);
            Engine.SetField(handler, "rows", rows);
            Engine.SetField(handler, "assignButtons", buttons);
            return panel;
        }

        /// <summary>
        /// The students' actions on their satisfaction and relationships, ahead of their other
        /// actions: a student who will drop out does so (the prestige damage, the notice once), one
        /// who will confess its crush does so when both are free, and an unhappy one thinks of what
        /// it is least satisfied with outside class.
        /// </summary>
        public static GoapDomain SatisfactionActions()
        {
            var domain = new GoapDomain();
            domain.AddConditionResolver("HasReachedMaxDropoutNotificationTimes", new HasReachedMaxDropoutNotificationTimes());
            domain.AddConditionResolver("WillDropOut", new WillDropOut());
            domain.AddConditionResolver("ShouldShowUnhappyThought", new ShouldShowUnhappyThought());
            domain.AddConditionResolver("WillConfess", new WillConfessCrush());
            domain.AddConditionResolver("CanPerformRelationshipActions", new CanPerformRelationshipActions());
            domain.AddAction("DropOut")
                .AddPrecondition("HasReachedMaxDropoutNotificationTimes", false)
                .AddPrecondition("WillDropOut", true)
                .AddEffect(StudentsScene.STUDENT_GOAL, true)
                .AddAtomAction(new ApplyDropoutPrestigeDamage())
                .AddAtomAction(new DispatchDropoutNotification());
            domain.AddAction("ConfessCrush")
                .AddPrecondition("WillConfess", true)
                .AddPrecondition("CanPerformRelationshipActions", true)
                .AddEffect(StudentsScene.STUDENT_GOAL, true)
                .AddAtomAction(new ConfessCrush());
            var lowest = new NamedString("lowestSatisfaction", null);
            domain.AddAction("ThinkUnhappy")
                .AddPrecondition("IsClassTime", false)
                .AddPrecondition("ShouldShowUnhappyThought", true)
                .AddEffect(StudentsScene.STUDENT_GOAL, true)
                .AddAtomAction(new GetLowestSatisfactionNeedId { LowestSatisfaction = lowest })
                .AddAtomAction(new ShowThought { Thought = lowest })
                .AddAtomAction(new Idle { duration = new NamedFloat("duration", StaffScene.IDLE_DURATION) });
            return domain;
        }

        /// <summary>
        /// The satisfaction report: its happy, unhappy and dropout thoughts, a row for each that
        /// some student has (its thought and how many have it).
        /// </summary>
        private static GameObject SatisfactionReport(GameObject root)
        {
            var panel = Scene.Create("SatisfactionReport", root.transform);
            var row = Scene.Create("SatisfactionPanelEntry");
            row.AddComponent<SwarmItem>();
            Scene.Add<SatisfactionRowEntry>(row, "thought", Scene.Child<Text>(row, "Thought"), "needCount", Scene.Child<Text>(row, "NeedCount"));
            var lists = new GameObject[3];
            string[] names = { "HappyThoughts", "UnhappyThoughts", "DropoutThoughts" };
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i] = Scene.Create(names[i], panel.transform);
                lists[i].SetActive(true);
            }
            Scene.Add<SatisfactionReportsHandler>(panel,
                "happyStudentsContent", lists[0],
                "unhappyStudentsContent", lists[1],
                "droppedOutStudentsContent", lists[2],
                "prefabManager", Scene.Add<PrefabManager>(panel, "prefabs", new[] { row }));
            return panel;
        }

        /// <summary>A list of the counselors' sessions, refreshed while its panel is open.</summary>
        private static GameObject Sessions(GameObject root, string name)
        {
            var panel = Scene.Create(name, root.transform);
            var content = Scene.Create("Sessions", panel.transform);
            content.SetActive(true);
            Scene.Add<CounselorSessionDisplay>(panel,
                "pool", Scene.Add<PrefabManager>(panel, "prefabs", new[] { SessionItemPrefab() }),
                "contentRoot", (RectTransform)content.transform,
                "mainPanel", panel,
                "countText", Scene.Child<Text>(panel, name + "Counselors"),
                "counselingStudentCountText", Scene.Child<Text>(panel, name + "Waiting"));
            return panel;
        }

        /// <summary>
        /// The counselor's office panel: its costs, the delinquents and required objects, and the
        /// sessions of its counselor.
        /// </summary>
        private static GameObject CounselorOffice(GameObject root)
        {
            var panel = Scene.Create("CounselorOfficeDetailsPanel", root.transform);
            var rows = Scene.Create("RequiredObjects", panel.transform);
            rows.SetActive(true);
            Scene.Add<CounselorOfficeDetailsPanel>(panel,
                "requiredObjectsHandler", Scene.Add<RequiredObjectsDisplayHandler>(rows, "requiredObjectDisplayParent", (RectTransform)rows.transform),
                "electricityCostLabel", Scene.Child<Text>(panel, "ElectricityCost"),
                "delinquentStudentsLabel", Scene.Child<Text>(panel, "OfficeDelinquentStudents"));
            var sessions = Sessions(panel, "CounselorOfficeSessions");
            sessions.SetActive(true);
            Scene.Add<CounselorZoneDetailsHandler>(panel,
                "counselorSessionDisplay", sessions.GetComponent<CounselorSessionDisplay>(),
                "rootView", Scene.Create("CounselorOfficeView", panel.transform).transform);
            return panel;
        }

        /// <summary>A session's row: the counselor, and the student in session or why none is.</summary>
        private static GameObject SessionItemPrefab()
        {
            var prefab = Scene.Create("CounselSessionItem");
            prefab.AddComponent<SwarmItem>();
            var empty = Scene.Create("EmptyStudent", prefab.transform);
            var counselor = Portrait(prefab, "CounselorPortrait");
            var student = Portrait(prefab, "StudentPortrait");
            Scene.Add<CounselSessionItem>(prefab,
                "counselorPortrait", counselor,
                "counselorFocusSetter", Scene.Add<CharacterCameraFocusSetter>(counselor.gameObject),
                "studentPortrait", student,
                "studentFocusSetter", Scene.Add<CharacterCameraFocusSetter>(student.gameObject),
                "emptyStudent", empty,
                "studentText", Scene.Child<Text>(empty, "SessionStudent"),
                "progressBar", Scene.Child<Slider>(prefab, "SessionProgress"),
                "background", Scene.Child<Image>(prefab, "SessionBackground"));
            return prefab;
        }

        private static CharacterUiPortrait Portrait(GameObject parent, string name)
        {
            var portrait = Scene.Create(name, parent.transform);
            var component = Scene.Add<CharacterUiPortrait>(portrait,
                "body", Scene.Child<Image>(portrait, name + "Body"),
                "head", Scene.Child<Image>(portrait, name + "Head"),
                "face", Scene.Child<Image>(portrait, name + "Face"));
            portrait.SetActive(true);
            return component;
        }
    }
}
