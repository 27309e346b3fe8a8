using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.All_Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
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
    /// click PATH | drag [PATH] X1 Y1 X2 Y2 [SECONDS] | drag2 X1 Y1 X2 Y2 X3 Y3 X4 Y4 [SECONDS] | key NAME | wait SECONDS |
    /// scene NAME | show PATH [FIELD] | quit.
    /// Returns what a command prints, or null.
    /// </summary>
    public static string Command(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return null;
        switch (w[0])
        {
            case "click": Click(w[1]); break;
            case "drag":
                int a = char.IsLetter(w[1][0]) ? 2 : 1;
                Drag(new[] { P(w, a) }, new[] { P(w, a + 2) }, w.Length > a + 4 ? F(w[a + 4]) : 0.5f, a == 2 ? Find(w[1]) : null);
                break;
            case "drag2": Drag(new[] { P(w, 1), P(w, 5) }, new[] { P(w, 3), P(w, 7) }, w.Length > 9 ? F(w[9]) : 0.5f); break;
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
    static Vector2 P(string[] w, int i) { return new Vector2(F(w[i]), F(w[i + 1])); }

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
    public static void Drag(Vector2 from, Vector2 to, float seconds) { Drag(new[] { from }, new[] { to }, seconds); }

    /// <summary>
    /// Fingers 0, 1, ... pressed at once at their screen points, moved to theirs over the given time, and lifted.
    /// On a UI object, finger 0 drags it as a vertical scroll view does: it moves with the finger, and its EventTriggers
    /// hear OnDrag each frame and OnEndDrag at the lift.
    /// </summary>
    public static void Drag(Vector2[] from, Vector2[] to, float seconds, GameObject ui = null)
    {
        int frames = Math.Max(1, (int)(seconds / Engine.FrameTime));
        EventTrigger[] triggers = ui == null ? new EventTrigger[0] : ui.GetComponents<EventTrigger>();
        for (int i = 0; i <= frames; i++)
        {
            float k = (float)i / frames;
            for (int f = 0; f < from.Length; f++) Engine.Touch(f, Vector2.Lerp(from[f], to[f], k));
            if (ui != null && i > 0)
            {
                ui.transform.localPosition += new Vector3(0f, (to[0].y - from[0].y) / frames);
                foreach (EventTrigger t in triggers) t.OnDrag(new PointerEventData { position = Vector2.Lerp(from[0], to[0], k) });
            }
            Engine.Step(Engine.FrameTime);
        }
        for (int f = 0; f < from.Length; f++) Engine.Release(f);
        foreach (EventTrigger t in triggers) t.OnEndDrag(new PointerEventData { position = to[0] });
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
