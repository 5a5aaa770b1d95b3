using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a fresh game through the host: every static of the game, the engine stand-in and the
/// plugins is put back first, and PlayerPrefs get a file of their own.
/// </summary>
public static class GameRun {
	public static string prefs;

	public static void Start(RuntimePlatform platform = RuntimePlatform.Android, bool keepPrefs = false) {
		foreach (Assembly a in new[] { typeof(Persistent).Assembly, typeof(Engine).Assembly, typeof(GoogleIAB).Assembly }) ResetStatics(a);
		if (!keepPrefs || prefs == null) prefs = Path.GetTempFileName();
		Host.Start(platform, prefs);
	}

	/// <summary>Starts and runs until the intro menu shows.</summary>
	public static void ToIntro(RuntimePlatform platform = RuntimePlatform.Android, bool keepPrefs = false) {
		Start(platform, keepPrefs);
		Host.Frames(120);
	}

	/// <summary>From the intro through the level select into level n (0-based), until it plays.</summary>
	public static void ToLevel(int level, RuntimePlatform platform = RuntimePlatform.Android) {
		ToIntro(platform);
		Host.Click("play");
		Host.Frames(5);
		LevelManager.LoadLevel(level);
		Host.Frames(120);
		Assert.True(LevelManager.playing);
	}

	static void ResetStatics(Assembly assembly) {
		foreach (Type t in assembly.GetTypes()) {
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			if (t.TypeInitializer == null) continue;
			// A type initializer runs again only when called directly.
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, typeof(GameRun).Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}
	}

	/// <summary>The named object's component, active or not.</summary>
	public static T Get<T>(string name) where T : Component { return Engine.allObjects.First(o => o.name == name && o.GetComponent<T>() != null).GetComponent<T>(); }
}
