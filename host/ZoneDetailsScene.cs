using Common;
using Common.Signal;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The zones' part of the scene: a details panel for each kind of zone that the zone edit tool
    /// opens, the pool of their required-object rows, the rooms' indoor and outdoor labelling and
    /// the lot's enter/exit zone.
    /// </summary>
    public static class ZoneDetailsScene
    {
        public static GameObject Load()
        {
            var root = Scene.Create("ZoneDetails");

            var pool = Scene.Create("ZoneDetailsPool", root.transform);
            Scene.Add<ZoneDetailsPool>(pool, "pool", Scene.Add<PrefabManager>(pool, "prefabs", new[] { RequiredObjectDisplayPrefab() }));
            pool.SetActive(true);

            Panel<AVRoomDetailsPanel>(root, "requiredObjectsHandler", "nameField", "electricityCostLabel");
            Panel<AccountantOfficeDetailsPanel>(root, "requiredObjectsHandler", "electricityCostLabel", "currentLoanLabel");
            var artRoom = Panel<ArtRoomDetailsPanel>(root, "requiredObjectsHandler", "nameField");
            SpecialRoomInfo(artRoom, "Art", "ArtRoomUpkeepPerYear", GameSignals.OPEN_ART_ROOM_DETAILS);
            Panel<CommonAreaDetailsPanel>(root, "requiredObjectsHandler", "nameField");
            Panel<ComputerLabDetailsPanel>(root, "requiredObjectsHandler", "nameField", "electricityCostLabel");
            Panel<CourtDetailsPanel>(root, "nameField", "electricityCostLabel", "waterCostLabel", "requiredObjectsDisplay");
            Panel<FieldDetailsPanel>(root, "requiredObjectsHandler", "nameField", "electricityCostLabel", "waterCostLabel");
            var garbage = Scene.Create("GarbageZoneDetailsHandler", root.transform);
            // The handler requires a SignalIntegrityHandler beside it, as the engine adds it.
            Scene.Add<SignalIntegrityHandler>(garbage);
            Fields(garbage, Scene.Add<GarbageZoneDetailsHandler>(garbage), "garbageBagsCount", "dumpstersCount", "nameInputField");
            garbage.SetActive(true);
            var recycling = Scene.Create("RecyclingZoneDetailsHandler", root.transform);
            Scene.Add<SignalIntegrityHandler>(recycling);
            Fields(recycling, Scene.Add<RecyclingZoneDetailsHandler>(recycling), "requiredObjectsHandler", "recyclablesBagsCount", "recyclingBinsCount", "recyclablesValue", "nameField");
            recycling.SetActive(true);
            Panel<LawyerOfficeDetailsPanel>(root, "requiredObjectsHandler", "electricityCostLabel");
            Panel<LibraryDetailsPanel>(root, "requiredObjectsHandler", "nameField");
            Panel<MusicRoomDetailsPanel>(root, "requiredObjectsHandler", "nameField");
            Panel<PoolDetailsPanel>(root, "nameField", "electricityCostLabel", "waterCostLabel", "requiredObjectsDisplay");
            Panel<SchoolParkDetailsPanel>(root, "requiredObjectsHandler", "nameField", "waterCostLabel");
            var scienceLab = Panel<ScienceLabDetailsPanel>(root, "nameField", "requiredObjectsDisplay");
            SpecialRoomInfo(scienceLab, "Science", "ScienceLabUpkeepPerYear", GameSignals.OPEN_SCIENCE_LAB_DETAILS);
            Panel<TrackDetailsPanel>(root, "nameField", "electricityCostLabel", "waterCostLabel", "requiredObjectsDisplay");

            var labeling = Scene.Create("RoomLabeling", root.transform);
            // The labelling manager that RoomLabelingManager requires, added first as the engine does.
            Scene.Add<TileConnectionLabelingManager>(labeling);
            Scene.Add<RoomLabelingManager>(labeling);
            labeling.SetActive(true);

            var enterExit = Scene.Create("EnterExitZoneChecker", root.transform);
            Scene.Add<EnterExitZoneChecker>(enterExit);
            enterExit.SetActive(true);
            return root;
        }

        /// <summary>
        /// A panel object named after its component. Each field gets its widget by its name: the
        /// required-object rows, the name field (bound to the panel's ZoneName, as the scene binds
        /// it) or a label.
        /// </summary>
        internal static GameObject Panel<T>(GameObject root, params string[] fields) where T : Component
        {
            var panel = Scene.Create(typeof(T).Name, root.transform);
            Fields(panel, Scene.Add<T>(panel), fields);
            panel.SetActive(true);
            return panel;
        }

        internal static void Fields(GameObject panel, Component component, params string[] fields)
        {
            foreach (string field in fields)
            {
                object widget;
                if (field.StartsWith("requiredObjects"))
                {
                    var rows = Scene.Create("RequiredObjects", panel.transform);
                    widget = Scene.Add<RequiredObjectsDisplayHandler>(rows, "requiredObjectDisplayParent", (RectTransform)rows.transform);
                    rows.SetActive(true);
                }
                else if (field.StartsWith("name"))
                {
                    var nameField = Scene.Child<InputField>(panel, "Name");
                    nameField.onValueChanged.AddPersistentListener(component, "ZoneName");
                    widget = nameField;
                }
                else
                {
                    widget = Scene.Child<Text>(panel, char.ToUpper(field[0]) + field.Substring(1));
                }
                Engine.SetField(component, field, widget);
            }
        }

        /// <summary>A subject room's learning bonus and upkeep, refreshed when its panel opens.</summary>
        private static void SpecialRoomInfo(GameObject panel, string subjectId, string upkeepGameVariableId, Signal openSignal)
        {
            Scene.Add<SpecialRoomInfoHandler>(panel,
                "subjectId", subjectId,
                "upkeepGameVariableId", upkeepGameVariableId,
                "updateSignal", openSignal.Name,
                "learningBonusLabel", Scene.Child<Text>(panel, "LearningBonus"),
                "dailyCostLabel", Scene.Child<Text>(panel, "DailyCost"));
        }

        /// <summary>A required-object row: the object's name and how many the zone holds.</summary>
        private static GameObject RequiredObjectDisplayPrefab()
        {
            var prefab = Scene.Create("RequiredObjectDisplay");
            prefab.AddComponent<SwarmItem>();
            Scene.Add<RequiredObjectDisplay>(prefab,
                "objectNameLabel", Scene.Child<Text>(prefab, "ObjectName"),
                "countLabel", Scene.Child<Text>(prefab, "Count"));
            return prefab;
        }
    }
}
