// Plain stand-in for the Unity engine: Time, Input, Application, PlayerPrefs (kept in a file in the data folder),
// Debug (log lines to Engine.Out and Application.logMessageReceived) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the Unity engine's static services for a host that drives frames itself: the host
    /// advances Time and Input once per frame, PlayerPrefs live in a text file under
    /// persistentDataPath, and every Debug line is printed to Engine.Out and passed on to
    /// Application.logMessageReceived.
    /// </summary>
    public static class Time
    {
        internal static double timeD, unscaledD, realD;
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale
        {
            get => scale;
            // Only negative values are rejected here; Unity rejects values above 100 with the same
            // message as well, while this stub accepts them.
            set { if (value < 0) Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); else scale = value; }
        }

        internal static void ResetClock()
        {
            timeD = unscaledD = realD = 0; scale = 1f; frameCount = 0;
            deltaTime = unscaledDeltaTime = 0; maximumDeltaTime = 1f / 3f; fixedDeltaTime = 0.02f;
        }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = Math.Min(dt, maximumDeltaTime) * scale;
            timeD += deltaTime; unscaledD += dt; realD += dt;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32,
        Keypad0 = 256,
        RightArrow = 275, LeftArrow,
        LeftShift = 304, LeftControl = 306,
    }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool mousePending, mouseHeld;

        // host side
        public static void PressKey(KeyCode k) => pending.Add(k);
        public static void SetMouse(bool held, Vector3 position) { mousePending = held; }

        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        internal static void BeginFrame()
        {
            down = pending; pending = new HashSet<KeyCode>();
            mouseHeld = mousePending;
        }
        internal static void Clear()
        {
            pending.Clear(); down.Clear();
            mousePending = mouseHeld = false;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, Russian = 30 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public enum LogType { Error, Log = 3, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The platform is always Android and never the editor, whatever machine runs this, and
        /// internet reachability is always the local-network value; Unity reports the real platform
        /// and connection.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string version => "1.0";
        public static string persistentDataPath { get; private set; } = Path.GetFullPath("data");
        public static SystemLanguage systemLanguage { get; private set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void SetSystemLanguage(SystemLanguage l) => systemLanguage = l;
        public static void OpenURL(string url) => Engine.Out.WriteLine("app: open url " + url);
        public static void Quit() { Engine.Out.WriteLine("app: quit"); Engine.QuitRequested = true; }
        public static void LoadLevel(string name) => Engine.RequestLoad(name);

        internal static void Reset(string dataPath)
        {
            persistentDataPath = Path.GetFullPath(dataPath ?? "data");
            Directory.CreateDirectory(persistentDataPath);
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
        }

        static bool raising;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (raising) return; // a handler that logs does not loop
            raising = true;
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Engine.Out.WriteLine("log: " + e.GetType().Name + ": " + e.Message); }
            finally { raising = false; }
        }
    }

    public static class Debug
    {
        static void Write(object message, string trace, LogType type)
        {
            string s = message == null ? "Null" : message.ToString();
            Engine.Out.WriteLine("log: " + s);
            Application.RaiseLog(s, trace, type);
        }
        public static void Log(object message) => Write(message, "", LogType.Log);
        public static void LogError(object message) => Write(message, "", LogType.Error);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), "", LogType.Log);
        public static void LogException(Exception e)
        {
            string s = e.GetType().Name + ": " + e.Message;
            var trace = new StringBuilder(); // the script's frames, without the engine's reflection call
            foreach (var line in (e.StackTrace ?? "").Split('\n'))
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_")) trace.Append(line.TrimEnd()).Append('\n');
            Engine.Out.WriteLine("log: " + s + "\n" + trace.ToString().TrimEnd());
            Application.RaiseLog(s, trace.ToString(), LogType.Exception);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        /// <summary>
        /// Each Set and Delete rewrites the whole file at once, whereas Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }

        // one entry a line: type letter, tab, key, tab, value (tabs, newlines and backslashes escaped)
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string t = kv.Value is int ? "i" : "s";
                string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(v)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, sb.ToString());
            File.Move(tmp, FilePath, true);
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unesc(p[1]), v = Unesc(p[2]);
                if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                else if (p[0] == "s") values[key] = v;
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    // inspector attributes: no effect outside the editor, except SerializeField (read by the serializer in Objects.cs)
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
