/*
 * Checks engine-level behaviour: toast timing, hint-pause time easing, one audio source per clip,
 * scene helper objects, editor debug keys, the native toast and date picker, recorded game events,
 * and the easing arithmetic. Time is measured in fixed steps derived from fixedTime, and Steps
 * runs whole frames until enough of those steps have passed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SystemTests {
	/// <summary>
	/// Rounding absorbs float error; for example, 1.6 / 0.02 may come out as 79.9999 and still
	/// counts as 80.
	/// </summary>
	static int fixedSteps { get { return (int)Math.Round(Time.fixedTime / Time.fixedDeltaTime); } }

	// Runs frames until n more fixed steps have run.
	static void Steps(int n) {
		// One frame can run several fixed steps, so this may overshoot n. Time must be running: at
		// time scale 0 fixedTime does not advance.
		int end = fixedSteps + n;
		while (fixedSteps < end) Engine.Frame();
	}

	[Fact]
	public void J20_ToastShowsFor80FixedStepsAndTheHintPauseEasesTimeToZeroAndBack() {
		EconomyTests.ToLevel0();
		Persistent.Toast("Saved!");
		Assert.Contains("toast: Saved!", Host.ScreenText());
		Steps(80);
		// After 80 steps the toast still shows; one step later both toast objects are hidden.
		Assert.True(Persistent.self.toast2.gameObject.activeSelf);
		Steps(1);
		Assert.False(Persistent.self.toast1.gameObject.activeSelf || Persistent.self.toast2.gameObject.activeSelf);

		// The in-game panel pauses for a hint: time eases down to 0, and back to 1 when it closes.
		Host.Click("btn_exit");
		Assert.InRange(Time.timeScale, 0.01f, 0.99f);
		Host.Frames(60);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Persistent.isPausedForHint);
		Host.Click("btn_exit");
		Assert.InRange(Time.timeScale, 0.01f, 0.99f);
		Host.Frames(60);
		Assert.Equal(1f, Time.timeScale);

		// Focus lost pauses Persistent and focus back unpauses it; time is left alone.
		Engine.ApplicationFocus(false);
		Assert.True(Persistent.paused);
		Engine.ApplicationFocus(true);
		Assert.False(Persistent.paused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J21_OneSourcePerClipPlayStopPauseByPitchChatterEngineAndFans() {
		EconomyTests.ToLevel0();
		SoundHandler sound = SoundHandler.self;
		// Only sources on SoundHandler's own object are counted.
		AudioSource[] sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.gameObject == sound.gameObject).ToArray();
		// Each non-null clip in a public SoundHandler field, plus each chatter clip, must own
		// exactly one source.
		var clips = typeof(SoundHandler).GetFields().Select(f => f.GetValue(sound) as AudioClip).Where(c => c != null).Concat(sound.chatterClips);
		Assert.Equal(clips.Count(), sources.Length);
		foreach (AudioClip clip in clips) Assert.Single(sources, s => s.clip == clip);
		AudioSource Source(AudioClip clip) { return sources.First(s => s.clip == clip); }

		Assert.True(Source(sound.clip_ButtonPress).isPlaying);
		// playClip with false stops that clip's source.
		SoundHandler.playClip(sound.clip_ButtonPress, false);
		Assert.False(Source(sound.clip_ButtonPress).isPlaying);
		SoundHandler.playChatter();
		Assert.True(Source(sound.chatterClips[0]).isPlaying);

		// Driving: the coin's clip plays and the engine's pitch rises with the wheels' turning.
		Motorcycle_Controller truck = Motorcycle_Controller.self;
		Assert.True(truck.source_engine.isPlaying);
		Assert.Equal(1f, truck.source_engine.pitch, 1);
		Host.Key(KeyCode.UpArrow, 300);
		Assert.True(Source(sound.clip_Collected).isPlaying);
		Assert.True(truck.source_engine.pitch > 1.1f);

		Host.Click("btn_exit");
		// Pausing sets every source's pitch to 0, and closing the panel after the debounce
		// restores 1.
		Assert.All(sources, s => Assert.Equal(0f, s.pitch));
		Host.Frames(12);
		Host.Click("btn_exit");
		Assert.All(sources, s => Assert.Equal(1f, s.pitch));
		Host.Frames(60);
		CFan fan = LevelDetails.objectList.OfType<CFan>().First();
		// Adding a fan starts the fans source, and removing it stops it again.
		truck.addFan(fan);
		Host.Frames(2);
		Assert.True(truck.source_fans.isPlaying);
		truck.removeFan(fan);
		Host.Frames(2);
		Assert.False(truck.source_fans.isPlaying);
	}

	[Fact]
	public void J23_SceneHelpersKeepRemoveOrHideTheirObjects() {
		// The loading scene's kept label outlives it; at the intro no level is picked and nothing played.
		GameRun.ToIntro();
		string screen = Host.ScreenText();
		// GUIText_Kept outlives the loading scene that holds LoadingScript.
		Assert.True(GameObject.Find("GUIText_Kept") != null && GameObject.Find("LoadingScript") == null);
		Assert.DoesNotContain("text editor_only", screen);
		Assert.DoesNotContain("text test_stuff", screen);
		Assert.Contains("text first_play", screen);

		// In a level: markers hidden, HideMesh done once; the tutorial board stays for the first plays.
		LevelManager.hasFinishedTutorial = true;
		Host.Click("play");
		Host.Frames(30);
		Host.Click("level_1");
		Host.Frames(120);
		screen = Host.ScreenText();
		Assert.DoesNotContain("text start_point", screen);
		Assert.DoesNotContain("text nofly_mesh", screen);
		// The HideMesh component is gone once it has done its work.
		Assert.Null(GameRun.Get<TextMesh>("nofly_mesh").GetComponent<HideMesh>());
		for (int i = 0; i < 3; i++) {
			Assert.Contains("text tutorial_board", Host.ScreenText());
			// Only another level's scene is loaded anew.
			LevelManager.LoadLevel((i + 1) % 2);
			Host.Frames(120);
		}
		// Loaded after three plays with the tutorial done, the level has no board.
		Assert.Equal(4, LevelManager.numPlays);
		Assert.DoesNotContain("text tutorial_board", Host.ScreenText());
		Moo_Intro.show();
		Host.Frames(30);
		Assert.Equal("moo_intro", MooManager.self.getCurrentMenuName());
		Assert.DoesNotContain("text first_play", Host.ScreenText());

		GameRun.ToIntro(RuntimePlatform.WindowsEditor);
		// Only the editor platform shows the editor_only text.
		Assert.Contains("text editor_only", Host.ScreenText());
	}

	[Fact]
	public void J26_EditorDebugKeys() {
		GameRun.ToIntro(RuntimePlatform.WindowsEditor);
		Host.Key(KeyCode.F8, 1);
		// F8 leaves total cash at 1000.
		Assert.Equal(1000, ScoreHandler.totalCash);
		// Console output is captured only around F9 and restored before asserting, so nothing else
		// lands in the capture.
		TextWriter console = Console.Out, log = new StringWriter();
		Console.SetOut(log);
		Host.Key(KeyCode.F9, 1);
		Console.SetOut(console);
		Assert.Contains("CCTS Car: 0", log.ToString());

		// Shift-click plays a locked level.
		LevelManager.hasFinishedTutorial = true;
		Host.Click("play");
		Host.Frames(30);
		Assert.False(UpgradeManager.isLevelUnlocked(5));
		Input.keys.Add(KeyCode.LeftShift);
		// level_6 is index 5 and still locked; holding Shift loads it anyway.
		Host.Click("level_6");
		Input.keys.Remove(KeyCode.LeftShift);
		Host.Frames(120);
		Assert.True(LevelManager.playing);
		Assert.Equal(5, LevelManager.currentLevelID);

		Motorcycle_Controller truck = Motorcycle_Controller.self;
		Host.Key(KeyCode.Alpha5, 1);
		Assert.Equal(5, truck.currentSkin);
		Host.Key(KeyCode.M, 1);
		// M puts an entry into the score list's last slot.
		Assert.Contains("$" + TT.blue("20") + " foo", Moo_ScoreDisplay.self.mooList[Moo_ScoreDisplay.SCORE_LENGTH - 1].text);
		Host.Key(KeyCode.H, 3);
		Host.Frames(30);
		Assert.True(truck.body.velocity.x > 5);
		// Each key places the truck at its matching x, within 1 unit.
		KeyCode[] jumps = { KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P };
		float[] xs = { 177.4f, 388.4f, 512.4f, 628.4f, 738.4f, 938.4f };
		for (int i = 0; i < jumps.Length; i++) {
			Host.Key(jumps[i], 3);
			Assert.InRange(truck.transform.position.x, xs[i] - 1, xs[i] + 1);
		}
		Host.Key(KeyCode.R, 1);
		Assert.True(LevelManager.loading);
		Host.Frames(120);
		Assert.True(LevelManager.playing);

		// C forces the shop available, whatever billing said.
		Host.Click("btn_exit");
		Host.Click("global_endlevel");
		Host.Frames(30);
		// After a billing failure the purchase menu shows its overpanel, and C hides it.
		IABHandler.testFail();
		Host.Click("shop");
		Host.Frames(5);
		GameObject overpanel = ((Moo_Purchase)MooManager.self.getMenu("moo_purchase")).overpanel;
		Assert.True(overpanel.activeSelf);
		Host.Key(KeyCode.C, 1);
		Assert.False(overpanel.activeSelf);

		Input.keys.Add(KeyCode.LeftShift);
		Host.Key(KeyCode.F9, 1);
		Input.keys.Remove(KeyCode.LeftShift);
		// Shift+F9 removes numLoads.
		Assert.False(PlayerPrefs.HasKey("numLoads"));
	}

	[Fact]
	public void J27_AndroidToastAndDatePicker() {
		GameRun.ToIntro();
		// Cleared so that only this call's toast is compared.
		AndroidJavaObject.toasts.Clear();
		NativeTools.doToast("Hello device");
		Assert.Equal(new[] { "Hello device" }, AndroidJavaObject.toasts);

		NativeTools.getDate();
		Assert.NotNull(AndroidJavaObject.shownDatePicker);
		// The picked month is taken as zero-based: 1 becomes the second month. The result is read
		// from a private static field by reflection.
		AndroidJavaObject.PickDate(2024, 1, 29);
		FieldInfo selected = typeof(NativeTools).GetField("selectedDate", BindingFlags.Static | BindingFlags.NonPublic);
		Assert.Equal(new DateTime(2024, 2, 29), selected.GetValue(null));
	}

	[Fact]
	public void J30_GameEventsAndAFailedPurchaseAreRecorded() {
		EconomyTests.ToFailedScreen();
		Host.Frames(12);
		Host.Click("shop");
		Host.Frames(12);
		Host.Click(IABHandler.purchase_string_02);
		string[] expected = {
			"Times Loaded: 1", "Num Plays: 1", "Level Failed: 1", "Shop: Times Opened:1",
			"Attempted Purchase: " + IABHandler.purchase_string_02,
			"Error: Purchase Failed: unpaid: " + IABHandler.purchase_string_02 + " was not paid for" };
		// Where keeps the recorded order, so the expected events must appear in this order and
		// each must appear once.
		Assert.Equal(expected, GoogleAnalytics.events.Where(e => expected.Contains(e)));
	}

	[Fact]
	public void ToastTimerAndTimeScaleEasingRules() {
		// Before Persistent wakes a toast does nothing.
		GameRun.Start();
		Host.Frames(5);
		Persistent.Toast("early");
		// Five frames in, the game is still loading, and the toast is ignored.
		Assert.False(Persistent.isToastShowing);

		// A second toast restarts the 80 steps.
		Host.Frames(120);
		Persistent.Toast("one");
		Steps(40);
		Persistent.Toast("two");
		// The second toast came 40 steps after the first; it still shows 80 steps after the second
		// one and is gone at 81, for 121 steps in all.
		Steps(80);
		Assert.True(Persistent.isToastShowing);
		Steps(1);
		Assert.False(Persistent.isToastShowing);

		// Easing: 1/20 of the way a frame, snapping within 0.05 (0.95^59 < 0.05 < 0.95^58).
		Persistent.doHintPause();
		Host.Frames(1);
		Assert.Equal(0.95f, Time.timeScale, 4);
		Host.Frames(57);
		// 0.95^58 ≈ 0.0510 is still above 0.05; the next frame gives about 0.0485 and snaps to 0.
		Assert.Equal(MathF.Pow(0.95f, 58), Time.timeScale, 3);
		Host.Frames(1);
		Assert.Equal(0f, Time.timeScale);

		// At time scale 0 no fixed steps run, so a toast waits.
		Persistent.Toast("paused");
		Host.Frames(200);
		// The timer stays at 80 through 200 frames.
		Assert.Equal(80, Persistent.toastTimer);
		Persistent.undoHintPause();
		Host.Frames(1);
		// Going up, the gap to 1 shrinks as 0.95^k; it drops under 0.05 at the 59th frame, so 1 +
		// 58 frames reach exactly 1.
		Assert.Equal(0.05f, Time.timeScale, 4);
		Host.Frames(58);
		Assert.Equal(1f, Time.timeScale);

		// On the exit screen with time at 1, nothing eases.
		Persistent.inBackScreen = true;
		Persistent.doHintPause();
		Host.Frames(5);
		Assert.Equal(1f, Time.timeScale);
	}
}
