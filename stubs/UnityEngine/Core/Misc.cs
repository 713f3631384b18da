// Stand-in for the Unity engine's services: Debug (to the console), Application paths, PlayerPrefs
// (a file under persistentDataPath), Screen, Input, GUIUtility and the engine's attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Debug
    {
        public static event Action<string, LogType> logged;
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            logged?.Invoke(text, type);
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context argument is ignored here; in Unity it links the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message ?? "Assertion failed"); }
    }

    public static class Application
    {
        static string s_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
        static string s_Persistent, s_Cache;
        /// <summary>
        /// Unlike Unity, where these paths and the platform are read-only, this stub lets them be
        /// set.
        /// </summary>
        public static string dataPath { get { return s_DataPath; } set { s_DataPath = value; } }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        /// <summary>The host may point these at folders of its choice before anything reads them.</summary>
        public static string persistentDataPath
        {
            get { return s_Persistent ?? (s_Persistent = Folder("persistent")); }
            set { s_Persistent = value; PlayerPrefs.s_Values = null; }
        }
        public static string temporaryCachePath { get { return s_Cache ?? (s_Cache = Folder("cache")); } set { s_Cache = value; } }
        static string Folder(string n)
        {
            var p = Path.Combine(Path.GetTempPath(), "unity-standin", n).Replace('\\', '/');
            Directory.CreateDirectory(p);
            return p;
        }
        public static bool isPlaying { get; set; } = true;
        /// <summary>
        /// This is fixed to false, even where Unity would report true when running inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// This only logs a line, whereas Unity closes the player here.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return s_Values;
            }
        }
        /// <summary>
        /// Every set rewrites the whole file at once; Unity writes preferences to disk only on Save
        /// or when the application quits.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }


    /// <summary>Input is a device: the stand-in reports no touches and no keys unless the host sets them.</summary>
    public static class Input
    {
        public static int touchCount { get; set; }
        /// <summary>
        /// Nothing can set this value, so it is false for every button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
    }

    /// <summary>The system clipboard stand-in: a string held in memory.</summary>
    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }


    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// min and max are dropped here; Unity's attribute keeps them in its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)] public class PreserveAttribute : Attribute { }
}
