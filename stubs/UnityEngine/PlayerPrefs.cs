// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, a real store in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps preferences as JSON values in a dictionary that is read on first use from
    /// PlayerPrefs.json under Application.persistentDataPath, read again when that path changes or
    /// the engine resets, and written back by Save and on application quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values != null && _loadedFrom == FilePath) return _values;
                _loadedFrom = FilePath;
                _values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return _values;
            }
        }

        static PlayerPrefs()
        {
            Engine.OnReset += () => _values = null;
            Application.quitting += Save;
        }

        private static void Set<T>(string key, T value) => Values[key] = JsonSerializer.SerializeToElement(value);

        private static T Get<T>(string key, T defaultValue)
        {
            if (!Values.TryGetValue(key, out var e)) return defaultValue;
            try { return e.Deserialize<T>(); }
            catch (JsonException) { return defaultValue; }
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            if (_values is null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }
    }
}
