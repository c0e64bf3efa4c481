// Stand-in for the Unity engine's player loop and scene loading. Not a Unity API: the host's API.
// The host registers a builder per scene, calls SceneManager.LoadScene, then drives frames with
// Frame/Run. One Frame: BeforeUpdate, delayed Destroy calls due, Start of behaviours not yet
// started, Update, coroutines, tweens (DG.Tweening), then a pending scene switch (LoadScene takes
// effect at the end of the next Frame, as in Unity). Exceptions thrown by game callbacks are
// logged to Log (as the engine's console does) and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static List<string> Log = new List<string>();
        public static bool QuitRequested;
        // Runs at the start of every Frame. Cleared by Reset: subscribe again after it.
        public static event Action BeforeUpdate;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> delayed = new List<KeyValuePair<Object, double>>();
        internal static string pendingScene, asyncScene;
        internal static AsyncOperation asyncOp;
        internal static bool building;
        internal static int frameCount;
        internal static double time, unscaledTime;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<KeyValuePair<FieldInfo, object>> snapshot;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<Type, List<FieldInfo>> refFields = new Dictionary<Type, List<FieldInfo>>();
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static IEnumerable<GameObject> Roots() =>
            objects.FindAll(g => !g.prefab && g.transform.parent == null);

        // Takes go (and its hierarchy) out of the scene: a prefab asset that never wakes or updates,
        // that Find skips and that scene loads keep. Build prefabs inside a scene builder (or
        // inactive), else their Awake has already run.
        public static void MakePrefab(GameObject go)
        {
            go.transform.Link(null, false);
            go.prefab = true;
            RefreshTree(go);
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            time += Time.deltaTime;
            unscaledTime += FrameTime;
            BeforeUpdate?.Invoke();
            foreach (var d in delayed.ToArray())
                if (time >= d.Value - 1e-6) { delayed.Remove(d); Object.Destroy(d.Key); }
            var live = new List<MonoBehaviour>();
            foreach (var go in objects)
                foreach (var c in go.comps)
                    if (c is MonoBehaviour b) live.Add(b);
            foreach (var b in live)
                if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (var b in live)
                if (b.live && b.started) Send(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame != frameCount && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            if (asyncOp != null)
            {
                var op = asyncOp;
                op.progress = Math.Min(0.9f, op.progress + 0.15f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    asyncOp = null;
                    Switch(asyncScene);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                Switch(s);
            }
        }

        static void Switch(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
                return;
            }
            foreach (var go in Roots())
                if (!go.dontDestroy) Object.Destroy(go);
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var go in objects.ToArray()) Refresh(go);
        }

        // A fresh launch in this process: every object gone, the static fields of the Game and Stubs
        // assemblies back to their first values, settings and PlayerPrefs read again.
        public static void Reset()
        {
            if (snapshot == null) TakeSnapshot();
            foreach (var go in objects)
            {
                go.destroyed = go.dying = true;
                foreach (var c in go.comps) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            delayed.Clear();
            scenes.Clear();
            pendingScene = asyncScene = null;
            asyncOp = null;
            frameCount = 0;
            time = unscaledTime = 0;
            foreach (var kv in snapshot)
                try { kv.Key.SetValue(null, Remap(kv.Value, null)); } catch (Exception) { }
            Time.timeScale = 1;
            PlayerPrefs.Forget();
            DG.Tweening.DOTween.active.Clear();
            Random.InitState(Environment.TickCount);
            Log.Clear();
            QuitRequested = false;
            BeforeUpdate = null;
        }

        static void TakeSnapshot()
        {
            snapshot = new List<KeyValuePair<FieldInfo, object>>();
            try { Assembly.Load(new AssemblyName("Game")); } catch (Exception) { }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                string n = asm.GetName().Name;
                if (n != "Game" && n != "Stubs") continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || t == typeof(Engine) || t.ContainsGenericParameters) continue;
                    foreach (var f in t.GetFields(All | BindingFlags.Static))
                        if (!f.IsInitOnly && !f.IsLiteral && !f.FieldType.IsByRefLike)
                            try { snapshot.Add(new KeyValuePair<FieldInfo, object>(f, Remap(f.GetValue(null), null))); }
                            catch (Exception) { }
                }
            }
        }

        // A copy of v for a clone or a snapshot: objects found in map become their copies, arrays
        // and System.Collections lists/dictionaries are copied (their items remapped), UnityEvents
        // get their own listener list, a clone's C# delegates are dropped (as the engine does not
        // copy them); anything else is shared.
        internal static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || map != null && v is Delegate) return null;
            if (map != null && map.TryGetValue(v, out var m)) return m;
            if (v is Events.UnityEventBase e) return e.Copy();
            var t = v.GetType();
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                if (map != null && a.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i), map), i);
                return b;
            }
            if (t.Namespace == null || !t.Namespace.StartsWith("System.Collections") || t.GetConstructor(Type.EmptyTypes) == null)
                return v;
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            if (v is IDictionary d)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry x in d) n[x.Key] = Remap(x.Value, map);
                return n;
            }
            return v;
        }

        // Points every reference field of o (all its classes' fields, private ones too) at the copies.
        internal static void FixRefs(object o, Dictionary<object, object> map)
        {
            var t = o.GetType();
            if (!refFields.TryGetValue(t, out var fields))
            {
                refFields[t] = fields = new List<FieldInfo>();
                for (var k = t; k != null; k = k.BaseType)
                    foreach (var f in k.GetFields(All | BindingFlags.Instance))
                        if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) fields.Add(f);
            }
            foreach (var f in fields)
            {
                var v = f.GetValue(o);
                var n = Remap(v, map);
                if (!ReferenceEquals(v, n)) f.SetValue(o, n);
            }
        }

        // Calls a message method (Awake, Start, ...; private ones too) if b's class has one.
        internal static void Send(MonoBehaviour b, string msg)
        {
            var t = b.GetType();
            if (!methods.TryGetValue((t, msg), out var m))
            {
                for (var k = t; m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethod(msg, All | BindingFlags.Instance, null, Type.EmptyTypes, null);
                methods[(t, msg)] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator e) b.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Brings go's behaviours in line with its state: Awake when first active, OnEnable/OnDisable
        // on changes; coroutines stop when it is inactive. Held while a scene builder runs.
        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed) return;
            var comps = go.comps;
            for (int i = 0; i < comps.Count; i++)
            {
                if (!(comps[i] is MonoBehaviour b) || b.destroyed) continue;
                if (!b.awoken && go.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
                bool want = go.activeInHierarchy && b.enabled && !b.dying;
                if (want != b.live) { b.live = want; Send(b, want ? "OnEnable" : "OnDisable"); }
            }
            if (!go.activeInHierarchy)
                foreach (var c in coroutines)
                    if (ReferenceEquals(c.owner.gameObject, go)) c.done = true;
        }

        internal static void RefreshTree(GameObject go)
        {
            Refresh(go);
            foreach (var c in go.transform.children.ToArray()) RefreshTree(c.gameObject);
        }

        // Runs a coroutine up to its next yield.
        internal static void Step(Coroutine c)
        {
            c.frame = frameCount;
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more)
                {
                    c.done = true;
                    foreach (var p in coroutines.ToArray())
                        if (p.wait == c && !p.done) Step(p);
                    return;
                }
                object y = c.routine.Current;
                if (y is IEnumerator ie) y = c.owner.StartCoroutine(ie);
                if (y is Coroutine child && child.done) continue;
                c.wait = y;
                c.until = y is WaitForSeconds w ? time + w.seconds : 0;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is Coroutine child) return child.done;
            if (c.wait is WaitForSeconds) return time >= c.until - 1e-5;
            if (c.wait is AsyncOperation op) return op.isDone;
            return true;
        }
    }
}
