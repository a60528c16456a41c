// Stand-in for the engine's runtime services: Time, Screen, Input (set by the player),
// Application (LoadLevel hands the scene to the player), PlayerPrefs (a file in
// persistentDataPath), Resources (text from any Resources folder under dataPath, or objects the
// player registered), Debug (standard output) and the OnGUI layout buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta * timeScale; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static bool inFixed;
		static float frameDelta;

		internal static void Advance(float dt)
		{
			frameDelta = dt;
			frameCount++;
			time += dt * timeScale;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			frameDelta = 0f;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	/// <summary>Pointer, buttons and keys; the player sets them between frames.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static bool GetMouseButton(int b) { return held[b]; }
		public static bool GetMouseButtonDown(int b) { return down[b]; }
		public static bool GetMouseButtonUp(int b) { return up[b]; }
		/// <summary>A pressed pointer is one finger (till the frame it lifts), as on the touch devices the game is made for.</summary>
		public static int touchCount { get { return held[0] || up[0] ? 1 : 0; } }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }

		public static void SetButton(int b, bool pressed)
		{
			if (pressed && !held[b]) down[b] = true;
			if (!pressed && held[b]) up[b] = true;
			held[b] = pressed;
		}

		/// <summary>Holds the key down for the next frame.</summary>
		public static void PressKey(KeyCode k) { keys.Add(k); }

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) down[i] = up[i] = false;
			keys.Clear();
		}

		internal static void Reset()
		{
			for (int i = 0; i < 3; i++) held[i] = down[i] = up[i] = false;
			keys.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string dataPath = Path.Combine(Environment.CurrentDirectory, "Assets");
		static string persistent = Path.Combine(Environment.CurrentDirectory, "persistent");
		/// <summary>The folder of saved data; as on a device, it exists whenever it is asked for.</summary>
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static List<string> openedUrls = new List<string>();

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.SceneNames.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.RequestLoad(Engine.SceneNames[index]);
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

	}

	/// <summary>Kept in PlayerPrefs.json in persistentDataPath; every change is written at once.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values));
		}

		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static int GetInt(string key, int def) { int r; return int.TryParse(Get(key), out r) ? r : def; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float def) { float r; return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : def; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key, string def) { return Get(key) ?? def; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static void SetInt(string key, int v) { Values[key] = v.ToString(); Write(); }
		public static void SetFloat(string key, float v) { Values[key] = v.ToString("R", System.Globalization.CultureInfo.InvariantCulture); Write(); }
		public static void SetString(string key, string v) { Values[key] = v ?? ""; Write(); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Makes an object loadable by that path (the player registers its templates).</summary>
		public static void Register(string path, Object obj) { registered[path] = obj; }

		public static void ClearRegistered() { registered.Clear(); }

		public static Object Load(string path)
		{
			Object o;
			if (registered.TryGetValue(path, out o)) return o;
			// only Resources folders are searched: a rooted path finds nothing
			if (Path.IsPathRooted(path) || !Directory.Exists(Application.dataPath)) return null;
			foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
			{
				string baseName = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
				string folder = Path.GetDirectoryName(baseName);
				if (!Directory.Exists(folder)) continue;
				string file = Directory.GetFiles(folder, Path.GetFileName(baseName) + ".*").FirstOrDefault();
				if (file == null) continue;
				byte[] bytes = File.ReadAllBytes(file);
				// the text is decoded as the engine imports it: a byte order mark is read, not kept
				return new TextAsset { name = Path.GetFileName(path), bytes = bytes, text = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true).ReadToEnd() };
			}
			return null;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
	}

	public static class Debug
	{
		/// <summary>Every line logged, for the player and the tests to read.</summary>
		public static readonly List<string> lines = new List<string>();

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			lock (lines) lines.Add(line);
			Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void Break() { Write("", "Debug.Break"); }
	}

	public class GUILayoutOption { }

	/// <summary>OnGUI layout: nothing is drawn; Button returns true for the label the player presses.</summary>
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			if (Engine.GuiPress == null || Engine.GuiPress != text) return false;
			Engine.GuiPress = null;
			return true;
		}

		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
	}
}
