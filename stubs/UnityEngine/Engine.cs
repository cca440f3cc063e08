// Stand-in for Unity's engine: the frame loop that Unity's player runs, and the lifecycle calls it makes.
// Engine is this stand-in's own entry point for the host (host/) and the tests; the game never calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData dontDestroyScene;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<(Object obj, float at)> _destroyQueue = new List<(Object, float)>();
        private static readonly Queue<Action> _mainThreadQueue = new Queue<Action>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static Thread _mainThread;
        private static int _pending;

        /// <summary>Length of one frame in seconds; the host runs frames of this length.</summary>
        public static float FrameLength { get; set; } = 1f / 60f;

        /// <summary>Where Application.persistentDataPath points.</summary>
        public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");

        /// <summary>Fired at the start of each frame, before anything else runs.</summary>
        public static event Action BeforeFrame;

        /// <summary>Fired once per frame after LateUpdate, before the end of the frame.</summary>
        public static event Action AfterLateUpdate;

        /// <summary>Fired by Engine.Reset, for stand-ins that keep their own static state.</summary>
        public static event Action OnReset;

        /// <summary>Starts an empty world: one active scene, no objects, time at zero.</summary>
        public static void Reset()
        {
            foreach (var b in behaviours.ToArray()) b.coroutines.Clear();
            behaviours.Clear();
            // The objects of the world before are gone, as after the player quits.
            foreach (var t in scenes.SelectMany(s => s.roots).SelectMany(r => Walk(r.transform, true)).ToList())
            {
                foreach (var c in t.go.components) c.destroyed = true;
                t.go.destroyed = true;
            }
            scenes.Clear();
            _destroyQueue.Clear();
            lock (_mainThreadQueue) _mainThreadQueue.Clear();
            _nextFrame.Clear();
            _pending = 0;
            dontDestroyScene = null;
            activeScene = new SceneData("Untitled", -1);
            scenes.Add(activeScene);
            Time.Reset();
            Application.ClearHandlers();
            SynchronizationContext.SetSynchronizationContext(MainThreadContext.Instance);
            _mainThread = Thread.CurrentThread;
            OnReset?.Invoke();
        }

        static Engine() => Reset();

        /// <summary>Runs an action on the frame loop's thread, at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            lock (_mainThreadQueue) _mainThreadQueue.Enqueue(action);
        }

        /// <summary>Runs an action in the next frame, before Update.</summary>
        public static void NextFrame(Action action) => _nextFrame.Add(action);

        /// <summary>Counts work that goes on outside the frame loop (HTTP); while any runs, frames keep pace with the clock.</summary>
        public static void BeginExternal() => Interlocked.Increment(ref _pending);

        public static void EndExternal() => Interlocked.Decrement(ref _pending);

        public static bool ExternalPending => Volatile.Read(ref _pending) > 0;

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            _mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(MainThreadContext.Instance);
            if (ExternalPending) Thread.Sleep((int) (FrameLength * 1000));
            // Game time moves on by the fixed FrameLength each frame, not by the real time the
            // frame took as in Unity's player. Only while external work is pending does the loop
            // also sleep that long, so waits on the network get wall-clock time.
            Time.Advance(FrameLength);
            Safe(() => BeforeFrame?.Invoke());

            Action[] posted;
            lock (_mainThreadQueue)
            {
                posted = _mainThreadQueue.ToArray();
                _mainThreadQueue.Clear();
            }
            var next = _nextFrame.ToArray();
            _nextFrame.Clear();
            foreach (var a in posted.Concat(next)) Safe(a);

            RunStarts();
            // One fixed step a frame, before the updates, as Unity's loop does at this frame length.
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "FixedUpdate");
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "Update");
            TickCoroutines(false);
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "LateUpdate");
            Safe(() => AfterLateUpdate?.Invoke());
            TickCoroutines(true);

            var due = _destroyQueue.Where(d => d.at <= Time.time).ToList();
            _destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            var end = Time.unscaledTime + seconds;
            do Frame(); while (Time.unscaledTime < end - 1e-5f);
        }

        /// <summary>Runs frames until the condition holds or the time runs out; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            var end = Time.unscaledTime + seconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Frame();
            }
            return true;
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static void RunStarts()
        {
            for (var guard = 0; guard < 100; guard++)
            {
                var pending = behaviours.Where(b => !b.started && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Lifecycle.Call(b, "Start");
                }
            }
        }

        private static void TickCoroutines(bool endOfFrame)
        {
            foreach (var b in behaviours.ToArray())
                foreach (var c in b.coroutines.ToArray())
                    c.Tick(endOfFrame);
        }

        /// <summary>A prefab: an object outside every scene, whose scripts don't run; Instantiate makes live copies.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, true) { isAsset = true };

        /// <summary>Loads a scene as Unity does: build makes its objects, then each gets Awake and OnEnable, Start in the next frame.</summary>
        public static Scene LoadScene(string name, Action build)
        {
            var data = new SceneData(name, scenes.Count);
            scenes.Add(data);
            var previous = activeScene;
            // The empty scene that exists before the first load goes away with it.
            if (previous.buildIndex < 0 && previous.roots.Count == 0) UnloadScene(new Scene(previous));
            activeScene = data;
            Lifecycle.deferred++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Lifecycle.deferred--;
                // Unlike SceneManager.LoadScene in Unity, where a single load unloads the other
                // scenes and makes the new one active, here every earlier scene stays loaded. The
                // active scene also goes back to the previous one, unless that was the empty
                // Untitled scene unloaded above.
                activeScene = previous.unloaded ? data : previous;
            }
            foreach (var root in data.roots.ToArray())
                if (root.activeInHierarchy) Lifecycle.ActiveChanged(root, true);
            return new Scene(data);
        }

        public static void UnloadScene(Scene scene)
        {
            var data = scene.data;
            if (data is null || data.unloaded) return;
            foreach (var root in data.roots.ToArray()) DestroyNow(root);
            data.unloaded = true;
            scenes.Remove(data);
            // Unity refuses to unload the last loaded scene and logs an error. Here that scene is
            // unloaded and a new empty Untitled scene takes its place.
            if (activeScene == data) activeScene = scenes.FirstOrDefault(s => s != dontDestroyScene) ?? new SceneData("Untitled", -1);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            _destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject g:
                    foreach (var b in Walk(g.transform, true).SelectMany(t => t.go.components.OfType<MonoBehaviour>()).ToList())
                        if (b.enabledCalled) Lifecycle.Disable(b);
                    foreach (var t in Walk(g.transform, true).Reverse().ToList())
                    {
                        foreach (var c in t.go.components.ToArray()) DestroyComponent(c);
                        t.go.destroyed = true;
                    }
                    g.transform.DetachForDestroy();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb && mb.enabledCalled) Lifecycle.Disable(mb);
                    DestroyComponent(c);
                    c.go.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    Lifecycle.Call(obj, "OnDestroy");
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
                if (mb.awoken) Lifecycle.Call(mb, "OnDestroy");
            }
        }

        internal static void AddRoot(GameObject g)
        {
            g.sceneData ??= activeScene;
            if (g.sceneData.unloaded) g.sceneData = activeScene;
            g.sceneData.roots.Add(g);
        }

        internal static void RemoveRoot(GameObject g) => g.sceneData?.roots.Remove(g);

        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target is Component c ? c.gameObject : target as GameObject;
            if (g is null) return;
            // This moves the root of the object's hierarchy. Unity instead warns that
            // DontDestroyOnLoad only works for root GameObjects and leaves a child object where it
            // is.
            g = g.transform.root.gameObject;
            if (dontDestroyScene is null)
            {
                dontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
                scenes.Add(dontDestroyScene);
            }
            RemoveRoot(g);
            g.sceneData = dontDestroyScene;
            dontDestroyScene.roots.Add(g);
        }

        /// <summary>The root objects of the loaded scenes, or of the one named.</summary>
        public static IEnumerable<GameObject> Roots(string scene = null) =>
            scenes.ToArray().Where(s => scene is null || s.name == scene).SelectMany(s => s.roots.ToArray());

        public static IEnumerable<string> SceneNames() => scenes.Select(s => s.name).ToArray();

        internal static IEnumerable<Transform> Walk(Transform t, bool includeInactive)
        {
            if (t is null || (!includeInactive && !t.go.activeInHierarchy)) yield break;
            yield return t;
            foreach (var c in t.children.ToArray())
                foreach (var d in Walk(c, includeInactive))
                    yield return d;
        }

        internal static IEnumerable<object> FindAll(Type type, bool includeInactive) =>
            Roots().SelectMany(r => Walk(r.transform, includeInactive))
                .SelectMany(t => (IEnumerable<object>) (type == typeof(GameObject) ? new object[] { t.go } : t.go.components.Where(type.IsInstanceOfType)));

        private sealed class MainThreadContext : SynchronizationContext
        {
            internal static readonly MainThreadContext Instance = new MainThreadContext();

            public override void Post(SendOrPostCallback d, object state) => Engine.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _mainThread) d(state);
                else
                {
                    using var done = new ManualResetEventSlim();
                    Engine.Post(() => { d(state); done.Set(); });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>One loaded scene: its name, build index and root objects.</summary>
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool unloaded;

        internal SceneData(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    /// <summary>Calls the lifecycle methods Unity calls: only the most derived method of a name, private ones too.</summary>
    internal static class Lifecycle
    {
        internal static int deferred;
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethod(name, Flags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            return _cache[(type, name)] = m;
        }

        internal static void Call(object target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m is null) return;
            try
            {
                var result = m.Invoke(target, null);
                if (result is System.Collections.IEnumerator e && target is MonoBehaviour mb)
                    mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static readonly Dictionary<(Type, string, Type), MethodInfo> _argCache = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>Calls a message that takes one argument (OnTriggerEnter2D(Collider2D)...), most derived first.</summary>
        internal static void Call(object target, string name, object arg)
        {
            var key = (target.GetType(), name, arg.GetType());
            if (!_argCache.TryGetValue(key, out var m))
            {
                // Only a method that takes the one argument is found here. Unity also calls
                // collision messages declared with no parameter, which this lookup never matches.
                for (var t = key.Item1; m is null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, Flags | BindingFlags.DeclaredOnly, null, new[] { key.Item3 }, null);
                _argCache[key] = m;
            }
            if (m is null) return;
            try
            {
                if (m.Invoke(target, new[] { arg }) is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Added(Component c)
        {
            if (c is AudioSource s && deferred == 0 && c.go.activeInHierarchy) s.Awaken();
            if (!(c is MonoBehaviour mb)) return;
            Engine.behaviours.Add(mb);
            if (deferred == 0 && mb.go.activeInHierarchy) Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            mb.enabledCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            foreach (var t in Engine.Walk(g.transform, true).ToList())
            {
                if (t.go.activeSelf == false && !ReferenceEquals(t.go, g)) continue;
                if (t.go.activeInHierarchy != active) continue;
                if (active)
                {
                    foreach (var s in t.go.components.OfType<AudioSource>().ToList()) s.Awaken();
                    foreach (var a in t.go.components.OfType<Animator>().ToList()) a.Awaken();
                }
                foreach (var mb in t.go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active) Activate(mb);
                    else
                    {
                        mb.StopAllCoroutines();
                        if (mb.enabledCalled) Disable(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.go.activeInHierarchy || mb.destroyed) return;
            if (mb.enabled) Activate(mb);
            else if (mb.enabledCalled) Disable(mb);
        }
    }
}
