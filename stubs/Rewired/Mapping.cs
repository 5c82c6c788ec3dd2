// Stand-in for the Rewired input asset: the authored input data (action categories, actions and
// the default keyboard and mouse maps) that the scene's InputManager holds, and the controller
// maps that bind keys and mouse buttons to actions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
    }

    public enum InputActionType
    {
        Axis = 0,
        Button = 1,
    }

    public enum AxisRange
    {
        Full = 0,
        Positive = 1,
        Negative = 2,
    }

    public enum Pole
    {
        Positive = 0,
        Negative = 1,
    }

    /// <summary>An action category; its id is its place in ReInput.mapping.ActionCategories.</summary>
    public class InputCategory
    {
        public string descriptiveName { get; init; }
    }

    public class InputAction
    {
        public int id { get; init; }

        public string name { get; init; }

        public string descriptiveName { get; init; }

        public InputActionType type { get; init; }

        public int categoryId { get; init; }

        public string positiveDescriptiveName { get; init; }

        public string negativeDescriptiveName { get; init; }
    }

    /// <summary>A key or mouse button bound to an action in a default map, as the editor authors it.</summary>
    public class ActionBinding
    {
        public string action;
        public KeyCode key;
        public Pole contribution;

        public ActionBinding(string action, KeyCode key, Pole contribution = Pole.Positive)
        {
            this.action = action;
            this.key = key;
            this.contribution = contribution;
        }
    }

    /// <summary>
    /// The scene object that sets up ReInput from its authored data when it wakes, with the
    /// game's one player on the default maps.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        [SerializeField]
        private InputCategory[] actionCategories = Array.Empty<InputCategory>();

        [SerializeField]
        private InputAction[] actions = Array.Empty<InputAction>();

        [SerializeField]
        private ActionBinding[] keyboardMap = Array.Empty<ActionBinding>();

        [SerializeField]
        private ActionBinding[] mouseMap = Array.Empty<ActionBinding>();

        private void Awake()
        {
            ReInput.mapping.Set(actionCategories, actions, keyboardMap, mouseMap);
            ReInput.players.GetPlayer(0);
        }
    }

    /// <summary>The bindings of one controller's keys (keyboard keys or mouse buttons) to actions.</summary>
    public class ControllerMap
    {
        private readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

        internal ControllerMap(ControllerType controllerType, string categoryName, string layoutName)
        {
            this.controllerType = controllerType;
            this.categoryName = categoryName;
            this.layoutName = layoutName;
        }

        internal ControllerType controllerType { get; }

        internal string categoryName { get; }

        internal string layoutName { get; }

        internal IReadOnlyList<ActionElementMap> AllMaps => elementMaps;

        public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId) => elementMaps.FindAll(map => map.actionId == actionId);

        public ActionElementMap GetElementMap(int elementMapId) => elementMaps.Find(map => map.id == elementMapId);

        public bool ContainsElementMap(int elementMapId) => GetElementMap(elementMapId) != null;

        public bool DeleteElementMap(int elementMapId) => elementMaps.RemoveAll(map => map.id == elementMapId) > 0;

        internal ActionElementMap CreateElementMap(int actionId, Pole contribution, KeyCode key)
        {
            var elementMap = new ActionElementMap(this, actionId, contribution, key);
            elementMaps.Add(elementMap);
            return elementMap;
        }
    }

    /// <summary>One key or mouse button bound to an action; ids are unique across all maps.</summary>
    public class ActionElementMap
    {
        private static int nextId;

        internal ActionElementMap(ControllerMap controllerMap, int actionId, Pole contribution, KeyCode key)
        {
            id = nextId++;
            this.controllerMap = controllerMap;
            this.actionId = actionId;
            Bind(contribution, key);
        }

        public int id { get; }

        internal int actionId { get; }

        public ControllerMap controllerMap { get; }

        internal Pole axisContribution { get; private set; }

        internal KeyCode keyCode { get; private set; }

        public string elementIdentifierName { get; private set; }

        /// <summary>
        /// Keys and buttons are shown in the positive or negative field of the side they push the
        /// action to, never in a full-axis field.
        /// </summary>
        public bool ShowInField(AxisRange fieldAxisRange)
        {
            return fieldAxisRange != AxisRange.Full && (fieldAxisRange == AxisRange.Positive) == (axisContribution == Pole.Positive);
        }

        internal void Bind(Pole contribution, KeyCode key)
        {
            axisContribution = contribution;
            keyCode = key;
            elementIdentifierName = KeyName(key);
        }

        private static string KeyName(KeyCode key)
        {
            switch (key)
            {
                case >= KeyCode.Alpha0 and <= KeyCode.Alpha9:
                    return ((int)(key - KeyCode.Alpha0)).ToString();
                case KeyCode.Mouse0:
                    return "Left Mouse Button";
                case KeyCode.Mouse1:
                    return "Right Mouse Button";
                case KeyCode.LeftShift:
                    return "Left Shift";
                case KeyCode.LeftControl:
                    return "Left Control";
                default:
                    return key.ToString();
            }
        }
    }

    /// <summary>What a key press that the InputMapper polls tells about it.</summary>
    public readonly struct ControllerPollingInfo
    {
        internal ControllerPollingInfo(ControllerType controllerType, KeyCode keyboardKey)
        {
            this.controllerType = controllerType;
            this.keyboardKey = keyboardKey;
        }

        public ControllerType controllerType { get; }

        public KeyCode keyboardKey { get; }
    }

    /// <summary>Keeps the players' maps in PlayerPrefs, as Rewired's PlayerPrefs data store does.</summary>
    public sealed class UserDataStore
    {
        internal UserDataStore()
        {
        }

        public void Save()
        {
            foreach (Player player in ReInput.players.All)
            {
                foreach (ControllerMap map in player.controllers.maps.All)
                {
                    var entries = new List<string>();
                    foreach (ActionElementMap elementMap in map.AllMaps)
                    {
                        entries.Add(elementMap.actionId + ":" + elementMap.axisContribution + ":" + elementMap.keyCode);
                    }
                    PlayerPrefs.SetString(Key(player, map.controllerType, map.categoryName, map.layoutName), string.Join(";", entries));
                }
            }
        }

        /// <summary>Replaces each player's maps with the saved ones, where there are any.</summary>
        public void Load()
        {
            foreach (Player player in ReInput.players.All)
            {
                foreach (ControllerType type in new[] { ControllerType.Keyboard, ControllerType.Mouse })
                {
                    string key = Key(player, type, Player.MapHelper.DEFAULT, Player.MapHelper.DEFAULT);
                    if (!PlayerPrefs.HasKey(key))
                    {
                        continue;
                    }
                    var map = new ControllerMap(type, Player.MapHelper.DEFAULT, Player.MapHelper.DEFAULT);
                    foreach (string entry in PlayerPrefs.GetString(key).Split(';', StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] parts = entry.Split(':');
                        map.CreateElementMap(int.Parse(parts[0]), Enum.Parse<Pole>(parts[1]), Enum.Parse<KeyCode>(parts[2]));
                    }
                    player.controllers.maps.Replace(map);
                }
            }
        }

        private static string Key(Player player, ControllerType type, string category, string layout)
        {
            return "Rewired.Player" + player.id + "." + type + "." + category + "." + layout;
        }
    }
}
