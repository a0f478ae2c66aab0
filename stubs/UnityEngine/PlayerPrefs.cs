// Stand-in for the engine's PlayerPrefs (UnityEngine): key/value settings kept in a JSON file under the persistent data path.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_Store;
        static string FilePath { get { return Path.Combine(EngineLoop.PersistentDataPath, "playerprefs.json"); } }
        static Store S { get { if (s_Store == null) Load(); return s_Store; } }

        internal static void Load()
        {
            s_Store = new Store();
            try { if (File.Exists(FilePath)) s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store(); }
            catch (JsonException) { }
        }
        public static void Save()
        {
            Directory.CreateDirectory(EngineLoop.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
        }

        static void Remove(string key) { S.Ints.Remove(key); S.Floats.Remove(key); S.Strings.Remove(key); }
        /// <summary>
        /// Each setter writes the whole file at once through Save; Unity writes to disk only on
        /// Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); S.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); S.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); S.Strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return S.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return S.Floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue) { return S.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { return S.Ints.ContainsKey(key) || S.Floats.ContainsKey(key) || S.Strings.ContainsKey(key); }
    }
}
