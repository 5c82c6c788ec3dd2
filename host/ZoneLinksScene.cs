using Common;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The zone links' part of the scene: the links' owner (the zone assignment center), the path
    /// resolver that the link lines follow, the world's sprite layers (which the link screen hides),
    /// the zone link handler with its colours, the link lines and their pool, the link icons and
    /// the cursor's add, remove and disabled icons, the mini panels and their pool, and the
    /// "show all" toggle of the mini panels.
    /// </summary>
    public static class ZoneLinksScene
    {
        /// <summary>The sprite layers that the link screen hides while it is open.</summary>
        public static readonly string[] SPRITE_LAYERS = { "Road", "Floor", "FloorTasks", "Objects", "Characters" };

        public static readonly Color ASSIGNED_LINE_COLOR = new Color(0f, 0.8f, 0.53f, 1f);
        public static readonly Color UNASSIGN_LINE_COLOR = new Color(1f, 0.49f, 0f, 1f);
        public static readonly Color TENTATIVE_LINE_COLOR = new Color(0.59f, 0.85f, 0.8f, 1f);

        public static GameObject Load()
        {
            var root = Scene.Create("ZoneLinks");

            // Found by name, as the save names it.
            var center = Scene.Create("ZoneAssignmentCenter", root.transform);
            Scene.Add<ZoneAssignmentCenter>(center);
            center.SetActive(true);

            var paths = Scene.Create("PathResolver", root.transform);
            Scene.Add<TilePathResolver>(paths);
            paths.SetActive(true);

            var layers = Scene.Create("SpriteLayers", root.transform);
            Scene.Add<SpriteLayersManager>(layers, "layerNames", SPRITE_LAYERS);
            layers.SetActive(true);

            var lines = Scene.Create("ZoneLinkLines", root.transform);
            Scene.Add<ZoneLinkLineViewManager>(lines,
                "pool", Pool(lines, LineViewPrefab()),
                "assignedColor", ASSIGNED_LINE_COLOR,
                "unassignColor", UNASSIGN_LINE_COLOR,
                "tentativeLineViewColor", TENTATIVE_LINE_COLOR);
            lines.SetActive(true);

            var icons = Scene.Create("ZoneLinkIcons", root.transform);
            Scene.Add<ZoneLinkIconIndicatorManager>(icons,
                "pool", Pool(icons, IconPrefab()),
                "addIndicator", Indicator(icons, "AddLinkIcon"),
                "removeIndicator", Indicator(icons, "RemoveLinkIcon"),
                "disabledIndicator", Indicator(icons, "DisabledLinkIcon"));
            icons.SetActive(true);

            var panels = Scene.Create("ZoneLinkPanels", root.transform);
            Scene.Add<ZoneLinkPanelsManager>(panels, "pool", Pool(panels,
                ClassroomPanelPrefab(),
                LinksAndStudentsPanelPrefab("CafeteriaZoneLinkPanel", ZoneAssignmentType.CLASSROOM_TO_CAFETERIA),
                LinksAndStudentsPanelPrefab("CommonAreaZoneLinkPanel", ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA),
                LinksAndStudentsPanelPrefab("PrincipalZoneLinkPanel", ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE),
                FoodScene.KitchenZoneLinkPanelPrefab()));
            panels.SetActive(true);

            // The HUD's "show all" toggle, shown while the link screen is open.
            var showAll = Scene.Create("ShowZoneLinkMiniPanels", root.transform);
            var toggleRoot = Scene.Create("ShowAllZoneLinkInfo", showAll.transform);
            var toggle = toggleRoot.AddComponent<Toggle>();
            var showAllHandler = Scene.Add<ShowZoneLinkMiniPanelsHandler>(showAll, "rootView", toggleRoot, "toggle", toggle);
            toggle.onValueChanged.AddPersistentListener(showAllHandler, "ToggleValue");
            showAll.SetActive(true);

            var handler = Scene.Create("ZoneLinkHandler", root.transform);
            Scene.Add<ZoneLinkHandler>(handler, "colors", new ZoneLinkColors());
            handler.SetActive(true);
            return root;
        }

        private static PrefabManager Pool(GameObject owner, params GameObject[] prefabs)
        {
            var poolObject = Scene.Create("Pool", owner.transform);
            var pool = Scene.Add<PrefabManager>(poolObject, "prefabs", prefabs);
            poolObject.SetActive(true);
            return pool;
        }

        private static GameObject LineViewPrefab()
        {
            var prefab = Scene.Create("ZoneLinkLineView");
            prefab.AddComponent<SwarmItem>();
            Scene.Add<ZoneLinkLineView>(prefab, "lineRenderer", prefab.AddComponent<LineRenderer>());
            return prefab;
        }

        /// <summary>The marker over a linked zone (blank art).</summary>
        private static GameObject IconPrefab()
        {
            var prefab = Scene.Create("ZoneLinkExistingIndicator");
            prefab.AddComponent<SwarmItem>();
            prefab.AddComponent<SpriteRenderer>();
            return prefab;
        }

        private static Transform Indicator(GameObject owner, string name)
        {
            var indicator = Scene.Create(name, owner.transform);
            indicator.AddComponent<SpriteRenderer>();
            indicator.SetActive(true);
            return indicator.transform;
        }

        /// <summary>A classroom's mini panel: its links and its class size.</summary>
        private static GameObject ClassroomPanelPrefab()
        {
            var prefab = Scene.Create("ClassroomZoneLinkPanel");
            prefab.AddComponent<SwarmItem>();
            Scene.Add<ClassroomZoneLinkPanel>(prefab,
                "linksCountLabel", Scene.Child<Text>(prefab, "Links"),
                "studentsCountLabel", Scene.Child<Text>(prefab, "Students"));
            return prefab;
        }
    
        /// <summary>
        /// The mini panel of a zone that classrooms link to: its links and the students of the
        /// classrooms linked to it by that kind of link.
        /// </summary>
        private static GameObject LinksAndStudentsPanelPrefab(string name, ZoneAssignmentType classroomAssignmentType)
        {
            var prefab = Scene.Create(name);
            prefab.AddComponent<SwarmItem>();
            Scene.Add<LinksAndStudentsPanel>(prefab,
                "classroomAssignmentType", classroomAssignmentType,
                "linksCountLabel", Scene.Child<Text>(prefab, "Links"),
                "studentsCountLabel", Scene.Child<Text>(prefab, "Students"));
            return prefab;
        }
    }
}
