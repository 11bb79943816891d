// Stand-in for the Unity engine: Application (paths and platform set by the host), Debug, PlayerPrefs, Resources, Screen, Input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30,
		Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		// Set by the host.
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// These are plain fields with fixed defaults until the host changes them, unlike Unity's
		/// read-only properties, which report the real platform, paths and settings.
		/// </summary>
		public static bool isEditor;
		public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
		public static string streamingAssetsPath = Path.Combine(Path.GetTempPath(), "game-streaming");
		public static string temporaryCachePath = Path.GetTempPath();
		public static string version = "1.0";
		public static string identifier = "com.game";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static bool isPlaying = true;
		internal static bool quitRequested;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Logged(string msg, string stack, LogType type) { if (logMessageReceived != null) logMessageReceived(msg, stack, type); }

		public static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			EngineLoop.Quit();
		}
		public static bool IsQuitRequested() { return quitRequested; }
		/// <summary>
		/// This stub only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		/// <summary>Every line logged, for the host and tests to read.</summary>
		public static readonly List<string> lines = new List<string>();
		public static bool echo = true;
		static void Write(LogType type, object msg, string stack = "")
		{
			string s = type + ": " + msg;
			lock (lines) lines.Add(s);
			if (echo) Console.WriteLine(s);
			Application.Logged(Convert.ToString(msg), stack, type);
		}
		public static void Log(object msg) { Write(LogType.Log, msg); }
		/// <summary>
		/// The context object is ignored here, while Unity uses it to highlight that object in the
		/// editor.
		/// </summary>
		public static void Log(object msg, Object context) { Write(LogType.Log, msg); }
		public static void LogWarning(object msg) { Write(LogType.Warning, msg); }
		public static void LogWarning(object msg, Object context) { Write(LogType.Warning, msg); }
		public static void LogError(object msg) { Write(LogType.Error, msg); }
		public static void LogError(object msg, Object context) { Write(LogType.Error, msg); }
		public static void LogException(Exception e) { Write(LogType.Exception, e, e.StackTrace); }
		/// <summary>
		/// These overloads draw nothing, unlike Unity, which draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float t) { }
	}

	/// <summary>Kept in a file under Application.persistentDataPath, one "key\ttype\tvalue" line each.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split(new[] { '\t' }, 3);
						if (p.Length < 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? (object)int.Parse(v) : p[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return values;
			}
		}
		/// <summary>
		/// Each set or delete rewrites the whole file at once, unlike Unity, which writes on Save
		/// or on quit.
		/// </summary>
		static void Set(string key, object v) { Values[key] = v; Save(); }
		static T Get<T>(string key, T def) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int def) { return Get(key, def); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float def) { return Get(key, def); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string def) { return Get(key, def); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var lines = new List<string>();
			foreach (var p in Values)
			{
				string t = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
				lines.Add(Uri.EscapeDataString(p.Key) + "\t" + t + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	/// <summary>Returns what the host registered under a path.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>A registered GameObject becomes an asset: out of the scene, its components not awoken.</summary>
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null) { go.isAsset = true; GameObject.roots.Remove(go); }
			assets[path] = asset;
		}
		public static Object Load(string path)
		{
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}
		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			if (o is GameObject && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// This stub frees nothing and returns void, unlike Unity, which returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 unless the host changes them, unlike Unity, which reports the real
		/// resolution.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		/// <summary>
		/// Only stored in this stub; it has no effect on sleep as it does in Unity.
		/// </summary>
		public static int sleepTimeout;
		public static bool fullScreen;
	}


	public static class SleepTimeout { public const int NeverSleep = -1; }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Home = 278 }

	/// <summary>Input state the host or a test sets before a frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool[] mouseButtons = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static List<Touch> touches = new List<Touch>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }
	/// <summary>The GUI event OnGUI reads: Event.current is what the host or a test sets before a frame.</summary>
	public class Event
	{
		public static Event current;
		public EventType type;
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 in this stub, unlike Unity, which reports progress in between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
