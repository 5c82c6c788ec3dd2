// Stand-in for the Unity engine's player loop. Not part of Unity's API: the host and the tests
// drive it. AddComponent runs Awake and OnEnable, the next frame runs Start, then every frame
// Update and LateUpdate; Destroy runs OnDisable and OnDestroy at the end of the frame. Messages
// are found by name, private ones included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags MESSAGE_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<CoroutineRun> coroutines = new List<CoroutineRun>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs after each frame's Update, for the outside code that the engine hosts (MEC, LeanTween).</summary>
        internal static event Action Updated;

        /// <summary>Called with "Initialization", "Simulation" and "Presentation" at those points of a frame (the ECS groups).</summary>
        internal static event Action<string> Phase;

        /// <summary>Called by Reset, for the outside code that keeps state of its own.</summary>
        internal static event Action Cleared;

        private sealed class CoroutineRun
        {
            public Coroutine coroutine;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeTime;
            public int resumeFrame;
            public Coroutine waitingFor;
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Unity.Entities.DefaultWorldInitialization.EnsureDefaultWorld();
            Time.Advance();
            Phase?.Invoke("Initialization");
            // Each frame sends only Start, Update and LateUpdate; FixedUpdate, which Unity runs on
            // its fixed time step, is never sent.
            var snapshot = behaviours.ToArray();
            foreach (var behaviour in snapshot)
            {
                if (behaviour.awoken && !behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            Phase?.Invoke("Simulation");
            foreach (var behaviour in snapshot)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "Update");
                }
            }
            TickCoroutines();
            Updated?.Invoke();
            foreach (var behaviour in snapshot)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "LateUpdate");
                }
            }
            Phase?.Invoke("Presentation");
            ProcessDestroyQueue();
        }

        /// <summary>Runs frames until the given game time (seconds of Time.time) has passed.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                Frame();
            }
        }

        /// <summary>Sets a serialized field by name, as the engine's scene loader does.</summary>
        public static void SetField(object target, string fieldName, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, MESSAGE_FLAGS);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException($"{target.GetType().Name} has no field {fieldName}");
        }

        /// <summary>Destroys every object at once and clears the loop, for a clean world.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            Time.Reset();
            Input.Clear();
            SceneManagement.SceneManager.Clear();
            Cleared?.Invoke();
        }

        /// <summary>The first active object of the type, as the engine finds it.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in gameObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T t)
                {
                    return t;
                }
                foreach (var component in go.components)
                {
                    if (component is T c && !component.destroyed)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        /// <summary>Every active object of the type.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in gameObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var component in go.components)
                {
                    if (component is T c && !component.destroyed)
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>The first active object with the name.</summary>
        /// <summary>By name, or by a path of names ("Option2/Select") that ends at the object.</summary>
        internal static GameObject Find(string name) => gameObjects.Find(go => go.activeInHierarchy && EndsPath(go.transform, name.Split('/'), name.Split('/').Length - 1));

        /// <summary>
        /// The path matches as a suffix of the object's chain of parents. A leading slash, which
        /// Unity reads as starting at a root object, leaves an empty first name here. For "/A/B",
        /// the names are "", "A" and "B". Once A matches, the check goes on to A's parent, which is
        /// null for a root, so such a path finds nothing.
        /// </summary>
        private static bool EndsPath(Transform transform, string[] names, int index)
        {
            return index < 0 || (transform != null && transform.gameObject.name == names[index] && EndsPath(transform.parent, names, index - 1));
        }

        internal static void Register(GameObject go) => gameObjects.Add(go);

        internal static void OnComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enableCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (var component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    if (active)
                    {
                        Wake(behaviour);
                    }
                    else
                    {
                        StopCoroutines(behaviour);
                        Disable(behaviour);
                    }
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    OnHierarchyActiveChanged(child, active);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono && mono.gameObject.activeInHierarchy)
            {
                if (mono.enabled)
                {
                    Wake(mono);
                }
                else
                {
                    Disable(mono);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var pending = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in pending)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                while (go.transform.childCount > 0)
                {
                    var child = go.transform.GetChild(go.transform.childCount - 1);
                    DestroyNow(child.gameObject);
                    child.SetParent(null, false);
                }
                foreach (var component in go.components.ToArray())
                {
                    DestroyComponent(component);
                }
                go.transform.SetParent(null, false);
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour);
                Disable(behaviour);
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                behaviours.Remove(behaviour);
            }
            component.destroyed = true;
        }

        private static void Send(Component component, string message)
        {
            MethodInfo method = FindMessage(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(component, null);
                // Any message that returns an IEnumerator is run as a coroutine here. Unity does
                // this for Start but reports an error for an Awake or Update written as a
                // coroutine.
                if (result is IEnumerator routine && component is MonoBehaviour behaviour)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, MESSAGE_FLAGS, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            messages[(type, message)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var run = new CoroutineRun { coroutine = new Coroutine(owner, routine) };
            run.stack.Push(routine);
            coroutines.Add(run);
            Step(run);
            return run.coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var run in coroutines)
            {
                if (run.coroutine.owner == owner)
                {
                    run.coroutine.done = true;
                }
            }
        }

        private static void TickCoroutines()
        {
            foreach (var run in coroutines.ToArray())
            {
                if (!run.coroutine.done && Time.time >= run.resumeTime && Time.frameCount >= run.resumeFrame && (run.waitingFor == null || run.waitingFor.done))
                {
                    Step(run);
                }
            }
            coroutines.RemoveAll(run => run.coroutine.done);
        }

        private static IEnumerator WaitWhilePending(YieldInstruction instruction)
        {
            while (instruction.pending)
            {
                yield return null;
            }
        }

        private static void Step(CoroutineRun run)
        {
            run.waitingFor = null;
            while (run.stack.Count > 0 && !run.coroutine.done)
            {
                IEnumerator top = run.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    run.coroutine.done = true;
                    return;
                }
                if (!moved)
                {
                    run.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        run.resumeTime = Time.time + wait.seconds;
                        return;
                    case Coroutine other:
                        run.waitingFor = other;
                        return;
                    case IEnumerator nested:
                        run.stack.Push(nested);
                        continue;
                    case YieldInstruction instruction when instruction.pending:
                        run.stack.Push(WaitWhilePending(instruction));
                        continue;
                    default:
                        run.resumeFrame = Time.frameCount + 1;
                        return;
                }
            }
            run.coroutine.done = true;
        }
    }
}
