using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.All_Scripts;
using UnityEngine;
using UnityEngine.UI;

// The host's part of a Unity game: every scene and prefab that the scripts need is registered here
// (Scenes/*.cs), and a player's input lines are turned into taps, drags, keys and frames.
public static partial class Host
{
    public static void Register()
    {
        foreach (MethodInfo m in typeof(Host).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("Register") && m.GetParameters().Length == 0))
            m.Invoke(null, null);
    }

    /// <summary>
    /// click PATH | drag X1 Y1 X2 Y2 [SECONDS] | key NAME | wait SECONDS | scene NAME | show PATH [FIELD] | quit.
    /// Returns what a command prints, or null.
    /// </summary>
    public static string Command(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return null;
        switch (w[0])
        {
            case "click": Click(w[1]); break;
            case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), w.Length > 5 ? F(w[5]) : 0.5f); break;
            case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(2 * Engine.FrameTime); break;
            case "wait": Engine.Step(F(w[1])); break;
            case "scene": Engine.LoadScene(w[1]); Engine.Step(Engine.FrameTime); break;
            case "show": return Show(w[1], w.Length > 2 ? w[2] : null);
            case "quit": Application.Quit(); break;
            default: return "unknown command: " + w[0];
        }
        return null;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The active object at a path of names ("Canvas/Shop/Buy"), or the object of that name.</summary>
    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("no active object " + path);
        return go;
    }

    /// <summary>A tap on a button or toggle, then a frame.</summary>
    public static void Click(string path)
    {
        GameObject go = Find(path);
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = !toggle.isOn;
        else go.GetComponent<Button>().Press();
        Engine.Step(Engine.FrameTime);
    }

    /// <summary>One finger pressed at a screen point, moved to another over the given time, and lifted.</summary>
    public static void Drag(Vector2 from, Vector2 to, float seconds, int finger = 0)
    {
        int frames = Math.Max(1, (int)(seconds / Engine.FrameTime));
        for (int i = 0; i <= frames; i++)
        {
            Engine.Touch(finger, Vector2.Lerp(from, to, (float)i / frames));
            Engine.Step(Engine.FrameTime);
        }
        Engine.Release(finger);
        Engine.Step(Engine.FrameTime);
    }

    /// <summary>A Text's text, a named field or property of one of the object's components, or its active state.</summary>
    public static string Show(string path, string field)
    {
        GameObject go = path.Contains("/") ? GameObject.Find(path) : GameObject.Find(path);
        if (go == null) return path + ": not active";
        if (field == null) return go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : path + ": active";
        foreach (Component c in go.GetComponents<Component>())
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = c.GetType().GetField(field, all);
            if (f != null) return Convert.ToString(f.GetValue(c), CultureInfo.InvariantCulture);
            PropertyInfo p = c.GetType().GetProperty(field, all);
            if (p != null) return Convert.ToString(p.GetValue(c), CultureInfo.InvariantCulture);
        }
        return path + ": no field " + field;
    }

    // ---- building scenes and prefabs

    /// <summary>A new object, under a parent if given, with components of the given types.</summary>
    public static GameObject Go(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>The objects that live on every scene's root and keep themselves (DontDestroyOnLoad) in the game.</summary>
    public static void Persistent()
    {
        Add<Status_Scene>("Status_Scene");
        Add<SELNONO_ScenesLoader>("SELNONO_ScenesLoader");
        GameObject analytics = Go("GoogleAnalytics", null, typeof(GoogleAnalyticsV4));
        analytics.AddComponent<My_GoogleAnalytics>().googleAnalytics = analytics.GetComponent<GoogleAnalyticsV4>();
        Add<Start_Admob>("Start_Admob");
        Add<Unity_PurchaiseIAP>("Unity_PurchaiseIAP");
        BuildInvitationOverlay();
    }

    // The challenge invitation overlay (Scenes/Online.cs).
    static partial void BuildInvitationOverlay();

    /// <summary>A scene's camera, tagged MainCamera, orthographic.</summary>
    public static Camera MainCamera()
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        return cam;
    }
}
