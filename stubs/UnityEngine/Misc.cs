// Stands in for the Unity engine: settings, Application, Screen, Input, Random, PlayerPrefs, Resources,
// renderers, animator, audio and the handheld device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class Settings
    {
        internal static string s_Resources, s_Persistent, s_Streaming;
        static Settings() { Load(); }
        internal static void Touch() { }
        internal static void Load()
        {
            s_Resources = Env("UNITY_RESOURCES_PATH", null) ?? FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory) ?? "Resources";
            // The persistent path is the environment variable or a folder under the system temp
            // path, not the per-platform location Unity picks.
            s_Persistent = Env("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game", "persistent"));
            s_Streaming = Env("UNITY_STREAMING_ASSETS_PATH", Path.Combine(Path.GetTempPath(), "game", "StreamingAssets"));
            Directory.CreateDirectory(s_Persistent); Directory.CreateDirectory(s_Streaming);
            // The generator is seeded from UNITY_RANDOM_SEED, or 0 when it is unset or unparsable,
            // so runs repeat, while Unity seeds it differently on each launch.
            Random.InitState(int.TryParse(Env("UNITY_RANDOM_SEED", "0"), out int seed) ? seed : 0);
            PlayerPrefs.Load();
        }
        static string Env(string name, string def) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? def : v; }
        static string FindResources(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "Resources", "Json"))) return Path.Combine(dir, "Resources");
            return null;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath => Settings.s_Persistent;
        public static string streamingAssetsPath => Settings.s_Streaming;
        public static int loadedLevel => Engine.s_Loaded.index;
        public static void LoadLevel(int index) => Engine.LoadLevel(Engine.s_Scenes.Find(s => s.index == index));
        public static void LoadLevel(string name) => Engine.LoadLevel(Engine.s_Scenes.Find(s => s.name == name));
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 720 by 1280 here, while Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints a line and nothing vibrates, unlike Unity on a handheld device.
        /// </summary>
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public static class Random
    {
        static System.Random s_Rng = new System.Random(0);
        static Random() { Settings.Touch(); }
        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        public static int Range(int min, int max) => min >= max ? min : s_Rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (float)(s_Rng.Next(0, 1 << 24) / (double)((1 << 24) - 1));
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId, tapCount;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public float deltaTime;
    }

    public static class Input
    {
        internal static List<(int finger, int kind, Vector2 pos, KeyCode key)> s_Events = new List<(int, int, Vector2, KeyCode)>();
        static List<Touch> s_Touches = new List<Touch>();
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        static Vector2 s_Mouse;

        internal static void Reset() { s_Events.Clear(); s_Touches.Clear(); s_Held.Clear(); s_Down.Clear(); s_Mouse = default; }

        // Applies queued host input: at most one event per finger and per key each frame.
        internal static void NextFrame()
        {
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < s_Touches.Count; i++) { var t = s_Touches[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = default; t.deltaTime = Time.deltaTime; s_Touches[i] = t; }
            s_Down.Clear();
            var done = new HashSet<(int, KeyCode)>();
            for (int i = 0; i < s_Events.Count; i++)
            {
                var e = s_Events[i];
                if (!done.Add((e.finger, e.key))) continue;
                s_Events.RemoveAt(i--);
                if (e.finger < 0) { if (e.kind == 0) { s_Held.Add(e.key); s_Down.Add(e.key); } else { s_Held.Remove(e.key); } continue; }
                int n = s_Touches.FindIndex(t => t.fingerId == e.finger);
                if (e.kind == 0)
                {
                    var t = new Touch { fingerId = e.finger, position = e.pos, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime };
                    if (n >= 0) s_Touches[n] = t; else s_Touches.Add(t);
                }
                else if (n >= 0)
                {
                    var t = s_Touches[n];
                    if (e.kind == 1) { t.deltaPosition = e.pos - t.position; t.position = e.pos; t.phase = TouchPhase.Moved; }
                    else t.phase = TouchPhase.Ended;
                    s_Touches[n] = t;
                }
                if (e.finger == 0 && e.kind != 2) s_Mouse = e.pos;
            }
        }

        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];
        static Touch? Finger0 { get { int n = s_Touches.FindIndex(t => t.fingerId == 0); return n < 0 ? (Touch?)null : s_Touches[n]; } }
        public static Vector3 mousePosition => s_Mouse;
        public static bool GetMouseButton(int button) => button == 0 && Finger0 is Touch t && t.phase != TouchPhase.Ended;
        public static bool GetMouseButtonDown(int button) => button == 0 && Finger0 is Touch t && t.phase == TouchPhase.Began;
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static float GetAxis(string axis)
        {
            var d = Finger0 is Touch t ? t.deltaPosition : default;
            // Any axis other than Mouse X and Mouse Y gives 0 here, whereas Unity reads configured
            // axes such as Horizontal from input and throws for an unknown axis name.
            return axis == "Mouse X" ? d.x * 0.1f : axis == "Mouse Y" ? d.y * 0.1f : 0;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values = new Dictionary<string, string>();
        static PlayerPrefs() { Settings.Touch(); }
        static string FilePath => Path.Combine(Settings.s_Persistent, "PlayerPrefs.txt");
        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in s_Values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }
        /// <summary>
        /// Each set writes the whole file at once, while Unity writes on Save or at quit.
        /// </summary>
        static void Set(string key, string v) { s_Values[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static int GetInt(string key, int def = 0) => s_Values.TryGetValue(key, out var v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int r) ? r : def;
    }

    public class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        // Loaded assets, one object per path and type as the engine gives.
        internal static Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                var go = Engine.LoadPrefab(path);
                if (go != null || type == typeof(GameObject)) return go;
            }
            if (s_Cache.TryGetValue((path, type), out var cached) && (cached is null || !cached.m_Destroyed)) return cached;
            string file = FindFile(path, ".json", ".txt", ".bytes");
            if (type.IsAssignableFrom(typeof(TextAsset)) && file != null) return s_Cache[(path, type)] = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            string img = FindFile(path, ".png", ".jpg", ".jpeg");
            Object r = null;
            // A missing image still gives a white 4x4 texture or sprite, where Unity's Load
            // returns null.
            if (type == typeof(Sprite)) { var t = LoadTexture(img, path); r = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); }
            else if (type.IsAssignableFrom(typeof(Texture2D)) && (img != null || type != typeof(Object))) r = LoadTexture(img, path);
            else if (type == typeof(Material)) r = new Material((Shader)null);
            else if (type == typeof(AudioClip)) r = new AudioClip();
            else if (type == typeof(RuntimeAnimatorController)) r = new RuntimeAnimatorController();
            if (r != null) r.name = Path.GetFileName(path);
            return s_Cache[(path, type)] = r;
        }
        static Texture2D LoadTexture(string file, string path)
        {
            var t = new Texture2D(4, 4);
            if (file != null) t.LoadImage(File.ReadAllBytes(file));
            else { var px = t.GetPixels(); for (int i = 0; i < px.Length; i++) px[i] = Color.white; t.SetPixels(px); }
            return t;
        }
        static string FindFile(string path, params string[] exts)
        {
            foreach (var e in exts) { var f = Path.Combine(Settings.s_Resources, path + e); if (File.Exists(f)) return f; }
            return null;
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        Material[] m_Materials = { new Material((Shader)null) };
        /// <summary>
        /// The shared instance itself is returned, while Unity's material getter first makes a copy
        /// owned by this renderer.
        /// </summary>
        public Material material { get => m_Materials[0]; set => m_Materials[0] = value; }
        public Material sharedMaterial { get => m_Materials[0]; set => m_Materials[0] = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class RuntimeAnimatorController : Object { }
    public class Animator : Behaviour
    {
        /// <summary>
        /// The body is empty, so no parameter is stored, unlike Unity.
        /// </summary>
        public void SetBool(string name, bool value) { }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Prints the clip name instead of playing any audio.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { if (c != null) Console.WriteLine("sound: " + c.name); }
    }

    public class ParticleSystem : Component { }
}
