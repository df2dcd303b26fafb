// Stand-in for the Unity engine's services: Time and Input (set by the player loop), Screen,
// Application, PlayerPrefs (persisted in Application.persistentDataPath), Resources (text assets
// from the build output's Resources folder, prefab templates the game registers) and Debug
// (standard error, never standard output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Both give the simulated time of the player loop, which only frame steps advance; in
		/// Unity realtimeSinceStartup is wall-clock time and timeSinceLevelLoad restarts at each
		/// level load.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
		/// <summary>
		/// timeScale is never read here, so time and deltaTime advance by the full step whatever it
		/// is set to, unlike Unity, which scales them by it.
		/// </summary>
		public static float timeScale = 1;
	}

	public enum KeyCode { None, Escape, Space, Return, Backspace, Menu }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		internal static bool button, buttonDown, buttonUp;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static float scroll;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// A key counts as held only in the frame it went down and never reports a release, unlike
		/// Unity, where GetKey stays true while the key is held and GetKeyUp is true in the frame
		/// it is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		// The player loop drives a mouse: no touches.
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool multiTouchEnabled = true;
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi { get { return 160; } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static bool isQuitting { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate = 60;
		public static void Quit() { isQuitting = true; }
		// The one scene, index 0; LoadLevel starts it again at the end of the frame (PlayerLoop).
		public static int loadedLevel { get { return 0; } }
		internal static bool levelToLoad;
		/// <summary>
		/// The index is ignored and the one scene is built again; Unity loads the scene with that
		/// build index.
		/// </summary>
		public static void LoadLevel(int index) { levelToLoad = true; }
		/// <summary>
		/// Only logs the address to standard error instead of opening it in a browser as Unity
		/// does.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string File { get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, JsonElement>();
					if (System.IO.File.Exists(File))
						values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File));
				}
				return values;
			}
		}
		internal static void Reload() { values = null; }

		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Registers the code that builds the prefab template loaded under path (built once, when
		// first loaded; templates are not in the scene).
		internal static void Register(string path, Func<GameObject> build) { builders[path] = build; templates.Remove(path); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type != typeof(TextAsset))
			{
				GameObject template;
				if (templates.TryGetValue(path, out template)) return template;
				Func<GameObject> build;
				if (builders.TryGetValue(path, out build))
				{
					Engine.buildingTemplates++;
					try { template = build(); }
					finally { Engine.buildingTemplates--; }
					templates[path] = template;
					return template;
				}
				if (type == typeof(GameObject)) return null;
			}
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			return new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			Engine.errors.Add(message == null ? "null" : message.ToString());
			Console.Error.WriteLine("Error: " + message);
		}
		public static void LogException(Exception e) { Engine.LogException(e); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}
}
