// Stand-in for the Unity player loop: the host (the start in example/, or a test) registers scene
// builders, runs frames and sets the device. It keeps the scene's objects, calls Awake/OnEnable/
// Start/Update/OnDisable as Unity does and steps coroutines once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame advances game time by this fixed step, so Time.deltaTime never changes;
        /// Unity's deltaTime follows the real time each frame took.
        /// </summary>
        public const float DeltaTime = 0.02f;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Coroutine> _routines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<Action> _posted = new List<Action>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysPressed = new HashSet<KeyCode>();
        private static string _sceneToLoad;
        private static bool _building;
        private static int _pending, _requests;

        public static string PersistentDataPath = System.IO.Path.GetTempPath();
        public static string AndroidId = string.Empty;
        public static readonly List<string> InstalledPackages = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        public static float Time { get; private set; }
        public static int Frame { get; private set; }
        public static string ActiveScene { get; private set; }

        /// <summary>Web requests and WWW downloads under way.</summary>
        public static int Pending { get { return Volatile.Read(ref _pending); } }

        public static List<GameObject> Objects { get { return _objects.ToList(); } }

        public static T Find<T>()
        {
            return Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static void RegisterScene(string name, Action builder)
        {
            _scenes[name] = builder;
        }

        /// <summary>A prefab is kept out of the scene: it gets no life cycle until instantiated.</summary>
        public static void Prefab(GameObject prefab)
        {
            foreach (GameObject o in Subtree(prefab))
            {
                _objects.Remove(o);
            }
        }

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            _keysPressed.Add(key);
        }

        /// <summary>Runs the action at the start of a later frame, as SDK callbacks arrive.</summary>
        public static void Post(Action action)
        {
            lock (_posted)
            {
                _posted.Add(action);
            }
        }

        public static void RunFrame()
        {
            if (_sceneToLoad != null)
            {
                LoadNow();
            }
            Action[] posted;
            lock (_posted)
            {
                posted = _posted.ToArray();
                _posted.Clear();
            }
            foreach (Action action in posted)
            {
                Guard(action.Target ?? action.Method, action.Method.Name, () => action());
            }
            _keysDown.UnionWith(_keysPressed);
            _keysPressed.Clear();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.enabledNow)
                {
                    b.started = true;
                    // Start is called by reflection and its return value is dropped, so a Start
                    // that returns IEnumerator never runs its body here; Unity runs such a Start
                    // as a coroutine.
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.enabledNow)
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine c in _routines.ToList())
            {
                if (!c.done && Ready(c))
                {
                    Step(c);
                }
            }
            _routines.RemoveAll(c => c.done);
            _keysDown.Clear();
            Time += DeltaTime;
            Frame++;
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                RunFrame();
                if (Pending > 0)
                {
                    Thread.Sleep(1);
                }
            }
            return condition();
        }

        /// <summary>
        /// Runs frames until no request has been under way for quietSeconds of game time, so that
        /// replies, the animations they start and the requests those make have all played out.
        /// </summary>
        public static void Settle(float quietSeconds = 5f)
        {
            int quiet = 0, seen = -1;
            for (int i = 0; i < 200000 && quiet * DeltaTime < quietSeconds && !QuitRequested; i++)
            {
                RunFrame();
                int requests = Volatile.Read(ref _requests);
                quiet = Pending > 0 || requests != seen ? 0 : quiet + 1;
                seen = requests;
                if (Pending > 0)
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>Drops every object, kept ones too, as a new run of the app starts with none.</summary>
        public static void Reset()
        {
            foreach (GameObject o in _objects.ToList())
            {
                Disable(o);
            }
            _objects.Clear();
            _routines.Clear();
            lock (_posted)
            {
                _posted.Clear();
            }
            _keysPressed.Clear();
            _sceneToLoad = null;
            ActiveScene = null;
            OpenedUrls.Clear();
            QuitRequested = false;
            Purchasing.UnityPurchasing.ApprovePurchases = false;
            GUIUtility.systemCopyBuffer = string.Empty;
        }

        internal static void RequestLoad(string name)
        {
            if (_scenes.ContainsKey(name))
            {
                _sceneToLoad = name;
            }
            else
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded: no builder is registered for it");
            }
        }

        internal static bool KeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        internal static void RequestStarted()
        {
            Interlocked.Increment(ref _pending);
            Interlocked.Increment(ref _requests);
        }

        internal static void RequestEnded()
        {
            Interlocked.Decrement(ref _pending);
        }

        internal static void Add(GameObject o)
        {
            _objects.Add(o);
        }

        internal static void Keep(GameObject root)
        {
            foreach (GameObject o in Subtree(root))
            {
                o.kept = true;
            }
        }

        /// <summary>The object and its children leave the scene; they are disabled first.</summary>
        internal static void Destroy(GameObject root)
        {
            // The objects leave the scene at once here, while Unity's Destroy removes them only at
            // the end of the current frame.
            Disable(root);
            foreach (GameObject o in Subtree(root).ToList())
            {
                _objects.Remove(o);
            }
        }

        private static void LoadNow()
        {
            string name = _sceneToLoad;
            _sceneToLoad = null;
            foreach (GameObject o in _objects.Where(o => !o.kept).ToList())
            {
                Disable(o);
            }
            _objects.RemoveAll(o => !o.kept);
            ActiveScene = name;
            _building = true;
            try
            {
                _scenes[name]();
            }
            finally
            {
                _building = false;
            }
            foreach (GameObject o in _objects.Where(o => o.transform.parent == null).ToList())
            {
                Enable(o);
            }
        }

        private static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject o in Subtree(child.gameObject))
                {
                    yield return o;
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return _objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Awake (once) and OnEnable for each component that has become active.</summary>
        internal static void Enable(GameObject root)
        {
            if (_building || !_objects.Contains(root) || !root.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject o in Subtree(root).Where(o => o.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    if (!b.enabledNow && o.activeInHierarchy && _objects.Contains(o))
                    {
                        b.enabledNow = true;
                        Call(b, "OnEnable");
                    }
                }
            }
        }

        /// <summary>OnDisable for each enabled component below root; their coroutines stop.</summary>
        internal static void Disable(GameObject root)
        {
            foreach (GameObject o in Subtree(root).ToList())
            {
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (Coroutine c in _routines.Where(c => c.owner == b))
                    {
                        c.done = true;
                    }
                    if (b.enabledNow)
                    {
                        b.enabledNow = false;
                        Call(b, "OnDisable");
                    }
                }
            }
        }

        /// <summary>
        /// Copies the object with its children and components; fields are copied, and references
        /// to objects inside the original point at their copies.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    // Every field not marked NonSerialized is copied here, private ones without
                    // SerializeField too; Unity's Instantiate copies only the fields it
                    // serializes.
                    foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly).Where(f => !f.IsNotSerialized))
                    {
                        f.SetValue(pair.Value, MapReference(f.GetValue(pair.Key), map));
                    }
                }
            }
            Enable(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            if (!original.activeSelf)
            {
                copy.SetActive(false);
            }
            // Only scale and rotation are carried over, so the copy does not take the original's
            // position; Unity's Instantiate keeps the position as well.
            copy.transform.localScale = original.transform.localScale;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Only references held directly or in an Object array are pointed at the copies; a List of
        /// objects keeps pointing at the originals, whereas Unity remaps references inside lists
        /// too.
        /// </summary>
        private static object MapReference(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Object[] array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(MapReference(array[i], map), i);
                }
                return copy;
            }
            return value;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                c.done = true;
                return c;
            }
            Step(c);
            if (!c.done)
            {
                _routines.Add(c);
            }
            return c;
        }

        private static void Step(Coroutine c)
        {
            Guard(c.owner, "coroutine", () =>
            {
                c.done = true;
                if (c.routine.MoveNext())
                {
                    c.done = false;
                    c.wait = c.routine.Current;
                    c.frame = Frame;
                    if (c.wait is WaitForSeconds w)
                    {
                        c.resumeAt = Time + w.seconds;
                    }
                }
            });
        }

        private static bool Ready(Coroutine c)
        {
            if (c.wait is AsyncOperation operation)
            {
                return operation.isDone;
            }
            if (c.wait is CustomYieldInstruction instruction)
            {
                return !instruction.keepWaiting;
            }
            if (c.wait is WaitForSeconds)
            {
                return Time >= c.resumeAt;
            }
            return Frame > c.frame;
        }

        internal static void Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, Members, null, Type.EmptyTypes, null);
            if (m != null)
            {
                Call(target, m);
            }
        }

        internal static void Call(object target, MethodInfo method, params object[] args)
        {
            Guard(target, method.Name, () => method.Invoke(target, args));
        }

        /// <summary>An exception is logged and ends only this call, as in Unity.</summary>
        private static void Guard(object target, string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Debug.Log("Exception in " + target.GetType().Name + "." + what + ": " + inner);
            }
        }
    }
}
