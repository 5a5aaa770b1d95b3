using UnityEngine;
using Xunit;
using UM = UpgradeManager;

public class EconomyTests {
	// A fresh game with the tutorial done and this much cash, playing level 0 picked on the select panel.
	internal static void ToLevel0(int cash = 0) {
		GameRun.ToIntro();
		LevelManager.hasFinishedTutorial = true;
		ScoreHandler.totalCash = cash;
		Host.Click("play");
		Host.Frames(30);
		Host.Click("level_1");
		Host.Frames(120);
		Assert.True(LevelManager.playing);
	}

	// Level 0 skipped through the in-game panel: the level failed screen with its normal panel.
	internal static void ToFailedScreen(int cash = 0) {
		ToLevel0(cash);
		Host.Click("btn_exit");
		Host.Click("global_endlevel");
		Host.Frames(30);
		Assert.Equal("moo_levelfailed", Current);
	}

	static string Current { get { return MooManager.self.getCurrentMenuName(); } }
	static T Menu<T>(string name) where T : MooMenu { return (T)MooManager.self.getMenu(name); }

	[Fact]
	public void J11_UpgradesBoughtInTheInGamePanelAndTheInfoMenuTakeCashAndChangeTheTruck() {
		ToLevel0(1000);
		Host.Click("btn_exit");
		Host.Click("ingame_upgrade_1");
		Assert.Equal(950, ScoreHandler.totalCash);
		Assert.Equal(1, UM.currentCar.torqueUps);
		Assert.False(MooHud.ingamePanelShowing);
		Assert.Equal("Upgraded!", Instructor.self.instructorText.text);

		// From rest one step of throttle drives the wheels with 10 / (7 / 1.1).
		Host.Frames(90);
		Engine.frameTime = Time.fixedDeltaTime;
		Input.keys.Add(KeyCode.UpArrow);
		Host.Frames(1);
		float target = Motorcycle_Controller.self.body.velocity.x < 0 ? 20 : 10;
		Host.Frames(1);
		Input.keys.Remove(KeyCode.UpArrow);
		Assert.Equal(target * 1.1f / 7f, Motorcycle_Controller.self.suspensionRL.colliderArray[0].motorTorque, 3);
		Engine.frameTime = 1f / 60f;

		// The restarted level's truck has springs 10% stiffer (prefab: 5000).
		Host.Click("btn_exit");
		Host.Click("ingame_upgrade_2");
		Assert.Equal(900, ScoreHandler.totalCash);
		Host.Click("btn_restart");
		Host.Frames(120);
		Assert.Equal(5500f, Motorcycle_Controller.self.suspensionFL.colliderArray[0].suspensionSpring.spring, 1);

		// On the level failed screen: level and price, then buy in the info menu.
		Host.Click("btn_exit");
		Host.Click("global_endlevel");
		Host.Frames(30);
		MooUpgradeButton tilt = GameObject.Find("upgrade_3").GetComponent<MooUpgradeButton>();
		Assert.Equal(TT.blue("0") + "/" + TT.blue("9"), tilt.myText.text);
		Assert.Equal("$50", tilt.priceText.text);
		Host.Click("upgrade_3");
		Host.Frames(30);
		Moo_InfoMenu info = Menu<Moo_InfoMenu>("moo_infomenu");
		Assert.Equal("Tilt Control", info.text_title.text);
		Assert.Equal("Cost: " + TT.blue("$") + TT.blue("50"), info.text_cost.text);
		Host.Click("buy");
		Host.Frames(30);
		Assert.Equal("moo_levelfailed", Current);
		Assert.Equal(850, ScoreHandler.totalCash);
		Assert.Equal(1, UM.currentCar.tiltUps);
		Assert.Equal("$100", tilt.priceText.text);
	}

	// A press after a pause: a button that was hidden ignores presses for its first frames back.
	static void Tap(string name) {
		Host.Frames(12);
		Assert.True(Host.Click(name));
		Host.Frames(3);
	}

	[Fact]
	public void J15_ShopFromOpeningToAvailableAFailedUnpaidPurchaseAndOneTheTestLetsSucceed() {
		ToFailedScreen();
		Moo_Purchase shop = Menu<Moo_Purchase>("moo_purchase");
		Tap("shop");
		Assert.Equal("moo_purchase", Current);
		Assert.False(shop.overpanel.activeSelf);

		Tap(IABHandler.purchase_string_01);
		Assert.Equal("Error!", shop.titleText.text);
		Assert.StartsWith("You have not been charged!", shop.infoText.text);
		Assert.True(shop.overpanel.activeSelf);
		Assert.Equal(0, ScoreHandler.totalCash);
		Tap("multibutton");
		Assert.False(shop.overpanel.activeSelf);

		GoogleIAB.letNextPurchaseSucceed();
		Tap(IABHandler.purchase_string_01);
		Assert.Equal("Thankyou!", shop.titleText.text);
		Assert.Equal(1000000, ScoreHandler.totalCash);
		Tap("multibutton");
		Assert.False(shop.overpanel.activeSelf);
		Tap("back");
		Assert.Equal("moo_levelfailed", Current);

		// testFail: the inventory check failed, so the shop says billing is off; its button closes it.
		IABHandler.testFail();
		Tap("shop");
		Assert.Equal("Billing disabled!", shop.titleText.text);
		Tap("multibutton");
		Assert.Equal("moo_levelfailed", Current);

		// Opening again checks billing, then the inventory, then is available.
		Tap("shop");
		Assert.False(shop.overpanel.activeSelf);

		// testAdvance undoes a failed inventory check.
		Tap("back");
		IABHandler.testFail();
		IABHandler.testAdvance();
		Tap("shop");
		Assert.False(shop.overpanel.activeSelf);
	}

	[Fact]
	public void J24_CashUpgradesStarsLevelsPlayedAndArraysSurviveARestart() {
		ToLevel0();
		Input.keys.Add(KeyCode.UpArrow);
		for (int i = 0; i < 3000 && LevelManager.playing; i++) Host.Frames(1);
		Input.keys.Remove(KeyCode.UpArrow);
		Host.Frames(200);
		Assert.Equal("Level Passed!", LevelManager.crashReason);
		int cash = ScoreHandler.totalCash, stars = UM.totalStars;
		Assert.True(cash > 0 && stars > 0);
		UM.currentCar.tiltUps = 3;
		Serialiser.serialiseIntArray("best", new[] { 4, 0, 9 });
		Serialiser.serialiseStringArray("names", new[] { "a", "b" });

		Application.Quit();
		GameRun.ToIntro(keepPrefs: true);
		Assert.Equal(cash, ScoreHandler.totalCash);
		Assert.Equal(stars, UM.totalStars);
		Assert.Equal(3, UM.currentCar.tiltUps);
		Assert.True(UM.getLevelPlayed(0));
		Assert.True(LevelManager.hasFinishedTutorial);
		Assert.Equal(new[] { 4, 0, 9 }, Serialiser.loadIntArray("best"));
		Assert.Equal(new[] { "a", "b" }, Serialiser.loadStringArray("names"));
	}

	[Fact]
	public void UpgradeTierCostsAffordabilityForcingMaxingAndTheInfoMenuBranches() {
		GameRun.ToIntro();
		int[] costs = { 0, 50, 100, 200, 500, 1500, 2000, 5000, 10000, 20000, 0 };
		for (int tier = 0; tier <= 10; tier++) Assert.Equal(costs[tier], UM.upgradeCostForCar(UM.carList[0], tier));
		Assert.Equal(240, UM.upgradeCostForCar(UM.carList[1], 3));

		// Too little cash: nothing. Forced: free. Then the next tier's price is taken.
		ScoreHandler.totalCash = 49;
		Assert.False(UM.isUpgradeAffordable(0));
		UM.buyNextUpgrade(0);
		Assert.Equal(0, UM.currentSpeedID);
		UM.buyNextUpgrade(0, true);
		Assert.Equal(1, UM.currentSpeedID);
		ScoreHandler.totalCash = 149;
		UM.buyNextUpgrade(0);
		Assert.Equal(2, UM.currentSpeedID);
		Assert.Equal(49, ScoreHandler.totalCash);

		// Maxed at 9, even when forced, and never affordable; unknown types buy nothing.
		for (int i = 0; i < 10; i++) UM.buyNextUpgrade(0, true);
		ScoreHandler.totalCash = 1000000;
		UM.buyNextUpgrade(0);
		UM.buyNextUpgrade(4);
		Assert.Equal(9, UM.currentSpeedID);
		Assert.True(UM.isUpgradeMaxed(0));
		Assert.False(UM.isUpgradeAffordable(0) || UM.isUpgradeAffordable(4));
		Assert.Equal(1000000, ScoreHandler.totalCash);

		// The info menu: maxed says so, unaffordable shows a red price; neither offers buy.
		Moo_InfoMenu info = Menu<Moo_InfoMenu>("moo_infomenu");
		Moo_InfoMenu.setTypeAndTier(0, 10);
		MooManager.self.showMenu("moo_infomenu");
		Host.Frames(5);
		Assert.Equal(TT.red("Fully upgraded!"), info.text_cost.text);
		Assert.False(info.btn_buy.gameObject.activeSelf);
		ScoreHandler.totalCash = 10;
		Moo_InfoMenu.setTypeAndTier(1, 1);
		MooManager.self.showMenu("moo_infomenu");
		Assert.Equal("Cost: " + TT.blue("$") + TT.red("50"), info.text_cost.text);
		Assert.False(info.btn_buy.gameObject.activeSelf);

		// A debug upgrade button with shift held resets its own type only.
		UM.buyNextUpgrade(2, true);
		UM.buyNextUpgrade(3, true);
		MooUpgradeButton debug = new GameObject("debug").AddComponent<MooUpgradeButton>();
		Scenes.Wire(debug, "myClick");
		debug.isDebug = true;
		Persistent.shiftDown = true;
		debug.type = 2;
		debug.performClick();
		Assert.Equal(0, UM.currentSuspensionID);
		Assert.Equal(1, UM.currentTiltID);
		debug.type = 3;
		debug.performClick();
		Assert.Equal(0, UM.currentTiltID);
		Assert.Equal(9, UM.currentSpeedID);
	}

	[Fact]
	public void SerialiserRoundTripsArraysAndFillsGaps() {
		GameRun.Start();
		Serialiser.serialiseIntArray("ints", new[] { 5, -1, 7 });
		Serialiser.serialiseFloatArray("floats", new[] { 1.5f, -2.25f });
		Serialiser.serialiseStringArray("strings", new[] { "one", "two words" });
		Assert.Equal(new[] { 5, -1, 7 }, Serialiser.loadIntArray("ints"));
		Assert.Equal(new[] { 1.5f, -2.25f }, Serialiser.loadFloatArray("floats"));
		Assert.Equal(new[] { "one", "two words" }, Serialiser.loadStringArray("strings"));

		// Nothing stored: empty. A gap below the highest index: 0 (null for strings). Past max: not read.
		Assert.Empty(Serialiser.loadIntArray("none"));
		PlayerPrefs.SetInt(Serialiser.prefix + "gap2", 9);
		PlayerPrefs.SetString(Serialiser.prefix + "sgap1", "x");
		Assert.Equal(new[] { 0, 0, 9 }, Serialiser.loadIntArray("gap"));
		Assert.Equal(new[] { null, "x" }, Serialiser.loadStringArray("sgap"));
		Assert.Empty(Serialiser.loadIntArray("gap", 2));

		// A shorter array saved over a longer one leaves the old tail; a null array saves nothing.
		Serialiser.serialiseIntArray("ints", new[] { 8 });
		Assert.Equal(new[] { 8, -1, 7 }, Serialiser.loadIntArray("ints"));
		Serialiser.serialiseIntArray("nulls", null);
		Assert.Empty(Serialiser.loadIntArray("nulls"));
	}
}
