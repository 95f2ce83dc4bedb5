// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs kept in a file in the data folder
// (one "type key value" line each, escaped), written on every change and on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.dataFolder, "playerprefs.txt"); } }

        static Dictionary<string, (char, string)> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, (char, string)>();
                    if (File.Exists(loadedFrom))
                        foreach (var line in File.ReadAllLines(loadedFrom))
                        {
                            var p = line.Split(' ');
                            if (p.Length == 3) values[Uri.UnescapeDataString(p[1])] = (p[0][0], Uri.UnescapeDataString(p[2]));
                        }
                }
                return values;
            }
        }

        static string Get(string key, char type)
        {
            lock (typeof(PlayerPrefs)) return Values.TryGetValue(key, out var v) && v.Item1 == type ? v.Item2 : null;
        }

        static void Set(string key, char type, string value)
        {
            // Unity keeps changes in memory until Save or quitting, but here every Set rewrites
            // the whole file at once.
            lock (typeof(PlayerPrefs)) { Values[key] = (type, value); Save(); }
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key, int defaultValue) { var s = Get(key, 'i'); return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue) { var s = Get(key, 'f'); return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                var lines = new List<string>();
                foreach (var kv in Values) lines.Add(kv.Value.Item1 + " " + Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(kv.Value.Item2));
                File.WriteAllLines(FilePath, lines);
            }
        }
    }
}
