// Stand-in for the Unity engine's PlayerPrefs: named strings kept in one plain file, so that they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>The file that holds the preferences (tests point it elsewhere first thing).</summary>
		public static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "prefs");

		static Dictionary<string, string> _prefs;
		static string _readFrom;

		/// <summary>The preferences as the file holds them, read again when the file changes or the engine restarts.</summary>
		static Dictionary<string, string> Prefs
		{
			get {
				if (_prefs == null || _readFrom != file) {
					_readFrom = file;
					_prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return _prefs;
			}
		}

		internal static void Reset() { _prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out string value) ? value : defaultValue; }
		public static void SetString(string key, string value) { Prefs[key] = value; }

		/// <summary>Writes the preferences to the file.</summary>
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
