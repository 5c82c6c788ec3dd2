// Stand-in for the Rewired input asset: players whose actions are bound to keys in their keyboard
// and mouse maps, or pressed by name by the host or a test. The actions, their categories and the
// default maps come from the scene's InputManager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public static MappingHelper mapping { get; } = new MappingHelper();

        public static UserDataStore userDataStore { get; } = new UserDataStore();

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
                Engine.Cleared += players.Clear;
            }

            internal IEnumerable<Player> All => players.Values;

            public Player GetPlayer(int playerId)
            {
                if (!players.TryGetValue(playerId, out Player player))
                {
                    player = new Player(playerId);
                    players[playerId] = player;
                }
                return player;
            }
        }

        /// <summary>The actions and their categories, as the InputManager sets them.</summary>
        public sealed class MappingHelper
        {
            private readonly List<InputCategory> categories = new List<InputCategory>();
            private readonly List<InputAction> actions = new List<InputAction>();
            internal readonly Dictionary<ControllerType, ActionBinding[]> defaults = new Dictionary<ControllerType, ActionBinding[]>();

            internal MappingHelper()
            {
                Engine.Cleared += Clear;
            }

            public IList<InputCategory> ActionCategories => categories;

            public IEnumerable<InputAction> ActionsInCategory(int categoryId) => actions.FindAll(action => action.categoryId == categoryId);

            internal InputAction GetAction(string name) => actions.Find(action => action.name == name);

            internal void Set(InputCategory[] newCategories, InputAction[] newActions, ActionBinding[] keyboard, ActionBinding[] mouse)
            {
                Clear();
                categories.AddRange(newCategories);
                actions.AddRange(newActions);
                defaults[ControllerType.Keyboard] = keyboard ?? Array.Empty<ActionBinding>();
                defaults[ControllerType.Mouse] = mouse ?? Array.Empty<ActionBinding>();
            }

            private void Clear()
            {
                categories.Clear();
                actions.Clear();
                defaults.Clear();
            }
        }
    }

    public class Player
    {
        private readonly HashSet<string> pressed = new HashSet<string>();
        private int pressFrame = -1;

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper();
            controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
        }

        internal int id { get; }

        public ControllerHelper controllers { get; }

        /// <summary>Presses an action for the next frame, whatever key it is bound to.</summary>
        public void Press(string actionName)
        {
            if (pressFrame != Time.frameCount + 1)
            {
                pressed.Clear();
            }
            pressed.Add(actionName);
            pressFrame = Time.frameCount + 1;
        }

        /// <summary>True on the frame the action is pressed by name or by a key bound to it.</summary>
        public bool GetButtonDown(string actionName)
        {
            if (Time.frameCount == pressFrame && pressed.Contains(actionName))
            {
                return true;
            }
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action == null)
            {
                return false;
            }
            foreach (ControllerMap map in controllers.maps.All)
            {
                foreach (ActionElementMap elementMap in map.ElementMapsWithAction(action.id))
                {
                    if (elementMap.axisContribution == Pole.Positive && Input.GetKeyDown(elementMap.keyCode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True while the action is held: pressed by name this frame, or a key bound to it held.
        /// </summary>
        public bool GetButton(string actionName)
        {
            return (Time.frameCount == pressFrame && pressed.Contains(actionName)) || AnyBoundKey(actionName, Input.GetKey);
        }

        /// <summary>
        /// True on the frame the action comes up: the frame after it is pressed by name (a
        /// click), or when a key bound to it comes up.
        /// </summary>
        public bool GetButtonUp(string actionName)
        {
            return (Time.frameCount == pressFrame + 1 && pressed.Contains(actionName)) || AnyBoundKey(actionName, Input.GetKeyUp);
        }

        private bool AnyBoundKey(string actionName, Func<KeyCode, bool> keyState)
        {
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action == null)
            {
                return false;
            }
            foreach (ControllerMap map in controllers.maps.All)
            {
                foreach (ActionElementMap elementMap in map.ElementMapsWithAction(action.id))
                {
                    if (elementMap.axisContribution == Pole.Positive && keyState(elementMap.keyCode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper()
            {
                maps = new MapHelper();
            }

            public MapHelper maps { get; }
        }

        /// <summary>The player's maps: one keyboard and one mouse map, in category and layout "Default".</summary>
        public sealed class MapHelper
        {
            internal const string DEFAULT = "Default";

            private readonly List<ControllerMap> maps = new List<ControllerMap>();

            internal IEnumerable<ControllerMap> All => maps;

            public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
            {
                return maps.Find(map => map.controllerType == controllerType && map.categoryName == categoryName && map.layoutName == layoutName);
            }

            /// <summary>Replaces the maps of that controller type with the InputManager's defaults.</summary>
            public void LoadDefaultMaps(ControllerType controllerType)
            {
                ActionBinding[] bindings = ReInput.mapping.defaults.TryGetValue(controllerType, out ActionBinding[] found) ? found : Array.Empty<ActionBinding>();
                var map = new ControllerMap(controllerType, DEFAULT, DEFAULT);
                foreach (ActionBinding binding in bindings)
                {
                    InputAction action = ReInput.mapping.GetAction(binding.action);
                    if (action != null)
                    {
                        map.CreateElementMap(action.id, binding.contribution, binding.key);
                    }
                }
                Replace(map);
            }

            internal void Replace(ControllerMap map)
            {
                maps.RemoveAll(m => m.controllerType == map.controllerType && m.categoryName == map.categoryName && m.layoutName == map.layoutName);
                maps.Add(map);
            }
        }
    }
}
