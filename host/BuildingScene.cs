using System;
using Com.LuisPedroFonseca.ProCamera2D;
using Common;
using Common.Signal;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The building tools' part of the scene: the event system, the pointer handler with its tile
    /// selectors, zone selector, object and priority selectors (and the pools of their
    /// highlighters), the pointer's cost label, the route views and the routes' and litter's
    /// owners, the world camera's zoom input, the mouse cursor and a few HUD buttons that pick a
    /// tool.
    /// </summary>
    public static class BuildingScene
    {
        public const string WORLD_CAMERA = "WorldCamera";

        public static readonly Color VALID_COLOR = new Color(1f, 1f, 1f, 1f);
        public static readonly Color INVALID_COLOR = new Color(1f, 0.2f, 0.2f, 1f);

        /// <summary>The HUD's tool buttons: each picks the pointer mode named after it.</summary>
        public static readonly string[] TOOL_BUTTONS = { "ZoneEdit", "RemoveZone", "Demolish", "Ruler" };

        /// <summary>The cursors, by id (blank art).</summary>
        public static readonly string[] POINTERS = { "Normal", "Interactable" };

        public static GameObject Load(GameObject world)
        {
            var root = Scene.Create("Building");

            // The event system first: the camera input asks for it as it wakes.
            var eventSystem = Scene.Create("EventSystem", root.transform);
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<EventSystemResolver>();
            eventSystem.SetActive(true);

            LoadWorldCamera(world, root);

            var routes = Scene.Create("RoutesRoot", root.transform);
            Scene.Add<RouteManager>(routes);
            var litter = Scene.Create("LitterManager", root.transform);
            Scene.Add<LitterManager>(litter);

            var pointerInfo = Scene.Create("PointerInfo", root.transform);
            var infoRoot = Scene.Create("Root", pointerInfo.transform);
            infoRoot.SetActive(true);
            var dimension = Scene.Child<Text>(infoRoot, "Dimension");
            var pointerInfoDisplay = Scene.Add<PointerInfoDisplay>(pointerInfo,
                "root", infoRoot,
                "dimensionLabel", dimension,
                "costLabel", Scene.Child<Text>(infoRoot, "Cost"),
                "referenceCameraName", WORLD_CAMERA,
                "dimensionItems", new[] { dimension.gameObject });

            // One pool for the selectors' pieces: an object's preview asks the pool that made it
            // for its tile highlighters.
            var poolObject = Scene.Create("BuildingPool", root.transform);
            var pool = Scene.Add<PrefabManager>(poolObject);
            Engine.SetField(pool, "prefabs", new[] { TileHighlighterPrefab("TileHighlighter"), TileHighlighterPrefab("ZoneTileHighlighter"), ObjectTilesSelectorPrefab(pool), PriorityTileHighlighterPrefab() });
            poolObject.SetActive(true);

            var tileSelector = TileSelector(root, "TileSelector");
            var demolishTileSelector = TileSelector(root, "DemolishTileSelector");
            var cancelTileSelector = TileSelector(root, "CancelTileSelector");
            var routingTileSelector = TileSelector(root, "RoutingTileSelector");
            // The route marker follows the routing selector's tile.
            var routePosition = Scene.Create("RoutePositionView", routingTileSelector.transform);
            var routePositionView = Scene.Add<RoutePositionView>(routePosition,
                "marker", Scene.Child<PackedSprite>(routePosition, "Marker"),
                "numberRoot", Scene.Child<Text>(routePosition, "Number").gameObject);
            routePosition.SetActive(true);
            var lineViews = new RouteLineView[2];
            for (int i = 0; i < lineViews.Length; i++)
            {
                lineViews[i] = Scene.Child<RouteLineView>(root, "RouteLine" + (i + 1));
            }

            var zoneSelector = Scene.Create("ZoneSelector", root.transform);
            Scene.Add(zoneSelector, "ZoneSelector", "pool", pool, "referenceCameraName", WORLD_CAMERA);
            var objectSelector = ObjectTilesSelector(root, pool);
            var multipleSelector = Scene.Create("MultipleObjectTilesSelector", root.transform);
            Scene.Add(multipleSelector, "MultipleObjectTilesSelector", "pool", pool, "infoDisplay", pointerInfoDisplay);
            var prioritySelector = Scene.Create("PriorityTileSelector", root.transform);
            Scene.Add(prioritySelector, "PriorityTileSelector", "pool", pool);

            var pointer = Scene.Create("PointerHandler", root.transform);
            Scene.Add(pointer, "PointerHandler",
                "signalIntegrity", Scene.Add<SignalIntegrityHandler>(pointer),
                "inputProcessor", Scene.Add<InputProcessor>(pointer),
                "referenceCameraName", WORLD_CAMERA,
                "tileSelector", tileSelector,
                "demolishTileSelector", demolishTileSelector,
                "cancelTileSelector", cancelTileSelector,
                "routingTileSelector", routingTileSelector,
                "routePositionView", routePositionView,
                "zoneSelector", zoneSelector.GetComponent(Scene.ResolveType("ZoneSelector")),
                "objectTilesSelector", objectSelector,
                "multipleObjectSelector", multipleSelector.GetComponent(Scene.ResolveType("MultipleObjectTilesSelector")),
                "priorityTileSelector", prioritySelector.GetComponent(Scene.ResolveType("PriorityTileSelector")),
                "pointerInfo", pointerInfoDisplay,
                "lineViews", lineViews);

            var mousePointer = Scene.Create("MousePointer", root.transform);
            Scene.Add<SignalIntegrityHandler>(mousePointer);
            Scene.Add(mousePointer, "MousePointer", "pointers", Pointers());

            var toolButtons = Scene.Create("ToolButtons", root.transform);
            foreach (string mode in TOOL_BUTTONS)
            {
                ToolButton(toolButtons, mode);
            }

            foreach (var go in new[] { routes, litter, pointerInfo, zoneSelector, objectSelector.gameObject, multipleSelector, prioritySelector, pointer, mousePointer, toolButtons })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The camera asset and its pan-and-zoom extension on the world camera, and the input that
        /// zooms it.
        /// </summary>
        private static void LoadWorldCamera(GameObject world, GameObject root)
        {
            GameObject camera = null;
            for (int i = 0; i < world.transform.childCount; i++)
            {
                if (world.transform.GetChild(i).gameObject.name == WORLD_CAMERA)
                {
                    camera = world.transform.GetChild(i).gameObject;
                }
            }
            var proCamera = Scene.Add<ProCamera2D>(camera);
            var panZoom = Scene.Add<ProCamera2DPanAndZoom>(camera);
            var worldCamera = Scene.Add<WorldCamera>(camera);

            var input = Scene.Create("WorldCameraInput", root.transform);
            Scene.Add(input, "WorldCameraInput",
                "inputProcessor", Scene.Add<InputProcessor>(input),
                "proCamera", proCamera,
                "panZoom", panZoom,
                "worldCamera", worldCamera);
            input.SetActive(true);
        }

        /// <summary>A cursor that snaps to the tile under the pointer, in the valid or invalid colour.</summary>
        private static Component TileSelector(GameObject root, string name)
        {
            var selector = Scene.Create(name, root.transform);
            var selectorComponent = Scene.Add(selector, "TileSelector",
                "signalIntegrity", Scene.Add<SignalIntegrityHandler>(selector),
                "view", Scene.Child<SpriteRenderer>(selector, "View"),
                "referenceCameraName", WORLD_CAMERA,
                "validColor", VALID_COLOR,
                "invalidColor", INVALID_COLOR);
            selector.SetActive(true);
            return selectorComponent;
        }

        /// <summary>One highlighted tile of a selection, pooled.</summary>
        private static GameObject TileHighlighterPrefab(string name)
        {
            var prefab = Scene.Create(name);
            prefab.AddComponent<SwarmItem>();
            Scene.Add(prefab, "TileHighlighter",
                "sprite", Scene.Child<PackedSprite>(prefab, "Sprite"),
                "view", Scene.Child<TileQuad>(prefab, "Quad"),
                "characterSlotView", Scene.Child<PackedSprite>(prefab, "CharacterSlot"),
                "validColor", VALID_COLOR,
                "invalidColor", INVALID_COLOR);
            return prefab;
        }

        /// <summary>
        /// The object tool's preview: the object's sprite, its orientation arrow and the
        /// highlighters of the tiles it covers, under one root.
        /// </summary>
        private static void ObjectTilesSelectorParts(GameObject selector, PrefabManager pool)
        {
            selector.AddComponent<SwarmItem>();
            var rootView = Scene.Create("Root", selector.transform);
            rootView.SetActive(true);
            Scene.Add(selector, "ObjectTilesSelector",
                "pool", pool,
                "rootView", rootView,
                "spriteView", Scene.Child<PackedSprite>(rootView, "Sprite"),
                "orientationView", Scene.Child<PackedSprite>(rootView, "Orientation"));
        }

        private static GameObject ObjectTilesSelectorPrefab(PrefabManager pool)
        {
            var prefab = Scene.Create("ObjectTilesSelector");
            ObjectTilesSelectorParts(prefab, pool);
            return prefab;
        }

        private static Component ObjectTilesSelector(GameObject root, PrefabManager pool)
        {
            var selector = Scene.Create("ObjectTilesSelector", root.transform);
            ObjectTilesSelectorParts(selector, pool);
            return selector.GetComponent(Scene.ResolveType("ObjectTilesSelector"));
        }

        /// <summary>A priority marker, with the janitors' and the workers' images.</summary>
        private static GameObject PriorityTileHighlighterPrefab()
        {
            var prefab = Scene.Create("PriorityTileHighlighter");
            prefab.AddComponent<SwarmItem>();
            Scene.Add(prefab, "PriorityTileHighlighter",
                "workerPriorityImage", Scene.Child<SpriteRenderer>(prefab, "WorkerPriority"),
                "janitorPriorityImage", Scene.Child<SpriteRenderer>(prefab, "JanitorPriority"));
            return prefab;
        }

        /// <summary>The cursors with their textures (blank art), as the mouse pointer's data.</summary>
        private static Array Pointers()
        {
            Type dataType = Scene.ResolveType("MousePointerData");
            Array pointers = Array.CreateInstance(dataType, POINTERS.Length);
            for (int i = 0; i < POINTERS.Length; i++)
            {
                object data = Activator.CreateInstance(dataType);
                var texture = new Texture2D(1, 1) { name = POINTERS[i] };
                Engine.SetField(data, "id", POINTERS[i]);
                Engine.SetField(data, "texture", texture);
                pointers.SetValue(data, i);
            }
            return pointers;
        }

        /// <summary>A HUD button that picks the mode; the cursor changes while it is hovered.</summary>
        private static void ToolButton(GameObject parent, string mode)
        {
            var buttonObject = Scene.Create(mode + "Button", parent.transform);
            var button = Scene.Add<Button>(buttonObject);
            var changer = Scene.Add<PointerBehaviourChanger>(buttonObject, "inputMode", mode);
            button.onClick.AddPersistentListener(changer, "Execute");
            Scene.Add(buttonObject, "ChangePointerEventTrigger");
            buttonObject.SetActive(true);
        }
    }
}
