// Stand-in for UnityEngine.PlayerPrefs (outside code: Unity engine): a dictionary saved as JSON
// under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Keyed preferences kept across runs.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;

        private static string filePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        private static Dictionary<string, JsonElement> values { get { if (_values == null) Load(); return _values; } }

        internal static void Load()
        {
            _values = File.Exists(filePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(filePath)) ?? new Dictionary<string, JsonElement>()
                : new Dictionary<string, JsonElement>();
        }
        internal static void Unload() { _values = null; }

        public static void SetInt(string key, int value) { values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetString(string key, string value) { values[key] = JsonSerializer.SerializeToElement(value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out JsonElement e) ? (e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetDouble().ToString(CultureInfo.InvariantCulture)) : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            string temp = filePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values));
            File.Move(temp, filePath, true);
        }
    }
}
