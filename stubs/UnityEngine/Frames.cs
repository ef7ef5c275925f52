// Stand-in for the Unity engine's player loop and Time: the frame loop that the player program and the tests drive.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;
        internal static float dt, udt;
        internal static bool inFixed;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, unlike Unity, where Time.time
        /// there gives Time.fixedTime.
        /// </summary>
        public static float time => (float)now;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime => udt;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Runs Unity's frame loop: the player program and the tests call Step/Run between their own actions.</summary>
    public static class Frames
    {
        internal const double Eps = 1e-6;

        internal sealed class Life
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public bool Ticks => Update != null || LateUpdate != null || FixedUpdate != null;
        }

        static readonly ConcurrentDictionary<Type, Life> lifeCache = new ConcurrentDictionary<Type, Life>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> namedCache = new ConcurrentDictionary<(Type, string), MethodInfo[]>();

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Component> ticking = new List<Component>();
        internal static readonly List<Component> startQueue = new List<Component>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour.Invocation> invokes = new List<MonoBehaviour.Invocation>();
        static bool inFrame;
        static double fixedAccum;

        /// <summary>Runs one frame: time, a scene load asked for since the last frame, Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, 2D trigger messages, destroys.</summary>
        public static void Step(float dt = 1f / 30f)
        {
            if (inFrame) throw new InvalidOperationException("Frames.Step called from inside a frame");
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.udt = dt;
                // No cap is applied to the step, unlike Unity, where Time.maximumDeltaTime limits
                // deltaTime after a long frame.
                Time.dt = dt * Time.timeScale;
                Time.now += Time.dt;
                Time.unscaledNow += dt;
                SceneManagement.SceneManager.LoadPendingScene();

                var starting = startQueue.ToArray();
                startQueue.Clear();
                foreach (var c in starting)
                {
                    c.startQueued = false;
                    if (!c.Alive || c.started || !c.enableCalled) continue;
                    c.started = true;
                    if (Call(c, c.Life.Start) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }

                fixedAccum += Time.dt;
                // With no such cap, a long frame runs every FixedUpdate step that fits, e.g. dt
                // 0.5 at fixedDeltaTime 0.02 gives 25 steps, whereas Unity stops at what
                // Time.maximumDeltaTime allows.
                if (Time.fixedDeltaTime > 0)
                    while (fixedAccum + Eps >= Time.fixedDeltaTime)
                    {
                        fixedAccum -= Time.fixedDeltaTime;
                        Time.inFixed = true;
                        Tick(0);
                        Time.inFixed = false;
                    }
                Tick(1);
                RunCoroutines(false);
                RunInvokes();
                Tick(2);
                RunCoroutines(true);
                // 2D trigger messages go out once per frame, after LateUpdate and end-of-frame
                // coroutines, unlike Unity, which sends them during the physics step that follows
                // FixedUpdate.
                Collider2D.SendTriggers();
                RunDestroys();
                Input.EndFrame();
                sceneObjects.RemoveAll(g => g.destroyed || g.isAsset);
                ticking.RemoveAll(c => c.destroyed || c.go.isAsset);
            }
            finally { inFrame = false; Time.inFixed = false; }
        }

        /// <summary>Runs frames of dt unscaled seconds until that many seconds have passed (the last frame is shortened to fit).</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            if (dt <= 0) throw new ArgumentException("dt must be positive");
            int n = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
            for (int i = 0; i < n && seconds > 0; i++)
                Step(i == n - 1 ? seconds - dt * (n - 1) : dt);
        }

        /// <summary>Sends OnApplicationQuit to every live component; the process ends after it.</summary>
        public static void Quit()
        {
            foreach (var g in sceneObjects.ToArray())
                if (g.Alive && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (c.Alive) Call(c, c.Life.OnApplicationQuit);
        }

        /// <summary>Destroys every root object not kept with DontDestroyOnLoad (what loading a scene does).</summary>
        public static void DestroyScene()
        {
            foreach (var g in Roots().Where(g => !g.keepOnLoad)) DestroyNow(g);
            sceneObjects.RemoveAll(g => g.destroyed);
        }

        /// <summary>For tests: destroys every object, forgets timers, coroutines and loaded assets, and zeroes time.</summary>
        public static void Reset()
        {
            foreach (var g in Roots()) DestroyNow(g);
            sceneObjects.Clear(); ticking.Clear(); startQueue.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            Time.now = Time.unscaledNow = 0; Time.dt = Time.udt = 0; Time.frameCount = 0;
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
            fixedAccum = 0;
            Application.OpenedURLs.Clear();
            Resources.UnloadUnusedAssets();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Collider2D.ResetTriggers();
        }

        static GameObject[] Roots() => sceneObjects.Where(g => !g.destroyed && g.transform.parentT is null).ToArray();

        // Update-like calls go through delegates bound once per component: reflection per call is too slow for long runs.
        static void Tick(int which)
        {
            foreach (var c in ticking.ToArray())
                if (c.started && c.enableCalled && c.Alive)
                {
                    var d = c.ticks[which];
                    if (d == null)
                    {
                        var m = which == 0 ? c.Life.FixedUpdate : which == 1 ? c.Life.Update : c.Life.LateUpdate;
                        d = c.ticks[which] = m == null ? (() => { }) : m.ReturnType == typeof(void) ? (Action)Delegate.CreateDelegate(typeof(Action), c, m) : () => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                    }
                    try { d(); }
                    catch (Exception e) { Debug.LogException(e, c); }
                }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || endOfFrame != co.atEndOfFrame) continue;
                if (!endOfFrame && co.lastFrame == Time.frameCount) continue;
                if (co.Ready) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.cancelled) continue;
                if (!inv.owner.Alive) { inv.cancelled = true; continue; }
                if (inv.due > Time.now + Eps) continue;
                if (inv.rate > 0) inv.due += inv.rate; else inv.cancelled = true;
                Call(inv.owner, inv.method);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = destroyQueue.Where(d => d.Value <= Time.now + Eps).Select(d => d.Key).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.Value <= Time.now + Eps);
                foreach (var o in due) DestroyNow(o);
            }
        }

        internal static void Register(GameObject g)
        {
            sceneObjects.Add(g);
            foreach (var c in g.components) Register(c);
        }
        internal static void Register(Component c) { if (c.Life.Ticks) ticking.Add(c); }
        internal static void Unregister(GameObject g)
        {
            g.isAsset = true;
            foreach (var c in g.components) if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed || o.dying) return;
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead."); return; }
            if (o is GameObject g)
            {
                var all = g.Subtree().ToList();
                foreach (var x in all) { x.dying = true; foreach (var c in x.components) c.dying = true; }
                foreach (var x in all)
                    foreach (var c in x.components.ToArray())
                        if (c.enableCalled) { c.enableCalled = false; Call(c, c.Life.OnDisable); }
                foreach (var x in all)
                    foreach (var c in x.components.ToArray()) Finish(c);
                foreach (var x in all) x.destroyed = true;
                g.transform.parentT?.children.RemoveAll(t => ReferenceEquals(t, g.transform));
            }
            else if (o is Component c)
            {
                c.dying = true;
                if (c.enableCalled) { c.enableCalled = false; Call(c, c.Life.OnDisable); }
                Finish(c);
                c.go?.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else o.destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c.awoken) Call(c, c.Life.OnDestroy);
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
            c.destroyed = true;
        }

        internal static Life Methods(Type t) => lifeCache.GetOrAdd(t, type => new Life
        {
            Awake = Find(type, "Awake", 0), OnEnable = Find(type, "OnEnable", 0), Start = Find(type, "Start", 0),
            Update = Find(type, "Update", 0), LateUpdate = Find(type, "LateUpdate", 0), FixedUpdate = Find(type, "FixedUpdate", 0),
            OnDisable = Find(type, "OnDisable", 0), OnDestroy = Find(type, "OnDestroy", 0), OnApplicationQuit = Find(type, "OnApplicationQuit", 0),
        });

        // Methods of that name, public or not, declared on the type or its bases (most derived first), with at most one parameter.
        internal static MethodInfo[] Named(Type type, string name) => namedCache.GetOrAdd((type, name), k =>
        {
            var list = new List<MethodInfo>();
            for (var t = k.Item1; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == k.Item2 && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            return list.ToArray();
        });

        internal static MethodInfo Find(Type type, string name, int paramCount) => Named(type, name).FirstOrDefault(m => m.GetParameters().Length == paramCount);

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            var all = Named(type, name);
            if (value != null)
                return all.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                    ?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
            return all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault();
        }

        internal static object Call(Component target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e, target); return null; }
        }
    }
}
