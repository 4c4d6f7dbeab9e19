// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in DataPath/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's PlayerPrefs: loaded lazily from the data folder, written on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        /// <summary>The file's shape: one map per value kind, as Unity keeps the kind of each key.</summary>
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;

        private static string FilePath => Path.Combine(EngineHost.DataPath, "playerprefs.json");

        private static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return s_Store;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Data.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.Strings[key] = value;
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void DeleteAll() => s_Store = new Store();

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        /// <summary>Stand-in only: forget the in-memory values (re-read from the file on next use).</summary>
        internal static void Drop() => s_Store = null;
    }
}
