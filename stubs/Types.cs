// Stand-in for the Unity engine (UnityEngine): math and colour types, Screen, Input, Debug, Application, SystemInfo, PlayerPrefs, Resources, audio, WWW, Android bridge, GUILayout, Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => "(" + Mathf.F(x, "F1") + ", " + Mathf.F(y, "F1") + ")";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => "(" + Mathf.F(x, "F1") + ", " + Mathf.F(y, "F1") + ", " + Mathf.F(z, "F1") + ")";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color clear => new Color(0, 0, 0, 0);
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => "RGBA(" + string.Join(", ", new[] { r, g, b, a }.Select(v => Mathf.F(v, "F3"))) + ")";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        static byte B(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Log(float f, float p) => (float)Math.Log(f, p);
        public static float Log(float f) => (float)Math.Log(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int v) => Math.Abs(v);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        internal static string F(float v, string f) => v.ToString(f, CultureInfo.InvariantCulture);
    }

    public static class Random
    {
        static System.Random r = new System.Random();
        public static void InitState(int seed) => r = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : r.Next(min, max);
        public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are writable fields fixed at a 1080 by 1920 portrait screen. Unity instead exposes
        /// read-only properties taken from the device.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => now.Contains(key);
        public static void PressKey(KeyCode key) => next.Add(key);
        /// <summary>
        /// There is no hardware input. A key queued by PressKey is seen by GetKeyDown only from the
        /// next Begin until End, which makes it a one-frame press.
        /// </summary>
        internal static void Begin() { now = next; next = new HashSet<KeyCode>(); }
        internal static void End() => now.Clear();
        internal static void Reset() { now.Clear(); next.Clear(); }
    }

    public static class GUILayout
    {
        static List<string> presses = new List<string>();
        /// <summary>
        /// Nothing is drawn. Button returns true once for each queued Press of the same label and
        /// consumes that press.
        /// </summary>
        public static bool Button(string text) => presses.Remove(text);
        public static void Press(string label) => presses.Add(label);
        internal static void Reset() => presses.Clear();
    }

    public static class Debug
    {
        public static bool echo = true;
        public static void Log(object message) => Print(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Print("Warning: " + message);
        public static void LogError(object message) => Print("Error: " + message);
        public static void LogException(Exception exception) => Print("Exception: " + exception);
        static void Print(string line)
        {
            Engine.Log.Add(line);
            if (echo) Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.Quit();
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A lower-case hex MD5 of the machine name replaces Unity's device id, and deviceModel is
        /// a fixed string.
        /// </summary>
        public static string deviceUniqueIdentifier => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("ReportScore " + score + " " + board);
            callback?.Invoke(true);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps these values in platform storage, but this stub keeps them in a text file.
        /// The file is named by the PLAYERPREFS variable or is playerprefs.txt, and it is read on
        /// first use. Each line holds a key, a type (int, float or string) and a value, separated
        /// by tabs.
        /// </summary>
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") is { Length: > 0 } p ? p : "playerprefs.txt";
        static Dictionary<string, object> d;
        static CultureInfo CI => CultureInfo.InvariantCulture;

        static Dictionary<string, object> D
        {
            get
            {
                if (d != null) return d;
                d = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var l in File.ReadAllLines(path).Select(l => l.Split('\t', 3)).Where(l => l.Length == 3))
                        d[l[0]] = l[1] == "int" ? int.Parse(l[2], CI) : l[1] == "float" ? float.Parse(l[2], CI) : (object)Regex.Unescape(l[2]);
                return d;
            }
        }

        public static void Use(string file) { path = file; d = null; }
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => D[key] = value;
        public static void SetFloat(string key, float value) => D[key] = value;
        public static void SetString(string key, string value) => D[key] = value ?? "";
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        /// <summary>
        /// The file is written only if it was read or changed since the last Use. Strings escape
        /// backslash, tab, CR and LF, and loading reverses this with Regex.Unescape.
        /// </summary>
        public static void Save()
        {
            if (d == null) return;
            File.WriteAllLines(path, d.Select(kv => kv.Key + "\t" + (kv.Value switch
            {
                int i => "int\t" + i.ToString(CI),
                float f => "float\t" + f.ToString("R", CI),
                _ => "string\t" + ((string)kv.Value).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r")
            })));
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public static class Resources
    {
        /// <summary>
        /// This stub reads a TextAsset only from Resources/&lt;path&gt;.txt beside the program and
        /// always returns an empty AudioClip. Any other type, such as Sprite, gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object o = null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) == typeof(TextAsset) && File.Exists(file)) o = new TextAsset(File.ReadAllText(file));
            if (typeof(T) == typeof(AudioClip)) o = new AudioClip();
            if (o != null) o.name = Path.GetFileName(path);
            return (T)o;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.All(true).OfType<T>().ToArray();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public string lastPlayed { get; private set; }
        public void Play() { isPlaying = true; lastPlayed = clip?.name; }
        /// <summary>
        /// The delay is ignored, and playback never ends on its own: isPlaying stays true until
        /// Stop.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip) => lastPlayed = clip?.name;
        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
    }

    public class WWW : IDisposable
    {
        public static DateTime? now;
        public string url;
        public bool isDone = true;
        public Dictionary<string, string> responseHeaders = new Dictionary<string, string>
        {
            ["date"] = (now ?? DateTime.UtcNow).ToString("ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture)
        };
        public WWW(string url) { this.url = url; }
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    public class AndroidJavaObject
    {
        public string className;
        string action, type;
        List<string> extras = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(string) ? (T)(object)fieldName : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
        /// <summary>
        /// No Java runs. The stub records only setAction, setType and putExtra so that
        /// startActivity can log the intent, and it returns this object when it matches T.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "setAction") action = (string)args[0];
            if (methodName == "setType") type = (string)args[0];
            if (methodName == "putExtra") extras.Add(args[0] + "=" + args[1]);
            return this is T t ? t : default;
        }
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && args[0] is AndroidJavaObject i)
                Debug.Log("startActivity action=" + i.action + " type=" + i.type + " extras=" + string.Join(";", i.extras));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
