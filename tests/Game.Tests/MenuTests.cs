/*
 * Plays the game through a simulated host and checks menu behaviour: one menu active at a time,
 * back chains through lastOpenedBy, message box callbacks, level buttons and result screens, the
 * in-game panel, banner and interstitial ads, menu tweening, star unlock thresholds and click
 * debouncing. The helpers build on each other. Intro starts a game. Level0 goes from Intro into
 * level 0. Skip ends a running level on the failed screen. Reloads wraps an action that must start
 * a reload and waits until play resumes. Every test begins through GameRun.Start, ToIntro or
 * ToLevel, either directly or through these helpers, before touching the static managers and
 * PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
	static MooManager M { get { return MooManager.self; } }
	static string Menu { get { return M.getCurrentMenuName(); } }
	/// <summary>
	/// Looks the message box up by object name on each access, so it always reads whatever instance
	/// is live at that moment.
	/// </summary>
	static Moo_MessageBox Box { get { return GameRun.Get<Moo_MessageBox>("moo_messagebox"); } }

	/// <summary>A fresh game with the tutorial done, at the intro.</summary>
	static void Intro(RuntimePlatform platform = RuntimePlatform.Android) {
		GameRun.Start(platform);
		// The flag is stored right after start and before any frame runs. The 120 frames then
		// cover loading up to the intro: J1 still sees the loading scene at 40 frames and the
		// intro by 120.
		PlayerPrefs.SetInt("hasFinishedTutorial", 1);
		Host.Frames(120);
	}

	/// <summary>From a fresh game through the level select's first button into level 0.</summary>
	static void Level0(RuntimePlatform platform = RuntimePlatform.Android) {
		Intro(platform);
		Host.Click("play");
		// Level buttons count from 1 while level IDs count from 0, so level_1 loads level 0 (J4
		// shows level_3 giving currentLevelID 2).
		Host.Click("level_1");
		Host.Frames(120);
		Assert.True(LevelManager.playing);
	}

	/// <summary>The in-game panel's skip button: the level ends as a crash. (A button's debounce
	/// counts down only while it shows, hence the waits.)</summary>
	static void Skip() {
		Assert.True(Host.Click("btn_exit"));
		Host.Frames(10);
		Assert.True(Host.Click("global_endlevel"));
		Host.Frames(10);
		Assert.Equal("moo_levelfailed", Menu);
	}

	static void Reloads(System.Action act) {
		act();
		// This is checked straight after the action with no frame in between, so the action itself
		// must start the load; the 120 frames that follow are enough for it to finish.
		Assert.True(LevelManager.loading);
		Host.Frames(120);
		Assert.True(LevelManager.playing);
	}

	/// <summary>Where the GUI camera shows the named object's collider on screen.</summary>
	static Vector3 ScreenAt(string name, float dx = 0) {
		// Projects the collider's centre orthographically. The offset from the camera is dotted
		// with the camera's right and up axes to get world units. These are scaled by pixels per
		// unit, which is half the screen height over orthographicSize. For example, a 600-pixel
		// height and size 5 give 60 px per unit, so dx = 0.8 lands 48 px right of the centre. dx
		// moves the point sideways to place a press outside the collider.
		Camera cam = MooCam.cam;
		Vector3 d = GameRun.Get<Collider>(name).bounds.center + new Vector3(dx, 0, 0) - cam.transform.position;
		float perUnit = Screen.height / 2f / cam.orthographicSize;
		return new Vector3(Screen.width / 2f + Vector3.Dot(d, cam.transform.right) * perUnit, Screen.height / 2f + Vector3.Dot(d, cam.transform.up) * perUnit, 0);
	}

	/// <summary>
	/// Counts only the manager's direct children that are active and carry a MooMenu, which is how
	/// the tests check that a single menu is up.
	/// </summary>
	static int ActiveMenus() { return M.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.GetComponent<MooMenu>() != null); }

	[Fact]
	public void J2_OneMenuAtATimeWithBackChainAndBoxCallbacks() {
		GameRun.ToIntro();
		MooMenu intro = M.currentMenu;
		// Switching is immediate: in the same call the new menu is popping_up, and the old one is
		// state_down and deactivated. One frame later the new menu reaches state_up.
		MooManager.show("moo_shop");
		MooMenu shop = M.currentMenu;
		Assert.Equal(MooMenu.stateType.popping_up, shop.state);
		Assert.Equal(MooMenu.stateType.state_down, intro.state);
		Assert.False(intro.gameObject.activeSelf);
		Host.Frames(1);
		Assert.Equal(MooMenu.stateType.state_up, shop.state);
		Assert.Equal(1, ActiveMenus());
		// With no opener given, showMenu records the current menu's name as the new menu's
		// lastOpenedBy. showLastMenu then walks the chain back: levelpassed_last to shop to intro.
		M.showMenu("moo_levelpassed_last");
		Assert.Equal("moo_shop", M.currentMenu.lastOpenedBy);
		M.showLastMenu();
		Assert.Equal("moo_shop", Menu);
		Assert.Equal("moo_intro", shop.lastOpenedBy);
		M.showLastMenu();
		Assert.Equal("moo_intro", Menu);

		List<string> said = new List<string>();
		// The third argument is the "no" callback and the fourth is the "yes" callback. Clicking
		// yes records only "yes".
		M.messageBoxYesNo("Sure?", "Really?", () => said.Add("no"), () => said.Add("yes"));
		Host.Frames(1);
		Assert.Equal("Sure?", Box.titleMesh.text);
		Assert.False(GameRun.Get<MooButton>("ok").gameObject.activeSelf);
		Assert.True(Host.Click("yes"));
		Assert.Equal(new[] { "yes" }, said);
		Host.Frames(1);
		// After an answer the box stays current but is down, and no menu is active, so answering
		// does not bring the intro back.
		Assert.Equal(MooMenu.stateType.state_down, M.currentMenu.state);
		Assert.Equal(0, ActiveMenus());
		M.messageBoxOK("Done", "Fine", () => said.Add("ok"));
		Host.Frames(1);
		Assert.False(GameRun.Get<MooButton>("yes").gameObject.activeSelf);
		Assert.True(Host.Click("ok"));
		Assert.Equal(new[] { "yes", "ok" }, said);
	}

	[Fact]
	public void J4_LevelButtonsLoadUnlockedLevelsAndAskForMoreStars() {
		GameRun.Start();
		// Two stars on level 0 are stored before the first frame runs.
		PlayerPrefs.SetInt("starsForlevel_0", 2);
		Host.Frames(120);
		Host.Click("play");
		Host.Frames(30);
		MooLevelButton first = GameRun.Get<MooLevelButton>("level_1"), fourth = GameRun.Get<MooLevelButton>("level_4");
		// Earned stars show as star1e and star2e; the missing third shows its star3d object
		// instead.
		Assert.Equal(new[] { true, true, false }, new[] { first.star1e, first.star2e, first.star3e }.Select(s => s.activeSelf));
		Assert.True(first.star3d.activeSelf);
		// With 2 stars in total and unlock thresholds 0, 1, 2, 4 by level index (see
		// Stars_UnlockThresholdsAndLevelCounts), level_3 (index 2, needs 2) is open. level_4
		// (index 3, needs 4) is locked and shows "x 4".
		Assert.True(GameRun.Get<MooLevelButton>("level_3").sub_enabled.activeSelf);
		Assert.True(fourth.sub_disabled.activeSelf);
		Assert.Equal("x 4", fourth.text_required.text);

		Host.Click("level_4");
		Host.Frames(2);
		Assert.Equal("moo_messagebox", Menu);
		Assert.Equal("More stars!", Box.titleMesh.text);
		// The required count appears in the box's body between markup brackets.
		Assert.Contains(">4<", Box.bodyMesh.text);
		Host.Click("ok");
		// Dismissing the box lands on the level select panel, which lives inside the
		// moo_levelfailed menu.
		Assert.Equal("moo_levelfailed", Menu);
		Assert.True(GameRun.Get<Moo_LevelFailed>("moo_levelfailed").panel_select.activeSelf);
		Reloads(() => Host.Click("level_3"));
		Assert.Equal(2, LevelManager.currentLevelID);
	}

	[Fact]
	public void J10_FinishedLevelSavesCashAndStarsAndShowsTheResult() {
		Level0();
		AdmobAd.Instance().interstitialLoaded = false;
		Input.keys.Add(KeyCode.UpArrow);
		// Holds UpArrow and runs ten frames at a time, for up to 1500 frames, until the finished
		// level brings up a menu.
		for (int i = 0; i < 150 && MooManager.self.currentMenu == null; i++) Host.Frames(10);
		Input.keys.Remove(KeyCode.UpArrow);
		// Before the result screen, a "New level!" box comes first; ok leads on to the result.
		Assert.Equal("New level!", Box.titleMesh.text);
		Assert.Equal(1, PlayerPrefs.GetInt("starsForlevel_0"));
		Assert.True(ScoreHandler.totalCash > 0);
		Assert.Equal(ScoreHandler.totalCash, PlayerPrefs.GetInt("totalCash"));
		Host.Click("ok");
		Moo_LevelFailed result = GameRun.Get<Moo_LevelFailed>("moo_levelfailed");
		Assert.Equal("moo_levelfailed", Menu);
		Assert.Equal("Level Passed!", result.info_reason.text);
		Assert.Equal(TT.blue(TT.price(ScoreHandler.levelCash)), result.info_cash.text);
		// One star was earned, so the first star shows lit and the second shows dim.
		Assert.True(result.star_1_e.activeSelf && result.star_2_d.activeSelf);
		Assert.True(AdmobAd.Instance().interstitialLoaded);
		Reloads(() => Host.Key(KeyCode.R, 1));
	}

	[Fact]
	public void LevelResult_RetryWaysBackChainAndAnInterstitialEveryFifthResult() {
		Level0();
		AdmobAd.Instance().interstitialLoaded = false;
		Skip();
		Reloads(() => Host.Click("retry"));
		Skip();
		Reloads(() => Host.Key(KeyCode.Return, 1));
		Skip();
		// changelevel and back swap panels inside the same moo_levelfailed menu rather than
		// switching menus.
		Host.Click("changelevel");
		Assert.True(GameRun.Get<Moo_LevelFailed>("moo_levelfailed").panel_select.activeSelf);
		Host.Click("back");
		Assert.True(GameRun.Get<Moo_LevelFailed>("moo_levelfailed").panel_normal.activeSelf);
		Host.Click("shop");
		Assert.Equal("moo_purchase", Menu);
		// From the shop, back follows the chain to the result menu that opened it.
		Host.Click("back");
		Assert.Equal("moo_levelfailed", Menu);
		Reloads(() => Host.Click("retry"));
		Skip();
		Assert.False(AdmobAd.Instance().interstitialLoaded);
		Host.Key(KeyCode.R, 1);
		Host.Frames(120);
		Skip();
		Assert.True(AdmobAd.Instance().interstitialLoaded);
	}

	[Fact]
	public void J12_InGamePanelPausesAndItsButtonsAct() {
		Level0();
		// Hiding the HUD clears the top text, so setting the same text again shows it.
		MooHud.setText("Go!");
		MooHud.hideEverything();
		MooHud.setText("Go!");
		Assert.Equal("Go!", MooHud.self.topText.text);
		MooHud.showGameStuff();
		GameObject panel = MooHud.self.inGameMenu;
		Host.Click("btn_exit");
		// Thirty frames of easing bring the time scale to about 0.95^30 ≈ 0.21.
		Host.Frames(30);
		Assert.True(panel.activeSelf && Persistent.isPausedForHint);
		Assert.True(Time.timeScale < 0.5f);
		Host.Click("btn_exit");
		// Ninety frames exceed the 59 that easing needs to snap back to 1.
		Host.Frames(90);
		Assert.False(panel.activeSelf || Persistent.isPausedForHint);
		Assert.Equal(1, Time.timeScale);
		Host.Click("btn_exit");
		Host.Click("global_moregames");
		// moregames opens exactly one URL.
		Assert.Single(Engine.openedURLs);
		Reloads(() => Host.Click("global_restart"));
		Skip();
		// Ending through the panel's global_endlevel gives the reason "Level skipped!".
		Assert.Equal("Level skipped!", GameRun.Get<Moo_LevelFailed>("moo_levelfailed").info_reason.text);
	}

	[Fact]
	public void CheatButtonsAndTheHintsFinishButton() {
		// Runs as the editor platform, as the cheat and debug-key tests do.
		Level0(RuntimePlatform.WindowsEditor);
		Host.Click("global_showcheatoptions");
		int cash = ScoreHandler.totalCash;
		Assert.True(Host.Click("global_addcash"));
		// global_addcash adds exactly 1000.
		Assert.Equal(cash + 1000, ScoreHandler.totalCash);
		Host.Click("global_hidecheats");
		Assert.False(MooHud.self.dbg1.activeSelf);
		// Waits out the debounce before pressing the show-cheats button again.
		Host.Frames(10);
		Host.Click("global_showcheatoptions");
		Host.Click("global_hidegui");
		// GameObject.Find only finds active objects, so this checks that no active GUI_MAIN
		// remains.
		Assert.Null(GameObject.Find("GUI_MAIN"));
		GameRun.ToIntro(RuntimePlatform.WindowsEditor);
		Host.Click("global_showcheatoptions");
		Host.Click("global_resetgame");
		Assert.True(Engine.quit);
		// Resetting quits the game and removes the numLoads pref.
		Assert.False(PlayerPrefs.HasKey("numLoads"));

		// ToLevel is reached without setting the tutorial flag, and 30 frames later a hint pause
		// is on.
		GameRun.ToLevel(0, RuntimePlatform.WindowsEditor);
		Host.Frames(30);
		Assert.True(Persistent.isPausedForHint);
		Assert.True(Host.Click("btn_exit"));
		// While a hint pause is on, btn_exit does not show the in-game panel; instead its
		// global_finish clears the pause and empties the instructor text.
		Assert.False(MooHud.ingamePanelShowing);
		Assert.True(Host.Click("global_finish"));
		Assert.False(Persistent.isPausedForHint);
		Assert.Equal("", GameRun.Get<Instructor>("Instructor").instructorText.text);
	}

	[Fact]
	public void J13_VehicleSelectPreviewsCarsAndLeadsToFreePlay() {
		Intro();
		Moo_VSelect.show();
		Host.Frames(2);
		Moo_VSelect v = (Moo_VSelect)M.currentMenu;
		// The preview of the first car is created under the first load spot's parent.
		Assert.Equal(v.loadSpots[0].transform.parent, GameObject.Find("planepreview_0(Clone)").transform.parent);
		Assert.Equal("car 1", v.txt_name.text);
		Assert.Contains("Unlocked!", v.txt_capacity.text);
		Host.Click("next");
		// Next destroys the current preview clone, creates the next one, and sets currentCarID.
		Assert.Null(GameObject.Find("planepreview_0(Clone)"));
		Assert.NotNull(GameObject.Find("planepreview_1(Clone)"));
		Assert.Equal("car 2", v.txt_name.text);
		Assert.Equal(1, UpgradeManager.currentCarID);
		Host.Click("prev");
		// Waits out the prev button's debounce before pressing it a second time.
		Host.Frames(10);
		Host.Click("prev");
		Assert.Equal("car 2", v.txt_name.text);
		Host.Click("next");
		Assert.Equal("car 1", v.txt_name.text);
		Assert.True(v.btn_play.activeSelf);
		Host.Click("shop");
		Host.Click("back");
		Assert.Equal("moo_vselect", Menu);
		Host.Click("play");
		Assert.Equal("moo_levelselectsimple", Menu);
		Host.Click("back");
		Assert.Equal("moo_vselect", Menu);
		// Waits out the play button's debounce, since it was pressed just before.
		Host.Frames(10);
		Host.Click("play");
		Host.Click("freeplay");
		Assert.Equal("moo_brief", Menu);
		// Free play opens the brief with briefCache 0.
		Assert.Equal(0, LevelManager.briefCache);
		Moo_VSelect.show();
		Host.Click("back");
		// Back from the vehicle select follows its opener to the intro.
		Assert.Equal("moo_intro", Menu);

		// Calls the menu's levelPress handler by name with 3, and this loads level ID 3 directly,
		// unlike level_3, which loads 2.
		M.getMenu("moo_levelselectsimple").gameObject.SendMessage("levelPress", 3);
		Host.Frames(120);
		Assert.Equal(3, LevelManager.currentLevelID);
	}

	[Fact]
	public void J14_BriefTypesItsTextAndAnyButtonLoadsTheLevel() {
		Intro();
		LevelManager.ShowBrief(4);
		Host.Frames(6);
		string title = GameRun.Get<BriefReader>("moo_brief").titleFont.text;
		// After 6 frames only a 1 to 6 character prefix of the title has been typed; StartsWith
		// checks that the full title begins with that prefix.
		Assert.InRange(title.Length, 1, 6);
		Assert.StartsWith(title, "Error locating mission details");
		Host.Frames(120);
		Assert.Equal("Error locating mission details", GameRun.Get<BriefReader>("moo_brief").titleFont.text);
		Assert.Equal("You're on your own!", GameRun.Get<BriefReader>("moo_brief").contentFont.text);
		Reloads(() => Host.Click("start"));
		Assert.Equal(4, LevelManager.currentLevelID);
	}

	[Fact]
	public void J16_EscapeOpensTheExitScreenNoResumesYesQuits() {
		Level0();
		// Escape held for two frames opens the exit screen, stops time and mutes the engine; "no"
		// restores all three and the score display.
		Host.Key(KeyCode.Escape, 2);
		Host.Frames(10);
		Assert.True(Persistent.inBackScreen);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, Motorcycle_Controller.self.source_engine.volume);
		Assert.True(Host.Click("no"));
		Host.Frames(1);
		Assert.False(Persistent.inBackScreen);
		Assert.Equal(1, Motorcycle_Controller.self.source_engine.volume);
		Assert.Equal(1, Time.timeScale);
		Assert.True(MooHud.self.scoreDisplay.activeInHierarchy);

		Intro();
		// At the intro, Escape also hides the banner and deactivates the current menu; "yes"
		// quits.
		Assert.True(AdmobAd.Instance().bannerShown);
		Host.Key(KeyCode.Escape, 2);
		Assert.True(Persistent.inBackScreen);
		Assert.False(AdmobAd.Instance().bannerShown);
		Assert.False(M.currentMenu.gameObject.activeSelf);
		Host.Click("yes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void J18_BannerFollowsTheMenuAndHidesWhilePlaying() {
		// Fetches the ad singleton anew on each call.
		AdmobAd ad() { return AdmobAd.Instance(); }
		Intro();
		Assert.True(ad().bannerShown && ad().interstitialLoaded);
		// The banner sits at bottom centre on the intro and moves to top centre on the level
		// select.
		Assert.Equal(AdmobAd.AdLayout.CENTER_BOTTOM, ad().bannerLayout);
		Host.Click("play");
		Assert.True(ad().bannerShown);
		Assert.Equal(AdmobAd.AdLayout.CENTER_TOP, ad().bannerLayout);
		Host.Click("level_1");
		Host.Frames(2);
		Assert.False(ad().bannerShown);
		Host.Frames(120);
		Assert.True(LevelManager.playing);
		// During play, even EnableAd followed by ShowBannerAd leaves the banner hidden.
		ad().EnableAd();
		ad().ShowBannerAd();
		Assert.False(ad().bannerShown);
		Skip();
		Assert.True(ad().bannerShown);
		// With disableAds set, opening the intro does not show the banner.
		Persistent.disableAds = true;
		Moo_Intro.show();
		Assert.False(ad().bannerShown);
	}

	[Fact]
	public void MenuRules_NamesFallbacksAndMenusOpenedOutsideTheManager() {
		GameRun.ToIntro();
		// Menu names match regardless of case.
		MooManager.show("MOO_SHOP");
		Assert.Equal("moo_shop", Menu);
		// An unknown name leaves the current menu as it was.
		MooManager.show("no_such_menu");
		Assert.Equal("moo_shop", Menu);
		// An empty lastOpenedBy falls back to the intro.
		M.currentMenu.lastOpenedBy = string.Empty;
		M.showLastMenu();
		Assert.Equal("moo_intro", Menu);
		// The third argument sets the opener explicitly, so back goes to the shop.
		M.showMenu("moo_levelpassed_last", false, "moo_shop");
		M.showLastMenu();
		Assert.Equal("moo_shop", Menu);
		MooManager.hideAllMenus();
		Assert.Equal("", Menu);
		Assert.Equal(0, ActiveMenus());
		// A menu activated directly, bypassing the manager, is switched off again within a frame.
		M.getMenu("moo_levelpassedsimple").gameObject.SetActive(true);
		Host.Frames(1);
		Assert.Equal(0, ActiveMenus());
	}

	[Fact]
	public void Tween_AnimatedMenusScaleInAndOutAndTweenieEasesThenSettles() {
		GameRun.ToIntro();
		// With animation on, show scales the menu in over several frames instead of finishing in
		// one.
		MooMenu.doAnimation = true;
		MooManager.show("moo_shop");
		MooMenu shop = M.currentMenu;
		Host.Frames(3);
		Assert.Equal(MooMenu.stateType.popping_up, shop.state);
		Assert.InRange(shop.getScale().x, 0.01f, 0.99f);
		Host.Frames(30);
		Assert.Equal(MooMenu.stateType.state_up, shop.state);
		Assert.Equal(new Vector2(1, 1), shop.getScale());
		// popDown scales the menu out and deactivates it once it is down.
		shop.popDown();
		Host.Frames(3);
		Assert.Equal(MooMenu.stateType.popping_down, shop.state);
		Host.Frames(30);
		Assert.Equal(MooMenu.stateType.state_down, shop.state);
		Assert.False(shop.gameObject.activeSelf);

		List<float> seen = new List<float>();
		Tweenie t = Tweenie.makeTweenie();
		t.tween(0, 100, seen.Add);
		Host.Frames(23);
		// After 23 frames the last value is 100 to two decimals, and every value so far was larger
		// than the one before.
		Assert.Equal(100, seen.Last(), 2);
		for (int i = 1; i < seen.Count; i++) Assert.True(seen[i] > seen[i - 1]);
		Host.Frames(100);
		// Values may overshoot, but they stay within 0 to 140 and settle at 100.
		Assert.All(seen, v => Assert.InRange(v, 0, 140));
		Assert.Equal(100, seen.Last(), 2);
		Assert.True(t.finished);
		Host.Frames(20);
		// Once finished, the tween's "Tweener" object is removed within 20 frames.
		Assert.DoesNotContain(Engine.allObjects, o => o.name == "Tweener");
	}

	[Fact]
	public void Stars_UnlockThresholdsAndLevelCounts() {
		GameRun.ToIntro();
		// Stars needed by level index; index 6 reads 0.
		Assert.Equal(new[] { 0, 1, 2, 4, 8, 12, 0 }, Enumerable.Range(0, 7).Select(UpgradeManager.starsToUnlockLevel));
		Assert.Equal(1, UpgradeManager.numAvailableLevels);
		int[] counts = new int[4];
		for (int level = 0; level < 4; level++) {
			LevelManager.currentLevelID = level;
			// Adding 1 after 3 keeps 3, which gives 12 over four levels. The totals 3, 6, 9 and 12
			// pass thresholds 0, 1, 2, 4, 8 and 12 to give 3, 4, 5 and 6 available levels.
			UpgradeManager.addStarForLevel(3);
			UpgradeManager.addStarForLevel(1);
			counts[level] = UpgradeManager.numAvailableLevels;
		}
		Assert.Equal(12, UpgradeManager.totalStars);
		Assert.Equal(new[] { 3, 4, 5, 6 }, counts);
		Assert.Equal(5, UpgradeManager.highestUnlockedLevel);
		UpgradeManager.setLevelPlayed(0);
		// Of the 6 available levels, marking level 0 played leaves 5 unplayed.
		Assert.Equal(5, UpgradeManager.numAvailableUnplayedLevels);
		LevelManager.currentLevelID = -1;
		Assert.Equal(3, UpgradeManager.starsForLevel);
	}

	[Fact]
	public void MooClick_MouseNeedsPressAndReleaseInsideAndDebouncesTouchTaps() {
		GameRun.ToIntro(RuntimePlatform.WindowsEditor);
		// Sets the pointer and button state, then runs one frame so the button sees the change.
		void Mouse(bool down, Vector3 at) { Input.mousePosition = at; Input.mouseButtons[0] = down; Host.Frames(1); }
		// The off point is 0.8 world units to the right of the collider's centre, outside it.
		Vector3 on = ScreenAt("moregames"), off = ScreenAt("moregames", 0.8f);
		Mouse(true, on); Mouse(false, on);
		Assert.Single(Engine.openedURLs);
		// A second click straight after the first is ignored by the debounce.
		Mouse(true, on); Mouse(false, on);
		Assert.Single(Engine.openedURLs);
		Host.Frames(10);
		Mouse(true, on); Mouse(true, off); Mouse(false, off);
		Mouse(true, off); Mouse(true, on); Mouse(false, on);
		Assert.Single(Engine.openedURLs);
		Mouse(true, on); Mouse(false, on);
		Assert.Equal(2, Engine.openedURLs.Count);

		GameRun.ToIntro();
		// A tap outside does nothing. A tap inside fires only once the touch is gone, not while it
		// begins or stays still.
		Host.Touches(off, TouchPhase.Began, 1);
		Host.Touches(off, TouchPhase.Ended, 1);
		Input.touches = new Touch[0];
		Host.Frames(1);
		Assert.Empty(Engine.openedURLs);
		Host.Touches(on, TouchPhase.Began, 1);
		Host.Touches(on, TouchPhase.Stationary, 5);
		Assert.Empty(Engine.openedURLs);
		Input.touches = new Touch[0];
		Host.Frames(1);
		Assert.Single(Engine.openedURLs);
	}
}
