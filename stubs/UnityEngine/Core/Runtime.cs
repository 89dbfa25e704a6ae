// Stand-in for Unity's runtime services: Time, Application, Debug, Screen, Input, PlayerPrefs, SystemInfo and
// the inspector attributes. PlayerPrefs are kept in a file under Application.persistentDataPath.
// Written for this project from how its scripts call Unity; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup => Engine.RealtimeSinceStartup;

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        /// <summary>
        /// Unlike Unity, which caps deltaTime at maximumDeltaTime, this stub applies the scaled
        /// delta without a cap, so one long step moves time ahead by the full amount.
        /// </summary>
        internal static void Advance(float delta)
        {
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
        Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
        Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        public static string dataPath { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.footballclub";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The advertising id this device reports (set by the host or a test).</summary>
        public static string advertisingIdentifier { get; set; } = "";

        /// <summary>URLs opened by the game, in order (nothing is opened here).</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        internal static void ResetState(string data, string persistent)
        {
            dataPath = data;
            persistentDataPath = persistent;
            Directory.CreateDirectory(persistent);
            OpenedUrls.Clear();
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("[Application] OpenURL " + url);
        }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string id = advertisingIdentifier;
            if (string.IsNullOrEmpty(id)) return false;
            // The callback always reports tracking as enabled with an empty error, whatever the
            // device setting, unlike Unity.
            Engine.RunAtEndOfFrame(() => delegateMethod(id, true, ""));
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        /// <summary>Every line logged, kept for the tests.</summary>
        public static List<string> History { get; } = new List<string>();

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            string line = (type == LogType.Log ? "" : type + ": ") + text;
            lock (History)
            {
                History.Add(line);
                if (History.Count > 5000) History.RemoveRange(0, 1000);
            }
            Console.Error.WriteLine(line);
            // Subscribers always get an empty stack trace in this stub, where Unity passes the
            // logged call's stack trace.
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "stand-in-device";
        public static string deviceModel => "Stand-in device";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }


    public static class Input
    {
        private static bool s_Held, s_Down, s_Up;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Touches are faked from the simulated pointer, so a press counts as one touch and
        /// GetTouch ignores its index; Unity reports real touches apart from the mouse.
        /// </summary>
        public static int touchCount => s_Held || s_Up ? 1 : 0;

        public static Touch[] touches => touchCount > 0 ? new[] { GetTouch(0) } : new Touch[0];

        public static Touch GetTouch(int index) => new Touch { position = mousePosition };

        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;

        internal static void ResetState()
        {
            s_Held = s_Down = s_Up = false;
            mousePosition = Vector3.zero;
        }

        /// <summary>Presses the pointer at a screen position (used by the host's tap and swipe).</summary>
        public static void SimulatePress(Vector2 position)
        {
            mousePosition = position;
            s_Held = true;
            s_Down = true;
        }

        public static void SimulateMove(Vector2 position) => mousePosition = position;

        public static void SimulateRelease()
        {
            s_Held = false;
            s_Up = true;
        }

        internal static void EndFrame()
        {
            s_Down = false;
            s_Up = false;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static bool s_Dirty;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>
        /// Values live in a JSON file rather than Unity's platform store, and JSON integers come
        /// back as int and decimals as float.
        /// </summary>
        internal static void Load()
        {
            s_Values = new Dictionary<string, object>();
            s_Dirty = false;
            if (!File.Exists(FilePath)) return;
            Dictionary<string, object> stored = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
            foreach (KeyValuePair<string, object> pair in stored ?? new Dictionary<string, object>())
                s_Values[pair.Key] = pair.Value is long l ? (object)(int)l : pair.Value is double d ? (float)d : pair.Value;
        }

        internal static void FlushIfDirty()
        {
            if (s_Dirty) Save();
        }

        public static void Save()
        {
            // With no persistentDataPath set, Save writes nothing and gives no error.
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
            s_Dirty = false;
        }
        public static void SetString(string key, string value) { s_Values[key] = value ?? ""; s_Dirty = true; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => s_Values.ContainsKey(key);

        public static void DeleteAll() { s_Values.Clear(); s_Dirty = true; }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only the one-type constructor exists here, so m_Type1 and m_Type2 stay null; Unity also
        /// offers two- and three-type constructors.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
}
