// Plain stand-in for Unity's application, device, time, input, logging and PlayerPrefs services, for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Always LinuxPlayer, whatever the machine running the game.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; } }
        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return Host.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>
        /// Only records and prints the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            Host.SendToAll("OnApplicationQuit");
            PlayerPrefs.Flush();
            Host.Quit = true;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance(float delta)
        {
            // Each frame lasts exactly Host.FrameDelta scaled by timeScale, whatever the wall
            // clock; in Unity deltaTime is measured from real frame time.
            deltaTime = delta * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { timeScale = 1f; deltaTime = 0; time = 0; }
    }

    public static class Input
    {
        static Vector2? finger;
        static bool held, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// At most one touch and only mouse button 0 exist here; Unity reports every finger and
        /// button.
        /// </summary>
        public static int touchCount { get { return held ? 1 : 0; } }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }

        // Stand-in-only: the touch screen. A finger held at a screen pixel, or lifted (null).
        public static void SetTouch(Vector2? position) { finger = position; }
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void BeginFrame()
        {
            bool now = finger.HasValue;
            down = now && !held;
            up = !now && held;
            held = now;
            if (now) mousePosition = finger.Value;
            keysNow.Clear();
            keysNow.UnionWith(keys);
            keys.Clear();
        }

        internal static void Reset()
        {
            finger = null;
            held = down = up = false;
            keys.Clear();
            keysNow.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[Handheld] vibrate"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in a JSON file under persistentDataPath instead of Unity's platform store;
        /// the file is read on first use and written only by Save, Application.Quit or Host.Reset.
        /// </summary>
        static Dictionary<string, JsonElement> values;
        static string file;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (values == null || file != path)
                {
                    file = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        static T Get<T>(string key, T defaultValue, JsonValueKind kind)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == kind ? e.Deserialize<T>() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out JsonElement e) && e.TryGetInt32(out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue, JsonValueKind.String); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save() { Flush(); }

        internal static void Flush()
        {
            if (values != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        internal static void Unload() { values = null; }
    }
}
