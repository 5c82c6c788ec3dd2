using System;
using System.Collections.Generic;
using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The saving and loading part of the scene, loaded after the others: the objects that
    /// PersistenceManager fetches by name with their managers (an object of that name that the
    /// scene already has is reused, and a component it already holds is not added again), the
    /// save and load panels with their rows of save files, the title's Continue button, the
    /// installed schools' list and the workshop upload form; then PersistenceManager itself.
    /// </summary>
    public static class PersistenceScene
    {
        /// <summary>The managers by the object name that PersistenceManager fetches them by.</summary>
        private static readonly (string name, string typeName)[] MANAGERS =
        {
            ("PackedTextureManager", "PackedTextureManager"), ("SchoolRoot", "SchoolManager"),
            ("ResearchHandler", "ResearchHandler"), ("SpecialPrincipalHandler", "SpecialPrincipalHandler"),
            ("DayTimerRoot", "DayTimer"), ("DirtManager", "DirtManager"),
            ("UseCountTrackerManager", "UseCountTrackerManager"), ("FoodManager", "FoodManager"),
            ("RefrigeratorManager", "RefrigeratorManager"), ("TableManager", "TableManager"),
            ("CanteenTableManager", "TableManager"), ("KitchenSinkManager", "KitchenSinkManager"),
            ("PlateCounterManager", "PlateCounterManager"), ("DoorManager", "DoorManager"),
            ("FenceDoorManager", "DoorManager"), ("LitterManager", "LitterManager"),
            ("TrashCanManager", "TrashCanManager"), ("TrashDumpsterManager", "TrashDumpsterManager"),
            ("DurabilityManager", "DurabilityManager"), ("ObjectsRoot", "ObjectsManager"),
            ("ClassroomManager", "ClassroomManager"), ("ClinicMedicineManager", "ClinicMedicineManager"),
            ("ToiletPaperManager", "ToiletPaperManager"), ("OfficeManager", "OfficeManager"),
            ("ZoneRoot", "ZoneManager"), ("ZoneAssignmentCenter", "ZoneAssignmentCenter"),
            ("CounselorManager", "CounselorManager"), ("CounselorManager", "CounsellingQueueHandler"),
            ("StudentManager", "StudentManager"), ("GangMemberManager", "GangMemberManager"),
            ("TeachersManager", "TeachersManager"), ("WorkersRoot", "WorkersManager"),
            ("CooksManager", "CooksManager"), ("JanitorsManager", "JanitorsManager"),
            ("MonitorsManager", "MonitorsManager"), ("NursesManager", "NursesManager"),
            ("FoodDeliveryTruck", "FoodDelivery"), ("SchoolBus", "SchoolBus"),
            ("GrantsHandler", "GrantsHandler"), ("GrantRequirementHandler", "GrantRequirementHandler"),
            ("NamesPool", "NamesPool"), ("TeachersPool", "TeachersPool"),
            ("RoutesRoot", "RouteManager"), ("PrincipalManager", "PrincipalManager"),
            ("AccountantManager", "AccountantManager"), ("LawyerManager", "LawyerManager"),
            ("SchoolRankingHandler", "RivalSchoolManager"), ("SchoolRankingHandler", "SchoolRankHandler"),
            ("MainHUDEvaluationManager", "EvaluationPanelHandler"), ("VariableCashflowManager", "VariableCashflowManager"),
            ("ExpelStudentHandler", "ExpelStudentHandler"), ("TrashPickupTruck", "TrashPickup"),
            ("LearningSystem", "LearningSystemData"), ("WorldCamera", "WorldCamera"),
            ("AdmissionsPanelRoot", "AdmissionsPanelHandler"),
            ("GraduatesManager", "GraduatesManager"), ("DismantledOrDemolishedObjectsManager", "DismantledOrDemolishedObjectsManager"),
        };

        public static GameObject Load()
        {
            var root = Scene.Create("Persistence");
            var made = new Dictionary<string, GameObject>();
            foreach (var (name, typeName) in MANAGERS)
            {
                Type type = Scene.ResolveType(typeName);
                var go = GameObject.Find(name);
                if (go == null && !made.TryGetValue(name, out go))
                {
                    go = made[name] = Scene.Create(name, root.transform);
                    go.SetActive(true);
                }
                if (go.GetComponent(type) == null)
                {
                    go.AddComponent(type);
                }
            }
            var rows = Scene.Add<PrefabManager>(Scene.Create("PersistenceItemRows", root.transform), "prefabs", new[] { RowPrefab() });
            rows.gameObject.SetActive(true);
            FilesPanel(Scene.Create("SavePanel", root.transform), "SavePanelHandler", rows);
            var loadPanel = Scene.Create("LoadPanel", root.transform);
            FilesPanel(loadPanel, "LoadPanelHandler", rows, "backButton", Scene.Child<Button>(loadPanel, "Back"));

            var installed = Scene.Create("InstalledSchools", root.transform);
            var installedRows = Scene.Create("Rows", installed.transform);
            installedRows.SetActive(true);
            Scene.Add(installed, "InstalledSchoolHandler",
                "pool", rows,
                "itemRoot", installedRows.transform,
                "toggleGroup", installedRows.AddComponent<ToggleGroup>(),
                "scrollbar", Scene.Child<Scrollbar>(installed, "Scrollbar"));
            installed.SetActive(true);

            // The title screen's Continue.
            var continueGame = Scene.Create("ContinueGame", root.transform);
            Scene.Add(continueGame, "ContinueGameHandler", "continueGame", Scene.Child<Button>(continueGame, "ContinueGameButton"));
            continueGame.SetActive(true);

            // The workshop's upload form for the school, with its name and description fields.
            var upload = Scene.Create("UploadMapPanel", root.transform);
            var form = Scene.Create("Form", upload.transform);
            var screenshot = Scene.Create("TakingScreenshot", upload.transform);
            Scene.Add(upload, "UploadMapHandler",
                "rootPanel", form,
                "takingScreenshotPanel", screenshot,
                "NAME_INPUT", Scene.Child<InputField>(form, "Name"),
                "DESCRIPTION_INPUT", Scene.Child<InputField>(form, "Description"));
            upload.SetActive(true);

            var persistence = Scene.Create("PersistenceManager", root.transform);
            Scene.Add(persistence, "PersistenceManager");
            persistence.SetActive(true);
            root.SetActive(true);
            return root;
        }

        /// <summary>
        /// A save or load panel: its name or filter field (which filters the list as it is
        /// typed), the list of save files with its toggle group and scrollbar.
        /// </summary>
        private static void FilesPanel(GameObject panel, string handler, PrefabManager rows, params object[] fields)
        {
            var items = Scene.Create("Files", panel.transform);
            items.SetActive(true);
            var filter = Scene.Child<InputField>(panel, "FileName");
            var all = new List<object>
            {
                "pool", rows,
                "filterText", filter,
                "itemRoot", items.transform,
                "toggleGroup", items.AddComponent<ToggleGroup>(),
                "scrollbar", Scene.Child<Scrollbar>(panel, "Scrollbar"),
            };
            all.AddRange(fields);
            var component = Scene.Add(panel, handler, all.ToArray());
            filter.onEndEdit.AddPersistentListener(component, "FilterFiles");
            panel.SetActive(true);
        }

        /// <summary>A row of a list of save files: its name, its date and the toggle that picks it.</summary>
        private static GameObject RowPrefab()
        {
            var prefab = Scene.Create("PersistenceItemRow");
            prefab.AddComponent<SwarmItem>();
            var toggle = prefab.AddComponent<Toggle>();
            var row = Scene.Add(prefab, "PersistenceItemRow",
                "nameLabel", Scene.Child<Text>(prefab, "Name"),
                "dateLabel", Scene.Child<Text>(prefab, "Date"),
                "toggle", toggle);
            toggle.onValueChanged.AddPersistentListener(row, "Toggle");
            return prefab;
        }
    }
}
