// Plain stand-in for the Unity engine's player loop: the host API (Engine), the scene registry, the lifecycle
// calls (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...), coroutines and the destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter Out = Console.Out;
        public static event Action OnFrame;   // raised at the start of each Step
        public static event Action OnReset;   // raised at the end of Reset

        static readonly List<GameObject> objects = new List<GameObject>();     // creation order
        static readonly List<Component> components = new List<Component>();    // AddComponent order
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> destroyNow = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingLoad;
        static int building;      // > 0 while a scene is built or a clone assembled: no lifecycle calls

        public static string CurrentScene { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static IReadOnlyList<GameObject> Roots
        {
            get
            {
                var l = new List<GameObject>();
                foreach (var go in objects)
                    if (!go.destroyed && go.tr.parentT == null && !go.prefab) l.Add(go);
                return l;
            }
        }

        public static void Reset(string dataPath, int? seed)
        {
            // the old run ends as a quitting app does: OnDisable and OnDestroy, so no script stays subscribed to a static event
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.tr.parentT == null) DestroyNow(go);
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.comps) c.destroyed = true; }
            objects.Clear(); components.Clear(); routines.Clear(); destroyNow.Clear();
            pendingLoad = null; CurrentScene = null; building = 0; QuitRequested = false;
            Time.ResetClock();
            Physics.Reset();
            Input.Clear();
            Application.Reset(dataPath);
            PlayerPrefs.Load();
            if (seed.HasValue) Random.InitState(seed.Value);
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            pendingLoad = null;
            // Every root object that is not a prefab template is destroyed; nothing is kept across
            // the load the way Unity keeps objects marked with DontDestroyOnLoad.
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.tr.parentT == null && !go.prefab) DestroyNow(go);
            Compact();
            CurrentScene = name;
            building++;
            try { build(); }
            finally { building--; }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && !go.IsPrefabPart()) RefreshSelf(go);
        }

        public static void MarkPrefab(GameObject template)
        {
            template.prefab = true;
            foreach (var c in template.GetComponentsInChildren<Component>(true))
                if (c.live) { c.live = false; Call(c, "OnDisable"); }
        }

        public static void Step(float dt = 1f / 60f)
        {
            OnFrame?.Invoke();
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var c in components.ToArray())
                if (c.live && !c.started && !c.destroyed) { c.started = true; Call(c, "Start"); }
            // FixedUpdate runs exactly once per Step whatever dt is, unlike Unity, which runs it
            // zero or more times per frame so that it keeps its fixed timestep.
            Phase("FixedUpdate");
            Phase("Update");
            RunRoutines();
            Phase("LateUpdate");
            // Physics steps once here, after LateUpdate, unlike Unity, which simulates right after
            // each FixedUpdate and before Update.
            Physics.Simulate();
            EndOfFrame();
            if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadScene(n); }
        }

        static void Phase(string method)
        {
            foreach (var c in components.ToArray())
                if (c.live && c.started && !c.destroyed) Call(c, method);
        }

        internal static void RequestLoad(string name) => pendingLoad = name;

        // ---- registry ----
        internal static void Register(GameObject go) => objects.Add(go);
        internal static void RegisterComponent(Component c) => components.Add(c);
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed && !go.IsPrefabPart()) yield return go;
        }
        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var c in components.ToArray()) if (c.live && !c.destroyed) yield return c;
        }
        internal static void BeginBuild() => building++;
        internal static void EndBuild() => building--;

        // ---- lifecycle ----
        internal static void Refresh(GameObject go, bool recursive = true)
        {
            if (building > 0 || go.destroyed || go.IsPrefabPart()) return;
            Walk(go, recursive);
        }
        static void Walk(GameObject go, bool recursive)
        {
            if (go.destroyed) return;
            RefreshSelf(go);
            if (recursive) foreach (var ch in go.tr.children.ToArray()) Walk(ch.go, true);
        }
        static void RefreshSelf(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && go.activeInHierarchy) { c.awoken = true; Call(c, "Awake"); }
                bool want = !c.destroyed && go.activeInHierarchy && c.WantsEnabled;
                if (want && !c.live) { c.live = true; Call(c, "OnEnable"); }
                else if (!want && c.live) { c.live = false; Call(c, "OnDisable"); }
                if (!go.activeInHierarchy && c is MonoBehaviour) StopRoutines(c); // coroutines die with the object's activity
            }
        }

        internal static void Call(Component c, string method, object arg = null)
        {
            var t = c.GetType();
            if (!methods.TryGetValue((t, method), out var m))
            {
                for (var bt = t; m == null && bt != null && bt != typeof(Component); bt = bt.BaseType)
                    foreach (var cand in bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (cand.Name == method && cand.GetParameters().Length == (arg == null ? 0 : 1)) { m = cand; break; }
                methods[(t, method)] = m;
            }
            if (m == null) return;
            // The return value is dropped, so a message written as an IEnumerator, such as a
            // coroutine Start, builds its iterator but never runs its body; Unity starts such a
            // method as a coroutine.
            try { m.Invoke(c, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o)
        {
            if (Object.Dead(o)) return;
            if (!o.destroyQueued) { o.destroyQueued = true; destroyNow.Add(o); }
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < destroyNow.Count; i++) DestroyNow(destroyNow[i]);
            destroyNow.Clear();
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            routines.RemoveAll(r => r.done);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                Disable(go);
                Finish(go);
                go.tr.parentT?.children.Remove(go.tr);
                go.tr.parentT = null;
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                if (c.live) { c.live = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                StopRoutines(c);
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }
        static void Disable(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
                if (c.live) { c.live = false; Call(c, "OnDisable"); }
            foreach (var ch in go.tr.children.ToArray()) Disable(ch.go);
        }
        static void Finish(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                StopRoutines(c);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (var ch in go.tr.children.ToArray()) Finish(ch.go);
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            object y;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                y = c.routine.Current;
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); return; }
            c.frame = Time.frameCount;
            c.waitFor = y;
            if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
            else if (y is WaitForSecondsRealtime r) c.resumeAt = Time.realD + r.seconds;
            else if (y is IEnumerator e) c.waitFor = StartRoutine(c.owner, e);
        }
        static void RunRoutines()
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.frame >= Time.frameCount) continue;
                if (Object.Dead(c.owner)) { c.done = true; continue; }
                bool ready = c.waitFor switch
                {
                    WaitForSeconds _ => Time.timeD >= c.resumeAt,
                    WaitForSecondsRealtime _ => Time.realD >= c.resumeAt,
                    Coroutine d => d.done,
                    _ => true,
                };
                if (ready) Advance(c);
            }
            routines.RemoveAll(r => r.done);
        }
        internal static void StopRoutines(Component owner)
        {
            foreach (var c in routines)
                if (c.owner == (object)owner) c.done = true;
        }
    }
}
