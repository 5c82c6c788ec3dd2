/*
 * Builds the sanitation branch of the scene under one root: the dirt, trash can and dumpster
 * managers, the sanitation report with its counts and pooled rows, a pointer debug display, the
 * classrooms report and the evaluation report card. Each component is added through Scene.Add with
 * its serialized fields given as alternating name and value pairs, which Append grows one pair at
 * a time when labels are found by name. Objects are activated only after their components and
 * fields are in place, and the report card is built last because it takes handlers created just
 * before it.
 */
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
                // The component added is named by the same string as its object, so each manager
                // object holds the component whose type name matches it.
                Scene.Add(Scene.Create(manager, root.transform), manager).gameObject.SetActive(true);
            }

            // The report's frame opens on its tab (OPEN_SANITATION_REPORT) and closes with the reports.
            var report = Scene.Create("SanitationReport", root.transform);
            var frame = Scene.Create("Frame", report.transform);
            // Opens on OPEN_SANITATION_REPORT and closes on TOGGLE_OFF_REPORTS_PANEL, so the
            // report shuts together with the other reports.
            Scene.Add<GuiPanelHandler>(report, "root", frame,
                "openSignal", GameSignals.OPEN_SANITATION_REPORT.Name, "closeSignal", GameSignals.TOGGLE_OFF_REPORTS_PANEL.Name);
            // One pool holds both row prefabs and is handed to both the trash can and the dumpster
            // displays below.
            var pool = Scene.Add<PrefabManager>(report, "prefabs", new[] { TrashRowPrefab<TrashCanItem>(), TrashRowPrefab<TrashDumpsterItem>() });
            var fields = new object[] { "pool", pool, "mainPanel", frame };
            foreach (string count in new[] { "dirtCount", "peeCount", "fecesCount", "litterCount", "trashBagCount", "cigaretteButtCount", "foodWasteCount", "unpavedGroundCount" })
            {
                // The child label's name is the field name with its first letter raised, e.g.
                // "dirtCount" is read from the child "DirtCount".
                fields = Append(fields, count, Scene.Child<Text>(frame, char.ToUpper(count[0]) + count.Substring(1)));
            }
            Scene.Add<DirtDisplay>(report, fields);
            Scene.Add<TrashCansDisplay>(report, "pool", pool, "mainPanel", frame, "trashCanContentRoot", List(frame, "TrashCans"));
            Scene.Add<TrashDumpstersDisplay>(report, "pool", pool, "mainPanel", frame, "trashDumpsterContentRoot", List(frame, "TrashDumpsters"));
            report.SetActive(true);

            var pointerDebug = Scene.Create("PointerDebug", root.transform);
            var debugRoot = Scene.Create("PointerDebugRoot", pointerDebug.transform);
            // The debug display is given the world camera's name, not the camera itself.
            Scene.Add<PointerDebugDisplay>(pointerDebug,
                "referenceCameraName", BuildingScene.WORLD_CAMERA,
                "rootDisplay", debugRoot,
                "label", Scene.Child<Text>(debugRoot, "PointerDebugLabel"));
            pointerDebug.SetActive(true);
            // The classrooms report comes back inactive and is switched on here, after its handler
            // and sort buttons are wired.
            ClassroomsReport(root).SetActive(true);
            EvaluationReportCard(root);
            return root;
        }

        /// <summary>The leagues of the ranking, best first, with the lowest rank each holds.</summary>
        public static readonly (string name, int lowestRank)[] LEAGUES = { ("Gold", 10), ("Silver", 25), ("Bronze", 50) };

        /// <summary>
        /// The ranking with its leagues and the rival school, the evaluation's owner, the year-end
        /// evaluation's colours, and the report card, which opens on OPEN_GAMEPLAY_EVALUATION_PANEL.
        /// </summary>
        private static void EvaluationReportCard(GameObject root)
        {
            // The ranking, evaluation and year-end handlers are created first because the report
            // card's fields refer to them.
            var ranking = Scene.Create("SchoolRankingHandler", root.transform);
            var leagues = new LeagueEntry[LEAGUES.Length];
            for (int i = 0; i < leagues.Length; i++)
            {
                leagues[i] = new LeagueEntry();
                Engine.SetField(leagues[i], "leagueName", LEAGUES[i].name);
                Engine.SetField(leagues[i], "lowestRank", LEAGUES[i].lowestRank);
                // Each league gets a 1×1 sprite built here as its icon.
                Engine.SetField(leagues[i], "leagueIcon", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)));
            }
            var rankHandler = Scene.Add<SchoolRankHandler>(ranking, "leagues", leagues);
            var rival = Scene.Add<RivalSchoolManager>(ranking);
            ranking.SetActive(true);
            var evaluation = Scene.Create("MainHUDEvaluationManager", root.transform);
            var evaluationHandler = Scene.Add<EvaluationPanelHandler>(evaluation);
            evaluation.SetActive(true);
            var yearEnd = Scene.Create("YearEndEvaluationPanel", root.transform);
            var yearEndHandler = Scene.Add<YearEndEvaluationPanelHandler>(yearEnd);
            yearEnd.SetActive(true);

            var card = Scene.Create("EvaluationReportCard", root.transform);
            var frame = Scene.Create("Frame", card.transform);
            // Unlike the sanitation report, the card has no close signal; it closes only through
            // the CloseReportCard button wired just below.
            var panel = Scene.Add<GuiPanelHandler>(card, "root", frame, "openSignal", GameSignals.OPEN_GAMEPLAY_EVALUATION_PANEL.Name);
            var close = Scene.Child<Button>(frame, "CloseReportCard");
            // A persistent listener is stored on the button, so the click calls the panel's Close
            // method.
            close.onClick.AddPersistentListener(panel, "Close");
            var fields = new object[]
            {
                "leagueImage", Scene.Child<Image>(frame, "LeagueIcon"), "closeButton", close,
                "evaluationPanelHandler", evaluationHandler, "yearEndEvaluationPanelHandler", yearEndHandler,
                "schoolRankHandler", rankHandler, "rivalSchoolManager", rival,
            };
            // Each label is found the same way as the sanitation counts, e.g. "schoolRank" is read
            // from the child "SchoolRank".
            foreach (string label in new[] { "schoolName", "schoolMotto", "passingRateGrade", "cleanlinessGrade", "delinquencyGrade", "graduatePedigreeGrade", "finalGrade", "league", "schoolRank", "rankChange", "rivalRank", "interestedStudents" })
            {
                fields = Append(fields, label, Scene.Child<Text>(frame, char.ToUpper(label[0]) + label.Substring(1)));
            }
            var levels = new YearLevelResultDisplay[YearLevel.ALL.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                // The display's suffix is the year level's Level as text, e.g. a level of 1 gives
                // "Results1" with the labels "Passed1", "Failed1" and "Left1".
                levels[i] = ResultDisplay(frame, YearLevel.ALL[i].Level.ToString());
            }
            // There is one subject display per entry of Subject.ALL, numbered from 1, e.g. the
            // first is "Subject1" with "Subject1Name" and "Subject1Result".
            var subjects = new OverallStudentSubjectDisplay[Subject.ALL.Length];
            for (int i = 0; i < subjects.Length; i++)
            {
                var subject = Scene.Create("Subject" + (i + 1), frame.transform);
                subjects[i] = Scene.Add<OverallStudentSubjectDisplay>(subject,
                    "nameLabel", Scene.Child<Text>(subject, "Subject" + (i + 1) + "Name"),
                    "valueLabel", Scene.Child<Text>(subject, "Subject" + (i + 1) + "Result"));
            }
            // The year level displays, the "Total" row and the subject displays are appended as
            // the last three pairs.
            fields = Append(Append(Append(fields, "yearLevelResultDisplays", levels), "totalResultsDisplay", ResultDisplay(frame, "Total")), "subjectDisplays", subjects);
            Scene.Add<GameplayEvaluationReportCard>(card, fields);
            card.SetActive(true);
        }

        /// <summary>
        /// Builds one passed, failed and left row whose object and label names all end in the given
        /// suffix; this object is switched on before its component is added.
        /// </summary>
        private static YearLevelResultDisplay ResultDisplay(GameObject frame, string name)
        {
            var display = Scene.Create("Results" + name, frame.transform);
            display.SetActive(true);
            return Scene.Add<YearLevelResultDisplay>(display,
                "passedLabel", Scene.Child<Text>(display, "Passed" + name),
                "failedLabel", Scene.Child<Text>(display, "Failed" + name),
                "leftLabel", Scene.Child<Text>(display, "Left" + name));
        }

        /// <summary>
        /// The six subject suffixes used for the footer averages and each row's ability displays,
        /// e.g. "Pe" gives "averagePeLabel" and "peAbilityDisplay".
        /// </summary>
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
            // The empty row is a text under the grid that reads "No classrooms".
            var empty = Scene.Child<Text>(grid, "EmptyRow");
            empty.text = "No classrooms";
            var footer = Scene.Create("Footer", grid.transform);
            footer.SetActive(true);
            // Four 1×1 sprites built here fill the handler's year icons.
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
                // Each footer field is named "average" + subject + "Label", e.g.
                // "averageMathLabel", and reads a display built under "AverageMath".
                fields = Append(fields, "average" + subject + "Label", AbilityDisplay(footer, "Average" + subject));
            }
            var handler = Scene.Add<ClassroomsReportHandler>(report, fields);
            // A button's position in this array is the integer passed to Sort, e.g. "YearLevel"
            // sends 0 and "Detention" sends 10, so reordering the array changes what each button
            // sorts by.
            string[] sorts = { "YearLevel", "ClassName", "ClassSize", "TeachingBonus", "Math", "Science", "History", "Language", "Art", "Pe", "Detention" };
            for (int i = 0; i < sorts.Length; i++)
            {
                Scene.Child<Button>(report, "SortBy" + sorts[i]).onClick.AddPersistentListener(handler, "Sort", i);
            }
            return report;
        }

        /// <summary>
        /// Builds a display whose values sit under a "Values" child with original and modified
        /// labels, next to a separate no-teacher label, all named from the given prefix.
        /// </summary>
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
            // The row prefab carries a SwarmItem, as the trash rows do.
            prefab.AddComponent<SwarmItem>();
            // The transfer button also gets a lock item and a highlight item, which the row's
            // fields hold.
            var transfer = Scene.Child<Button>(prefab, "ReportTransfer");
            // The detention lock hosts a tooltip that follows the pointer, with the title term
            // "Detention" and the body term "ClassroomReport/DetentionLocked".
            var lockObject = Scene.Create("ReportDetentionLock", prefab.transform);
            var fields = new object[]
            {
                "yearIcon", Scene.Child<Image>(prefab, "ReportYearIcon"),
                "classNameField", Scene.Child<InputField>(prefab, "ReportClassName"),
                "classSizeLabel", Scene.Child<Text>(prefab, "ReportClassSize"),
                "seatsLabel", Scene.Child<Text>(prefab, "ReportSeats"),
                "teachingBonusLabel", Scene.Child<Text>(prefab, "ReportTeachingBonus"),
                "detentionToggle", Scene.Child<Toggle>(prefab, "ReportDetention"),
                "detentionLock", lockObject,
                "detentionTooltipDispatcher", Scene.Add<PointerFollowingTooltipDispatcher>(lockObject, "titleTermId", "Detention", "bodyTermId", "ClassroomReport/DetentionLocked"),
                "transferButtonLockItem", transfer.gameObject.AddComponent<UiLockItem>(),
                "transferButtonHighlightItem", transfer.gameObject.AddComponent<UiHighlightItem>(),
            };
            foreach (string subject in SUBJECTS)
            {
                // The row field name lowers the subject's first letter, e.g. "Math" gives
                // "mathAbilityDisplay" built under "ReportMath".
                fields = Append(fields, char.ToLower(subject[0]) + subject.Substring(1) + "AbilityDisplay", AbilityDisplay(prefab, "Report" + subject));
            }
            // The casts below read fields[3] and fields[11] by position: these are the values of
            // the "classNameField" and "detentionToggle" pairs, so the pairs before them must keep
            // their order.
            var row = Scene.Add<ClassroomReportGridRow>(prefab, fields);
            Scene.Child<Button>(prefab, "ReportFocus").onClick.AddPersistentListener(row, "FocusClassroom");
            transfer.onClick.AddPersistentListener(row, "OpenTransferClassroom");
            ((InputField)fields[3]).onEndEdit.AddPersistentListener(row, "ClassName");
            ((Toggle)fields[11]).onValueChanged.AddPersistentListener(row, "ToggleDetention");
            return prefab;
        }

        /// <summary>
        /// Returns a new array two slots longer with the pair at its end, e.g. four entries become
        /// six, and leaves the array passed in unchanged.
        /// </summary>
        private static object[] Append(object[] fields, string name, object value)
        {
            var longer = new object[fields.Length + 2];
            fields.CopyTo(longer, 0);
            longer[fields.Length] = name;
            longer[fields.Length + 1] = value;
            return longer;
        }

        /// <summary>
        /// The list's transform is returned as a RectTransform, which the trash displays take as
        /// the root their pooled rows go under.
        /// </summary>
        private static RectTransform List(GameObject frame, string name)
        {
            var list = Scene.Create(name, frame.transform);
            list.SetActive(true);
            return (RectTransform)list.transform;
        }

        /// <summary>A trash can's or dumpster's row: its tile, its free space and its focus button.</summary>
        private static GameObject TrashRowPrefab<T>() where T : Component
        {
            // The prefab is named after its row type, e.g. "TrashCanItem" or "TrashDumpsterItem".
            var prefab = Scene.Create(typeof(T).Name);
            prefab.AddComponent<SwarmItem>();
            var bar = Scene.Child<ColoredValueBar>(prefab, "TrashFreeSpace");
            // The free space bar's fill image is found under the bar itself, not under the row.
            Engine.SetField(bar, "fill", Scene.Child<Image>(bar.gameObject, "TrashFreeSpaceFill"));
            var row = Scene.Add<T>(prefab, "progressBar", bar, "objectName", Scene.Child<Text>(prefab, "TrashPosition"));
            // The focus button calls the row's FocusObject method through a persistent listener.
            Scene.Child<Button>(prefab, "FocusTrash").onClick.AddPersistentListener(row, "FocusObject");
            return prefab;
        }
    }
}
