// Stand-in for Unity's engine services the scripts use: Time, Input, Screen, Camera, Application,
// Debug, PlayerPrefs (kept in a file), Resources (blank placeholder sprites), JsonUtility, the
// coroutine yields, and the renderer, texture, audio and animation components (state only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        public static double timeAsDouble { get; private set; }
        /// <summary>
        /// A fixed 1/60 s scaled by timeScale in this stub, while Unity's deltaTime is the measured
        /// time of the last frame.
        /// </summary>
        public static float deltaTime => FrameSeconds * timeScale;
        internal static void BeginFrame() { frameCount++; timeAsDouble += deltaTime; }
        internal static void Reset() { frameCount = 0; timeAsDouble = 0; timeScale = 1f; }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>Mouse and keys for the current frame, fed by the host before each frame.</summary>
    public static class Input
    {
        private static bool held, wasHeld;
        private static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is ever held in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);

        /// <summary>Sets the pointer for the next frame: where it is and whether the button is held.</summary>
        public static void SetMouse(Vector2 position, bool buttonHeld) { mousePosition = position; held = buttonHeld; }
        /// <summary>The key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);
        internal static void BeginFrame() { keysNow.Clear(); keysNow.UnionWith(keysNext); keysNext.Clear(); }
        internal static void EndFrame() { wasHeld = held; }
        internal static void Reset() { held = wasHeld = false; keysNext.Clear(); keysNow.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed numbers here, while Unity reports the real size of the screen or window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get
            {
                // Any camera tagged MainCamera is returned, even a disabled one, while Unity
                // returns the first enabled one.
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>Orthographic: (0,0) is the bottom left of the view, (1,1) the top right.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = orthographicSize * aspect;
            return new Vector3(p.x + (v.x * 2 - 1) * w, p.y + (v.y * 2 - 1) * h, p.z + v.z);
        }
    }

    public static class Application
    {
        public static string version = "1.0.0";
        /// <summary>
        /// A relative folder in this stub, while Unity gives a per-platform absolute path.
        /// </summary>
        public static string persistentDataPath = "data";
        public static void Quit() { Engine.QuitRequested = true; Engine.Print("application quit"); }
        /// <summary>
        /// Only prints the address here, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogError(object message) => Engine.Print("error: " + message);
    }

    /// <summary>Int and string values, written through to a JSON file when a path is set.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        private static string file;

        /// <summary>Keeps the values in this file from now on, loading what it holds; null keeps them in memory only.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values = new Dictionary<string, JsonElement>();
            if (path != null && File.Exists(path))
                values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
        }
        private static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// Each set writes the file at once in this stub, while Unity holds changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void SetString(string key, string value) { values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        /// <summary>Every key with its value, for the host's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All()
        {
            foreach (var pair in values) yield return new KeyValuePair<string, string>(pair.Key, pair.Value.ToString());
        }
    }

    public static class Resources
    {
        /// <summary>The art is missing: every folder holds six blank sprites named "0" to "5".</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new T[6];
            for (int i = 0; i < result.Length; i++)
            {
                T item = (T)Activator.CreateInstance(typeof(T), true);
                item.name = i.ToString();
                result[i] = item;
            }
            return result;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with this option also writes and reads public properties, while Unity's
        /// JsonUtility uses serializable fields only.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A blank placeholder: the art is not in the sources.</summary>
    public class Sprite : Object
    {
        public Sprite() { name = "blank"; }
    }
    public class Material : Object { }
    public enum TextureFormat { RGB24 = 3 }

    /// <summary>Nothing is drawn, so a read of the screen gives a blank image of its size.</summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToPNG() => Png.Blank(width, height);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        /// <summary>
        /// The size comes from the scale alone, as though each sprite were one unit across, while
        /// Unity uses the sprite's own extent.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, new Vector3(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y), 0));
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool playing;
        /// <summary>A disabled source is silent.</summary>
        public bool isPlaying => playing && enabled;
        public AudioClip lastOneShot { get; private set; }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c) { if (enabled) lastOneShot = c; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// An empty body here, while Unity switches the animator to the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public class AnimationState
    {
        public float time;
    }
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        /// <summary>
        /// Reports success without playing anything, and the state list stays empty, so enumerating
        /// gives nothing, unlike Unity.
        /// </summary>
        public bool Play() => true;
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Writes a real PNG of one flat colour.</summary>
    internal static class Png
    {
        internal static byte[] Blank(int width, int height)
        {
            byte[] row = new byte[1 + width * 3];
            var raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteInt(ihdr, 0, width); WriteInt(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        private static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Concat(head, 4, data)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            crc ^= 0xFFFFFFFF;
            var tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }
        private static IEnumerable<byte> Concat(byte[] head, int from, byte[] data)
        {
            for (int i = from; i < head.Length; i++) yield return head[i];
            foreach (byte b in data) yield return b;
        }
    }
}
