// Plain stand-in for the Unity engine's player loop: the world of objects, life-cycle messages, frames, coroutines,
// invokes and scenes. Host is a stand-in-only driver: the example and the tests call it to do Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameDelta = 1f / 60f;
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> loaded = new List<string>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static readonly List<Task> tracked = new List<Task>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due, long order)> invokes = new List<(MonoBehaviour, string, float, long)>();
        static readonly List<Action> sceneOps = new List<Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> pendingWake;
        static string building;
        static bool inFrame;
        static long invokeOrder;

        public static string DataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        public static bool Offline { get; set; }
        public static int Frame { get; private set; }
        public static bool Quit { get; internal set; }
        public static event Action OnReset;
        public static readonly List<string> Errors = new List<string>();
        public static IReadOnlyList<string> LoadedScenes { get { return loaded; } }
        public static IEnumerable<GameObject> AllObjects { get { return Objects.Where(o => !o.destroyed); } }

        internal static string SceneForNewObject { get { return building ?? (loaded.Count > 0 ? loaded[0] : ""); } }

        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
        public static void Later(Action action, int frames = 1) { later.Add((Frame + Math.Max(1, frames), action)); }
        public static void Track(Task task) { lock (tracked) tracked.Add(task); }

        public static void Reset()
        {
            OnReset?.Invoke();
            PlayerPrefs.Flush();
            PlayerPrefs.Unload();
            Objects.Clear(); builders.Clear(); loaded.Clear(); later.Clear(); coroutines.Clear(); invokes.Clear();
            sceneOps.Clear(); toDestroy.Clear(); Errors.Clear();
            lock (tracked) tracked.Clear();
            pendingWake = null; building = null; inFrame = false; Quit = false; Frame = 0;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
        }

        // Loads a scene at once, as Unity loads the first scene of a build before its first frame.
        public static void LoadNow(string name) { BuildScene(name, false); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameDelta);
            for (int i = 0; i < frames && !Quit; i++) Step();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Quit; i++) OneFrame();
        }

        static void OneFrame()
        {
            Task[] waiting;
            lock (tracked) { waiting = tracked.ToArray(); tracked.Clear(); }
            // Unlike Unity, whose frames never wait for web requests, each frame first waits up to
            // 20 seconds for tracked background tasks, so a finished request is seen in the next
            // frame.
            if (waiting.Length > 0) Task.WhenAll(waiting).ContinueWith(_ => { }).Wait(TimeSpan.FromSeconds(20));
            Frame++;
            inFrame = true;
            Time.Advance(FrameDelta);
            Input.BeginFrame();
            foreach (var l in later.Where(l => l.frame <= Frame).ToList())
            {
                later.Remove(l);
                Guard(l.action);
            }
            Flush();
            // As in Unity, Start comes before the frame's physics step.
            foreach (Component c in Objects.SelectMany(o => o.components).ToList())
                if (Live(c) && c.awoken && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            Flush();
            // Physics steps exactly once per frame here; Unity runs its fixed step zero or more
            // times per frame to match elapsed time.
            Physics.Step();
            Flush();
            List<Component> all = Objects.SelectMany(o => o.components).ToList();
            foreach (Component c in all)
                if (Live(c) && c.started) Send(c, "Update");
            Flush();
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && Ready(co)) Advance(co);
            coroutines.RemoveAll(co => co.done);
            Flush();
            foreach (var inv in invokes.Where(v => v.due <= Time.time).OrderBy(v => v.due).ThenBy(v => v.order).ToList())
            {
                if (!invokes.Remove(inv)) continue;
                MethodInfo m = FindMessage(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Guard(() => m.Invoke(inv.owner, null));
            }
            Flush();
            while (sceneOps.Count > 0)
            {
                Action op = sceneOps[0];
                sceneOps.RemoveAt(0);
                op();
            }
            inFrame = false;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Errors.Add(inner.ToString());
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            messages[(type, name)] = found;
            return found;
        }

        public static void Send(Component c, string message, params object[] args)
        {
            if (c.destroyed) return;
            MethodInfo m = FindMessage(c.GetType(), message);
            if (m == null) return;
            object[] pass = m.GetParameters().Length == 0 ? null : args;
            Guard(() =>
            {
                object r = m.Invoke(c, pass);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            });
        }

        public static void SendToAll(string message, params object[] args)
        {
            foreach (Component c in Objects.SelectMany(o => o.components).ToList())
                if (Live(c)) Send(c, message, args);
        }

        internal static bool Live(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        internal static void Added(Component c)
        {
            if (building != null) { c.pending = true; pendingWake.Add(c); }
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (Live(c) && !c.enabledSent)
            {
                c.enabledSent = true;
                Send(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (!c.enabledSent) return;
            c.enabledSent = false;
            Send(c, "OnDisable");
        }

        internal static List<(Component c, bool active)> EnabledStates(GameObject go)
        {
            var list = new List<(Component, bool)>();
            Snapshot(go, list);
            return list;
        }

        static void Snapshot(GameObject go, List<(Component, bool)> list)
        {
            foreach (Component c in go.components) list.Add((c, go.activeInHierarchy));
            foreach (Transform t in go.transform.children) Snapshot(t.gameObject, list);
        }

        internal static void ActivationChanged(List<(Component c, bool active)> before)
        {
            foreach (var (c, wasActive) in before)
            {
                if (c.pending || c.destroyed) continue;
                bool active = c.gameObject.activeInHierarchy;
                if (active)
                {
                    Wake(c);
                    if (!Live(c)) Sleep(c);
                }
                else Sleep(c);
                if (wasActive && !active && c is MonoBehaviour mb) StopAll(mb);
            }
        }

        static void StopAll(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            CancelInvokes(mb, null);
        }

        // ---- destroy and clone ----

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || toDestroy.Contains(obj)) return;
            if (inFrame) toDestroy.Add(obj);
            else DestroyNow(obj);
        }

        static void Flush()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                // As in Unity, the whole hierarchy is disabled before any of it is destroyed.
                foreach (Component c in Components(go).ToList()) Sleep(c);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                // A Transform is destroyed like any other component here; Unity refuses to destroy
                // a Transform and logs an error.
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Sleep(c);
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) StopAll(mb);
            c.destroyed = true;
        }

        internal static Object Clone(Object original)
        {
            if (original is Component comp)
            {
                GameObject copy = (GameObject)Clone(comp.gameObject);
                return copy.components[comp.gameObject.components.IndexOf(comp)];
            }
            // Anything that is neither a GameObject nor a Component comes back as the same
            // instance; Unity's Instantiate makes a copy of such an object, for example a
            // material.
            if (!(original is GameObject src)) return original;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (Component c in Components(root).ToList()) Added(c);
            return root;
        }

        static IEnumerable<Component> Components(GameObject go)
        {
            return go.components.Concat(go.transform.children.SelectMany(t => Components(t.gameObject)));
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            Type[] kind = src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            var go = new GameObject(src.name, kind) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.scene = parent.gameObject.scene;
            }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).SetEnabledSilently(fb.enabled);
            bool stub = from.GetType().Assembly == typeof(Host).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field of a type from this assembly is copied, and of other types every
                    // public or SerializeField field whatever its type; Unity copies only fields
                    // of types it can serialize.
                    bool serialized = stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // A dictionary is copied into a new one of the same type; Unity does not serialize
            // dictionaries, so its clone keeps the one its own initializer made.
            if (v is IDictionary d && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), d);
            // Any other object, such as an instance of a [Serializable] class, is shared with the
            // original; Unity gives the clone its own copy.
            return v;
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= co.waitUntil;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return Frame >= co.resumeFrame;
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved = false;
                Guard(() => moved = top.MoveNext());
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = y;
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                co.resumeFrame = Frame + 1;
                return;
            }
            co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay, invokeOrder++));
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(v => v.owner == (object)owner && (method == null || v.method == method));
        }


        // ---- scenes ----

        internal static bool IsLoaded(string name) { return loaded.Contains(name); }

        internal static AsyncOperation LoadScene(string name, bool additive)
        {
            var op = new AsyncOperation();
            sceneOps.Add(() =>
            {
                BuildScene(name, additive);
                op.done = true;
            });
            return op;
        }

        static void BuildScene(string name, bool additive)
        {
            if (!builders.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
                foreach (string s in loaded.ToList()) DestroyScene(s);
            loaded.Add(name);
            building = name;
            pendingWake = new List<Component>();
            try { builder(); }
            finally { building = null; }
            List<Component> wake = pendingWake;
            pendingWake = null;
            foreach (Component c in wake) c.pending = false;
            foreach (Component c in wake)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static AsyncOperation UnloadScene(string name)
        {
            if (!loaded.Contains(name))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            sceneOps.Add(() =>
            {
                DestroyScene(name);
                op.done = true;
            });
            return op;
        }

        static void DestroyScene(string name)
        {
            if (!loaded.Remove(name)) return;
            foreach (GameObject go in Objects.Where(o => o.scene == name && o.transform.parent == null).ToList()) DestroyNow(go);
        }
    }
}
