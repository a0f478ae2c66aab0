// Stand-in for the engine's player loop (not engine API): the driver that host/ and tests/ use to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static readonly List<string> Log = new List<string>();
        public static string DataPath = Environment.GetEnvironmentVariable("PUZZLE_DATA_PATH") ?? Path.Combine(RepoRoot(), "src");
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("PUZZLE_PERSISTENT_PATH") ?? Path.Combine(RepoRoot(), "persistent");

        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_SceneOrder = new List<string>();
        static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Func<Object>> s_Loaders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeItem> s_Invokes = new List<InvokeItem>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<Component> s_StartQueue = new List<Component>();
        static readonly List<Component> s_Deferred = new List<Component>();
        static int s_DeferDepth, s_AssetDepth;
        static string s_PendingScene;
        internal static string s_ActiveScene = "";
        [ThreadStatic] static GameObject s_PendingOwner;

        class InvokeItem { public MonoBehaviour Owner; public string Name; public double Due; public float Rate; }

        // The folder holding src/Resources (else src/Game.csproj), searched upwards from the program, the working
        // folder and, last, the place this file was compiled from.
        static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            var starts = new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(here) };
            foreach (var probe in new[] { Path.Combine("src", "Resources"), Path.Combine("src", "Game.csproj") })
                foreach (var start in starts)
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, probe)) || File.Exists(Path.Combine(d.FullName, probe))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        #region driver
        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
            if (!s_SceneOrder.Contains(name)) s_SceneOrder.Add(name);
        }
        public static void RegisterPrefab(string path, Action<GameObject> build) { path = NormPath(path); s_Prefabs[path] = build; s_Loaded.Remove(path); }

        public static void Reset()
        {
            foreach (var g in s_Objects.ToArray()) if (!g.m_Destroyed && g.transform.m_Parent == null) DestroyNow(g);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_PendingDestroy.Clear();
            s_StartQueue.Clear(); s_Deferred.Clear(); s_Loaded.Clear();
            s_DeferDepth = 0; s_AssetDepth = 0; s_PendingScene = null; s_ActiveScene = "";
            Frame = 0; QuitRequested = false;
            Time.ResetTime(); Input.ResetInput(); Random.ResetSeed(); PlayerPrefs.Load();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; AudioListener.volume = 1f; AudioListener.pause = false; AndroidJavaObject.ResetStatics(); WWW.ResetPending();
            lock (Log) Log.Clear();
        }

        public static void Step()
        {
            WWW.WaitPending();
            Frame++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate runs exactly once per frame here. In Unity, it runs on its own fixed
            // timestep, so it can run zero or several times in one frame.
            RunPhase("FixedUpdate");
            RunInvokes();
            RunStarts();
            RunPhase("Update");
            UnityThreading.UnityThreadHelper.ProcessTasks();
            TickCoroutines(false);
            RunPhase("LateUpdate");
            TickCoroutines(true);
            ProcessDestroys();
            if (s_PendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            double end = Time.s_Unscaled + seconds - 1e-4;
            while (Time.s_Unscaled < end && !QuitRequested) Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.s_Unscaled + maxSeconds - 1e-4;
            while (true)
            {
                if (done()) return true;
                if (Time.s_Unscaled >= end || QuitRequested) return false;
                Step();
            }
        }

        public static void Pause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
            SendToAll("OnApplicationFocus", !paused);
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            SendToAll("OnApplicationQuit", null);
        }
        #endregion

        #region objects and lifecycle
        internal static bool BuildingAsset { get { return s_AssetDepth > 0; } }
        internal static void RegisterObject(GameObject g) { s_Objects.Add(g); }
        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed && !g.m_IsAsset).ToArray(); }
        internal static GameObject TakePendingOwner() { var g = s_PendingOwner; s_PendingOwner = null; return g; }

        internal static Component CreateComponent(Type t, GameObject go)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("AddComponent: not a component type: " + t);
            s_PendingOwner = go;
            try
            {
                // A script without a parameterless constructor is made without running its own, as the
                // engine does; the nearest base's runs instead.
                const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type b = t;
                while (b.GetConstructor(any, null, Type.EmptyTypes, null) == null) b = b.BaseType;
                var c = (Component)(b == t ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
                if (b != t) b.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
                c.m_GameObject = go;
                return c;
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { s_PendingOwner = null; }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_IsAsset) return;
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (s_DeferDepth > 0) { c.m_Pending = true; s_Deferred.Add(c); return; }
            if (c.m_GameObject.activeInHierarchy) Activate(c);
        }

        internal static void BeginDefer() { s_DeferDepth++; }
        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            while (s_Deferred.Count > 0)
            {
                var list = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (var c in list) c.m_Pending = false;
                foreach (var c in list) if (Object.Alive(c) && c.m_GameObject.activeInHierarchy) Activate(c);
            }
        }

        static void Activate(Component c)
        {
            if (c.m_Pending || c.m_Destroyed || c.m_GameObject.m_IsAsset) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                CallMagic(c, "Awake");
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            }
            bool enabled = !(c is Behaviour b) || b.m_Enabled;
            if (enabled && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                CallMagic(c, "OnEnable");
                if (!c.m_Started && c is MonoBehaviour) s_StartQueue.Add(c);
            }
        }

        static void Deactivate(Component c)
        {
            if (!c.m_EnableCalled) return;
            c.m_EnableCalled = false;
            CallMagic(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Pending || b.m_Destroyed || b.m_GameObject == null || b.m_GameObject.m_IsAsset || !b.m_Awoken || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) Activate(b); else Deactivate(b);
        }

        static void WalkActive(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var ch in g.transform.m_Children.ToArray()) if (ch.gameObject.m_ActiveSelf) WalkActive(ch.gameObject, into);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.m_IsAsset || go.m_Destroyed || go.activeInHierarchy == was) return;
            var list = new List<GameObject>();
            WalkActive(go, list);
            if (!was)
            {
                foreach (var g in list)
                    foreach (var c in g.m_Components.ToArray())
                        if (g.activeInHierarchy) Activate(c);
            }
            else
            {
                foreach (var g in list)
                    foreach (var c in g.m_Components.ToArray())
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    }
            }
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                var list = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (var c in list)
                {
                    if (c.m_Started || c.m_Destroyed || !c.m_EnableCalled) continue;
                    c.m_Started = true;
                    if (CallMagic(c, "Start") is IEnumerator e) StartCoroutine((MonoBehaviour)c, e);
                }
            }
        }

        static void RunPhase(string name)
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) CallMagic(mb, name);
        }

        static void SendToAll(string name, object arg)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
                {
                    var m = FindMethod(mb.GetType(), name, arg != null);
                    if (m != null) Call(mb, m, arg);
                }
        }
        #endregion

        #region reflection
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type t, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((t, name), out var ms)) return ms;
                var list = new List<MethodInfo>();
                for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                    foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters
                            && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
                ms = list.ToArray();
                s_Methods[(t, name)] = ms;
                return ms;
            }
        }

        // hasArg: prefer a one-parameter method, else a parameterless one (and the other way round).
        static MethodInfo FindMethod(Type t, string name, bool hasArg)
        {
            var ms = Methods(t, name);
            MethodInfo zero = null, one = null;
            foreach (var m in ms) { if (m.GetParameters().Length == 0) zero ??= m; else one ??= m; }
            return hasArg ? one ?? zero : zero ?? one;
        }

        static object Call(Component c, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
                }
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static object CallMagic(Component c, string name)
        {
            var ms = Methods(c.GetType(), name);
            foreach (var m in ms) if (m.GetParameters().Length == 0) return Call(c, m, null);
            return null;
        }

        internal static object CallByName(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name, arg != null);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + name + " couldn't be called."); return null; }
            return Call(c, m, arg);
        }

        internal static bool Message(GameObject g, string name, object arg)
        {
            if (g.m_Destroyed || !g.activeInHierarchy) return false;
            bool got = false;
            foreach (var c in g.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                var m = FindMethod(c.GetType(), name, arg != null);
                if (m == null) continue;
                if (arg != null && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) continue;
                got = true;
                Call(c, m, arg);
            }
            return got;
        }
        #endregion

        #region coroutines and invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!Object.Alive(owner) || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "null") + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Routine = routine, m_Owner = owner };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static bool OwnerRunning(Coroutine co) { return !co.m_Owner.m_Destroyed && co.m_Owner.m_GameObject.activeInHierarchy; }

        static void Advance(Coroutine co)
        {
            if (co.m_Done) return;
            if (!OwnerRunning(co)) { Stop(co); return; }
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.m_Done) return;
            if (!more) { Finish(co); return; }
            var y = co.m_Routine.Current;
            co.m_YieldFrame = Frame; co.m_Child = null; co.m_Custom = null; co.m_Kind = 0;
            switch (y)
            {
                case WaitForSeconds w: co.m_Kind = 1; co.m_Until = Time.s_Time + w.m_Seconds; break;
                case WaitForEndOfFrame _: co.m_Kind = 2; break;
                case Coroutine c: if (!c.m_Done) { co.m_Kind = 3; co.m_Child = c; c.m_Waiter = co; } break;
                case CustomYieldInstruction ci: co.m_Kind = 4; co.m_Custom = ci; break;
                case IEnumerator e:
                    var child = StartCoroutine(co.m_Owner, e);
                    if (child != null && !child.m_Done) { co.m_Kind = 3; co.m_Child = child; child.m_Waiter = co; }
                    break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            var w = co.m_Waiter;
            if (w != null && !w.m_Done && w.m_Child == co) Advance(w);
        }

        static void Stop(Coroutine co) { co.m_Done = true; s_Coroutines.Remove(co); }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in s_Coroutines.ToArray()) if (co.m_Owner == (object)owner && match(co)) Stop(co);
        }

        static void TickCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!OwnerRunning(co)) { Stop(co); continue; }
                bool go;
                switch (co.m_Kind)
                {
                    case 0: go = !endOfFrame && co.m_YieldFrame < Frame; break;
                    case 1: go = !endOfFrame && co.m_YieldFrame < Frame && Time.s_Time >= co.m_Until - 1e-4; break;
                    case 2: go = endOfFrame; break;
                    case 3: go = !endOfFrame && co.m_Child.m_Done; break;
                    default: go = !endOfFrame && !co.m_Custom.keepWaiting; break;
                }
                if (go) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            s_Invokes.Add(new InvokeItem { Owner = owner, Name = name, Due = Time.s_Time + time, Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name) { s_Invokes.RemoveAll(i => i.Owner == (object)owner && (name == null || i.Name == name)); }

        static void RunInvokes()
        {
            foreach (var it in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(it) || it.Due > Time.s_Time + 1e-4) continue;
                if (it.Owner.m_Destroyed) { s_Invokes.Remove(it); continue; }
                if (it.Rate < 0f) s_Invokes.Remove(it); else it.Due += Math.Max(it.Rate, 1e-6f);
                CallByName(it.Owner, it.Name, null);
            }
        }
        #endregion

        #region destroy and scenes
        internal static void ScheduleDestroy(Object o, float t) { s_PendingDestroy.Add(new KeyValuePair<Object, double>(o, Time.s_Time + t)); }

        static void ProcessDestroys()
        {
            foreach (var p in s_PendingDestroy.ToArray())
                if (p.Value <= Time.s_Time + 1e-4) { s_PendingDestroy.Remove(p); DestroyNow(p.Key); }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    Deactivate(c);
                    if (c.m_Awoken) CallMagic(c, "OnDestroy");
                    c.m_GameObject.m_Components.Remove(c);
                    Kill(c);
                    break;
                default: o.m_Destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.Subtree(true).ToList();
            foreach (var g in all) foreach (var c in g.m_Components.ToArray()) Deactivate(c);
            foreach (var g in all) foreach (var c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) CallMagic(c, "OnDestroy");
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) Kill(c);
                g.m_Destroyed = true;
            }
            s_Objects.RemoveAll(g => g.m_Destroyed);
            var p = go.transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.transform);
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            c.m_EnableCalled = false;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); CancelInvoke(mb, null); }
        }

        internal static void RequestScene(string name)
        {
            if (!s_Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            s_PendingScene = name;
        }

        static void LoadPendingScene()
        {
            var name = s_PendingScene;
            s_PendingScene = null;
            foreach (var g in s_Objects.ToArray())
                if (!g.m_Destroyed && !g.m_IsAsset && g.transform.m_Parent == null && !g.m_DontDestroy) DestroyNow(g);
            s_ActiveScene = name;
            BeginDefer();
            try { s_Scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndDefer(); }
        }
        #endregion

        #region resources
        static string NormPath(string p) { return (p ?? "").Replace('\\', '/').Trim('/'); }

        internal static Object LoadResource(string path, Type type)
        {
            path = NormPath(path);
            string key = s_Prefabs.ContainsKey(path) || s_Loaders.ContainsKey(path) ? path : path + "#" + type.Name;
            if (s_Loaded.TryGetValue(key, out var o) && Object.Alive(o)) return o;
            o = null;
            if (s_Prefabs.TryGetValue(path, out var build))
            {
                s_AssetDepth++;
                try
                {
                    var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                    build(root);
                    o = root;
                }
                catch (Exception e) { Debug.LogException(e); }
                finally { s_AssetDepth--; }
            }
            else if (s_Loaders.TryGetValue(path, out var load)) o = load();
            else o = LoadResourceFile(path, type);
            if (o != null) s_Loaded[key] = o;
            return o;
        }

        static Object LoadResourceFile(string path, Type type)
        {
            // Files are read straight from disk under DataPath/Resources. In Unity, Resources.Load
            // returns assets that were imported at build time.
            var full = Path.Combine(DataPath, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(full);
            foreach (var f in Directory.GetFiles(dir, stem + ".*"))
            {
                if (f.EndsWith(".meta") || Path.GetFileNameWithoutExtension(f) != stem) continue;
                var ext = Path.GetExtension(f).ToLowerInvariant();
                bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
                if (image && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
                {
                    var tex = new Texture2D(2, 2) { name = stem };
                    tex.LoadImage(File.ReadAllBytes(f));
                    if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    return tex;
                }
                if (!image && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(f)) { name = stem };
            }
            return null;
        }
        #endregion

        internal static void AddLog(string line) { lock (Log) Log.Add(line); }
    }
}
