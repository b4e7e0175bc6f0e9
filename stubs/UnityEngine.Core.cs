// Stand-in for the Unity engine core (object model, life cycle, coroutines, scenes, frame loop): Object,
// GameObject, Component, Behaviour, MonoBehaviour, Transform, the life cycle messages called by
// reflection, coroutines and yield instructions, Invoke, and the host API `Engine` that registers scene
// and prefab builders and runs simulated frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver = 1 }

    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

        internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity only honours DontDestroyOnLoad on a root object and warns for any other. This
            // stub accepts a child or a component anywhere in a hierarchy and marks the
            // hierarchy's root as kept, so the whole tree survives single-mode scene loads.
            if (!IsNull(go)) go.transform.root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.id = ++lastId; return o; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true;
        internal bool template;
        internal bool kept;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { this.name = name; Engine.Created(this); AddComponent(typeof(Transform)); }

        public Transform transform { get { return comps.Count > 0 ? comps[0] as Transform : null; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged". Unity throws for a
        /// tag missing from the tag manager. So CompareTag, FindWithTag and FindGameObjectsWithTag
        /// quietly match nothing for an undefined tag instead of raising an error.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any integer is stored as the layer. Unity rejects values outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return !destroyed && selfActive && (transform?.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { return comps.Where(c => c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return comps.Where(type.IsInstanceOfType).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return Engine.InChildren(this, type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.InChildren(this, typeof(T), includeInactive).Cast<T>().ToArray(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type) { return Engine.InParent(this, type, false).FirstOrDefault(); }

        /// <summary>
        /// Message only reports whether any receiver was found, and that result is dropped, so
        /// nothing is logged when no script has the method. Unity's default RequireReceiver option
        /// logs an error in that case. The SendMessageOptions argument of the third overload is
        /// ignored.
        /// </summary>
        public void SendMessage(string methodName) { Engine.Message(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.Message(this, methodName, value, true); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Message(this, methodName, value, true); }

        public static GameObject Find(string name) { return Engine.Find(name); }
        public static GameObject FindWithTag(string tag) { return Engine.LiveObjects().FirstOrDefault(g => g.CompareTag(tag) && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.LiveObjects().Where(g => g.CompareTag(tag) && g.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        internal static GameObject owner;
        internal GameObject go;

        public Component() { go = owner; }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; EnabledChanged(); }
        }
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn, inBatch;
        internal Engine.Callbacks cb;

        internal override void EnabledChanged() { Engine.Refresh(this); }

        /// <summary>
        /// The message goes straight to Engine.Out as text. Unity routes it through Debug.Log with
        /// a log type and stack trace.
        /// </summary>
        public static void print(object message) { Engine.Out.WriteLine(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, null, false); }
        public Coroutine StartCoroutine(string methodName, object value) { return Engine.StartCoroutine(this, methodName, value, true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();

        public bool hasChanged { get; set; } = true;
        public Vector3 localPosition { get { return lp; } set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get { return lr; } set { lr = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get { return ls; } set { ls = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return par == null ? lp : par.TransformPoint(lp); }
            set { localPosition = par == null ? value : par.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public void Rotate(Vector3 eulers) { localRotation = lr * Quaternion.Euler(eulers); }
        public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Transform parent { get { return par; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }
        public IEnumerator GetEnumerator() { return kids.ToList().GetEnumerator(); }
        public bool IsChildOf(Transform parent) { for (Transform t = this; t != null; t = t.par) if (t == parent) return true; return false; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)par) return;
            if (p != null && p.IsChildOf(this)) { Engine.Out.WriteLine("Cannot set the parent of " + name + " to one of its children"); return; }
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(s.x != 0f ? wsc.x / s.x : 0f, s.y != 0f ? wsc.y / s.y : 0f, s.z != 0f ? wsc.z / s.z : 0f);
            }
            Engine.ActiveChanged(go, was);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.par : t.kids.FirstOrDefault(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lr * Vector3.Scale(ls, p) + lp;
            return par == null ? v : par.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = par == null ? p : par.InverseTransformPoint(p);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(ls.x != 0f ? v.x / ls.x : 0f, ls.y != 0f ? v.y / ls.y : 0f, ls.z != 0f ? v.z / ls.z : 0f);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int kind;          // 0 next frame, 1 scaled time, 2 real time, 3 end of frame, 4 fixed update, 5 other coroutine, 6 poll isDone
        internal double until;
        internal object waitOn;
        internal int lastFrame = -1, lastFixed = -1;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        public bool isDone { get { return m_Done; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_Done = true; m_Progress = 1f; completed?.Invoke(this); }
    }

    /// <summary>The host's side of the engine (not part of Unity's API): scenes, prefabs and the frame loop.</summary>
    public static class Engine
    {
        public static float FrameTime = 0.02f;
        public static TextWriter Out = Console.Out;
        public static bool QuitRequested;
        public static event Action Resetting;

        internal sealed class Callbacks
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;
        }

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        sealed class Batch
        {
            public bool template;
            public readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        }

        sealed class PendingLoad
        {
            public int index;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<GameObject, string> templatePaths = new Dictionary<GameObject, string>();
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<PendingLoad> loads = new List<PendingLoad>();
        static readonly Stack<Batch> batches = new Stack<Batch>();
        static readonly Dictionary<Type, Callbacks> callbackCache = new Dictionary<Type, Callbacks>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static readonly List<GameObject> templateObjects = new List<GameObject>();

        internal static double time, unscaledTime, realTime, fixedTime, levelLoadTime;
        internal static float deltaTime, unscaledDeltaTime;
        internal static int frameCount, fixedSteps;
        internal static bool inFixed, inFrame, quitNotified;
        internal static int activeScene = -1;
        internal static readonly List<int> loadedScenes = new List<int>();

        // ---- host API ----

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; templates.Remove(path); }

        public static void LoadScene(string name)
        {
            int i = SceneIndex(name);
            if (i < 0) { SceneMissing(name); return; }
            DoLoad(i, LoadSceneMode.Single, null);
        }

        public static IEnumerable<GameObject> Objects { get { return live.Where(g => !g.destroyed).ToList(); } }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        /// <summary>Ends the session as closing the player does: OnApplicationQuit once, then QuitRequested.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            if (quitNotified) return;
            quitNotified = true;
            foreach (MonoBehaviour b in Running()) Call(b, Cb(b).OnApplicationQuit);
        }

        public static void Reset()
        {
            foreach (GameObject g in live.Concat(templateObjects).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            live.Clear();
            templateObjects.Clear();
            templates.Clear();
            templatePaths.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loads.Clear();
            batches.Clear();
            loadedScenes.Clear();
            activeScene = -1;
            time = unscaledTime = realTime = fixedTime = levelLoadTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = fixedSteps = 0;
            inFixed = inFrame = quitNotified = false;
            QuitRequested = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            // Every reset seeds Random with the same fixed value, so random sequences repeat from
            // run to run. Unity seeds it differently on each launch.
            Random.InitState(12345);
            Resetting?.Invoke();
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                DestroyPass();
                Input.BeginFrame();
                frameCount++;
                // Each simulated frame lasts exactly FrameTime, scaled by Time.timeScale. Unity
                // measures the real time between frames, so deltaTime here is constant. For
                // example, Run(1) with the default 0.02 performs Ceiling(50 - 1e-4) = 50 frames.
                unscaledDeltaTime = FrameTime;
                deltaTime = FrameTime * Time.timeScale;
                unscaledTime += FrameTime;
                realTime += FrameTime;
                time += deltaTime;
                StartPass();
                // As many fixed steps run as scaled time allows, with no cap like Unity's
                // Time.maximumDeltaTime. With FrameTime and fixedDeltaTime both 0.02, that is one
                // step per frame. A timeScale of 3 advances time by 0.06 per frame and so gives
                // three steps.
                while (Time.fixedDeltaTime > 0f && fixedTime + Time.fixedDeltaTime <= time + 1e-6)
                {
                    fixedTime += Time.fixedDeltaTime;
                    fixedSteps++;
                    inFixed = true;
                    try
                    {
                        Pass(c => c.FixedUpdate);
                        try { Physics.Simulate(Time.fixedDeltaTime); } catch (Exception e) { LogException(e); }
                        CoroutinePass(4);
                    }
                    finally { inFixed = false; }
                }
                StartPass();
                Pass(c => c.Update);
                CoroutinePass(0);
                InvokePass();
                Pass(c => c.LateUpdate);
                // OnGUI runs once per frame with no GUI event behind it. Unity calls it once per
                // GUI event, at least for layout and repaint, so several times per frame.
                Pass(c => c.OnGUI);
                CoroutinePass(3);
                DestroyPass();
                // Queued loads are applied at the end of the same frame, in a single step, with no
                // intermediate progress. Unity's asynchronous loads run in the background over
                // several frames. Only allowSceneActivation set to false is honoured as in Unity:
                // the load holds at progress 0.9, and every later load stays queued behind it.
                for (int guard = 0; loads.Count > 0 && guard < 16; guard++)
                {
                    PendingLoad l = loads[0];
                    if (l.op != null && !l.op.allowSceneActivation) { l.op.m_Progress = 0.9f; break; }
                    loads.RemoveAt(0);
                    DoLoad(l.index, l.mode, l.op);
                }
                if (QuitRequested) Quit();
            }
            finally { inFrame = false; }
        }

        // ---- object registry ----

        internal static void Created(GameObject g)
        {
            if (batches.Count > 0 && batches.Peek().template) { g.template = true; templateObjects.Add(g); }
            else live.Add(g);
        }

        internal static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToList(); }

        internal static IEnumerable<Transform> Subtree(Transform t)
        {
            yield return t;
            foreach (Transform k in t.kids.ToList()) foreach (Transform d in Subtree(k)) yield return d;
        }

        internal static IEnumerable<Component> InChildren(GameObject g, Type type, bool includeInactive)
        {
            foreach (Transform t in Subtree(g.transform))
                if (includeInactive || t.go.activeInHierarchy || t.go.template)
                    foreach (Component c in t.go.comps.ToList()) if (type.IsInstanceOfType(c)) yield return c;
        }

        internal static IEnumerable<Component> InParent(GameObject g, Type type, bool includeInactive)
        {
            for (Transform t = g.transform; t != null; t = t.par)
                if (includeInactive || t.go.activeInHierarchy || t.go.template)
                    foreach (Component c in t.go.comps.ToList()) if (type.IsInstanceOfType(c)) yield return c;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.comps.ToList()) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0) return LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in LiveObjects())
            {
                if (g.name != parts[0] || (rooted && g.transform.par != null)) continue;
                Transform t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // ---- components and life cycle ----

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: " + type + " is not a component type");
            if (typeof(Transform).IsAssignableFrom(type) && g.comps.Count > 0)
            {
                if (type.IsInstanceOfType(g.comps[0])) return g.comps[0];
                return ReplaceTransform(g, type);
            }
            foreach (object a in type.GetCustomAttributes(true))
                if (a.GetType().Name == "RequireComponent" || a.GetType().Name == "RequireComponentAttribute")
                    foreach (FieldInfo f in a.GetType().GetFields())
                        if (f.GetValue(a) is Type req && typeof(Component).IsAssignableFrom(req) && g.GetComponent(req) == null && !req.IsAbstract) AddComponent(g, req);
            Component c = Construct(g, type);
            g.comps.Add(c);
            if (c is MonoBehaviour b && !g.template)
            {
                b.cb = Cb(b);
                behaviours.Add(b);
                if (batches.Count > 0) { b.inBatch = true; batches.Peek().pending.Add(b); }
                else Wake(b);
            }
            return c;
        }

        static Component Construct(GameObject g, Type type)
        {
            GameObject prev = Component.owner;
            Component.owner = g;
            try { return (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Component.owner = prev; }
        }

        static Component ReplaceTransform(GameObject g, Type type)
        {
            Transform old = (Transform)g.comps[0], t = (Transform)Construct(g, type);
            t.lp = old.lp; t.lr = old.lr; t.ls = old.ls; t.par = old.par;
            t.kids = old.kids;
            foreach (Transform k in t.kids) k.par = t;
            if (old.par != null) old.par.kids[old.par.kids.IndexOf(old)] = t;
            g.comps[0] = t;
            old.destroyed = true;
            return t;
        }

        internal static Callbacks Cb(MonoBehaviour b)
        {
            if (b.cb != null) return b.cb;
            Type t = b.GetType();
            if (!callbackCache.TryGetValue(t, out Callbacks c))
            {
                c = new Callbacks();
                foreach (FieldInfo f in typeof(Callbacks).GetFields()) f.SetValue(c, FindMethod(t, f.Name, false));
                callbackCache[t] = c;
            }
            return b.cb = c;
        }

        static MethodInfo[] Methods(Type t, string name)
        {
            string key = t.AssemblyQualifiedName + ":" + name;
            if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            return methodCache[key] = list.ToArray();
        }

        static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            MethodInfo[] ms = Methods(t, name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
        }

        static object[] Args(MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type pt = ps[0].ParameterType;
            if (arg == null) return new[] { ps[0].HasDefaultValue ? ps[0].DefaultValue : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            if (pt.IsInstanceOfType(arg)) return new[] { arg };
            try
            {
                if (pt.IsEnum) return new[] { arg is string s ? Enum.Parse(pt, s, true) : Enum.ToObject(pt, arg) };
                return new[] { Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
            }
            catch (Exception) { return new[] { arg }; }
        }

        /// <summary>Calls a method by name with 0 or 1 argument on the enabled scripts of an active object; false when none has it.</summary>
        internal static bool Message(GameObject g, string method, object arg, bool hasArg)
        {
            if (Object.IsNull(g)) return false;
            bool any = false;
            // Only enabled scripts receive the message here. Unity also delivers SendMessage to
            // disabled MonoBehaviours, skipping only inactive objects. The same filter applies to
            // MessageAll through Running.
            foreach (Component c in g.comps.ToList())
                if (c is MonoBehaviour b && !b.destroyed && b.enabled && g.activeInHierarchy)
                {
                    MethodInfo m = FindMethod(b.GetType(), method, hasArg);
                    if (m == null) continue;
                    any = true;
                    Call(b, m, arg);
                }
            return any;
        }

        /// <summary>Calls a method by name on every enabled script of the active objects (as PUN's callbacks do).</summary>
        internal static void MessageAll(string method, object arg, bool hasArg)
        {
            foreach (MonoBehaviour b in Running())
            {
                MethodInfo m = FindMethod(b.GetType(), method, hasArg);
                if (m != null) Call(b, m, arg);
            }
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            try { return m.Invoke(b, Args(m, arg)); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Out.WriteLine(e.GetType().Name + ": " + e.Message);
            string frame = e.StackTrace?.Split('\n').FirstOrDefault(l => l.Trim().Length > 0);
            if (frame != null) Out.WriteLine("  " + frame.Trim());
        }

        static List<MonoBehaviour> Running()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.isOn).ToList();
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || b.inBatch || b.go.template) return;
            if (!b.awoken)
            {
                if (!b.go.activeInHierarchy) return;
                b.awoken = true;
                Call(b, Cb(b).Awake);
            }
            Refresh(b);
        }

        internal static void Refresh(MonoBehaviour b)
        {
            if (!b.awoken || b.go == null) return;
            bool on = !b.destroyed && b.enabled && b.go.activeInHierarchy;
            if (on == b.isOn) return;
            b.isOn = on;
            Call(b, on ? Cb(b).OnEnable : Cb(b).OnDisable);
            if (!on && !b.go.activeInHierarchy) StopCoroutines(b, c => true);
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (g.template || g.activeInHierarchy == wasActive) return;
            foreach (Transform t in Subtree(g.transform))
                foreach (Component c in t.go.comps.ToList())
                    if (c is MonoBehaviour b) Wake(b);
        }

        static void Pass(Func<Callbacks, MethodInfo> pick)
        {
            foreach (MonoBehaviour b in Running())
                if (b.isOn && b.started && pick(Cb(b)) != null) Call(b, pick(Cb(b)));
        }

        static void StartPass()
        {
            foreach (MonoBehaviour b in Running())
            {
                if (b.started || !b.isOn) continue;
                b.started = true;
                MethodInfo m = Cb(b).Start;
                if (m == null) continue;
                if (Call(b, m) is IEnumerator e) StartCoroutine(b, e, "Start");
            }
        }

        // ---- build batches, templates, Instantiate ----

        static T InBatch<T>(bool template, Func<T> build)
        {
            Batch batch = new Batch { template = template || (batches.Count > 0 && batches.Peek().template) };
            batches.Push(batch);
            try { return build(); }
            finally
            {
                batches.Pop();
                foreach (MonoBehaviour b in batch.pending) b.inBatch = false;
                foreach (MonoBehaviour b in batch.pending) Wake(b);
            }
        }

        internal static GameObject Template(string path)
        {
            if (path == null || !prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
            if (templates.TryGetValue(path, out GameObject t) && !t.destroyed) return t;
            t = InBatch(true, build);
            if (t == null) return null;
            templates[path] = t;
            templatePaths[t] = path;
            return t;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject made = InBatch(false, () =>
            {
                GameObject g;
                // An instance of a registered prefab is made by running its builder again and then
                // pairing objects and components by position. State changed on the template object
                // after it was built is therefore not carried into new instances. Unity copies the
                // prefab's current serialized state instead.
                if (src.template && templatePaths.TryGetValue(src, out string path))
                {
                    g = prefabs[path]();
                    MapHierarchy(src, g, map);
                }
                else g = Clone(src, map);
                g.name = src.name + "(Clone)";
                Place(g.transform, src.transform, parent, worldSpace, position, rotation);
                return g;
            });
            if (original is Component oc) return map.TryGetValue(oc, out Object mc) ? mc : made.GetComponent(oc.GetType());
            return made;
        }

        static void Place(Transform t, Transform src, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            t.ls = src.ls;
            if (parent == null || !worldSpace) { t.lp = parent == null ? src.position : src.lp; t.lr = parent == null ? src.rotation : src.lr; }
            if (parent != null) t.SetParent(parent, false);
            if (parent != null && worldSpace) { t.position = src.position; t.rotation = src.rotation; }
            if (position != null) t.position = position.Value;
            if (rotation != null) t.rotation = rotation.Value;
        }

        static void MapHierarchy(GameObject a, GameObject b, Dictionary<Object, Object> map)
        {
            map[a] = b;
            foreach (Type ty in a.comps.Select(c => c.GetType()).Distinct())
            {
                Component[] ca = a.GetComponents(ty).Where(c => c.GetType() == ty).ToArray(), cb = b.GetComponents(ty).Where(c => c.GetType() == ty).ToArray();
                for (int i = 0; i < ca.Length && i < cb.Length; i++) map[ca[i]] = cb[i];
            }
            Transform ta = a.transform, tb = b.transform;
            for (int i = 0; i < ta.kids.Count && i < tb.kids.Count; i++) MapHierarchy(ta.kids[i].go, tb.kids[i].go, map);
        }

        static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject root = CloneTree(src, null, map);
            foreach (KeyValuePair<Object, Object> kv in map.ToList())
                if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            g.selfActive = src.selfActive;
            map[src] = g;
            foreach (Component c in src.comps)
            {
                Component n = c is Transform ? (c.GetType() == typeof(Transform) ? g.transform : AddComponent(g, c.GetType())) : AddComponent(g, c.GetType());
                if (c is Behaviour sb && n is Behaviour nb && !sb.enabled) nb.enabled = false;
                map[c] = n;
            }
            Transform t = g.transform, s = src.transform;
            t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
            if (parent != null) { t.par = parent; parent.kids.Add(t); }
            foreach (Transform k in s.kids) CloneTree(k.go, t, map);
            return g;
        }

        /// <summary>
        /// Every instance field below the engine base classes is copied, including private and
        /// non-serialized ones. References to scene objects inside the clone are remapped to their
        /// copies. Values other than arrays, List&lt;T&gt; and [Serializable] classes, such as
        /// dictionaries, are shared by reference, and so is anything nested deeper than four
        /// levels. Unity copies only serialized fields and leaves the rest at their defaults.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map, 0));
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 4) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(Remap(e, map, depth + 1));
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = Activator.CreateInstance(t);
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object o, float t)
        {
            if (!inFrame && t <= 0f && !(o is GameObject) && !(o is Component)) { DestroyNow(o); return; }
            destroyQueue.Add(new KeyValuePair<Object, double>(o, time + Math.Max(0f, t)));
        }

        static void DestroyPass()
        {
            foreach (KeyValuePair<Object, double> kv in destroyQueue.ToList())
            {
                if (kv.Value > time + 1e-6) continue;
                destroyQueue.Remove(kv);
                if (!kv.Key.destroyed) DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if ((o as GameObject ?? (o as Component)?.go)?.template == true) { Out.WriteLine("Destroying assets is not permitted to avoid data loss."); return; }
            if (o is GameObject g) DestroyGameObject(g, true);
            else if (o is Component c)
            {
                if (c is Transform) { Out.WriteLine("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
                if (c is MonoBehaviour b) Retire(b, true);
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Retire(MonoBehaviour b, bool callbacks)
        {
            if (callbacks && b.isOn) { b.isOn = false; Call(b, Cb(b).OnDisable); }
            b.isOn = false;
            StopCoroutines(b, c => true);
            invokes.RemoveAll(i => i.owner == b);
            if (callbacks && b.awoken) { b.awoken = false; Call(b, Cb(b).OnDestroy); }
        }

        static void DestroyGameObject(GameObject g, bool callbacks)
        {
            List<Transform> all = Subtree(g.transform).ToList();
            foreach (Transform t in all) foreach (Component c in t.go.comps.ToList()) if (c is MonoBehaviour b && callbacks && b.isOn) { b.isOn = false; Call(b, Cb(b).OnDisable); }
            foreach (Transform t in all) foreach (Component c in t.go.comps.ToList()) if (c is MonoBehaviour b) Retire(b, callbacks);
            foreach (Transform t in all)
            {
                t.go.destroyed = true;
                foreach (Component c in t.go.comps) c.destroyed = true;
                live.Remove(t.go);
            }
            g.transform.par?.kids.Remove(g.transform);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, string method, object arg, bool hasArg)
        {
            MethodInfo m = Methods(b.GetType(), method).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType) && x.GetParameters().Length == (hasArg ? 1 : 0))
                ?? Methods(b.GetType(), method).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
            if (m == null) { Out.WriteLine("Coroutine '" + method + "' couldn't be started!"); return null; }
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(b, Args(m, arg)); }
            catch (Exception ex) { LogException(ex); return null; }
            return StartCoroutine(b, e, method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (b.destroyed || b.go == null || !b.go.activeInHierarchy || b.go.template)
            {
                Out.WriteLine("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = b, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToList()) if (c.owner == (object)b && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = frameCount;
            co.lastFixed = fixedSteps;
            co.kind = 0;
            co.waitOn = null;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; coroutines.Remove(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y == null) return;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { co.kind = 1; co.until = time + w.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { co.kind = 3; return; }
                if (y is WaitForFixedUpdate) { co.kind = 4; return; }
                if (y is Coroutine other) { co.kind = 5; co.waitOn = other; return; }
                // Any yielded object with a bool isDone property is polled until it turns true.
                // Unity recognises only its own yield types, such as AsyncOperation, and treats
                // other objects like null, resuming on the next frame.
                if (y.GetType().GetProperty("isDone", typeof(bool)) != null) { co.kind = 6; co.waitOn = y; return; }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.kind)
            {
                case 1: return time + 1e-6 >= co.until;
                case 5: return ((Coroutine)co.waitOn).done;
                case 6: return (bool)co.waitOn.GetType().GetProperty("isDone", typeof(bool)).GetValue(co.waitOn);
                default: return true;
            }
        }

        static void CoroutinePass(int phase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                MonoBehaviour b = co.owner;
                if (b.destroyed || !b.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                bool mine = phase == 0 ? co.kind != 3 && co.kind != 4 : co.kind == phase;
                if (!mine || (phase == 0 && co.lastFrame == frameCount) || (phase == 4 && co.lastFixed == fixedSteps)) continue;
                if (Ready(co)) Advance(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float rate)
        {
            if (FindMethod(b.GetType(), method, false) == null) { Out.WriteLine("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = b, method = method, due = time + Math.Max(0f, delay), rate = rate });
        }

        static void InvokePass()
        {
            foreach (InvokeEntry i in invokes.OrderBy(x => x.due).ToList())
            {
                if (i.due > time + 1e-6 || !invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
                Call(i.owner, FindMethod(i.owner.GetType(), i.method, false));
            }
        }

        // ---- scenes ----

        internal static string SceneName(int i) { return i >= 0 && i < scenes.Count ? scenes[i].Key : ""; }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
        static void SceneMissing(string name) { Out.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); }

        internal static AsyncOperation RequestLoad(string name, int index, LoadSceneMode mode, bool async)
        {
            if (name != null) index = SceneIndex(name);
            if (index < 0 || index >= scenes.Count) { SceneMissing(name ?? index.ToString()); return null; }
            AsyncOperation op = async ? new AsyncOperation() : null;
            loads.Add(new PendingLoad { index = index, mode = mode, op = op });
            return op;
        }

        static void DoLoad(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in live.ToList())
                    if (!g.destroyed && g.transform.par == null && !g.kept) DestroyGameObject(g, true);
                destroyQueue.RemoveAll(kv => kv.Key.destroyed);
                loadedScenes.Clear();
                activeScene = index;
                levelLoadTime = time;
            }
            if (!loadedScenes.Contains(index)) loadedScenes.Add(index);
            try { InBatch(false, () => { scenes[index].Value(); return 0; }); }
            catch (Exception e) { LogException(e); }
            MessageAll("OnLevelWasLoaded", index, true);
            op?.Complete();
            SceneManager.RaiseLoaded(new Scene(index), mode);
        }
    }
}
