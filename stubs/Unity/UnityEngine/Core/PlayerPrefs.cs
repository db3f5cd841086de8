// Stand-in for UnityEngine.PlayerPrefs (Unity engine): small saved settings, kept as JSON in
// Application.persistentDataPath/PlayerPrefs.json (written on every change and on Save).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    try { values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? values; }
                    catch (JsonException) { Debug.LogWarning("PlayerPrefs file is damaged; starting empty."); }
                }
                return values;
            }
        }

        /// <summary>Drops the loaded values (the folder changed); the next use reads the file again.</summary>
        internal static void Forget() => values = null;

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Each change rewrites the whole file at once, while Unity writes preferences to disk
            // only on Save or when the application quits.
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));

        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, "s:" + value);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
            => Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
            => Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            if (values == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
