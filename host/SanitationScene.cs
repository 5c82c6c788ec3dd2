using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The sanitation's part of the scene: the owners of the dirt, trash cans and dumpsters, the
    /// sanitation report (its counts and the pooled trash can and dumpster rows) and the pointer's
    /// debug display.
    /// </summary>
    public static class SanitationScene
    {
        public static GameObject Load()
        {
            var root = Scene.Create("Sanitation");
            foreach (string manager in new[] { "DirtManager", "TrashCanManager", "TrashDumpsterManager" })
            {
                Scene.Add(Scene.Create(manager, root.transform), manager).gameObject.SetActive(true);
            }

            // The report's frame opens on its tab (OPEN_SANITATION_REPORT) and closes with the reports.
            var report = Scene.Create("SanitationReport", root.transform);
            var frame = Scene.Create("Frame", report.transform);
            Scene.Add<GuiPanelHandler>(report, "root", frame,
                "openSignal", GameSignals.OPEN_SANITATION_REPORT.Name, "closeSignal", GameSignals.TOGGLE_OFF_REPORTS_PANEL.Name);
            var pool = Scene.Add<PrefabManager>(report, "prefabs", new[] { TrashRowPrefab<TrashCanItem>(), TrashRowPrefab<TrashDumpsterItem>() });
            var fields = new object[] { "pool", pool, "mainPanel", frame };
            foreach (string count in new[] { "dirtCount", "peeCount", "fecesCount", "litterCount", "trashBagCount", "cigaretteButtCount", "foodWasteCount", "unpavedGroundCount" })
            {
                fields = Append(fields, count, Scene.Child<Text>(frame, char.ToUpper(count[0]) + count.Substring(1)));
            }
            Scene.Add<DirtDisplay>(report, fields);
            Scene.Add<TrashCansDisplay>(report, "pool", pool, "mainPanel", frame, "trashCanContentRoot", List(frame, "TrashCans"));
            Scene.Add<TrashDumpstersDisplay>(report, "pool", pool, "mainPanel", frame, "trashDumpsterContentRoot", List(frame, "TrashDumpsters"));
            report.SetActive(true);

            var pointerDebug = Scene.Create("PointerDebug", root.transform);
            var debugRoot = Scene.Create("Root", pointerDebug.transform);
            Scene.Add<PointerDebugDisplay>(pointerDebug,
                "referenceCameraName", BuildingScene.WORLD_CAMERA,
                "rootDisplay", debugRoot,
                "label", Scene.Child<Text>(debugRoot, "Label"));
            pointerDebug.SetActive(true);
            ClassroomsReport(root).SetActive(true);
            return root;
        }

        private static readonly string[] SUBJECTS = { "Math", "Science", "History", "Language", "Art", "Pe" };

        /// <summary>
        /// The classrooms report: a header button for each of its sorts, a pooled row for each
        /// classroom, the empty row and the averages footer.
        /// </summary>
        private static GameObject ClassroomsReport(GameObject root)
        {
            var report = Scene.Create("ClassroomsReport", root.transform);
            var grid = Scene.Create("Grid", report.transform);
            grid.SetActive(true);
            var empty = Scene.Child<Text>(grid, "EmptyRow");
            empty.text = "No classrooms";
            var footer = Scene.Create("Footer", grid.transform);
            footer.SetActive(true);
            var icons = new Sprite[4];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            }
            var fields = new object[]
            {
                "viewRoot", report, "gridContentRoot", (RectTransform)grid.transform,
                "emptyRow", (RectTransform)empty.transform, "footerRow", (RectTransform)footer.transform,
                "pool", Scene.Add<PrefabManager>(report, "prefabs", new[] { ClassroomRowPrefab() }), "yearIcons", icons,
                "averageClassSizeLabel", Scene.Child<Text>(footer, "AverageClassSize"),
                "averageSeatsLabel", Scene.Child<Text>(footer, "AverageSeats"),
                "averageTeachingBonusLabel", Scene.Child<Text>(footer, "AverageTeachingBonus"),
                "totalDetentionLabel", Scene.Child<Text>(footer, "TotalDetention"),
            };
            foreach (string subject in SUBJECTS)
            {
                fields = Append(fields, "average" + subject + "Label", AbilityDisplay(footer, "Average" + subject));
            }
            var handler = Scene.Add<ClassroomsReportHandler>(report, fields);
            string[] sorts = { "YearLevel", "ClassName", "ClassSize", "TeachingBonus", "Math", "Science", "History", "Language", "Art", "Pe", "Detention" };
            for (int i = 0; i < sorts.Length; i++)
            {
                Scene.Child<Button>(report, "SortBy" + sorts[i]).onClick.AddPersistentListener(handler, "Sort", i);
            }
            return report;
        }

        private static ClassroomReportTeacherAbilityDisplay AbilityDisplay(GameObject parent, string name)
        {
            var display = Scene.Create(name, parent.transform);
            var values = Scene.Create("Values", display.transform);
            values.SetActive(true);
            var component = Scene.Add<ClassroomReportTeacherAbilityDisplay>(display,
                "valuesRoot", values,
                "noTeacherLabel", Scene.Child<Text>(display, name + "NoTeacher"),
                "original", Scene.Child<Text>(values, name + "Original"),
                "modified", Scene.Child<Text>(values, name + "Modified"));
            display.SetActive(true);
            return component;
        }

        /// <summary>
        /// A classroom's row: year icon, name field, size, seats, teaching bonus, the teacher's
        /// ability per subject, the detention toggle with its lock and tooltip, and the focus and
        /// transfer buttons.
        /// </summary>
        private static GameObject ClassroomRowPrefab()
        {
            var prefab = Scene.Create("ClassroomReportGridRow");
            prefab.AddComponent<SwarmItem>();
            var transfer = Scene.Child<Button>(prefab, "Transfer");
            var lockObject = Scene.Create("DetentionLock", prefab.transform);
            var fields = new object[]
            {
                "yearIcon", Scene.Child<Image>(prefab, "YearIcon"),
                "classNameField", Scene.Child<InputField>(prefab, "ClassName"),
                "classSizeLabel", Scene.Child<Text>(prefab, "ClassSize"),
                "seatsLabel", Scene.Child<Text>(prefab, "Seats"),
                "teachingBonusLabel", Scene.Child<Text>(prefab, "TeachingBonus"),
                "detentionToggle", Scene.Child<Toggle>(prefab, "Detention"),
                "detentionLock", lockObject,
                "detentionTooltipDispatcher", Scene.Add<PointerFollowingTooltipDispatcher>(lockObject, "titleTermId", "Detention", "bodyTermId", "ClassroomReport/DetentionLocked"),
                "transferButtonLockItem", transfer.gameObject.AddComponent<UiLockItem>(),
                "transferButtonHighlightItem", transfer.gameObject.AddComponent<UiHighlightItem>(),
            };
            foreach (string subject in SUBJECTS)
            {
                fields = Append(fields, char.ToLower(subject[0]) + subject.Substring(1) + "AbilityDisplay", AbilityDisplay(prefab, subject));
            }
            var row = Scene.Add<ClassroomReportGridRow>(prefab, fields);
            Scene.Child<Button>(prefab, "Focus").onClick.AddPersistentListener(row, "FocusClassroom");
            transfer.onClick.AddPersistentListener(row, "OpenTransferClassroom");
            ((InputField)fields[3]).onEndEdit.AddPersistentListener(row, "ClassName");
            ((Toggle)fields[11]).onValueChanged.AddPersistentListener(row, "ToggleDetention");
            return prefab;
        }

        private static object[] Append(object[] fields, string name, object value)
        {
            var longer = new object[fields.Length + 2];
            fields.CopyTo(longer, 0);
            longer[fields.Length] = name;
            longer[fields.Length + 1] = value;
            return longer;
        }

        private static RectTransform List(GameObject frame, string name)
        {
            var list = Scene.Create(name, frame.transform);
            list.SetActive(true);
            return (RectTransform)list.transform;
        }

        /// <summary>A trash can's or dumpster's row: its tile, its free space and its focus button.</summary>
        private static GameObject TrashRowPrefab<T>() where T : Component
        {
            var prefab = Scene.Create(typeof(T).Name);
            prefab.AddComponent<SwarmItem>();
            var bar = Scene.Child<ColoredValueBar>(prefab, "FreeSpace");
            Engine.SetField(bar, "fill", Scene.Child<Image>(bar.gameObject, "Fill"));
            var row = Scene.Add<T>(prefab, "progressBar", bar, "objectName", Scene.Child<Text>(prefab, "Position"));
            Scene.Child<Button>(prefab, "Focus").onClick.AddPersistentListener(row, "FocusObject");
            return prefab;
        }
    }
}
