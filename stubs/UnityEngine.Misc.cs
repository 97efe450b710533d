// Stand-in for the Unity engine (UnityEngine): values, time, input, saved data, resources, audio, screen, GUI, WWW
// and the Android display metrics. Only the members that the game's scripts call, with Unity's own semantics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 && (Vector3)o == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp01(float f) { return Math.Max(0f, Math.Min(1f, f)); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
    }

    public static class Random
    {
        // int: max excluded; float: max included.
        public static int Range(int min, int max) { return max <= min ? min : Host.Rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)Host.Rng.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) { Host.WriteLog(Convert.ToString(message, CultureInfo.InvariantCulture)); }
    }

    public enum KeyCode { Escape, Home, Menu }

    public static class Input
    {
        // Pressed this frame: held now and not in the frame before.
        public static bool GetKeyDown(KeyCode key) { return Host.KeysHeld.Contains(key) && !Host.setKeysBefore.Contains(key); }
    }

    // Saved in a plain text file in the data folder, a line "key=value" each, so a later start finds them.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> dicPrefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (dicPrefs == null)
                {
                    string strPath = Host.DataPath("PlayerPrefs.txt");
                    dicPrefs = File.Exists(strPath)
                        ? File.ReadAllLines(strPath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                        : new Dictionary<string, string>();
                }
                return dicPrefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Prefs.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v;
            return Prefs.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Prefs.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Prefs[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(Host.DataPath("PlayerPrefs.txt"), Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // Prefabs are missing: Load gives a blank placeholder; without a type it is used for sounds only.
    public static class Resources
    {
        public static Object Load(string path)
        {
            // Any path gives a new AudioClip here; Unity returns null for an asset that is not
            // found.
            return new AudioClip { name = path.Substring(path.LastIndexOf('/') + 1) };
        }

        public static Object Load(string path, Type type)
        {
            // A GameObject that is not found comes back as an empty placeholder here; Unity
            // returns null.
            return type == typeof(GameObject) ? Host.Placeholder(path.Substring(path.LastIndexOf('/') + 1)) : Load(path);
        }

        /// <summary>
        /// This stub does nothing and returns nothing; Unity's unloads the unused assets and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // A blank sound: one second of silence.
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        internal AudioClip clipPlaying;
        float fPlayStart;

        public void Play() { PlayOneShot(clip); }

        public void PlayOneShot(AudioClip shot)
        {
            clipPlaying = shot;
            fPlayStart = Time.time;
        }

        public bool isPlaying
        {
            get { return enabled && clipPlaying != null && (loop || Time.time - fPlayStart < clipPlaying.length); }
        }

        // What it plays now, for the host's view.
        public string Playing { get { return isPlaying ? clipPlaying.name : null; } }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class BoxCollider : Behaviour { }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
    }

    public enum SystemLanguage { English, Japanese }

    public static class Application
    {
        public static SystemLanguage systemLanguage { get { return Host.Language; } }
        /// <summary>
        /// This is fixed at true; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(Host.DataFolder, "cache")).FullName; }
        }

        /// <summary>
        /// Here the URL is only logged; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void LoadLevel(string name) { Host.LoadLevel(name); }
    }

    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    // What OnGUI draws is recorded for the host to print.
    public static class GUI
    {
        public static void Box(Rect position, string text) { Host.Gui.Add("Box " + text); }
        /// <summary>
        /// The position and the style are ignored; only the text is recorded.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Host.Gui.Add("Label " + text); }
        public static string TextField(Rect position, string text) { Host.Gui.Add("TextField " + text); return text; }
    }

    // file:// and http(s):// are read at once (the stand-in's frames take no real time), so isDone is always true.
    public class WWW
    {
        public readonly string url;
        public byte[] bytes;
        public string error;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                else
                {
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                    {
                        HttpResponseMessage res = client.GetAsync(url).GetAwaiter().GetResult();
                        if (res.IsSuccessStatusCode) bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        else error = (int)res.StatusCode + " " + res.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public bool isDone { get { return true; } }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
    }

    // The Java side of the stand-in device: enough for DisplayMetrics, read from the device's density.
    public class AndroidJavaObject
    {
        readonly Dictionary<string, object> dicField = new Dictionary<string, object>();

        /// <summary>
        /// The class name and the arguments are ignored here, and no Java object is made, unlike
        /// Unity.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { }

        public T Get<T>(string field) { return (T)dicField[field]; }

        public T Call<T>(string method, params object[] args) where T : AndroidJavaObject
        {
            // The method and its arguments are ignored: each call returns a new empty object.
            return (T)new AndroidJavaObject(method);
        }

        public void Call(string method, params object[] args)
        {
            if (method == "getMetrics") ((AndroidJavaObject)args[0]).dicField["density"] = Host.Density;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>
        /// The field is not read: each call returns a new empty object.
        /// </summary>
        public T GetStatic<T>(string field) where T : AndroidJavaObject { return (T)new AndroidJavaObject(field); }
    }
}
