// Stand-in for the engine's PlayerPrefs: int, float and string values by key, kept in a JSON file the host names.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Data
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>
		/// Names the file and loads it at once; a missing file holds nothing.
		/// </summary>
		internal static void SetFilePath(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path))
				return;
			Data d = JsonSerializer.Deserialize<Data>(File.ReadAllText(path));
			foreach (var kv in d.Ints)
				values[kv.Key] = kv.Value;
			foreach (var kv in d.Floats)
				values[kv.Key] = kv.Value;
			foreach (var kv in d.Strings)
				values[kv.Key] = kv.Value;
		}

		internal static void Reset()
		{
			values.Clear();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>
		/// Writes every value to the host's file (nothing when the host named none).
		/// </summary>
		public static void Save()
		{
			if (file == null)
				return;
			Data d = new Data();
			foreach (var kv in values)
			{
				if (kv.Value is int)
					d.Ints[kv.Key] = (int)kv.Value;
				else if (kv.Value is float)
					d.Floats[kv.Key] = (float)kv.Value;
				else
					d.Strings[kv.Key] = (string)kv.Value;
			}
			File.WriteAllText(file, JsonSerializer.Serialize(d));
		}
	}
}
