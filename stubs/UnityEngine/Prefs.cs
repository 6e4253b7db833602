// Stand-in for the Unity engine: Application, Debug, PlayerPrefs (prefs.json under persistentDataPath) and JsonUtility (System.Text.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SystemLanguage { English, Russian, Ukrainian, Belarusian }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string persistentPath = Path.Combine(Path.GetTempPath(), "game-data");
		/// <summary>Settable by the host; the directory is made when set.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(persistentPath); return persistentPath; }
			// Unlike Unity, where persistentDataPath is read-only, this stub lets the host set it
			// and drops the loaded prefs, so the next read loads prefs.json from the new
			// directory.
			set { persistentPath = value; PlayerPrefs.data = null; }
		}
		public static bool isMobilePlatform { get; set; }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get; set; } = "com.example.game";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { Console.WriteLine("CaptureScreenshot: " + filename); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Host.Errors.Add(message + ""); Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Host.Errors.Add(e.ToString()); Console.Error.WriteLine(e); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> data;
		static string PrefsFile { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }
		static Dictionary<string, string> Data
		{
			get
			{
				if (data == null)
					data = File.Exists(PrefsFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PrefsFile)) : new Dictionary<string, string>();
				return data;
			}
		}
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static string GetString(string key) { return Data.TryGetValue(key, out var v) ? v : ""; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static void Save() { File.WriteAllText(PrefsFile, JsonSerializer.Serialize(Data)); }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// Unity's JsonUtility writes only serializable fields; System.Text.Json here also writes
		/// public properties.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}
}
