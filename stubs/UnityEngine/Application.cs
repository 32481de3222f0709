// Stands in for Unity's player services (UnityEngine): Application, Time, Screen, Input, Debug,
// PlayerPrefs, SystemInfo, Random and Gizmos, which can't be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine {
	public enum SystemLanguage {
		Danish,
		English,
		Finnish,
		French,
		German,
		Norwegian,
		Spanish,
		Swedish,
		Unknown
	}

	/// <summary>
	/// Lacks Unity's Assert member, so Warning, Log and Exception carry smaller numbers here than
	/// in Unity, where Assert sits between Error and Warning.
	/// </summary>
	public enum LogType {
		Error,
		Warning,
		Log,
		Exception
	}

	public static class Application {
		/// <summary>False gives edit mode: only [ExecuteInEditMode] scripts run.</summary>
		public static bool isPlaying = true;
		public static SystemLanguage systemLanguage = LanguageOf(Environment.GetEnvironmentVariable("LANG"));

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logCallback;

		/// <summary>The language of a locale such as "sv_SE.UTF-8".</summary>
		public static SystemLanguage LanguageOf(string locale) {
			string code = string.IsNullOrEmpty(locale) ? string.Empty : locale.Split('_', '.', '-')[0].ToLowerInvariant();
			switch (code) {
				case "da": return SystemLanguage.Danish;
				case "en": return SystemLanguage.English;
				case "fi": return SystemLanguage.Finnish;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "nb":
				case "nn":
				case "no": return SystemLanguage.Norwegian;
				case "es": return SystemLanguage.Spanish;
				case "sv": return SystemLanguage.Swedish;
				default: return SystemLanguage.Unknown;
			}
		}

		public static void RegisterLogCallback(LogCallback handler) {
			logCallback = handler;
		}

		internal static void Log(string condition, string stackTrace, LogType type) {
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition + (string.IsNullOrEmpty(stackTrace) ? string.Empty : "\n" + stackTrace));
			if (logCallback != null) logCallback(condition, stackTrace, type);
		}

		/// <summary>Loads the registered scene at the end of this frame.</summary>
		public static void LoadLevel(string name) {
			Engine.RequestLoad(name);
		}

		public static void Quit() {
			Engine.quitRequested = true;
		}

		/// <summary>
		/// Only prints the URL, where Unity hands it to the system to open in a browser or app.
		/// </summary>
		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float fixedTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1920 by 1080, where Unity reports the actual screen or window size.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public enum KeyCode {
		Escape
	}

	/// <summary>Input state is set by the host between frames; the Down and Up edges last one frame.</summary>
	public static class Input {
		static HashSet<string> keys = new HashSet<string>();
		static HashSet<string> previousKeys = new HashSet<string>();
		static bool[] mouse = new bool[3];
		static bool[] previousMouse = new bool[3];
		public static int touchCount;
		public static bool touchSupported = true;

		public static bool GetKey(string name) {
			return keys.Contains(name.ToLowerInvariant());
		}

		public static bool GetKeyDown(KeyCode key) {
			string name = key.ToString().ToLowerInvariant();
			return keys.Contains(name) && !previousKeys.Contains(name);
		}

		public static bool GetMouseButton(int button) {
			return mouse[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return mouse[button] && !previousMouse[button];
		}

		public static bool GetMouseButtonUp(int button) {
			return !mouse[button] && previousMouse[button];
		}

		public static void SetKey(string name, bool down) {
			if (down) keys.Add(name.ToLowerInvariant());
			else keys.Remove(name.ToLowerInvariant());
		}

		public static void SetMouseButton(int button, bool down) {
			mouse[button] = down;
		}

		internal static void EndFrame() {
			previousKeys = new HashSet<string>(keys);
			Array.Copy(mouse, previousMouse, mouse.Length);
		}

		internal static void Clear() {
			keys.Clear();
			previousKeys.Clear();
			Array.Clear(mouse, 0, mouse.Length);
			Array.Clear(previousMouse, 0, previousMouse.Length);
			touchCount = 0;
		}
	}

	public static class Debug {
		/// <summary>Set by the host: true in the editor and in development builds.</summary>
		public static bool isDebugBuild;

		public static void Log(object message) {
			Application.Log("" + message, string.Empty, LogType.Log);
		}

		/// <summary>
		/// The context object is dropped, where Unity uses it to select that object when the
		/// message is clicked in the editor's Console.
		/// </summary>
		public static void Log(object message, Object context) {
			Log(message);
		}

		public static void LogWarning(object message) {
			Application.Log("" + message, string.Empty, LogType.Warning);
		}

		public static void LogError(object message) {
			Application.Log("" + message, string.Empty, LogType.Error);
		}

		public static void LogException(Exception exception) {
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
		}
	}

	/// <summary>Kept in a JSON file that outlives the run; written on Save.</summary>
	public static class PlayerPrefs {
		class Store {
			public Dictionary<string, string> strings = new Dictionary<string, string>();
			public Dictionary<string, int> ints = new Dictionary<string, int>();
		}

		static string _file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ski-race", "playerprefs.json");
		static Store store;

		public static string file {
			set {
				_file = value;
				store = null;
			}
		}

		static Store Values {
			get {
				if (store == null) store = File.Exists(_file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(_file)) : new Store();
				return store;
			}
		}

		public static string GetString(string key, string defaultValue = "") {
			string value;
			return Values.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			Values.ints.Remove(key);
			Values.strings[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int value;
			return Values.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Values.strings.Remove(key);
			Values.ints[key] = value;
		}

		public static void DeleteKey(string key) {
			Values.strings.Remove(key);
			Values.ints.Remove(key);
		}

		public static void DeleteAll() {
			store = new Store();
		}

		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file)));
			File.WriteAllText(_file, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}

	public static class SystemInfo {
		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription; }
		}

		public static string deviceModel {
			// Gives the host's machine name, where Unity gives the device's model.
			get { return Environment.MachineName; }
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static float value {
			// NextDouble never reaches 1, where Unity's value can return both 0 and 1.
			get { return (float)random.NextDouble(); }
		}

		/// <summary>The upper bound is excluded, as in Unity's integer Range.</summary>
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}
	}

	/// <summary>Editor drawing: nothing to draw here.</summary>
	public static class Gizmos {
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) {
		}

		public static void DrawLine(Vector3 from, Vector3 to) {
		}
	}
}
