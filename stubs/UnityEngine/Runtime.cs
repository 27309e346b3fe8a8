// Stand-in for Unity's runtime services: Time, Input, Debug, Application, Screen, PlayerPrefs (kept in a file),
// Resources, SceneManager, JsonUtility and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Time and Input advance once per frame through Advance and BeginFrame, which turn host-held
    /// fingers and keys into touches, phases and key edges for that frame. PlayerPrefs caches a
    /// text file of escaped key=value lines and rewrites it on every change.
    /// </summary>
    public static class Time
    {
        static float scaledDelta, unscaledDelta;
        internal static bool inFixed;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Sums only the frame steps passed to Advance, unlike Unity, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDelta = dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void Reset() { timeScale = 1f; time = unscaledTime = scaledDelta = unscaledDelta = 0f; frameCount = 0; fixedDeltaTime = 0.02f; inFixed = false; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, Mouse0 = 323 }

    public static class Input
    {
        internal static readonly Dictionary<int, Vector2> hostFingers = new Dictionary<int, Vector2>();
        internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        static Dictionary<int, Vector2> lastFingers = new Dictionary<int, Vector2>();
        static readonly List<Touch> current = new List<Touch>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static bool mouse, lastMouse;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return current.Count; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !lastMouse; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && lastMouse; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

        internal static void BeginFrame()
        {
            current.Clear();
            foreach (var f in hostFingers)
            {
                bool had = lastFingers.TryGetValue(f.Key, out Vector2 was);
                TouchPhase phase = !had ? TouchPhase.Began : was == f.Value ? TouchPhase.Stationary : TouchPhase.Moved;
                current.Add(new Touch { fingerId = f.Key, position = f.Value, deltaPosition = had ? f.Value - was : Vector2.zero, phase = phase });
            }
            foreach (var f in lastFingers.Where(f => !hostFingers.ContainsKey(f.Key)))
                current.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Ended });
            lastFingers = new Dictionary<int, Vector2>(hostFingers);
            lastMouse = mouse;
            mouse = hostFingers.ContainsKey(0);
            foreach (Touch t in current) if (t.fingerId == 0) mousePosition = t.position;
            lastKeys = keys;
            // A host key is held for one frame and then dropped from hostKeys, so GetKey is true
            // for that frame only, unlike Unity, which reports it while the key stays down.
            keys = new HashSet<KeyCode>(hostKeys.Except(lastKeys));
            hostKeys.ExceptWith(keys);
        }
        internal static void Reset()
        {
            hostFingers.Clear(); hostKeys.Clear(); lastFingers.Clear(); current.Clear();
            keys.Clear(); lastKeys.Clear(); mouse = lastMouse = false; mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.WriteLog(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors go to the same log as Log with no level, unlike Unity.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
    }

    public enum SystemLanguage { English, Russian, Ukrainian, Belarusian }

    public static class Application
    {
        /// <summary>The folder for saved data: UNITY_PERSISTENT_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".archery-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        /// <summary>
        /// Stays English unless set, unlike Unity, where it is read-only and comes from the system.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>The last URL asked to open.</summary>
        public static string LastOpenedURL { get; private set; }
        /// <summary>
        /// Nothing is opened; the URL is only stored and logged, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("OpenURL " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete] public static string loadedLevelName { get { return Engine.ActiveScene; } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
        internal static void Reset() { width = 1280; height = 720; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    /// <summary>Values kept in the file prefs.txt under persistentDataPath, read again by the next run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (values != null && path == file) return values;
                file = path;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                    }
                return values;
            }
        }
        /// <summary>
        /// Every change writes the file at once, unlike Unity, which writes on Save or on quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void Save()
        {
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "prefs.txt"), Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.Resource(path); }
        public static Object Load(string path, Type type)
        {
            Object o = Engine.Resource(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            // A missing Sprite, AudioClip, Texture2D or ParticleSystem gives a placeholder, unlike
            // Unity, which returns null.
            return o ?? Placeholder(type, path);
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Art that the host did not register is a blank placeholder, never null.</summary>
        static Object Placeholder(Type type, string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(ParticleSystem)) return Engine.Asset(() => new GameObject(name, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            return null;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also handles public properties and ignores SerializeField on private fields,
        /// unlike Unity's JsonUtility.
        /// </summary>
        public static T FromJson<T>(string json) { return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, Settings); }
        public static void FromJsonOverwrite(string json, object target) { Newtonsoft.Json.JsonConvert.PopulateObject(json, target, Settings); }
        public static string ToJson(object obj) { return Newtonsoft.Json.JsonConvert.SerializeObject(obj, Settings); }
        static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver { IgnoreSerializableAttribute = true },
        };
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
