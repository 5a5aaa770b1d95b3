// The start: plays the engine's part. It registers the scenes, loads scene 0 and runs frames,
// reading one command a line from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Host {
	/// <summary>
	/// Sets the platform first so that scripts asking for it while the scenes are built already see
	/// it; PLAYERPREFS is set only when a prefs file was given.
	/// </summary>
	public static void Start(RuntimePlatform platform, string prefsFile) {
		Application.platform = platform;
		if (prefsFile != null) Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
		Scenes.Register();
		Application.LoadLevel(0);
	}

	public static void Frames(int n) {
		// Stops early once Engine.quit is set, so a quit partway through skips the remaining
		// frames.
		for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
	}

	/// <summary>The screen point of an object as the GUI camera sees it.</summary>
	static Vector3 ScreenPoint(Vector3 world) {
		Camera cam = MooCam.cam;
		Vector3 d = world - cam.transform.position;
		// Maps world units to pixels. For example, a 600-pixel-high screen with an orthographic
		// size of 5 gives 60 pixels per unit, so an object 2 units right of the camera lands at
		// width/2 + 120.
		float perUnit = Screen.height / 2f / cam.orthographicSize;
		return new Vector3(Screen.width / 2f + Vector3.Dot(d, cam.transform.right) * perUnit, Screen.height / 2f + Vector3.Dot(d, cam.transform.up) * perUnit, 0);
	}

	/// <summary>Presses and releases the named active button as a finger (or, on a desktop, the mouse) would.</summary>
	public static bool Click(string name) {
		// Takes the first match in Engine.allObjects order and skips objects that are inactive or
		// lack a MooClick.
		GameObject button = Engine.allObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<MooClick>() != null);
		if (button == null) { Console.WriteLine("no active button " + name); return false; }
		// Aims at the centre of the button's collider bounds.
		Vector3 at = ScreenPoint(button.GetComponent<Collider>().bounds.center);
		// On mobile the finger goes down for one frame and up the next. The touches are then
		// cleared, and one more frame runs with no finger.
		if (Persistent.isMobile()) {
			Touches(at, TouchPhase.Began, 1);
			Touches(at, TouchPhase.Ended, 1);
			Input.touches = new Touch[0];
			Frames(1);
		} else {
			// The mouse button is held for exactly one frame, then released for one frame.
			Input.mousePosition = at;
			Input.mouseButtons[0] = true;
			Frames(1);
			Input.mouseButtons[0] = false;
			Frames(1);
		}
		return true;
	}

	public static void Touches(Vector3 at, TouchPhase phase, int frames) {
		// Replaces every touch with a single finger 0, so any fingers added by "hold touch" are
		// dropped.
		Input.touches = new[] { new Touch { fingerId = 0, position = at, phase = phase } };
		Frames(frames);
	}

	public static void Key(KeyCode key, int frames) {
		// Holds the key for the given number of frames, then runs one frame with it up so that the
		// release is seen.
		Input.keys.Add(key);
		Frames(frames);
		Input.keys.Remove(key);
		Frames(1);
	}

	static IEnumerable<string> Texts() {
		foreach (GameObject go in Engine.allObjects.Where(o => o.activeInHierarchy)) {
			TextMesh mesh = go.GetComponent<TextMesh>();
			GUIText text = go.GetComponent<GUIText>();
			// A TextMesh counts only while its MeshRenderer is enabled; otherwise an enabled
			// GUIText is used. Objects with neither are skipped.
			string s = mesh != null && go.GetComponent<MeshRenderer>().enabled ? mesh.text : text != null && text.enabled ? text.text : null;
			if (!string.IsNullOrEmpty(s)) yield return go.name + ": " + s;
		}
	}

	public static string ScreenText() {
		List<string> lines = new List<string>();
		lines.Add("menu: " + (MooManager.self != null ? MooManager.self.getCurrentMenuName() : "") + (Persistent.inBackScreen ? " (exit screen)" : ""));
		// The star list fills when the main scene loads the saved data.
		lines.Add("cash: " + ScoreHandler.totalCash + "  stars: " + (UpgradeManager.starList.Count > 0 ? UpgradeManager.totalStars.ToString() : "-"));
		// Shows the level id while playing, "loading" while loading, and "none" otherwise.
		lines.Add("level: " + (LevelManager.playing ? LevelManager.currentLevelID.ToString() : LevelManager.loading ? "loading" : "none"));
		if (Motorcycle_Controller.self != null)
			lines.Add("truck: at " + Motorcycle_Controller.self.transform.position + " speed " + Motorcycle_Controller.self.body.velocity.magnitude.ToString("0.0"));
		if (Persistent.isToastShowing && Persistent.lastToastText != "") lines.Add("toast: " + Persistent.lastToastText);
		lines.AddRange(Texts().Select(t => "text " + t));
		// Lists adverts only once their renderer is on.
		foreach (GameObject go in Engine.allObjects.Where(o => o.activeInHierarchy && o.GetComponent<MooAdvertButton>() != null && o.GetComponent<Renderer>().enabled))
			lines.Add("advert " + go.name + ": " + go.GetComponent<Renderer>().material.mainTexture.width + "x" + go.GetComponent<Renderer>().material.mainTexture.height + " image");
		return string.Join("\n", lines);
	}

	static void Main(string[] args) {
		RuntimePlatform platform = RuntimePlatform.Android;
		string prefs = null;
		// Arguments are read in name-value pairs, and a trailing unpaired argument is ignored. The
		// platform defaults to Android.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--platform") platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			if (args[i] == "--prefs") prefs = args[i + 1];
		}
		Start(platform, prefs);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// Reads an optional count. For example, "frames 30" runs 30 frames, and "frames" alone
			// runs 1.
			int Count(int index, int fallback) { return w.Length > index ? int.Parse(w[index]) : fallback; }
			KeyCode KeyAt(int index) { return (KeyCode)Enum.Parse(typeof(KeyCode), w[index], true); }
			Vector3 PointAt(int index) { return new Vector3(float.Parse(w[index]), float.Parse(w[index + 1]), 0); }
			switch (w[0]) {
				case "frames": Frames(Count(1, 1)); break;
				case "click": Click(w[1]); break;
				case "key": Key(KeyAt(1), Count(2, 1)); break;
				// Holds a stationary finger at x y for n frames, then lifts it for one frame.
				case "touch": Touches(PointAt(1), TouchPhase.Stationary, Count(3, 1)); Input.touches = new Touch[0]; Frames(1); break;
				// A key or a finger stays down across other commands until released.
				case "hold":
					// Each new finger takes the current touch count as its id, so successive holds
					// get ids 0, 1, 2 and so on.
					if (w[1] == "touch") Input.touches = Input.touches.Append(new Touch { fingerId = Input.touches.Length, position = PointAt(2), phase = TouchPhase.Stationary }).ToArray();
					else Input.keys.Add(KeyAt(1));
					break;
				case "release":
					// Lifts every held finger at once.
					if (w[1] == "touch") Input.touches = new Touch[0];
					else Input.keys.Remove(KeyAt(1));
					break;
				// Any word other than "on" reports focus lost.
				case "focus": Engine.ApplicationFocus(w[1] == "on"); break;
				case "screen": Console.WriteLine("== screen\n" + ScreenText() + "\n=="); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command " + w[0]); break;
			}
		}
		// Reaching the end of input without a quit command still quits the application.
		if (!Engine.quit) Application.Quit();
	}
}
