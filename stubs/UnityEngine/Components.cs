// Stand-in for Unity's built-in components and assets: Camera (orthographic maths), renderers, sprites and textures,
// Animator (parameters, triggers, states, animation events from the host), audio and particle state, WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor;

        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Always works as an orthographic camera, whatever `orthographic` says, and ignores the
        /// viewport rect, unlike Unity, which uses the perspective projection when orthographic is
        /// false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(v.x / unit + Screen.width / 2f, v.y / unit + Screen.height / 2f, v.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool rendererEnabled = true;
        public int sortingOrder;
        public bool enabled { get { return rendererEnabled; } set { rendererEnabled = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public List<Vector3> points = new List<Vector3>();
        public int positionCount
        {
            get { return points.Count; }
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are dropped and not kept on the sprite, unlike
        /// Unity, whose sprite stores both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) { return new Sprite { texture = texture, rect = rect }; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Copies nothing, unlike Unity, which reads the given rectangle of the current render
        /// target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>A real PNG file of the texture's size, every pixel blank.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 3], 0, width * 3); }
            byte[] zipped;
            using (var ms = new MemoryStream())
            {
                using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest)) raw.WriteTo(z);
                zipped = ms.ToArray();
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", Be(width).Concat(Be(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", zipped);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte[] Be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(Be(data.Length), 0, 4); s.Write(head, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Be((int)~crc), 0, 4);
        }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>Parameters and triggers; the state named by the last trigger or Play; animation events from the host.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Host asset data: per trigger or state name, the methods called by name after a time, as an animation clip's events.</summary>
        public static readonly Dictionary<string, List<KeyValuePair<float, string>>> Events = new Dictionary<string, List<KeyValuePair<float, string>>>();
        static readonly List<Tuple<Animator, float, string>> due = new List<Tuple<Animator, float, string>>();
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public string state = "";

        /// <summary>
        /// Enters the state named by the trigger at once, unlike Unity, where a trigger only sets a
        /// parameter and the state machine changes state on a later update if a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); Enter(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void Play(string stateName) { Enter(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
        /// <summary>
        /// Always one clip, named after the current state and with the default length of 1, unlike
        /// Unity, which reports the clips the state actually plays.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) { return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } }; }

        void Enter(string name)
        {
            state = name;
            due.RemoveAll(d => d.Item1 == this);
            if (Events.TryGetValue(name, out var list))
                foreach (var e in list) due.Add(Tuple.Create(this, Time.time + e.Key, e.Value));
        }

        internal static void Tick()
        {
            foreach (var d in due.Where(d => Time.time >= d.Item2).ToList())
            {
                due.Remove(d);
                if (d.Item1 && d.Item1.enabled && d.Item1.gameObject.activeInHierarchy) d.Item1.gameObject.SendMessage(d.Item3);
            }
        }
        internal static void Clear() { due.Clear(); Events.Clear(); }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Playing state and length; no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        float endsAt;
        bool playing;
        public bool isPlaying { get { return playing && (loop || Time.unscaledTime < endsAt); } }
        public void Play() { playing = true; endsAt = Time.unscaledTime + (clip ? clip.length : 0f); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    /// <summary>Playing state only; no pixels. Plays on creation; a system that does not loop stops after its duration.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        bool playing = true;
        float started = Time.time;
        public bool isPlaying { get { return playing && (loop || Time.time < started + duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public bool enableEmission { get; set; } = true;
        public float startRotation { get; set; }
        /// <summary>
        /// Plays only this system, unlike Unity, whose Play() and Stop() also reach child systems
        /// by default.
        /// </summary>
        public void Play() { playing = true; started = Time.time; }
        public void Play(bool withChildren) { foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.Play(); }
        public void Stop() { playing = false; }
    }

    /// <summary>Fetches file: and http(s): URLs for real.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly System.Threading.Tasks.Task<byte[]> task;
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
        public WWW(string url)
        {
            this.url = url;
            task = url.StartsWith("file:") ? System.Threading.Tasks.Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : http.GetByteArrayAsync(url);
        }
        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !task.IsCompleted; } }
        public string error { get { return task.IsCompleted && !task.IsCompletedSuccessfully ? (task.Exception?.InnerException?.Message ?? "error") : null; } }
        public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }
}
