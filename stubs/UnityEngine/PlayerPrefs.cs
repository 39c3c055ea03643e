// Stand-in for the game engine's PlayerPrefs (UnityEngine 4.x API): ints, floats, strings kept in EngineHost.SaveFile (a text file) or in memory.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt (string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat (string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt (string key, int value) { values[key] = value; Save(); }
		public static void SetFloat (string key, float value) { values[key] = value; Save(); }
		public static void SetString (string key, string value) { values[key] = value; Save(); }
		public static bool HasKey (string key) { return values.ContainsKey(key); }
		public static void DeleteKey (string key) { values.Remove(key); Save(); }
		public static void DeleteAll () { values.Clear(); Save(); }

		/// One line per key: kind (i, f, s), key and value, tab-separated.
		public static void Save () {
			if (EngineHost.SaveFile == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in values) {
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string text = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : p.Value.ToString();
				lines.Add(kind + "\t" + p.Key + "\t" + text);
			}
			File.WriteAllLines(EngineHost.SaveFile, lines);
		}

		/// Replaces the values with the file's (none when there is no file).
		internal static void Load (string path) {
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				values[f[1]] = f[0] == "i" ? int.Parse(f[2], CultureInfo.InvariantCulture) : f[0] == "f" ? float.Parse(f[2], CultureInfo.InvariantCulture) : (object)f[2];
			}
		}
	}
}
