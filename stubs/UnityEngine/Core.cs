// Stand-in for Unity's core services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, LayerMask, WaitForSeconds and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;

        internal static void Reset()
        {
            deltaTime = 0;
            unscaledDeltaTime = 0;
            time = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>
    /// Holds the tap or key that the host gives for one frame.
    /// </summary>
    public static class Input
    {
        private static bool tapped;
        private static KeyCode key;

        public static Vector3 mousePosition { get; private set; }

        public static void Tap(float x, float y)
        {
            tapped = true;
            mousePosition = new Vector3(x, y, 0);
        }

        public static void Press(KeyCode keyCode)
        {
            key = keyCode;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return tapped && button == 0;
        }

        public static bool GetKeyDown(KeyCode keyCode)
        {
            return key == keyCode;
        }

        internal static void Clear()
        {
            tapped = false;
            key = KeyCode.None;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum SystemLanguage
    {
        Dutch,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
        Turkish,
        Unknown
    }

    public static class Application
    {
        public static int targetFrameRate;

        // The language of the current UI culture, English when it has none.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string[] codes = { "nl", "en", "fr", "de", "it", "ja", "ko", "pt", "ru", "es", "tr" };
                int index = Array.IndexOf(codes, code);
                return code == "iv" ? SystemLanguage.English : index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Events.Add("log: " + message);
        }
    }

    /// <summary>
    /// Kept in memory for the life of the process; scene loads keep it.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key) { return values.TryGetValue(key, out object value) && value is int i ? i : 0; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object value) && value is string s ? s : string.Empty; }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // The file Resources/name.* beside the built program.
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public static class LayerMask
    {
        // Only the built-in Default layer is asked for by name.
        public static int NameToLayer(string layerName)
        {
            return layerName == "Default" ? 0 : -1;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is made anew at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}
