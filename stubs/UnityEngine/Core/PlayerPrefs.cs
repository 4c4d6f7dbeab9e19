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

        public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>Sets the key as an int (a string value of that key goes).</summary>
        public static void SetInt(string key, int value)
        {
            Data.Strings.Remove(key);
            Data.Ints[key] = value;
        }

        /// <summary>Sets the key as a string (an int value of that key goes).</summary>
        public static void SetString(string key, string value)
        {
            Data.Ints.Remove(key);
            Data.Strings[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        /// <summary>Stand-in only: forget the in-memory values (re-read from the file on next use).</summary>
        internal static void Drop() => s_Store = null;
    }
}
