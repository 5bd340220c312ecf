// Stand-in for the Unity engine's application and device services: Application, Debug, PlayerPrefs, Resources, Screen,
// SystemInfo, QualitySettings, iPhoneSettings and iPhoneKeyboard, with the enums the game reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath = "";
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor;
        public static string unityVersion = "3.5.7f6";
        // Web pages asked for through OpenURL, in order, for the host and tests to read.
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        // Changing it reloads PlayerPrefs from the new folder.
        public static string persistentDataPath
        {
            get => dataPath;
            set { dataPath = value; PlayerPrefs.Load(); }
        }
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;

        public static void LoadLevel(string name) => EngineHost.pendingLevel = (name, new AsyncOperation());
        public static void LoadLevel(int index)
        {
            if (EngineHost.LevelName(index) is string name) LoadLevel(name);
            else Debug.LogError("Level index " + index + " is not registered.");
        }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return EngineHost.pendingLevel.Value.op; }
        /// <summary>
        /// OpenURL only records the address here, while Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) => openedURLs.Add(url);
        /// <summary>
        /// Quit here sets quitRequested and broadcasts OnApplicationQuit at once, and the program
        /// keeps running, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            EngineHost.Broadcast("OnApplicationQuit", null);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub, while Unity reports whether the build is a development build.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    // Saved to PlayerPrefs.json under Application.persistentDataPath on every change (kept in memory while that path is "").
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values = new Dictionary<string, string[]>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        internal static void Load()
        {
            values = Application.persistentDataPath != "" && File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }

        public static void Save()
        {
            if (Application.persistentDataPath == "") return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        static void Set(string key, string kind, string value) { values[key] = new[] { kind, value }; Save(); }
        static string Get(string key, string kind) => values.TryGetValue(key, out var e) && e[0] == kind ? e[1] : null;

        public static void DeleteAll() { values.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(inv));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", inv));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string s ? int.Parse(s, inv) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f") is string s ? float.Parse(s, inv) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
    }

    public static class Resources
    {
        // Text assets come from the "Resources" folder beside the game's assembly; missing ones load as null.
        // Anything else (art, sound) loads as a blank placeholder.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset))
            {
                foreach (var ext in new[] { "", ".txt", ".csv", ".xml", ".json" })
                {
                    var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
                return null;
            }
            return new Texture2D(1, 1) { name = path };
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 by 320 here, while Unity reports the real screen size.
        /// </summary>
        public static int width = 480, height = 320;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed identifier that is the same on every run, while Unity gives one per device.
        /// </summary>
        public static string deviceUniqueIdentifier = "0123456789abcdef0123456789abcdef01234567";
        public static string deviceModel = "PC";
    }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

    public static class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Good;
    }

    public enum iPhoneGeneration
    {
        Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen
    }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
    }

    public enum iPhoneKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    // The on-screen keyboard: Open remembers the keyboard it opened, which the host (the user) types into and closes.
    public class iPhoneKeyboard
    {
        internal static iPhoneKeyboard opened;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static Rect area;
        public string text;
        public bool active = true;
        /// <summary>
        /// Here keyboardType, autocorrection, multiline, secure, alert and textPlaceholder are
        /// ignored and no keyboard appears, unlike Unity, which shows one.
        /// </summary>
        public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
            => opened = new iPhoneKeyboard { text = text };
    }
}
