// Stand-in for the Unity engine's PlayerPrefs: ints, floats and strings kept in the JSON file that the
// environment variable PLAYERPREFS_FILE names (default playerprefs.json in the working folder), written
// on every change (so Save finds nothing left to write), read on first use and again by EngineHost.Reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string path;
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static Store Data
		{
			get
			{
				if (store == null) Reload();
				return store;
			}
		}

		internal static void Reload()
		{
			path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (string.IsNullOrEmpty(path)) path = "playerprefs.json";
			store = new Store();
			if (!File.Exists(path)) return;
			try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store(); }
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + path + " could not be read (" + e.Message + "), starting empty."); }
		}

		// Every Set has already written the file.
		public static void Save() { }

		static void Write() { File.WriteAllText(path, JsonSerializer.Serialize(Data, options)); }

		static void Drop(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Drop(key); Data.ints[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Drop(key); Data.floats[key] = value; Write(); }
		public static void SetString(string key, string value) { Drop(key); Data.strings[key] = value ?? ""; Write(); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
	}
}
