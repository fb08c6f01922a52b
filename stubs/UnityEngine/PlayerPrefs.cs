// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values = new Dictionary<string, string>();
        static string FilePath => Application.persistentDataPath == null ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static void Load()
        {
            _values = new Dictionary<string, string>();
            try
            {
                if (FilePath != null && File.Exists(FilePath))
                    _values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? _values;
            }
            catch (JsonException) { }
        }

        public static void Save()
        {
            if (FilePath == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }

        /// <summary>
        /// Every set writes the whole file at once, unlike Unity, which writes only on Save or when
        /// the application quits.
        /// </summary>
        static void Set(string key, string value) { _values[key] = value; Save(); }
        static string Get(string key, char kind) => _values.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(Inv));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, Inv) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void DeleteAll() { _values.Clear(); Save(); }
    }
}
