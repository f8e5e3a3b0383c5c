// Stand-in for UnityEngine.PlayerPrefs: kept in memory, read from and written to a file
// (playerprefs.json) under Application.persistentDataPath on Save, and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps these in the platform's own store, such as the registry or a plist. This stub
    /// keeps one JSON file instead.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        Dictionary<string, Entry> stored = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(FilePath));
                        foreach (KeyValuePair<string, Entry> pair in stored)
                        {
                            values[pair.Key] = pair.Value.t == "i" ? (object)(int)pair.Value.i : pair.Value.t == "f" ? (object)pair.Value.f : pair.Value.s;
                        }
                    }
                }
                return values;
            }
        }

        class Entry
        {
            public string t;
            public long i;
            public float f;
            public string s;
        }

        /// <summary>Forgets the values in memory; the next use reads the file again.</summary>
        internal static void Reload()
        {
            values = null;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            Dictionary<string, Entry> stored = new Dictionary<string, Entry>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                Entry e = new Entry();
                if (pair.Value is int i)
                {
                    e.t = "i";
                    e.i = i;
                }
                else if (pair.Value is float f)
                {
                    e.t = "f";
                    e.f = f;
                }
                else
                {
                    e.t = "s";
                    e.s = (string)pair.Value;
                }
                stored[pair.Key] = e;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored));
        }
    }
}
