using System;
using System.IO;
using Common.Signal;
using Game;
using RTC.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. It sets the paths, loads the scene, runs the player
    /// loop and reads lines from standard input until "quit" or the end of input. A line is a
    /// developer-console command, or one of the engine's inputs:
    ///   wait SECONDS               runs the player loop for that much game time
    ///   click COMPONENT.METHOD     a click on a button bound to that method
    ///   press KEY_OR_ACTION        a key (KeyCode) or a Rewired action pressed for one frame
    ///   pointer enter|exit|click OBJECT   the pointer entering, leaving or clicking the active object of that name
    ///   signal NAME                a HUD click that dispatches that parameterless signal
    ///   query NAME                 prints what a parameterless game query answers (what the HUD shows)
    /// After each line the loop runs for a short while so that its effects play out.
    /// </summary>
    public static class Program
    {
        public const float STEP = 1f / 30f;
        public const float SECONDS_AFTER_LINE = 0.5f;

        public static int Main(string[] args)
        {
            Setup(AppContext.BaseDirectory, Path.Combine(AppContext.BaseDirectory, "PersistentData"));
            GameScene.Load();
            // The splash, its fade out and the loading screen's fade in.
            Engine.RunFor(GameScene.SPLASH_DURATION + 4f);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    break;
                }
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                Execute(line);
                Engine.RunFor(SECONDS_AFTER_LINE);
            }
            return 0;
        }

        public static void Setup(string baseDirectory, string persistentDataPath)
        {
            Time.fixedStep = STEP;
            Application.streamingAssetsPath = Path.Combine(baseDirectory, "StreamingAssets");
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            // The local Steam client: its workshop items, installed content and achievements.
            Steamworks.LocalSteam.folder = Path.Combine(persistentDataPath, "Steam");
            // The engine makes the default ECS world before the first scene loads.
            Unity.Entities.DefaultWorldInitialization.Initialize("Default World");
        }

        public static void Execute(string line)
        {
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "wait":
                    Engine.RunFor(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(argument);
                    break;
                case "press":
                    Press(argument);
                    break;
                case "pointer":
                    Pointer(argument);
                    break;
                case "signal":
                    var field = typeof(GameSignals).GetField(argument);
                    if (field?.GetValue(null) is Signal signal)
                    {
                        signal.ClearParameters();
                        signal.Dispatch();
                    }
                    else
                    {
                        Debug.Log("No such signal: " + argument);
                    }
                    break;
                case "query":
                    var query = typeof(GameQueries).GetField(argument)?.GetValue(null);
                    var execute = query?.GetType().GetMethod("Execute");
                    Debug.Log(execute == null || execute.GetParameters()[0].ParameterType != typeof(object)
                        ? "No such query: " + argument
                        : argument + " = " + execute.Invoke(query, new object[] { null }));
                    break;
                default:
                    RTConsole.Instance.Execute(line);
                    break;
            }
        }

        private static void Click(string target)
        {
            int dot = target.LastIndexOf('.');
            var type = Scene.ResolveType(target.Substring(0, dot));
            Component component = FindComponent(type);
            if (component == null)
            {
                Debug.Log("Nothing to click: " + target);
                return;
            }
            type.GetMethod(target.Substring(dot + 1)).Invoke(component, null);
        }

        public static Component FindComponent(Type type)
        {
            var method = typeof(Engine).GetMethod(nameof(Engine.FindObjectOfType)).MakeGenericMethod(type);
            return (Component)method.Invoke(null, null);
        }

        private static void Pointer(string argument)
        {
            string[] words = argument.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            GameObject target = words.Length == 2 ? GameObject.Find(words[1]) : null;
            var data = new PointerEventData();
            bool handled = target != null && words[0] switch
            {
                "enter" => ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler),
                "exit" => ExecuteEvents.Execute(target, data, ExecuteEvents.pointerExitHandler),
                "click" => ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler),
                _ => false,
            };
            if (!handled)
            {
                Debug.Log("Nothing to point at: " + argument);
            }
        }

        private static void Press(string key)
        {
            if (Enum.TryParse(key, out KeyCode keyCode))
            {
                Input.Press(keyCode);
            }
            else
            {
                Rewired.ReInput.players.GetPlayer(0).Press(key);
            }
        }
    }
}
