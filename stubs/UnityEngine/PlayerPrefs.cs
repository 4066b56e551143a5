// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json under
// Application.persistentDataPath (the folder named by the setting GAME_DATA_DIR); Save writes the file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		internal static void Reset() => store = null;

		static Store S()
		{
			if (store != null) return store;
			try { store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
			catch (JsonException e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
			return store ??= new Store();
		}
		static void Drop(string key) { var s = S(); s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }

		public static void SetInt(string key, int value) { Drop(key); S().ints[key] = value; }
		public static void SetFloat(string key, float value) { Drop(key); S().floats[key] = value; }
		public static void SetString(string key, string value) { Drop(key); S().strings[key] = value; }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => S().ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => S().floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => S().strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) { var s = S(); return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
		public static void DeleteKey(string key) => Drop(key);
		public static void DeleteAll() => store = new Store();
		/// <summary>
		/// Nothing else here writes the file, unlike Unity, which also saves PlayerPrefs by itself
		/// when the application quits.
		/// </summary>
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(S(), new JsonSerializerOptions { WriteIndented = true }));
	}
}
