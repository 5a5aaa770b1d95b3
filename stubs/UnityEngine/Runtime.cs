// Stands in for the Unity engine (UnityEngine.dll), which can't run here: time, input, screen,
// application, scenes, resources, PlayerPrefs and the log. The host sets input and platform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time, deltaTime, fixedTime, timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen {
		public static int width = 800, height = 480;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static void LoadLevel(int index) { Engine.LoadScene(index, false); }
		public static void LoadLevelAdditive(int index) { Engine.LoadScene(index, true); }
		/// <summary>
		/// The level loads at once, before this returns, where Unity loads it over later frames.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { Engine.LoadScene(index, true); return new AsyncOperation(); }
		public static void OpenURL(string url) { Engine.openedURLs.Add(url); Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.quit = true; PlayerPrefs.Save(); Console.WriteLine("Application.Quit"); }
	}

	public static class Resources {
		/// <summary>
		/// The type is ignored, so an asset of another type is returned where Unity would give
		/// null.
		/// </summary>
		public static Object Load(string path, Type type) { return Engine.LoadResource(path); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class RenderSettings {
		public static bool fog;
	}

	/// <summary>Saved in the file that the PLAYERPREFS variable names (playerprefs.txt by default): read at first use, written by Save.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }
		static Dictionary<string, string> all {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}
		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return HasKey(key) && int.TryParse(all[key], out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return HasKey(key) && float.TryParse(all[key], NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue) { return HasKey(key) ? all[key] : defaultValue; }
		public static void SetInt(string key, int value) { all[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { all[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		/// <summary>
		/// Line breaks become spaces so each pair stays on one line of the file; Unity stores the
		/// string as given.
		/// </summary>
		public static void SetString(string key, string value) { all[key] = value.Replace("\n", " "); }
		public static void DeleteAll() { all.Clear(); }
		public static void Save() { File.WriteAllLines(path, all.Select(p => p.Key + "\t" + p.Value)); }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }
	public class Event {
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
	}

	/// <summary>Input that the host sets frame by frame: held keys, the mouse and the touches.</summary>
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool[] mouseButtons = new bool[3];
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		static bool[] lastMouse = new bool[3];
		static Vector3 lastMousePosition;

		public static int touchCount { get { return touches.Length; } }
		internal static IEnumerable<KeyCode> pressedThisFrame { get { return keys.Where(k => !lastKeys.Contains(k)).ToArray(); } }
		internal static void EndFrame() {
			lastKeys = new HashSet<KeyCode>(keys);
			lastMouse = (bool[])mouseButtons.Clone();
			lastMousePosition = mousePosition;
		}

		static KeyCode Parse(string name) {
			switch (name) {
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left alt": return KeyCode.LeftAlt;
			}
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
		}
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseButtons[button] && !lastMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseButtons[button] && lastMouse[button]; }
		/// <summary>
		/// Only Jump and Fire2 are known, and any other name gives false, where Unity reads the
		/// project's input settings and throws for a name not set up there.
		/// </summary>
		public static bool GetButton(string name) {
			if (name == "Jump") return GetKey(KeyCode.Space);
			if (name == "Fire2") return mouseButtons[1] || GetKey(KeyCode.LeftAlt) || GetKey(KeyCode.RightAlt);
			return false;
		}
		public static float GetAxisRaw(string name) {
			switch (name) {
				case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
				case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
				case "Mouse X": return (mousePosition.x - lastMousePosition.x) * 0.1f;
				case "Mouse Y": return (mousePosition.y - lastMousePosition.y) * 0.1f;
			}
			return 0;
		}
		/// <summary>
		/// There is no smoothing: the keyboard axes jump straight between -1, 0 and 1, where
		/// Unity's GetAxis moves toward them over time.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }
	}
}
