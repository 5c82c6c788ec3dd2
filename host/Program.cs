using System;
using System.IO;
using Common.Math;
using Common.Signal;
using Game;
using RTC.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. It sets the paths, loads the scene, runs the player
    /// loop and reads lines from standard input until "quit" or the end of input. A line is a
    /// developer-console command, or one of the engine's inputs:
    ///   wait SECONDS               runs the player loop for that much game time
    ///   click COMPONENT.METHOD     a click on a button bound to that method
    ///   press KEY_OR_ACTION        a key (KeyCode) or a Rewired action pressed for one frame
    ///   pointer enter|exit|click OBJECT   the pointer entering, leaving or clicking the active object of that name (or path, Option2/Select)
    ///   signal NAME                a HUD click that dispatches that parameterless signal
    ///   signal NAME X Y            a click of the zone edit tool on tile (X, Y): NAME with the zone there
    ///   query NAME                 prints what a parameterless game query answers (what the HUD shows)
    ///   zone TYPE X1 Y1 X2 Y2      a drag of the zone tool: creates a zone of that type over the tiles
    ///   object ITEM X Y            a click of the object tool: places the object on tile (X, Y)
    ///   type COMPONENT TEXT        types the text into the input field of that component's panel
    ///   type COMPONENT.FIELD TEXT  the same into its field of that object name (a panel with several)
    ///   show COMPONENT             prints the labels, fields and pictures of that component's panel (what the screen shows)
    ///   choose COMPONENT N         a click on the toggle of the list's N-th row (from 1) of that component,
    ///                              or on the N-th option of its drop-down
    ///   choose COMPONENT.TOGGLE N  the same on the row's toggle of that object name
    ///   subscribe ID               the Steam client subscribes to the workshop item of that id
    ///   select OBJECT              a click on the character of that name: its context panel (a student's profile) opens
    ///   mode NAME [ITEM]           a HUD tool button: picks the pointer mode, with the item it places or zones
    ///   mouse X Y                  moves the pointer over tile (X, Y)
    ///   drag X1 Y1 X2 Y2           a left-button drag from tile (X1, Y1) to (X2, Y2); a click when both are the same
    ///   rightdrag X1 Y1 X2 Y2      the same with the right button
    ///   scroll AMOUNT              turns the mouse wheel for a frame (positive zooms in)
    ///   slide OBJECT VALUE         drags the active slider of that name to the value (within its ends)
    ///   script NAME                adds the developer's in-game test or benchmark script of that name to the scene
    ///   period SUBJECT FROM TO X Y gives every student on the lot a period of the subject from hour FROM to TO,
    ///                              held in the zone on tile (X, Y): a class timetable's entry, as the class schedules will give it
    /// After each line the loop runs for a short while so that its effects play out.
    /// </summary>
    public static class Program
    {
        public const float STEP = 1f / 30f;
        public const float SECONDS_AFTER_LINE = 0.5f;

        public static int Main(string[] args)
        {
            Setup(AppContext.BaseDirectory, Path.Combine(AppContext.BaseDirectory, "PersistentData"));
            // The web services that the code calls: the local server at GAME_SERVICES_URL when that
            // address is on this machine and free (else whatever serves it there).
            using var services = LocalServices.LocalServer.TryStart(LocalServices.ServiceAddress.Local);
            if (services != null)
            {
                services.Answer("POST", "/api/userreporting/ingest", 200, "{}");
                services.Answer("POST", "/process", 200, "{}");
                services.Received += request => Console.WriteLine("Local services: " + request.Method + " " + request.Path + " (" + request.Body.Length + " characters)");
            }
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
            // The engine loads the game's scripts, then makes the default ECS world from their
            // systems before the first scene loads.
            _ = typeof(GameSignals).Assembly;
            Unity.Entities.DefaultWorldInitialization.Initialize("Default World");
        }

        /// <summary>
        /// Runs the line; as the engine does, an exception thrown while its click or signal is
        /// handled is logged and the next line is read.
        /// </summary>
        public static void Execute(string line)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        private static void Run(string line)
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
                    string[] signalWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var field = signalWords.Length > 0 ? typeof(GameSignals).GetField(signalWords[0]) : null;
                    if (field?.GetValue(null) is Signal signal)
                    {
                        signal.ClearParameters();
                        if (signalWords.Length == 3)
                        {
                            Zone zone = TileUtils.ResolveTileGrid().GetTile(int.Parse(signalWords[1]), int.Parse(signalWords[2]))?.Zone;
                            if (zone == null)
                            {
                                Debug.Log("No zone there");
                                break;
                            }
                            signal.AddParameter("Zone", zone);
                        }
                        signal.Dispatch();
                    }
                    else
                    {
                        Debug.Log("No such signal: " + argument);
                    }
                    break;
                case "zone":
                    string[] zoneWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Dispatch(GameSignals.CREATE_ZONE,
                        "ZoneType", zoneWords[0],
                        "MinTilePosition", new IntVector2(int.Parse(zoneWords[1]), int.Parse(zoneWords[2])),
                        "MaxTilePosition", new IntVector2(int.Parse(zoneWords[3]), int.Parse(zoneWords[4])));
                    break;
                case "object":
                    string[] objectWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    TileItemStaticData item = TileUtils.ResolveStaticData(objectWords[0]);
                    if (item == null)
                    {
                        Debug.Log("No such object: " + objectWords[0]);
                        break;
                    }
                    Dispatch(GameSignals.ADD_OBJECT,
                        "TileItemStaticData", item,
                        "MinTilePosition", new IntVector2(int.Parse(objectWords[1]), int.Parse(objectWords[2])));
                    break;
                case "type":
                    string[] typeWords = argument.Split(' ', 2);
                    string panel = SplitChild(typeWords[0], out string fieldName);
                    InputField input = FindShown<InputField>(FindComponent(Scene.ResolveType(panel))?.transform, fieldName);
                    if (input == null)
                    {
                        Debug.Log("No input field in " + typeWords[0]);
                        break;
                    }
                    input.text = typeWords.Length > 1 ? typeWords[1] : string.Empty;
                    input.onEndEdit.Invoke(input.text);
                    break;
                case "show":
                    Show(argument);
                    break;
                case "choose":
                    Choose(argument);
                    break;
                case "select":
                    Select(argument);
                    break;
                case "fire":
                    Fire(argument);
                    break;
                case "train":
                    Character trainee = GameObject.Find(argument)?.GetComponent<Character>();
                    if (trainee == null || trainee.GetComponent<Teacher>() == null)
                    {
                        Debug.Log("No teacher to train: " + argument);
                        break;
                    }
                    Dispatch(GameSignals.OPEN_TEACHER_TRAINING, "Teacher", trainee.GetComponent<Teacher>());
                    break;
                case "notification":
                    var notifications = NotificationManager.Notifications;
                    if (notifications.Count == 0 || notifications[notifications.Count - 1].focusResolver == null)
                    {
                        Debug.Log("No notification to click");
                        break;
                    }
                    notifications[notifications.Count - 1].focusResolver.Focus();
                    break;
                case "mode":
                    string[] modeWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameSignals.CHANGE_POINTER_BEHAVIOUR.ClearParameters();
                    GameSignals.CHANGE_POINTER_BEHAVIOUR.AddParameter("InputMode", modeWords[0]);
                    if (modeWords.Length > 1)
                    {
                        GameSignals.CHANGE_POINTER_BEHAVIOUR.AddParameter("TileItemId", modeWords[1]);
                    }
                    GameSignals.CHANGE_POINTER_BEHAVIOUR.Dispatch();
                    break;
                case "mouse":
                    string[] mouseWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    MoveMouse(int.Parse(mouseWords[0]), int.Parse(mouseWords[1]));
                    break;
                case "drag":
                    Drag(argument, KeyCode.Mouse0);
                    break;
                case "rightdrag":
                    Drag(argument, KeyCode.Mouse1);
                    break;
                case "scroll":
                    Input.Scroll(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "period":
                    string[] periodWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Zone periodZone = TileUtils.ResolveTileGrid().GetTile(int.Parse(periodWords[3]), int.Parse(periodWords[4]))?.Zone;
                    if (periodZone == null)
                    {
                        Debug.Log("No zone there");
                        break;
                    }
                    var students = Common.Query.QuerySystem.Query<Common.ListDictionary<int, Student>>("GetAllStudents");
                    foreach (Student student in students.ListEntries)
                    {
                        student.Schedule.Add(new ScheduleEntry { SpecialZone = periodZone, ClassroomZoneId = periodZone.Type == ZoneType.CLASS.Id ? periodZone.Id : ScheduleEntry.NO_CLASSROOM, TimeFrom = int.Parse(periodWords[1]), TimeTo = int.Parse(periodWords[2]), SubjectId = periodWords[0] });
                        student.Schedule.Sort();
                    }
                    break;
                case "slide":
                    string[] slideWords = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Slider slider = GameObject.Find(slideWords[0])?.GetComponent<Slider>();
                    if (slider == null)
                    {
                        Debug.Log("No slider " + slideWords[0]);
                        break;
                    }
                    slider.value = float.Parse(slideWords[1], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "script":
                    DevScriptsScene.Add(argument);
                    break;
                case "subscribe":
                    LapinerTools.Steam.SteamWorkshopMain.Instance.Subscribe(ulong.Parse(argument));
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

        /// <summary>
        /// COMPONENT.CHILD: the component's type name, and the child's object name when COMPONENT
        /// is a type and the whole is not (null without one).
        /// </summary>
        private static string SplitChild(string name, out string child)
        {
            child = null;
            int dot = name.LastIndexOf('.');
            if (dot <= 0)
            {
                return name;
            }
            try
            {
                Scene.ResolveType(name);
                return name;
            }
            catch (ArgumentException)
            {
                child = name.Substring(dot + 1);
                return name.Substring(0, dot);
            }
        }

        /// <summary>The first shown widget of that kind under the object, or the one of that object name.</summary>
        private static T FindShown<T>(Transform transform, string name) where T : Component
        {
            if (transform == null || !transform.gameObject.activeInHierarchy)
            {
                return null;
            }
            if (transform.GetComponent<T>() is T widget && (name == null || transform.gameObject.name == name))
            {
                return widget;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                if (FindShown<T>(transform.GetChild(i), name) is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Puts the pointer over the centre of the tile, as the world camera shows it.</summary>
        public static void MoveMouse(int x, int y)
        {
            Camera camera = Common.UnityUtils.GetRequiredComponent<Camera>(BuildingScene.WORLD_CAMERA);
            Input.mousePosition = camera.WorldToScreenPoint(TileUtils.ResolveTileGrid().WorldGrid.GetTileCenterWorldPosition(x, y));
        }

        /// <summary>
        /// Presses the button over the first tile, moves to the second and lets go there, a frame
        /// for each step.
        /// </summary>
        public static void Drag(string argument, KeyCode button)
        {
            string[] words = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            MoveMouse(int.Parse(words[0]), int.Parse(words[1]));
            Engine.Frame();
            Input.Press(button);
            Input.Hold(button, true);
            Engine.Frame();
            MoveMouse(int.Parse(words[2]), int.Parse(words[3]));
            Engine.Frame();
            Input.Hold(button, false);
            Engine.Frame();
        }

        /// <summary>Dispatches a signal as the game's tools do, with their named parameters.</summary>
        private static void Dispatch(Signal signal, params object[] parameters)
        {
            signal.ClearParameters();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        /// <summary>Prints each label and input field under the component's object, by object name.</summary>
        private static void Show(string target)
        {
            Component component = FindComponent(Scene.ResolveType(target));
            if (component == null)
            {
                Debug.Log("Nothing to show: " + target);
                return;
            }
            Show(component.transform);
        }

        private static void Show(Transform transform)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            if (transform.GetComponent<Text>() is Text text)
            {
                Debug.Log(transform.gameObject.name + ": " + text.text);
            }
            else if (transform.GetComponent<TMPro.TextMeshProUGUI>() is TMPro.TextMeshProUGUI label)
            {
                Debug.Log(transform.gameObject.name + ": " + label.text);
            }
            else if (transform.GetComponent<InputField>() is InputField input)
            {
                Debug.Log(transform.gameObject.name + ": " + input.text);
            }
            else if (transform.GetComponent<ColoredValueBar>() is ColoredValueBar bar)
            {
                Debug.Log(transform.gameObject.name + ": " + bar.Value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + " of " + bar.MaxValue);
            }
            else if (transform.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
            {
                Debug.Log(transform.gameObject.name + ": " + image.sprite.name);
            }
            else if (transform.GetComponent<RawImage>() is RawImage rawImage && rawImage.enabled && rawImage.texture != null)
            {
                Debug.Log(transform.gameObject.name + ": " + rawImage.texture.name);
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                Show(transform.GetChild(i));
            }
        }

        /// <summary>
        /// Turns on the toggle of the N-th active row of that component, counted down the list
        /// (its order among its parent's children), as a click on it does.
        /// </summary>
        private static void Choose(string argument)
        {
            string[] words = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string child = null;
            string rowType = words.Length == 2 ? SplitChild(words[0], out child) : null;
            // A drop-down's list: its N-th option.
            if (words.Length == 2 && child == null && int.TryParse(words[1], out int option)
                && FindComponent(Scene.ResolveType(rowType))?.GetComponentInChildren<Dropdown>() is Dropdown dropdown && dropdown.gameObject.activeInHierarchy)
            {
                dropdown.value = option - 1;
                return;
            }
            var rows = new System.Collections.Generic.List<Component>();
            if (words.Length == 2)
            {
                var method = typeof(Engine).GetMethod(nameof(Engine.FindObjectsOfType)).MakeGenericMethod(Scene.ResolveType(rowType));
                foreach (Component component in (Array)method.Invoke(null, null))
                {
                    if (component.gameObject.activeInHierarchy)
                    {
                        rows.Add(component);
                    }
                }
            }
            rows.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
            int index = words.Length == 2 && int.TryParse(words[1], out int n) ? n - 1 : -1;
            Toggle toggle = index >= 0 && index < rows.Count ? FindShown<Toggle>(rows[index].transform, child) : null;
            if (toggle == null)
            {
                Debug.Log("Nothing to choose: " + argument);
                return;
            }
            toggle.isOn = true;
        }

        /// <summary>
        /// A click on a character: the pointer goes over it, which the character selection handler
        /// shows (the selected character's display), and its click asks the staff's, goon's, pet's
        /// and teacher's context panels to open with it. A student's profile opens, as the
        /// student's context panel (not in the game's sources) opens it.
        /// </summary>
        private static void Select(string name)
        {
            Character character = GameObject.Find(name)?.GetComponent<Character>();
            if (character == null)
            {
                Debug.Log("No character to select: " + name);
                return;
            }
            // The pointer comes from off the lot; the character selection handler hovers the
            // character, and the click opens its context panel.
            Input.mousePosition = new Vector3(-10000f, -10000f, 0f);
            Engine.Frame();
            Input.mousePosition = Common.UnityUtils.GetRequiredComponent<Camera>(BuildingScene.WORLD_CAMERA).WorldToScreenPoint(character.CenterPosition);
            Engine.Frame();
            Input.Press(KeyCode.Mouse0);
            Engine.Frame();
            if (character.GetComponent<Student>() is Student student)
            {
                Dispatch(GameSignals.OPEN_STUDENT_PROFILE, "Student", student);
            }
            else if (character.GetComponent<Teacher>() != null)
            {
                // The teacher's context panel (not in the game's sources) tells that it opened.
                Dispatch(GameSignals.TEACHER_CONTEXT_OPENED, "CharacterObject", character.gameObject);
            }
        }

        /// <summary>
        /// The staff context panel's fire button (the panel is not in the game's sources): the fire
        /// signal of the staff member's kind, with its object.
        /// </summary>
        private static void Fire(string name)
        {
            GameObject staff = GameObject.Find(name);
            Signal fire = staff == null ? null
                : staff.GetComponent<Accountant>() != null ? GameSignals.FIRE_ACCOUNTANT
                : staff.GetComponent<Lawyer>() != null ? GameSignals.FIRE_LAWYER
                : staff.GetComponent<Teacher>() != null ? GameSignals.FIRE_TEACHER
                : null;
            if (fire == null)
            {
                Debug.Log("No staff member to fire: " + name);
                return;
            }
            Dispatch(fire, "CharacterObject", staff);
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
            // The event system tells the world's tools that the pointer is over this object.
            if (target != null && EventSystem.current != null && words[0] != "click")
            {
                EventSystem.current.hoveredObject = words[0] == "enter" ? target : null;
            }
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
