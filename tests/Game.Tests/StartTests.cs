/*
 * Checks launch: the loading scene runs before the menu manager exists, and the intro is up by 120
 * frames. It also checks that numLoads counts launches across a quit when prefs are kept, and that
 * play opens the level select panel with one toast.
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void J1_LaunchCountsLoadsAndShowsTheIntro() {
		GameRun.Start();
		Host.Frames(40);
		Assert.NotNull(GameObject.Find("LoadingScript"));
		Assert.Null(MooManager.self);
		Host.Frames(80);
		Assert.Null(GameObject.Find("LoadingScript"));
		Assert.Equal("moo_intro", MooManager.self.getCurrentMenuName());
		Assert.Equal(MooMenu.stateType.state_up, MooManager.self.currentMenu.state);
		Assert.Equal(1, PlayerPrefs.GetInt("numLoads"));
		Assert.Contains("Times Loaded: 1", GoogleAnalytics.events);

		Application.Quit();
		// keepPrefs keeps the stored count, so the second launch reads 2.
		GameRun.ToIntro(keepPrefs: true);
		Assert.Equal(2, PlayerPrefs.GetInt("numLoads"));
	}

	[Fact]
	public void J3_PlayOpensTheLevelSelectWithOneToast() {
		GameRun.ToIntro();
		Host.Click("play");
		Host.Frames(30);
		Assert.Equal("moo_levelfailed", MooManager.self.getCurrentMenuName());
		Assert.True(GameObject.Find("panel_select").activeSelf);
		Assert.Single(AndroidJavaObject.toasts);
	}
}
