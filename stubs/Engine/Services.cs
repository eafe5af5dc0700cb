// Engine stand-in: Time, Application, Resources, PlayerPrefs, Debug and Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's step times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// This stub only sets EngineHost.QuitRequested, while Unity's Application.Quit ends the
        /// running player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;

        /// <summary>EngineHost.PersistentDataPath, else PERSISTENT_DATA_PATH, else PersistentData beside the program; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.PersistentDataPath;
                if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "es": return SystemLanguage.Spanish;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    // Any other language gives Unknown in this stub, whereas Unity also reports
                    // languages such as Korean or Dutch by their own values.
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    public static class Resources
    {
        /// <summary>The components of that type on the registered prefabs (the path is not used).</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            // Unity loads assets from the Resources folder at path; this stub only searches
            // Engine.prefabs, so nothing outside that list is ever found.
            foreach (GameObject prefab in Engine.prefabs)
            {
                if (systemTypeInstance.IsInstanceOfType(prefab)) found.Add(prefab);
                foreach (Component c in prefab.components)
                {
                    if (systemTypeInstance.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath: read when first used, written on each change.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : null;
                    values = values ?? new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Unity writes preferences to disk only on PlayerPrefs.Save or at quit; this stub
            // rewrites the whole file on each SetString.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("Debug: " + (message ?? "Null"));

        public static void LogWarning(object message) => Console.WriteLine("Debug warning: " + (message ?? "Null"));

        public static void LogError(object message) => Console.WriteLine("Debug error: " + (message ?? "Null"));
    }

    /// <summary>Editor drawing: nothing to do here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
