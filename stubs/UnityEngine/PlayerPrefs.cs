// Stand-in for the Unity engine: PlayerPrefs, small typed settings kept in a file of the save folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each key's int, float or string in memory, read once from a JSON file in the
    /// persistent data folder and reread when that folder changes; changes reach the file only
    /// through Save, which rewrites it whole, unlike Unity, which keeps these values in each
    /// platform's own settings store.
    /// </summary>
    public static class PlayerPrefs
    {
        // Each key holds one int, float or string; the file groups them by type.
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        public static int GetInt(string key, int defaultValue = 0) => Get(key) is int value ? value : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key) is float value ? value : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Get(key) is string value ? value : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        public static bool HasKey(string key) => Get(key) != null;

        public static void DeleteAll()
        {
            Load();
            values.Clear();
        }

        public static void Save()
        {
            Load();
            var file = new JObject();
            foreach (var pair in values)
            {
                var group = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                if (file[group] == null)
                    file[group] = new JObject();
                file[group][pair.Key] = JToken.FromObject(pair.Value);
            }
            File.WriteAllText(FilePath, file.ToString(Formatting.Indented));
        }

        // Forgets what was read, so the next call reads the file again (Engine.Reset).
        internal static void Unload()
        {
            values = null;
            loadedFrom = null;
        }

        private static object Get(string key)
        {
            Load();
            return values.TryGetValue(key, out var value) ? value : null;
        }

        private static void Set(string key, object value)
        {
            Load();
            values[key] = value;
        }

        // Reads the file on first use, and again when the save folder changes.
        private static void Load()
        {
            var path = FilePath;
            if (values != null && loadedFrom == path)
                return;
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (!File.Exists(path))
                return;
            var file = JObject.Parse(File.ReadAllText(path));
            foreach (var group in file.Properties())
                foreach (var entry in ((JObject)group.Value).Properties())
                    values[entry.Name] = group.Name == "int" ? entry.Value.Value<int>()
                        : group.Name == "float" ? entry.Value.Value<float>()
                        : (object)entry.Value.Value<string>();
        }
    }
}
