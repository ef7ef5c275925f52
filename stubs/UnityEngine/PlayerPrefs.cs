// Stand-in for the Unity engine's PlayerPrefs: ints, floats and strings kept in playerprefs.json in a folder that is a setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public SortedDictionary<string, int> ints { get; set; } = new SortedDictionary<string, int>();
            public SortedDictionary<string, float> floats { get; set; } = new SortedDictionary<string, float>();
            public SortedDictionary<string, string> strings { get; set; } = new SortedDictionary<string, string>();
        }

        static readonly object gate = new object();
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static string folder;
        static Dictionary<string, object> data;

        /// <summary>The folder holding playerprefs.json: PLAYERPREFS_DIR if set, else Application.persistentDataPath. Setting it (even to the same value) re-reads the file.</summary>
        public static string Folder
        {
            get
            {
                lock (gate)
                {
                    if (folder == null)
                    {
                        var env = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                        folder = string.IsNullOrEmpty(env) ? Application.persistentDataPath : env;
                    }
                    return folder;
                }
            }
            set { lock (gate) { folder = value; data = null; } }
        }
        public static string FilePath => Path.Combine(Folder, "playerprefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                var path = FilePath;
                if (!File.Exists(path)) return data;
                try
                {
                    var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), json) ?? new Store();
                    foreach (var p in s.ints ?? new SortedDictionary<string, int>()) data[p.Key] = p.Value;
                    foreach (var p in s.floats ?? new SortedDictionary<string, float>()) data[p.Key] = p.Value;
                    foreach (var p in s.strings ?? new SortedDictionary<string, string>()) data[p.Key] = p.Value ?? "";
                }
                catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message); }
                return data;
            }
        }

        static void Write()
        {
            var s = new Store();
            foreach (var p in Data)
                switch (p.Value)
                {
                    case int i: s.ints[p.Key] = i; break;
                    case float f: s.floats[p.Key] = f; break;
                    default: s.strings[p.Key] = (string)p.Value; break;
                }
            Directory.CreateDirectory(Folder);
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(s, json));
            File.Move(tmp, FilePath, true);
        }

        /// <summary>
        /// Each Set rewrites the whole playerprefs.json at once, unlike Unity, which keeps changes
        /// in memory and writes them to disk only on PlayerPrefs.Save or when the application
        /// quits.
        /// </summary>
        static void Set(string key, object value) { lock (gate) { Data[key] = value; Write(); } }
        static T Get<T>(string key, T defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) { lock (gate) return Data.ContainsKey(key); }
        /// <summary>
        /// DeleteKey and DeleteAll also write the file straight away, while in Unity a removal
        /// reaches disk only with the next save.
        /// </summary>
        public static void DeleteKey(string key) { lock (gate) { if (Data.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (gate) { Data.Clear(); Write(); } }
    }
}
