// Stand-in of the Unity engine's PlayerPrefs: a plain key/value text file, one "key<TAB>i|s<TAB>value"
// line a key, at the path in PLAYERPREFS_PATH (default ~/.playerprefs.txt). Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedPath;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.txt");
                return path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedPath == path) return values;
                values = new Dictionary<string, object>();
                loadedPath = path;
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string value = parts[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
                        values[parts[0]] = parts[1] == "i" ? (object)int.Parse(value) : value;
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string value = pair.Value.ToString().Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
                lines.Add(pair.Key + "\t" + (pair.Value is int ? "i" : "s") + "\t" + value);
            }
            File.WriteAllLines(loadedPath, lines);
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        /// <summary>
        /// Each set, and DeleteAll, rewrites the whole file at once; Unity keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }

        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
