/*
 * Drives the game end to end through Host. Each test starts a fresh game with GameRun, enters a
 * level, then writes keys, touches and mouse state into Input and advances time with Host.Frames
 * before it checks the truck, the level objects, the score and the menus. The helpers share the
 * truck reached through M, so Put, Launch and the rest need a level that is already playing.
 * GameRun resets every static and turns off parallel runs, and the tests depend on that because
 * they share global state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Loading a level, driving the truck and what the level's objects, stunts and crashes do to it.</summary>
public class DrivingTests {
	/// <summary>
	/// Reads Motorcycle_Controller.self on every use, so after a reload or restart it gives
	/// whichever truck is current, not one captured earlier.
	/// </summary>
	static Motorcycle_Controller M { get { return Motorcycle_Controller.self; } }

	/// <summary>From the intro into level n, with the tutorial hints already seen unless hints is set.</summary>
	static void Play(int level, bool hints = false, Action beforeLoad = null) {
		GameRun.ToIntro();
		// Setting the flag before play skips the tutorial hints; J19 passes hints so the
		// Instructor pauses the game instead.
		if (!hints) LevelManager.hasFinishedTutorial = true;
		Host.Click("play");
		Host.Frames(5);
		// Runs after the play click but before LoadLevel, so settings such as
		// Persistent.disableBeziers or Persistent.analogue are in place when the level loads.
		beforeLoad?.Invoke();
		LevelManager.LoadLevel(level);
		// J5 shows the loading menu still up at 50 frames, and by 130 frames the level is playing.
		Host.Frames(130);
		Assert.True(LevelManager.playing);
	}

	/// <summary>
	/// Teleports the truck into the z = 0 plane with the given roll in degrees, and killVelocity
	/// removes any leftover motion.
	/// </summary>
	static void Put(float x, float y = 1.4f, float roll = 0) {
		M.transform.position = new Vector3(x, y, 0);
		M.transform.eulerAngles = new Vector3(0, 0, roll);
		M.killVelocity();
	}

	static void Until(Func<bool> done, int max = 1500) {
		// Steps one frame at a time and stops early once done holds; the Assert then fails the
		// test if max frames pass first.
		for (int i = 0; i < max && !done(); i++) Host.Frames(1);
		Assert.True(done());
	}

	static void Launch(float up, float spin = 0) {
		// A nonzero spin also starts the truck rolled 10 degrees.
		Put(5, 1.4f, spin != 0 ? 10 : 0);
		M.body.velocity = new Vector3(0, up, 0);
		M.body.angularVelocity = new Vector3(0, 0, spin);
		// These frames let the truck lift off first, so the Until below waits for the landing and
		// does not pass at once.
		Host.Frames(10);
		Until(() => M.isAllGrounded);
		// The frames after touchdown give the landing time to be scored and its notices to appear.
		Host.Frames(20);
	}

	/// <summary>
	/// Joins all notice texts with " | " so a single Contains can search every current notice.
	/// </summary>
	static string Notices() { return string.Join(" | ", Moo_ScoreDisplay.self.mooList.Select(m => m.text)); }


	/// <summary>
	/// Loading first shows moo_loading with no lev_2 object. Reloading the same level keeps the
	/// same lev_2 object and a single truck, resets the smashed object, removes onerun and counts
	/// one more play in numPlays.
	/// </summary>
	[Fact]
	public void J5_LoadLevelShowsLoadingThenPlaysLevelWithTruckAndHud() {
		GameRun.ToIntro();
		LevelManager.hasFinishedTutorial = true;
		Host.Click("play");
		Host.Frames(5);
		LevelManager.LoadLevel(2);
		Host.Frames(50);
		Assert.Equal("moo_loading", MooManager.self.getCurrentMenuName());
		Assert.Null(GameObject.Find("lev_2"));
		Host.Frames(80);
		Assert.True(LevelManager.playing);
		Assert.Equal(2, LevelManager.currentLevelID);
		GameObject level = GameObject.Find("lev_2");
		Assert.NotNull(GameObject.Find("MAINBOOTY(Clone)"));
		Assert.True(MooHud.self.scoreDisplay.activeInHierarchy && MooHud.self.icon_text.gameObject.activeInHierarchy);
		Assert.True(GameObject.Find("btn_exit").activeInHierarchy && ControlHandler.self.btnUp.activeInHierarchy);
		Assert.Equal(1, PlayerPrefs.GetInt("numPlays"));
		Assert.True(UpgradeManager.getLevelPlayed(2));

		// At x = 42 the truck is on the smashable, which breaks within 3 frames.
		Put(42);
		Host.Frames(3);
		CSmashable smashable = GameRun.Get<CSmashable>("smashable");
		Assert.True(smashable.smashed);
		Put(30);
		LevelManager.LoadLevel(2);
		Host.Frames(130);
		Assert.True(LevelManager.playing);
		// Same, not Equal: the reload reuses the existing level object rather than building a new
		// one.
		Assert.Same(level, GameObject.Find("lev_2"));
		Assert.Single(Engine.allObjects, o => o.name == "MAINBOOTY(Clone)");
		Assert.False(smashable.smashed);
		Assert.Null(GameObject.Find("onerun"));
		Assert.Equal(2, PlayerPrefs.GetInt("numPlays"));
	}

	[Fact]
	public void J6_KeysAndTouchesDriveBrakeAndTiltTheTruck() {
		Play(0);
		Input.keys.Add(KeyCode.UpArrow);
		Host.Frames(120);
		Assert.True(ControlHandler.upDown && M.accelDown);
		Assert.True(M.suspensionRL.getMotorTorque() > 0 && M.enginePitch > 1);
		Assert.True(M.body.velocity.x > 2 && M.transform.position.x > 1);
		Assert.True(M.slideFactorFL < 0.95f);
		// A finger on each half: throttle and reverse together brake.
		Input.touches = new[] { new Touch { position = new Vector2(100, 100) }, new Touch { fingerId = 1, position = new Vector2(700, 100) } };
		Input.keys.Clear();
		Host.Frames(2);
		Assert.True(M.brakeDown && M.suspensionFL.getBrakeTorque() == 30);
		// The left half alone reverses.
		Input.touches = new[] { new Touch { position = new Vector2(100, 100) } };
		Host.Frames(2);
		Assert.True(ControlHandler.downDown && M.revDown && M.suspensionRL.getMotorTorque() < 0);
		// After 150 frames of reverse the truck is moving backwards.
		Host.Frames(150);
		Assert.True(M.body.velocity.x < 0);
		Input.touches = new Touch[0];
		// In the air the throttle tilts the truck back.
		Put(M.transform.position.x, 20);
		Input.keys.Add(KeyCode.UpArrow);
		Host.Frames(20);
		Input.keys.Clear();
		Assert.True(M.body.angularVelocity.z > 0.3f);
	}

	[Fact]
	public void J7_AirtimeLandingAndFlipScoreCashAndNotices() {
		// Launching with up = 12 pays $5 for airtime plus $10 for the landing, so cash rises by
		// exactly 15. A -2.8 spin adds a flip. Its check is only a lower bound of 15 + 5 + 20, so
		// extra awards do not break it.
		Play(0);
		// Waits 200 frames before taking the cash baseline.
		Host.Frames(200);
		int cash = ScoreHandler.totalCash;
		Launch(12);
		Assert.Contains("airtime", Notices());
		Assert.Contains("landing!", Notices());
		Assert.Equal(cash + 5 + 10, ScoreHandler.totalCash);
		Launch(12, -2.8f);
		Assert.Contains("Flip!", Notices());
		Assert.True(ScoreHandler.totalCash >= cash + 15 + 5 + 20);
	}

	/// <summary>
	/// With the throttle held, the truck reaches level 0's objects in order of x. These are the
	/// coin by 9, the star by 13, the boost by 19, the sticky zone by 25, the lava from 31 to 35,
	/// the smashable by 41, the prop by 47, then the fan, the flipper and the portal by 130. A
	/// restart puts each of them back.
	/// </summary>
	[Fact]
	public void J8_DrivingThroughEachLevelObjectAndRestartResetsThem() {
		Play(0);
		Assert.True(GameRun.Get<CCollectable>("coin").gameObject.activeSelf);
		Assert.False(GameRun.Get<CFan>("fan_0").gameObject.activeSelf);
		CMovable prop = GameRun.Get<CMovable>("prop");
		Input.keys.Add(KeyCode.UpArrow);
		Until(() => M.transform.position.x > 9);
		Assert.Equal(1, ScoreHandler.levelCash);
		Until(() => M.transform.position.x > 13);
		Assert.Equal(1, UpgradeManager.starsForLevel);
		Until(() => M.transform.position.x > 19);
		Assert.True(M.emitter_boost.gameObject.activeSelf);
		Until(() => M.transform.position.x > 25);
		Assert.True(Motorcycle_Controller.isSticky && Physics.gravity != new Vector3(0, -9.8f, 0));
		// The sticky zone scales gravity by m_sticktFactorOnGround. A factor of 2 would give a
		// magnitude of 19.6, checked to 2 decimals.
		Assert.Equal(9.8f * M.m_sticktFactorOnGround, Physics.gravity.magnitude, 2);
		Until(() => M.transform.position.x > 31);
		Assert.True(Motorcycle_Controller.lavaTime > 0);
		Until(() => M.transform.position.x > 35);
		Assert.Equal(0, Motorcycle_Controller.lavaTime);
		Until(() => M.transform.position.x > 41);
		Assert.True(GameRun.Get<CSmashable>("smashable").smashed);
		Until(() => M.transform.position.x > 47);
		Assert.Equal(RigidbodyConstraints.None, prop.rigidbody.constraints);
		CFan fan = GameRun.Get<CFan>("fan_0");
		Until(() => fan.state == CFan.FanState.fanning);
		Assert.False(M.body.useGravity);
		Until(() => Notices().Contains("Flipper!"));
		Assert.True(M.body.velocity.y > 4);
		Until(() => M.transform.position.x > 130);
		Assert.Contains("Portaled!", Notices());
		Input.keys.Clear();

		Host.Click("btn_restart");
		Host.Frames(130);
		Assert.True(LevelManager.playing);
		Assert.False(GameRun.Get<CSmashable>("smashable").smashed);
		Assert.Equal(RigidbodyConstraints.FreezeAll, prop.rigidbody.constraints);
		// On restart the prop is frozen again and back at (48, 4, 0).
		Assert.Equal(new Vector3(48, 4, 0), prop.transform.position);
		Assert.Equal(CFan.FanState.ready, fan.state);
		Assert.Null(GameObject.Find("onerun"));
	}

	/// <summary>
	/// Flying at y = 25 over x = 150 leaves the level playing. At x = 172 with 8 m/s the truck
	/// finishes, and the menu stays empty until the failed screen shows "Level Passed!" about 110
	/// frames later. Falling in at x = -15 gives the lava reason.
	/// </summary>
	[Fact]
	public void J9_FinishLavaFlipAndBodyHitEndTheLevelNoFlyZoneDoesNot() {
		Play(1);
		Put(150, 25);
		Host.Frames(5);
		Assert.True(LevelManager.playing);
		Put(172);
		M.body.velocity = new Vector3(8, 0, 0);
		Host.Frames(30);
		Assert.True(Motorcycle_Controller.hasFinished && !LevelManager.playing);
		Assert.Equal("", MooManager.self.getCurrentMenuName());
		Host.Frames(110);
		Assert.Equal("Level Passed!", LevelManager.crashReason);
		Assert.Equal("moo_levelfailed", MooManager.self.getCurrentMenuName());

		LevelManager.LoadLevel(1);
		Host.Frames(130);
		Put(-15);
		Host.Frames(140);
		Assert.Equal("Avoid lava!", LevelManager.crashReason);

		// Level 2, driven: the throttle held through the kicker's high jump turns the truck onto its
		// roof; reversing from the start takes the water wheels and then meets the lava.
		LevelManager.LoadLevel(2);
		Host.Frames(130);
		Input.keys.Add(KeyCode.UpArrow);
		Until(() => !LevelManager.playing);
		Assert.Equal("You flipped the truck!", LevelManager.crashReason);
		Input.keys.Clear();
		Host.Frames(150);
		LevelManager.LoadLevel(2);
		Host.Frames(130);
		Input.keys.Add(KeyCode.DownArrow);
		Until(() => !LevelManager.playing);
		Input.keys.Clear();
		Host.Frames(140);
		Assert.Equal("Keep the bodywork out of lava!", LevelManager.crashReason);

		LevelManager.LoadLevel(1);
		Host.Frames(130);
		// Rolled 90 degrees at y = 1.6, the truck lands on its side and crashes within 20 frames.
		Put(5, 1.6f, 90);
		Host.Frames(20);
		Assert.Equal("You crashed!", LevelManager.crashReason);
		Assert.True(Motorcycle_Controller.hasCrashed);
	}

	/// <summary>
	/// With hints, the first hint pauses the game, and Time.timeScale is 0 after 100 frames. Each
	/// arrow key moves to the next hint. The coin hint flashes its arrow and then marks the
	/// tutorial done in PlayerPrefs.
	/// </summary>
	[Fact]
	public void J19_TutorialHintsTiltReverseAndCoinsThenFinished() {
		Play(0, hints: true);
		Assert.Equal("Also tilts Ibackwards...", Instructor.self.instructorText.text);
		Assert.True(Instructor.self.arrow_accel_up.activeSelf && Persistent.isPausedForHint);
		Host.Frames(100);
		Assert.Equal(0, Time.timeScale);
		Host.Key(KeyCode.UpArrow, 1);
		Assert.Equal("Also tilts forwards....", Instructor.self.instructorText.text);
		Assert.True(Instructor.self.arrow_accel_down.activeSelf && !Instructor.self.arrow_accel_up.activeSelf);
		Host.Frames(50);
		Host.Key(KeyCode.DownArrow, 1);
		Assert.False(Instructor.self.instructorText.gameObject.activeSelf);
		Input.keys.Add(KeyCode.UpArrow);
		Until(() => Instructor.self.instructorText.text == "Buy upgrades with coins!");
		Assert.True(Instructor.self.arrow_yoke.activeSelf && Instructor.isFlashing);
		// The arrow flashes while time eases to a stop.
		bool[] shown = Enumerable.Range(0, 20).Select(i => { Host.Frames(1); return Instructor.self.arrow_yoke.GetComponent<GUITexture>().enabled; }).Distinct().ToArray();
		// Over 20 frames the arrow shows both the enabled and the disabled state, which proves it
		// toggles.
		Assert.Equal(2, shown.Length);
		Assert.False(LevelManager.hasFinishedTutorial);
		Until(() => LevelManager.hasFinishedTutorial, 200);
		Input.keys.Clear();
		Assert.False(Persistent.isPausedForHint);
		Assert.Equal(1, PlayerPrefs.GetInt("hasFinishedTutorial"));
	}

	[Fact]
	public void J22_CameraViewHelpersCountersAndPoolsFollowTheGame() {
		// At the intro: the pulsing play button, the swinging logo, the backdrop fitted to the screen.
		GameRun.ToIntro();
		Transform play = GameObject.Find("play").transform, logo = GameObject.Find("logo").transform;
		float width = play.localScale.x, swing = logo.localEulerAngles.z;
		Host.Frames(30);
		Assert.NotEqual(width, play.localScale.x);
		Assert.NotEqual(swing, logo.localEulerAngles.z);
		// The backdrop's y scale is 20 times the aspect ratio; for example, an 800 × 480 screen
		// gives 33.333.
		Assert.Equal(20f * Screen.width / Screen.height, GameObject.Find("backdrop").transform.localScale.y, 3);
		// The mouse turns the vehicle select's turntable.
		Moo_VSelect.show();
		Transform turntable = GameObject.Find("turntable").transform;
		float turn = turntable.localEulerAngles.y;
		// Moving the mouse 50 pixels to the right turns the turntable by 75 degrees, which is 1.5
		// degrees per pixel, wrapped into 0 to 360.
		Input.mousePosition = new Vector3(Input.mousePosition.x + 50, 200, 0);
		Host.Frames(1);
		Assert.Equal((turn + 75) % 360, turntable.localEulerAngles.y, 1);

		Play(0);
		Camera cam = Camera.main;
		Assert.False(CameraFollow2D.self.menumode);
		Input.keys.Add(KeyCode.UpArrow);
		// blip_source appears when the coin is collected, and its text "+1" matches the coin's
		// value.
		Until(() => GameObject.Find("blip_source") != null);
		Assert.Equal("+1", GameObject.Find("blip_source").GetComponent<Blip>().myText.text);
		Host.Frames(60);
		Input.keys.Clear();
		Assert.True(cam.transform.position.y >= 12 && Math.Abs(cam.transform.position.x - M.transform.position.x) < 15);
		Assert.True(cam.transform.localEulerAngles.x > 0);
		// The HUD counter shows the cash; the coin spins at its place near the screen's left edge.
		Assert.Equal(TT.price(ScoreHandler.totalCash), GameRun.Get<MooSubText>("icon_text").text);
		Transform coin = GameObject.Find("coin_icon").transform;
		Assert.Equal(270, coin.localEulerAngles.x, 1);
		// The coin icon sits at 5% of the screen width, converted to world x by MooCam.
		Assert.Equal(MooCam.cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.05f, 0, 0)).x, coin.position.x, 3);
		// The sky turns with the camera, the level sign faces it, and the fog is on only while it renders.
		Assert.True(Vector3.Angle(cam.transform.forward, GameObject.Find("sky").transform.forward) < 1);
		Transform sign = GameObject.Find("level_sign").transform;
		Assert.True(Vector3.Angle(sign.forward, cam.transform.position - sign.position) < 1);
		Assert.True(cam.GetComponent<Foggy>() != null && !RenderSettings.fog);
		CameraFollow2D.allowOrbit = true;
		Input.mouseButtons[0] = true;
		// Dragging from x = 400 to 460 with orbiting allowed sets orbitOffset to -30, half a
		// degree per pixel in the opposite direction.
		foreach (float x in new[] { 400f, 460f }) { Input.mousePosition = new Vector3(x, 400, 0); Host.Frames(1); }
		Input.mouseButtons[0] = false;
		Assert.Equal(-30, CameraFollow2D.orbitOffset);
		// Dropping the truck from y = 4 makes it land hard enough to spawn a puff.
		Put(M.transform.position.x, 4);
		Until(() => GameObject.Find("puff_source") != null);

		LevelManager.ClearLevel();
		Host.Frames(1);
		Assert.True(CameraFollow2D.self.menumode);
		// After ClearLevel the camera goes back to menu mode at its fixed intro position.
		Assert.Equal(new Vector3(0, 4, -15), cam.transform.position);
	}

	/// <summary>
	/// cleanup clears sticky and fastCam. levelStarted refills the fuel to 100 whatever its value
	/// was. Adding 50 on top of that leaves the fuel at 120 while the percent stays at 100.
	/// </summary>
	[Fact]
	public void J28_TruckHelpersFuelSkinsRollPauseLockAndSafeSpot() {
		Play(1);
		Motorcycle_Controller.setSticky(true);
		M.fastCam = true;
		Motorcycle_Controller.cleanup();
		Assert.False(Motorcycle_Controller.isSticky || M.fastCam);
		M.setFuel(3);
		Motorcycle_Controller.levelStarted();
		Assert.Equal(100, M.getFuel());
		Host.Key(KeyCode.Alpha5, 1);
		Assert.Equal(5, M.currentSkin);
		M.addFuel(50);
		Assert.Equal(120, M.getFuel());
		Assert.Equal(100, M.getFuelPercent());

		Motorcycle_Controller.pause();
		Assert.True(Persistent.isPausedForHint && M.source_fans.volume == 0 && M.source_engine.volume == 0);
		Motorcycle_Controller.unpause();
		// Unpausing brings both sources back to full volume.
		Assert.True(!Persistent.isPausedForHint && M.source_fans.volume == 1 && M.source_engine.volume == 1);

		M.setRollDegrees(90);
		Assert.Equal(90, M.getRollDegrees(), 1);
		M.body.velocity = new Vector3(0, 3, 0);
		// With the truck rolled 90 degrees, verticalSpeed reads 0 despite 3 m/s upwards; once it
		// is upright and unlocked it reads 3.
		Assert.Equal(0, Motorcycle_Controller.verticalSpeed, 1);
		M.turnOver();
		Assert.Equal(0, M.transform.localEulerAngles.z, 1);
		Assert.Equal(Vector3.zero, M.body.velocity);
		M.lockPosition();
		M.body.velocity = new Vector3(5, 0, 0);
		Host.Frames(5);
		// While the truck is locked, its x velocity is zeroed within 5 frames.
		Assert.Equal(0, M.body.velocity.x);
		M.unlockPosition();
		M.body.velocity = new Vector3(0, 3, 0);
		Assert.Equal(3, Motorcycle_Controller.verticalSpeed, 1);
		Put(60, 5, 150);
		M.gotoSafeSpot();
		// The safe spot is the spawn point raised by 0.5, with the truck upright.
		Assert.Equal(M.initialSpawnLocation + new Vector3(0, 0.5f, 0), M.transform.position);
		Assert.Equal(0, M.transform.localEulerAngles.z, 1);
		Assert.True(Motorcycle_Controller.playableState);
		Motorcycle_Controller.setCrashed();
		Assert.False(Motorcycle_Controller.playableState);

		// Clearing the level destroys its one-run object at once; a crash with no truck left is harmless.
		GameObject onerun = GameRun.Get<CDestroy>("onerun").gameObject;
		LevelManager.ClearLevel();
		Assert.True(onerun == null);
		Host.Frames(1);
		// The truck is gone after ClearLevel and a frame, and setCrashed must still not throw.
		Motorcycle_Controller.setCrashed();
	}

	[Fact]
	public void J29_LevelBeziersMadeOnLoadAndCleared() {
		// Beziers are built only when disableBeziers is false at load. The single curve has 21
		// points from (160, 0) to (175, 3), which is 20 steps of 0.75 in x and 0.15 in y, so index
		// 10 is the midpoint (167.5, 1.5).
		Play(0, beforeLoad: () => Persistent.disableBeziers = false);
		Vector3[] curve = Assert.Single(Bezier.curves);
		Assert.Equal(21, curve.Length);
		Assert.Equal(new Vector3(160, 0, 0), curve[0]);
		Assert.Equal(new Vector3(167.5f, 1.5f, 0), curve[10]);
		Assert.Equal(new Vector3(175, 3, 0), curve[20]);
		LevelManager.ClearLevel();
		Assert.Empty(Bezier.curves);
	}

	/// <summary>
	/// With resetTime 0.5 s at 60 frames a second, returning after 10 frames (about 0.17 s) finds
	/// no coin, while returning after 40 frames (about 0.67 s) finds it back. A locked truck at x =
	/// 62 keeps the fan blowing until it regenerates, and once the truck moves away the fan becomes
	/// ready again.
	/// </summary>
	[Fact]
	public void PickupRegeneratesAfterResetTimeAndFanRunsOnTimeThenRests() {
		Play(0);
		CCollectable coin = GameRun.Get<CCollectable>("coin");
		coin.resetTime = 0.5f;
		foreach ((int wait, int gain) in new[] { (0, 1), (10, 0), (40, 1) }) {
			int cash = ScoreHandler.levelCash;
			Put(4);
			Host.Frames(wait);
			Put(10);
			Host.Frames(3);
			Assert.Equal(gain, ScoreHandler.levelCash - cash);
		}
		Put(62);
		M.lockPosition();
		Host.Frames(5);
		CFan fan = GameRun.Get<CFan>("fan_0");
		Assert.Equal(CFan.FanState.fanning, fan.state);
		Assert.True(!M.body.useGravity && M.source_fans.isPlaying);
		Host.Frames(300);
		Assert.Equal(CFan.FanState.regenerating, fan.state);
		Assert.True(M.body.useGravity && !M.source_fans.isPlaying);
		Put(75);
		Host.Frames(300);
		Assert.Equal(CFan.FanState.ready, fan.state);
	}

	[Fact]
	public void StuntBracketsAndFlippedTruckCrash() {
		Play(1);
		Host.Frames(200);
		// Launch heights of 7, 12 and 15.5 give the $5, $10 and $20 landings. The colour tags are
		// stripped before matching.
		foreach ((float up, string notice) in new[] { (7f, "$5 landing!"), (12f, "$10 landing!"), (15.5f, "$20 landing!") }) {
			Launch(up);
			Assert.Contains(notice, Notices().Replace("<color=#DFC960>", "").Replace("</color>", ""));
		}
		Put(5, 2, 180);
		Host.Frames(45);
		// After 45 frames on its roof the count has passed 30 but the level is still playing; 20
		// more frames end it.
		Assert.True(Motorcycle_Controller.onRoof && M.upsideDownCount > 30 && LevelManager.playing);
		Host.Frames(20);
		Assert.False(LevelManager.playing);
		Assert.Equal("You flipped the truck!", LevelManager.crashReason);
	}

	/// <summary>
	/// Each arrow key and Space sets its own flag, while LeftAlt does not brake.
	/// </summary>
	[Fact]
	public void ControlsMapKeysTouchesJoystickAndThrottleStick() {
		Play(0, beforeLoad: () => Persistent.analogue = true);
		Host.Frames(1);
		Assert.False(ControlHandler.upDown || ControlHandler.throttleDown || ControlHandler.brakeDown);
		foreach ((KeyCode key, Func<bool> flag) in new (KeyCode, Func<bool>)[] { (KeyCode.UpArrow, () => ControlHandler.upDown), (KeyCode.DownArrow, () => ControlHandler.downDown), (KeyCode.LeftArrow, () => ControlHandler.leftDown), (KeyCode.RightArrow, () => ControlHandler.rightDown), (KeyCode.Space, () => ControlHandler.throttleDown) }) {
			Input.keys.Add(key);
			Host.Frames(1);
			Input.keys.Clear();
			Assert.True(flag(), key.ToString());
		}
		Input.keys.Add(KeyCode.LeftAlt);
		Host.Frames(1);
		Input.keys.Clear();
		Assert.False(ControlHandler.brakeDown);
		// Analogue: the halves of the screen do nothing, the joystick steers.
		Host.Touches(new Vector3(700, 300, 0), TouchPhase.Began, 1);
		Assert.False(ControlHandler.upDown);
		Host.Touches(new Vector3(112, 72, 0), TouchPhase.Began, 1);
		Host.Touches(new Vector3(132, 82, 0), TouchPhase.Moved, 2);
		Assert.True(ControlHandler.rightDown && ControlHandler.upDown && ControlHandler.horzAmount == 1);
		Host.Touches(new Vector3(132, 82, 0), TouchPhase.Ended, 1);
		Input.touches = new Touch[0];
		Persistent.analogue = false;
		// With analogue off, the right half throttles at full vertAmount and the left half
		// reverses.
		Host.Touches(new Vector3(700, 300, 0), TouchPhase.Stationary, 1);
		Assert.True(ControlHandler.upDown && !ControlHandler.downDown && ControlHandler.vertAmount == 1);
		Host.Touches(new Vector3(100, 300, 0), TouchPhase.Stationary, 1);
		Assert.True(ControlHandler.downDown && !ControlHandler.upDown);
		Input.touches = new Touch[0];
		// Levels after the second start with the throttle stick pushed up: it throttles, or brakes in reverse gear.
		LevelManager.LoadLevel(2);
		Host.Frames(130);
		// Level index 2 is the third level, and it starts with the throttle stick at full.
		Assert.True(ControlHandler.throttleDown && ControlHandler.throttleAmount == 1);
		ControlHandler.setForward(false);
		Host.Frames(1);
		Assert.True(ControlHandler.brakeDown && !ControlHandler.throttleDown);
	}

	[Fact]
	public void PoolHandsOutCopiesAndReusesReturnedOnes() {
		GameRun.ToIntro();
		GameObject a = PoolManager.make("puff_source");
		Assert.Equal("puff_source", a.name);
		Assert.True(a.activeInHierarchy);
		PoolManager.unMake(a);
		PoolManager.unMake(a);
		Host.Frames(1);
		Assert.True(a == null);
		// With poolMax at 2, a returned object is deactivated and renamed with _REPOOL. The next
		// make of that name reuses it and restores the plain name.
		PoolManager.poolMax = 2;
		GameObject b = PoolManager.make("puff_source");
		PoolManager.unMake(b);
		Host.Frames(1);
		Assert.False(b.activeSelf);
		Assert.Equal("puff_source_REPOOL", b.name);
		Assert.Same(b, PoolManager.make("puff_source"));
		Assert.True(b.activeSelf && b.name == "puff_source");
		// This template's copy keeps Unity's "(Clone)" name.
		Assert.Equal("planepreview_0(Clone)", PoolManager.make("planepreview_0").name);
		// Cleanup empties both pools and destroys what they held.
		GameObject blipTemplate = PoolManager.pooledObjects[0][0];
		PoolManager.cleanup();
		Assert.Empty(PoolManager.pooledObjects);
		Assert.True(blipTemplate == null);
	}
}
