// Stand-in for the Unity engine: Application, Screen, PlayerPrefs (kept in a JSON file) and UnityEngine.Random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed in this stub, while Unity's Screen reports the size of the actual
        /// window or display.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    // Saved to $UNITY_PLAYERPREFS, else <AppContext.BaseDirectory>/PlayerPrefs.json, on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_Path;

        static string FilePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json") : env;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values == null || path != s_Path)
                {
                    s_Path = path;
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        try
                        {
                            s_Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
                        }
                    }
                }
                return s_Values;
            }
        }

        public static void SetString(string key, string value)
        {
            // Every change is written to the file at once in this stub, while Unity keeps
            // PlayerPrefs changes in memory until Save is called or the application quits.
            Values[key] = value ?? "";
            Save();
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            string path = FilePath;
            Dictionary<string, string> values = Values;
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        // max excluded.
        public static int Range(int min, int max)
        {
            return max > min ? s_Random.Next(min, max) : min;
        }

        // max included.
        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                        return v;
                }
            }
        }
    }
}
