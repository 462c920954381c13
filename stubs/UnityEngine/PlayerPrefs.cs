// Stand-in for the Unity engine: PlayerPrefs, kept in the file named by env UNITY_PLAYERPREFS, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values are stored with a type letter in front: i (int), s (string).
		static Dictionary<string, string> values;
		static string path;

		static PlayerPrefs() => Load();

		internal static void Load()
		{
			path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity_playerprefs.json");
			string text = File.Exists(path) ? File.ReadAllText(path) : "";
			values = text.Trim().Length > 0
				? JsonSerializer.Deserialize<Dictionary<string, string>>(text)
				: new Dictionary<string, string>();
		}

		static void Set(string key, string value)
		{
			values[key] = value;
			// Each Set and DeleteAll rewrites the whole JSON file at once, where Unity keeps
			// changes in memory until PlayerPrefs.Save or quit.
			Write();
		}

		static string Get(string key, char type) =>
			values.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;

		public static void SetInt(string key, int value) => Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static void SetString(string key, string value) => Set(key, "s" + value);
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll()
		{
			values.Clear();
			Write();
		}
		static void Write() => File.WriteAllText(path, JsonSerializer.Serialize(values));
	}
}
