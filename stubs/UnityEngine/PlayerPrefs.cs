// Stand-in for the Unity engine's PlayerPrefs, written from its callers in src/, not from Unity's source.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Kept in memory; Save writes PlayerPrefs.json in Application.persistentDataPath, and the first access
    /// after start (or after Forget) reads it back. Each value keeps its type: GetInt on a float key gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(string.IsNullOrEmpty(Application.persistentDataPath) ? "." : Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    Stored stored;
                    try { stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)); }
                    catch (JsonException) { return values; } // an unreadable file counts as none
                    foreach (var kv in stored.strings) values[kv.Key] = kv.Value;
                    foreach (var kv in stored.ints) values[kv.Key] = kv.Value;
                    foreach (var kv in stored.floats) values[kv.Key] = kv.Value;
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            var stored = new Stored();
            foreach (var kv in Values)
            {
                if (kv.Value is string s) stored.strings[kv.Key] = s;
                else if (kv.Value is int i) stored.ints[kv.Key] = i;
                else if (kv.Value is float f) stored.floats[kv.Key] = f;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Drops the in-memory values, standing in for a restart: the next access reads the saved file.</summary>
        internal static void Forget() => values = null;
    }
}
