/*
 * Builds the tile-context part of the scene under one "TileContext" root and returns that root.
 * Load creates each child object, attaches its components and wires their fields, and calls
 * LoadPanel for the tile context panel. The pointer-durability notice and the tooltip are read
 * from the world camera named in BuildingScene. The tooltip icon's enter and exit handlers and the
 * PointerContext share the same two GameSignals names, so the icon opens and closes the tooltip.
 * Most child objects are switched on only at the end of Load, once their components are in place.
 */
using Common;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The tile context's part of the scene: the grid selector that a click on the world goes
    /// through, the tile context panel (closed by a change of tool), the owners of doors (doors
    /// and fence doors), flagpoles and their flags, and objects' durability, the character context
    /// panels that hold the tile context back (their contents are not in the game's sources), the
    /// pointer's durability notice and a tooltip that follows the pointer over the HUD's
    /// "TooltipIcon".
    /// </summary>
    public static class TileContextScene
    {
        /// <summary>The flags, by id: the terms of their names (blank pictures).</summary>
        public static readonly string[] FLAGS = { "FlagPhilippines", "FlagJapan", "FlagCanada" };

        /// <summary>The character context panels and the queries that ask whether they are open.</summary>
        public static readonly string[] CHARACTER_CONTEXTS = { "IS_GOON_CONTEXT_OPENED", "IS_STAFF_CONTEXT_OPENED", "IS_PRINCIPAL_CONTEXT_OPENED", "IS_TEACHER_CONTEXT_OPENED" };

        public static GameObject Load(Camera worldCamera)
        {
            var root = Scene.Create("TileContext");

            var doors = Scene.Create("DoorManager", root.transform);
            // Both managers use the DoorManager component and differ only in their doorItemId,
            // "Door" or "FenceDoor".
            Scene.Add<DoorManager>(doors, "doorItemId", "Door");
            var fenceDoors = Scene.Create("FenceDoorManager", root.transform);
            Scene.Add<DoorManager>(fenceDoors, "doorItemId", "FenceDoor");

            var flags = Scene.Create("FlagpoleHandler", root.transform);
            // Sprite i is paired with flag name i, so this array must stay the same length as
            // FLAGS.
            var sprites = new Sprite[FLAGS.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                // Each flag gets its own 1x1 texture, and the sprite covers the whole texture with
                // a centred pivot.
                sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            }
            Scene.Add<FlagpoleHandler>(flags, "flagNames", FLAGS, "flagSprites", sprites);

            var durability = Scene.Create("DurabilityManager", root.transform);
            Scene.Add<DurabilityManager>(durability, "viewPrefab", Scene.Create("DurabilityView", durability.transform));

            foreach (string query in CHARACTER_CONTEXTS)
            {
                // Each panel object is named after its query, and the same string is also passed
                // as openedQuery.
                var context = Scene.Create(query, root.transform);
                Scene.Add<GuiPanelHandler>(context, "root", Scene.Create("Content", context.transform), "openedQuery", query);
                // These panels are switched on inside the loop, so they are not part of the
                // activation list at the end of Load.
                context.SetActive(true);
            }

            var gridSelector = Scene.Create("GridSelector", root.transform);
            // Two separate InputProcessor components are added to the same object, one for the
            // left click and one for the right click.
            Scene.Add(gridSelector, "GridSelector",
                "referenceCameraName", BuildingScene.WORLD_CAMERA,
                "leftClickInputProcessor", Scene.Add<InputProcessor>(gridSelector),
                "rightClickInputProcessor", Scene.Add<InputProcessor>(gridSelector));

            // LoadPanel does not switch the panel on; the final loop does that.
            var panel = LoadPanel(root, worldCamera);

            var pointerDurability = Scene.Create("PointerDurabilityDisplay", root.transform);
            var notice = Scene.Create("DurabilityNotice", pointerDurability.transform);
            Scene.Add<PointerDurabilityDisplay>(pointerDurability,
                "referenceCameraName", BuildingScene.WORLD_CAMERA,
                "rootDisplay", notice,
                "label", Scene.Child<Text>(notice, "DurabilityLabel"));

            // The icon is looked up under the root rather than under the tooltip object.
            var icon = Scene.Child<Button>(root, "TooltipIcon");
            // The enter and exit signal names must match openSignal and closeSignal below, or the
            // tooltip never opens or closes.
            Scene.Add<DispatchSignalOnPointerEnter>(icon.gameObject, "signalName", GameSignals.OPEN_POINTER_CONTEXT.Name, "uiElement", icon);
            Scene.Add<DispatchSignalOnPointerExit>(icon.gameObject, "signalName", GameSignals.CLOSE_POINTER_CONTEXT.Name, "uiElement", icon);
            var tooltip = Scene.Create("PointerContext", root.transform);
            var display = Scene.Create("Tooltip", tooltip.transform);
            var text = Scene.Child<Text>(display, "TooltipText");
            ((RectTransform)text.transform).sizeDelta = new Vector2(300f, 100f);
            var screen = Scene.Create("WholeScreen", tooltip.transform);
            ((RectTransform)screen.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Scene.Add<PointerContext>(tooltip,
                "displayRoot", display,
                "referenceCameraName", BuildingScene.WORLD_CAMERA,
                "textContainer", (RectTransform)text.transform,
                "openSignal", GameSignals.OPEN_POINTER_CONTEXT.Name,
                "closeSignal", GameSignals.CLOSE_POINTER_CONTEXT.Name,
                "wholeScreenRect", (RectTransform)screen.transform);

            // Activation waits until every component here has its fields set.
            foreach (var go in new[] { doors, fenceDoors, flags, durability, gridSelector, panel, pointerDurability, tooltip })
            {
                go.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// The tile context panel: labels for the item's name, description, costs and door
        /// permission, the flag's name and picture, and each button in a row of its own.
        /// </summary>
        private static GameObject LoadPanel(GameObject root, Camera worldCamera)
        {
            var panel = Scene.Create("TileContextPanel", root.transform);
            var content = Scene.Create("TileContent", panel.transform);
            var description = Scene.Create("DescriptionRoot", content.transform);
            var electricity = Scene.Create("ElectricityCostRoot", content.transform);
            var water = Scene.Create("WaterCostRoot", content.transform);
            var door = Scene.Create("DoorPermissionRoot", content.transform);
            var flagPicker = Scene.Create("FlagPicker", content.transform);
            var flagDescription = Scene.Create("FlagDescription", content.transform);
            // There is one slot per entry in names; index i in buttons matches names[i].
            var buttons = new Button[7];
            var names = new[] { "Dismantle", "Move", "CancelTask", "RepairObject", "TileObject", "NextDoorSelection", "PreviousDoorSelection" };
            for (int i = 0; i < names.Length; i++)
            {
                // Indices 0 to 4 each get a row named after the button, for example "DismantleRow"
                // for i = 0. Indices 5 and 6, the door-selection buttons, sit inside
                // DoorPermissionRoot instead.
                GameObject row = i < 5 ? Scene.Create(names[i] + "Row", content.transform) : door;
                row.SetActive(true);
                buttons[i] = Scene.Child<Button>(row, names[i]);
            }
            var selectFlag = Scene.Child<Button>(flagPicker, "SelectFlag");
            // The dismantle price and the repair and tile-object labels are read from inside their
            // buttons. The flag text and picture are read from FlagDescription.
            var contextPanel = Scene.Add(panel, "TileContextPanel",
                "pointerInput", Scene.Add<CameraPointerInput>(panel, "referenceCamera", worldCamera),
                "rootRect", (RectTransform)content.transform,
                "itemLabel", Scene.Child<Text>(content, "ItemName"),
                "descriptionLabel", Scene.Child<Text>(description, "ItemDescription"),
                "descriptionRoot", description,
                "dismantlePriceLabel", Scene.Child<TextMeshProUGUI>(buttons[0].gameObject, "SellPrice"),
                "electricityCostLabel", Scene.Child<TextMeshProUGUI>(electricity, "ElectricityCost"),
                "electricityCostRoot", electricity,
                "waterCostLabel", Scene.Child<TextMeshProUGUI>(water, "WaterCost"),
                "waterCostRoot", water,
                "panelHandler", Scene.Add<GuiPanelHandler>(panel, "root", content),
                "dismantleButton", buttons[0],
                "moveButton", buttons[1],
                "cancelButton", buttons[2],
                "repairButton", buttons[3],
                "tileObjectButton", buttons[4],
                "selectFlagButton", selectFlag,
                "flagDescriptionGameObject", flagDescription,
                "flagText", Scene.Child<Text>(flagDescription, "FlagLabel"),
                "flagSprite", Scene.Child<Image>(flagDescription, "FlagPicture"),
                "doorPermissionRoot", door,
                "doorPermissionLabel", Scene.Child<Text>(door, "DoorPermissionLabel"),
                "repairButtonLabel", Scene.Child<Text>(buttons[3].gameObject, "RepairLabel"),
                "tileObjectButtonLabel", Scene.Child<Text>(buttons[4].gameObject, "TileObjectLabel"));
            // Each chosen button calls the panel method named by names[i], for example
            // "CancelTask" for i = 2. Move (1) and TileObject (4) are passed to the panel as
            // fields but get no listener here.
            foreach (int i in new[] { 0, 2, 3, 5, 6 })
            {
                buttons[i].onClick.AddPersistentListener(contextPanel, names[i]);
            }
            // GetComponent returns the GuiPanelHandler added above as panelHandler, so the panel
            // and this behaviour drive the same handler.
            Scene.Add<CloseOnChangePointerBehaviour>(panel, "panelHandler", panel.GetComponent<GuiPanelHandler>());
            return panel;
        }
    }
}
