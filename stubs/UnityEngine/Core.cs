// Stand-in for the Unity engine's core (not the real engine): objects, components, the transform
// hierarchy, the message loop (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy, triggers),
// coroutines, Invoke, Time, Application, PlayerPrefs, Input, Screen, scene loading and WWW.
// No renderer, physics or audio output. Host drives it: Host.Frame(dt) runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Action> posted = new List<Action>();
        internal static readonly List<Object> ToDestroy = new List<Object>();
        internal static readonly List<Func<bool>> Timers = new List<Func<bool>>();
        internal static string PendingScene;
        public static int FrameCount;
        // Tests set this so that a script's exception fails them instead of being logged.
        public static bool Strict;

        // Runs action at the start of the next frame, on the frame's thread.
        public static void Post(Action action) { lock (posted) posted.Add(action); }

        public static void Frame(float dt)
        {
            Time.unscaledDelta = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Action> now;
            lock (posted) { now = new List<Action>(posted); posted.Clear(); }
            foreach (var a in now) a();
            var live = Behaviours();
            foreach (var b in live) if (!b.started && b.isActiveAndEnabled) { b.started = true; Messages.Call(b, "Start"); }
            // Only Start, Update and OnGUI are sent each frame; no FixedUpdate or LateUpdate is
            // ever called here, unlike Unity.
            foreach (var b in live) if (b.started && b.isActiveAndEnabled) Messages.Call(b, "Update");
            foreach (var b in live) if (b.isActiveAndEnabled) b.Tick();
            Timers.RemoveAll(t => t());
            // OnGUI runs once per frame here, whereas Unity calls it several times a frame, once
            // per GUI event.
            foreach (var b in live) if (b.isActiveAndEnabled) Messages.Call(b, "OnGUI");
            EndOfFrame();
            Input.keysDown.Clear();
            FrameCount++;
        }

        // Runs frames of dt until seconds of unscaled time have passed.
        public static void Run(float seconds, float dt = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        /// <summary>
        /// Sends the messages to both objects directly, with none of the Rigidbody or
        /// trigger-collider conditions that Unity's physics requires.
        /// </summary>
        public static void Trigger(Collider a, Collider b, bool enter)
        {
            string msg = enter ? "OnTriggerEnter" : "OnTriggerExit";
            foreach (var m in a.gameObject.Behaviours()) if (m.isActiveAndEnabled) Messages.Call(m, msg, b);
            foreach (var m in b.gameObject.Behaviours()) if (m.isActiveAndEnabled) Messages.Call(m, msg, a);
        }

        // A prefab: an object outside the scene, only used as an original for Instantiate.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.asset = true;
            Objects.Remove(go);
            return go;
        }

        public static void Reset()
        {
            foreach (var go in Objects.ToList()) go.DestroyNow();
            Objects.Clear();
            lock (posted) posted.Clear();
            ToDestroy.Clear();
            Timers.Clear();
            PendingScene = null;
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(o => !o.asset_).SelectMany(o => o.Behaviours()).ToList();
        }

        static void EndOfFrame()
        {
            while (ToDestroy.Count > 0)
            {
                var list = ToDestroy.ToList(); ToDestroy.Clear();
                foreach (var o in list)
                {
                    if (o is GameObject) ((GameObject)o).DestroyNow();
                    else if (o is Component) ((Component)o).gameObject.RemoveComponent((Component)o);
                    else o.destroyed = true;
                }
            }
            if (PendingScene != null)
            {
                string scene = PendingScene; PendingScene = null;
                // Loading only destroys the old scene's root objects that are not kept; nothing of
                // the new scene is created, so the host must build it, unlike Unity, which loads
                // the scene's contents.
                foreach (var go in Objects.Where(g => g.transform.parent == null && !g.keep).ToList()) go.DestroyNow();
                SceneManagement.SceneManager.active = scene;
                Debug.Log("[scene] " + scene);
            }
        }
    }

    static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        public static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var t = b.GetType();
            string key = t.FullName + "." + name + args.Length;
            MethodInfo m;
            if (!cache.TryGetValue(key, out m))
            {
                for (var c = t; c != null && m == null; c = c.BaseType)
                    m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                cache[key] = m;
            }
            if (m == null) return null;
            try
            {
                var r = m.Invoke(b, args);
                if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
                return r;
            }
            catch (TargetInvocationException e)
            {
                // Unity logs a script's exception and goes on with the next script.
                Debug.LogError(e.InnerException);
                if (Host.Strict) throw e.InnerException;
                return null;
            }
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { if (o != null) Host.ToDestroy.Add(o); }
        public static void Destroy(Object o, float t)
        {
            if (o == null) return;
            float at = Time.time + t;
            Host.Timers.Add(() => { if (Time.time < at) return false; Destroy(o); return true; });
        }
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o is Component ? ((Component)o).gameObject : o as GameObject;
            // For a child object this keeps its whole root, whereas Unity's DontDestroyOnLoad only
            // works on root objects and warns for others.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Host.Objects)
                if (!go.asset_ && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T) return (T)(Object)c;
            return null;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Clone(original, null);
            var go = clone is Component ? ((Component)(Object)clone).gameObject : clone as GameObject;
            go.transform.position = position;
            go.transform.rotation = rotation;
            Wake(go);
            return clone;
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var clone = Clone(original, parent);
            Wake(clone is Component ? ((Component)(Object)clone).gameObject : clone as GameObject);
            return clone;
        }

        static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var g in go.transform.Subtree()) if (g.activeInHierarchy) foreach (var b in g.Behaviours()) b.Activate();
        }

        // Copies the object's hierarchy with its components; references into the copied hierarchy
        // are pointed at the copies.
        static T Clone<T>(T original, Transform parent) where T : Object
        {
            var root = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<GameObject, GameObject>>();
            foreach (var src in root.transform.Subtree())
            {
                var dst = new GameObject(src == root ? src.name + "(Clone)" : src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
                dst.tag = src.tag; dst.self = src.self;
                map[src] = dst; map[src.transform] = dst.transform;
                foreach (var c in src.components)
                {
                    if (c is Transform) continue;
                    var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst.Attach(cc);
                    map[c] = cc;
                }
                pairs.Add(new KeyValuePair<GameObject, GameObject>(src, dst));
            }
            foreach (var p in pairs)
            {
                var s = p.Key.transform; var d = p.Value.transform;
                if (p.Key != root) d.SetParentRaw((Transform)map[s.parent]);
                d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
                if (s is RectTransform) CopyFields(s, d, map, typeof(Transform));
                foreach (var c in p.Key.components) if (!(c is Transform)) CopyFields(c, map[c], map, typeof(MonoBehaviour));
            }
            var top = (GameObject)map[root];
            if (parent != null) top.transform.SetParentRaw(parent);
            return (T)map[original];
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stop)
        {
            // Copies every field declared below the engine types, including private non-serialized
            // ones that Unity's Instantiate leaves at their defaults; fields of Behaviour such as
            // enabled are not copied, so the clone of a disabled script starts enabled, unlike
            // Unity.
            for (var t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (v is Object && map.TryGetValue((Object)v, out mapped)) return mapped;
            // Each clone gets its own copy of a referenced material, whereas Unity's Instantiate
            // keeps the reference to the same material.
            if (v is Material) return new Material((Material)v);
            var arr = v as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(Remap(e, map));
                return copy;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, asset, keep;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.Objects.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } }
        internal bool asset_ { get { return transform.root.gameObject.asset; } }

        internal void Attach(Component c) { c.go = this; components.Add(c); }
        internal IEnumerable<MonoBehaviour> Behaviours() { return components.OfType<MonoBehaviour>().ToList(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            var b = c as MonoBehaviour;
            if (b != null && activeInHierarchy && !asset_) b.Activate();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

        public void SetActive(bool value)
        {
            if (value == self) return;
            var before = transform.Subtree().Where(g => g.activeInHierarchy).ToList();
            self = value;
            if (asset_) return;
            foreach (var g in transform.Subtree())
            {
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (now && !was) foreach (var b in g.Behaviours()) b.Activate();
                if (!now && was) foreach (var b in g.Behaviours()) b.Deactivate();
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public static GameObject Find(string name)
        {
            // Matches the exact name only; Unity's GameObject.Find also takes a path with '/'
            // separators.
            return Host.Objects.FirstOrDefault(g => !g.asset_ && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag is accepted and an unmatched one gives null, whereas Unity throws for a tag
            // that is not defined in the project.
            return Host.Objects.FirstOrDefault(g => !g.asset_ && g.activeInHierarchy && g.tag == tag);
        }

        internal void RemoveComponent(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && b.awoken && !asset_)
            {
                if (activeInHierarchy) b.Deactivate();
                Messages.Call(b, "OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            // As in Unity, the object's scripts are disabled while its children are still there.
            foreach (var c in components.ToList()) if (!(c is Transform)) RemoveComponent(c);
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in components.ToList()) RemoveComponent(c);
            destroyed = true;
            if (transform.parent != null) transform.parent.children.Remove(transform);
            Host.Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return transform.ChildComponents<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return includeInactive ? transform.Subtree().SelectMany(g => g.components.OfType<T>()).FirstOrDefault() : GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return transform.ChildComponents<T>().ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public bool CompareTag(string t) { return go.tag == t; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls neither OnEnable nor OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && go != null && go.activeInHierarchy && !go.asset_; } }
    }

    public class Coroutine
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        readonly List<Coroutine> routines = new List<Coroutine>();
        readonly List<KeyValuePair<string, Func<bool>>> invokes = new List<KeyValuePair<string, Func<bool>>>();

        internal void Activate()
        {
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            if (isActiveAndEnabled) Messages.Call(this, "OnEnable");
        }
        internal void Deactivate()
        {
            routines.Clear();
            Messages.Call(this, "OnDisable");
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            co.stack.Push(routine);
            Step(co);
            if (!co.done) routines.Add(co);
            return co;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            float next = Time.time + time;
            invokes.Add(new KeyValuePair<string, Func<bool>>(methodName, () =>
            {
                if (Time.time < next) return false;
                next += repeatRate;
                return true;
            }));
        }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }
        public void StopAllCoroutines() { routines.Clear(); }

        internal void Tick()
        {
            foreach (var co in routines.ToList())
                if (routines.Contains(co) && (co.wait == null || co.wait())) Step(co);
            routines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToList()) if (i.Value()) Messages.Call(this, i.Key);
        }

        void Step(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    if (Host.Strict) throw;
                    co.stack.Clear(); break;
                }
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) { float at = Time.time + ((WaitForSeconds)y).seconds; co.wait = () => Time.time >= at; }
                else if (y is CustomYieldInstruction) { var c = (CustomYieldInstruction)y; co.wait = () => !c.keepWaiting; }
                else if (y is Coroutine) { var c = (Coroutine)y; co.wait = () => c.done; }
                else { int f = Host.FrameCount; co.wait = () => Host.FrameCount > f; }
                return;
            }
            co.done = true;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        Quaternion local = Quaternion.identity;
        // Stored normalized as the engine does; a zero quaternion (a default field) reads as identity.
        public Quaternion localRotation
        {
            get { return local; }
            set
            {
                float n = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
                local = n < 1e-6f ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
            }
        }
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set
            {
                var p = position; var r = rotation;
                SetParentRaw(value);
                // World position and rotation are kept but world scale is not, whereas Unity's
                // parent setter keeps the world scale as well.
                position = p; rotation = r;
            }
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
        }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Looks only at direct children by exact name; Unity's Transform.Find also follows paths
        /// such as "a/b".
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

        Vector3 lossyScale { get { var s = parentT == null ? Vector3.one : parentT.lossyScale; return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z); } }

        public Vector3 position
        {
            get
            {
                if (parentT == null) return localPosition;
                var s = parentT.lossyScale;
                return parentT.position + parentT.rotation * new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
            }
            set
            {
                if (parentT == null) { localPosition = value; return; }
                var s = parentT.lossyScale;
                var v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
                localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 e) { Rotate(e.x, e.y, e.z); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (var c in children.ToList()) foreach (var g in c.Subtree()) yield return g;
        }
        internal IEnumerable<T> ChildComponents<T>()
        {
            return Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
        public Vector2 offsetMin, offsetMax;
    }

    public class Collider : Component { }

    public class Time
    {
        internal static float unscaledDelta;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        // Like Unity's, the folder exists whenever a script asks for it.
        static string dataPath = Path.Combine(Path.GetTempPath(), "FenraRix");
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } set { dataPath = value; } }
        public static bool runInBackground { get; set; }
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitCalled;
        /// <summary>
        /// Only records the call and the program keeps running, whereas a Unity player exits.
        /// </summary>
        public static void Quit() { QuitCalled = true; }
        /// <summary>
        /// Records the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Prefs()
        {
            if (loadedFrom != File)
            {
                loadedFrom = File;
                prefs = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) prefs[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
            }
            return prefs;
        }
        static void Set(string key, string value)
        {
            Prefs()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every set rewrites the file at once, whereas Unity writes PlayerPrefs to disk on
            // Save or on quitting.
            System.IO.File.WriteAllLines(File, prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        /// Ints and strings share one store, so GetInt parses a value saved with SetString; Unity
        /// keeps the types apart and gives the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { string v; int i; return Prefs().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key, string defaultValue = "") { string v; return Prefs().TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        // Host: the key goes down in the next frame.
        public static void Press(KeyCode key) { keysDown.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only "space" is recognised and any other key name reads as not pressed, whereas Unity
        /// knows all key names and throws for unknown ones.
        /// </summary>
        public static bool GetKeyDown(string key) { return key == "space" && keysDown.Contains(KeyCode.Space); }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || keysDown.Contains(key); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    // A real HTTP request: a GET, or a form POST when a form is given.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool isDoneFlag;
        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return isDoneFlag; } }
        public override bool keepWaiting { get { return !isDoneFlag; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var u = url.Contains("://") ? url : "http://" + url;
                    var resp = form == null ? await client.GetAsync(u) : await client.PostAsync(u, new FormUrlEncodedContent(form.fields));
                    text = await resp.Content.ReadAsStringAsync();
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; text = ""; }
                isDoneFlag = true;
            });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static string active = "";
        // The build's scene list, in build order, as the host declares it.
        public static readonly List<string> scenes = new List<string>();
        public static Scene GetActiveScene() { return new Scene { name = active, buildIndex = scenes.IndexOf(active) }; }
        public static void LoadScene(string sceneName) { Host.PendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { Host.PendingScene = sceneName; return new AsyncOperation(); }
    }
}
