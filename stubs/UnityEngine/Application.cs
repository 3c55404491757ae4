// Stands in for Unity's Application, Debug, Time, Input and PlayerPrefs. The language, network
// reachability and held keys are host settings; OpenURL and Quit are logged; PlayerPrefs live in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Application
	{
		public delegate void LogCallback (string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// This is the program's own folder, unlike Unity, which gives a per-user data folder.
		/// </summary>
		public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine (AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void OpenURL (string url) { Debug.Log ("Application.OpenURL " + url); }
		public static void Quit () { Debug.Log ("Application.Quit"); }

		internal static void Log (string message, string stackTrace, LogType type)
		{
			Console.WriteLine ("[" + type + "] " + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
			logMessageReceived?.Invoke (message, stackTrace, type);
		}

		internal static void Reset ()
		{
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			logMessageReceived = null;
			Screen.width = 1024;
			Screen.height = 768;
			Input.s_Keys.Clear ();
		}
	}

	public static class Debug
	{
		public static void Log (object message) { Application.Log (message + "", string.Empty, LogType.Log); }
		public static void LogError (object message) { Application.Log (message + "", string.Empty, LogType.Error); }
		public static void LogException (Exception exception) { Application.Log (exception.GetType ().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the ray in the editor's views.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		// The keys held, each with the frame it went down in.
		internal static Dictionary<KeyCode, int> s_Keys = new Dictionary<KeyCode, int> ();
		public static bool GetKeyDown (KeyCode key) { return s_Keys.TryGetValue (key, out int frame) && frame == Host.s_Frame; }
	}

	/// <summary>Kept in PlayerPrefs.json beside the program; read again after a Host.Reset, as on a new start.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Prefs;

		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_Prefs == null)
					s_Prefs = File.Exists (FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (FilePath)) : new Dictionary<string, string> ();
				return s_Prefs;
			}
		}

		static void Set (string key, string value)
		{
			Prefs[key] = value;
			// Every set writes the whole file at once, unlike Unity, which keeps changes in memory
			// until Save or quit.
			Save ();
		}

		public static void Save () { File.WriteAllText (FilePath, JsonSerializer.Serialize (Prefs)); }
		public static bool HasKey (string key) { return Prefs.ContainsKey (key); }
		public static void DeleteKey (string key) { Prefs.Remove (key); Save (); }
		public static void DeleteAll () { Prefs.Clear (); Save (); }
		public static void SetString (string key, string value) { Set (key, value); }
		public static string GetString (string key, string defaultValue = "") { return Prefs.TryGetValue (key, out string v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { Set (key, value.ToString ()); }
		public static int GetInt (string key, int defaultValue = 0) { return Prefs.TryGetValue (key, out string v) && int.TryParse (v, out int i) ? i : defaultValue; }

		internal static void Reset () { s_Prefs = null; }
	}
}
