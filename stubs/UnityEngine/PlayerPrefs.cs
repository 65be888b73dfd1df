// Stand-in for UnityEngine.PlayerPrefs (Unity engine absent): int/float preferences in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Holds only ints and floats; Unity's PlayerPrefs also stores strings.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
        }

        private static Store _store;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (_store == null || _loadedFrom != path)
                {
                    _loadedFrom = path;
                    _store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return _store;
            }
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Data.Floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data.Floats.Remove(key);
            Data.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Data.Ints.Remove(key);
            Data.Floats[key] = value;
        }

        /// <summary>
        /// Writes to disk only when Save is called and a store was loaded; Unity also writes
        /// preferences by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            if (_store != null)
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(_store));
        }

        internal static void Forget() => _store = null;
    }
}
