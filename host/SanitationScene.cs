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
            return root;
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
