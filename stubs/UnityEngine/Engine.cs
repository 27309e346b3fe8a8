// Stand-in for the Unity engine's player loop: the host's one entry (frames, scenes, resources, input),
// life-cycle messages by reflection, coroutines, Invoke, Instantiate with reference remapping and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> resourceMakers = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int assetMode, deferring;
        static bool inFrame;
        static string pendingScene;
        static float fixedAccumulator;

        internal static event Action<float, float> FrameTick;
        internal static event Action Cleared;
        /// <summary>Raised for every Debug.Log line.</summary>
        public static event Action<string> Log;
        /// <summary>Set when Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; internal set; } = "";

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static void WriteLog(string line) { Log?.Invoke(line); }

        /// <summary>Drops every object, scene, resource, timer and setting: a clean engine.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) g.destroyed = true;
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pending.Clear(); doomed.Clear();
            scenes.Clear(); resourceMakers.Clear(); resources.Clear();
            assetMode = deferring = 0; inFrame = false; pendingScene = null; fixedAccumulator = 0f;
            ActiveScene = ""; QuitRequested = false; Log = null;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Screen.Reset(); Animator.Clear(); Physics2D.Clear();
            Cleared?.Invoke();
        }

        /// <summary>Registers a scene by name: the builder creates its objects and Inspector links.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        /// <summary>Registers what Resources.Load(path) gives; made once, on first use, as an asset outside the scene.</summary>
        public static void RegisterResource(string path, Func<Object> make) { resourceMakers[path] = make; resources.Remove(path); }
        /// <summary>Builds an asset (a prefab): its objects are outside the scene and get no life-cycle calls.</summary>
        public static T Asset<T>(Func<T> make)
        {
            assetMode++;
            try { return make(); } finally { assetMode--; }
        }

        internal static Object Resource(string path)
        {
            if (resources.TryGetValue(path, out Object o)) return o;
            if (!resourceMakers.TryGetValue(path, out Func<Object> make)) return null;
            return resources[path] = Asset(make);
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

        /// <summary>Ends the old scene (but what DontDestroyOnLoad keeps) and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            if (inFrame) { pendingScene = name; return; }
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep && !g.destroyed).ToList()) DestroyNow(g);
            doomed.RemoveAll(d => !d.Key);
            ActiveScene = name;
            deferring++;
            try { build(); } finally { deferring--; }
            FlushPending();
        }

        /// <summary>Runs frames of 1/60 s for the given seconds (at least one).</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        static void Frame()
        {
            inFrame = true;
            try
            {
                Time.Advance(FrameTime);
                Input.BeginFrame();
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    Broadcast("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    Time.inFixed = false;
                }
                Broadcast("Update");
                RunInvokes();
                RunCoroutines(false);
                Animator.Tick();
                FrameTick?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
                Broadcast("LateUpdate");
                RunCoroutines(true);
                RunDestroys();
            }
            finally { inFrame = false; }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started && b.enabled && !b.destroyed).ToList())
            {
                if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                b.started = true;
                Call(b, "Start", null);
            }
        }

        /// <summary>Calls a message on every active, enabled behaviour of the scene.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, message, arg);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[key] = m;
        }

        /// <summary>Calls a method by name as Unity sends a message; an IEnumerator result starts a coroutine.</summary>
        internal static object Call(MonoBehaviour b, string name, object arg, bool startRoutine = true)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return null;
            object result;
            try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (startRoutine && result is IEnumerator routine) b.StartCoroutine(routine);
            return result;
        }

        internal static void Added(Component c)
        {
            if (c.owner.isAsset || !(c is MonoBehaviour b)) return;
            if (deferring > 0) pending.Add(b); else Activate(b);
        }

        static void FlushPending()
        {
            List<MonoBehaviour> list = pending.ToList();
            pending.Clear();
            foreach (MonoBehaviour b in list) if (!b.destroyed && !b.owner.isAsset) Activate(b);
        }

        static void Activate(MonoBehaviour b)
        {
            if (b.destroyed || !b.owner.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
            if (b.enabled && !b.onEnabled && !b.destroyed && b.owner.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable", null); }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Call(b, "OnDisable", null);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                if (nowActive) { if (deferring > 0) { if (!pending.Contains(b)) pending.Add(b); } else Activate(b); }
                else
                {
                    Deactivate(b);
                    coroutines.Where(c => c.owner == b).ToList().ForEach(c => c.stopped = true);
                }
            }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || c.owner == null || c.owner.isAsset || !c.owner.activeInHierarchy) return;
            if (b.enabled) { if (deferring == 0) Activate(b); } else Deactivate(b);
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.stopped && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) co.until = Time.realtimeSinceStartup + r.seconds;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waiting;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.until;
            if (y is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= co.until;
            if (y is Coroutine other) return other.done || other.stopped;
            if (y is CustomYieldInstruction custom) return !custom.keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.stopped || co.done || co.owner.destroyed || !co.owner.owner.activeInHierarchy) { co.stopped |= !co.done; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.Where(i => Time.time >= i.at).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method, null);
            }
        }

        // ---- Destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!inFrame && t <= 0f) { DestroyNow(obj); return; }
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in doomed.Where(d => Time.time >= d.Value).ToList())
            {
                doomed.Remove(d);
                if (d.Key) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.Where(c => !(c is Transform)).ToList()) DestroyNow(c);
                go.transform.parentField?.children.Remove(go.transform);
                go.destroyed = go.transformField.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.onEnabled) Deactivate(b);
                    if (b.awoken) Call(b, "OnDestroy", null);
                    invokes.RemoveAll(i => i.owner == b);
                }
                c.destroyed = true;
                c.owner?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- Instantiate

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This is a shallow MemberwiseClone, so array, list and other reference fields
                // stay shared with the original. Unity's Instantiate of a non-GameObject asset
                // makes a new object from a copy of its serialized data instead.
                Object copy = (Object)CloneMethod.Invoke(original, null);
                copy.destroyed = false;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            deferring++;
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                foreach (var pair in map.ToList()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                root.objectName = source.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (place) { root.transform.position = position; root.transform.rotation = rotation; }
                else if (parent != null && source.transform.parent == null) { root.transform.localPosition = source.transform.localPos; }
            }
            finally { deferring--; }
            if (deferring == 0) FlushPending();
            return map[original];
        }

        static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelfField = source.activeSelfField;
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            Transform st = source.transform, t = go.transform;
            t.localPos = st.localPos; t.localRot = st.localRot; t.scale = st.scale;
            map[st] = t;
            if (st is RectTransform sr) CopyFields(sr, t, map);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                Added(copy);
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentField = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Object) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
                    if (!serialized || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            // A UnityEvent field is replaced by a fresh, empty event, so the clone loses every
            // listener. Unity's Instantiate keeps the persistent listeners set up in the
            // Inspector.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other value, such as an instance of a plain serializable class or a dictionary,
            // is returned as it is, so the clone shares that object with the original. Unity
            // deep-copies serializable class fields and does not copy unserializable ones.
            return value;
        }

        // ---- input from the host

        /// <summary>Puts a finger down (or moves it) at a screen point; finger 0 also drives the mouse.</summary>
        public static void Touch(int finger, Vector2 screenPoint) { Input.hostFingers[finger] = screenPoint; }
        /// <summary>Lifts a finger.</summary>
        public static void Release(int finger) { Input.hostFingers.Remove(finger); }
        /// <summary>Presses and releases a key over the next two frames.</summary>
        public static void Key(KeyCode key) { Input.hostKeys.Add(key); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float until;
        internal bool stopped, done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    /// <summary>
    /// In Unity this class derives from CustomYieldInstruction; here it is a plain YieldInstruction
    /// that Ready checks on its own. Code testing for CustomYieldInstruction therefore sees it
    /// differently.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Ready has no case for this type, so it falls through to the default and resumes at the next
    /// frame's ordinary coroutine pass. This happens even on frames that run no fixed step, unlike
    /// Unity, which resumes it right after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
