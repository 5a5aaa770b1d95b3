// Builds in code the objects that Unity's scenes and prefabs would hold, with only the names, tags,
// colliders and field values that the game's scripts look for. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes {
	public const int LevelCount = 6;

	public static void Register() {
		Engine.RegisterScene(0, BuildLoading);
		Engine.RegisterScene(1, BuildMain);
		for (int i = 0; i < LevelCount; i++) {
			int level = i;
			Engine.RegisterScene(level + 2, () => BuildLevel(level));
		}
		Engine.RegisterPrefab("MAINBOOTY", BuildTruck);
		Engine.RegisterPrefab("blip_source", () => { GameObject blip = Make("blip_source", null, typeof(Blip)); Wire(blip.GetComponent<Blip>()); return blip; });
		Engine.RegisterPrefab("puff_source", () => Make("puff_source", null, typeof(Puff)));
		for (int i = 0; i < 2; i++) {
			int n = i;
			Engine.RegisterPrefab("planepreview_" + n, () => Make("planepreview_" + n, null, typeof(MeshRenderer)));
		}
	}

	/// <summary>A new object under parent with these components; wired fields are filled from its children.</summary>
	public static GameObject Make(string name, GameObject parent, params Type[] components) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject At(GameObject go, float x, float y, float z = 0) { go.transform.localPosition = new Vector3(x, y, z); return go; }

	/// <summary>A text label; `screen` shows it while it is active and its renderer is on.</summary>
	static GameObject Label(string name, GameObject parent, string text, params Type[] components) {
		GameObject go = Make(name, parent, components);
		(go.GetComponent<TextMesh>() ?? go.AddComponent<TextMesh>()).text = text;
		return go;
	}

	static T Add<T>(GameObject go, Action<T> set = null) where T : Component {
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>A GUI button: a MooButton (or subclass) with its MooClick and a collider.</summary>
	public static GameObject Button(string name, GameObject parent, float x, float y, string myString, Type type = null) {
		GameObject go = At(Make(name, parent, type ?? typeof(MooButton), typeof(BoxCollider)), x, y);
		((MooButton)go.GetComponent(typeof(MooButton))).myString = myString;
		return go;
	}

	/// <summary>
	/// Gives each null public field that holds a GameObject or a component a blank child object of
	/// the field's name (with that component), as the scene's inspector would.
	/// </summary>
	public static void Wire(Component c, params string[] skip) {
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (Array.IndexOf(skip, f.Name) >= 0 || f.GetValue(c) as UnityEngine.Object != null) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Make(f.Name, c.gameObject));
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(Transform))
				f.SetValue(c, Make(f.Name, c.gameObject, f.FieldType).GetComponent(f.FieldType));
		}
	}

	static void BuildLoading() {
		Add<LoadingScript>(new GameObject("LoadingScript"));
		Add<GUIText>(new GameObject("GUIText_Loading"));
		Add<GUITexture>(new GameObject("GUITexture_Loading"));
		Add<Camera>(new GameObject("CAM_Loading"));
		Add<GUIText>(Make("GUIText_Kept", null, typeof(StayWithMeForever))).text = "kept from the loading scene";
	}

	/// <summary>An advert button: hidden until MooAdvertButton.setTexture gives it an advert's image.</summary>
	static MooAdvertButton Advert(string name, GameObject parent, float x, float y) {
		GameObject go = Button(name, parent, x, y, name, typeof(MooAdvertButton));
		Add<MeshRenderer>(go).enabled = false;
		return go.GetComponent<MooAdvertButton>();
	}

	/// <summary>An upgrade button of type 0..3 (speed, torque, suspension, tilt); in the in-game panel it buys at once.</summary>
	static void Upgrade(string name, GameObject parent, float x, float y, int type, bool inGamePanel) {
		MooUpgradeButton b = Button(name, parent, x, y, "upgrade", typeof(MooUpgradeButton)).GetComponent<MooUpgradeButton>();
		b.type = type;
		b.hideIngamePanel = inGamePanel;
		Wire(b, "myClick");
	}

	static GameObject Menu(GameObject manager, string name, Type type, params string[] buttons) {
		GameObject menu = Make(name, manager, type);
		for (int i = 0; i < buttons.Length; i++) Button(buttons[i], menu, -6 + 1.5f * i, -3, buttons[i]);
		menu.SetActive(false);
		return menu;
	}

	static void BuildMain() {
		GameObject persistentObject = new GameObject("Persistent");
		Persistent persistent = Add<Persistent>(persistentObject);
		// The GUI sits far above the levels: gui_main (HUD, controls, hints), which the exit screen
		// switches off, the GUI camera, and the menus.
		GameObject gui = At(new GameObject("GUI_MAIN"), 0, 1000);
		GameObject camGui = At(Make("CAM_GUI", null, typeof(Camera), typeof(MooCam)), 0, 1000, -10);
		camGui.GetComponent<Camera>().orthographic = true;
		// The backdrop keeps filling the screen whatever its ratio.
		At(Make("backdrop", camGui, typeof(FixRatio)), 0, 0, 20).transform.localScale = new Vector3(20, 12, 1);
		Label("editor_only", gui, "editor only", typeof(EditorOnly));
		Label("test_stuff", gui, "test stuff", typeof(DeleteTestStuff));

		GameObject mainCamera = Make("MainCamera", null, typeof(Camera), typeof(CameraFollow2D), typeof(Foggy));
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0, 4, -15);
		Make("sky", null, typeof(CopyCat)).GetComponent<CopyCat>().target = mainCamera.transform;

		GameObject manager = At(Make("MooManager", null, typeof(MooManager)), 0, 1000);
		// Banner places per menu (scene data): bottom on the intro, top on the result / level select.
		GameObject intro = Menu(manager, "moo_intro", typeof(Moo_Intro), "play", "moregames");
		intro.GetComponent<MooMenu>().botomBanner = true;
		intro.transform.Find("play").gameObject.AddComponent<Flasher>();
		At(Make("logo", intro, typeof(Twister)), 0, 2);
		Label("first_play", intro, "first play", typeof(ShowOnce));
		Advert("adholder", intro, 3, -3);
		Moo_LevelFailed failed = Menu(manager, "moo_levelfailed", typeof(Moo_LevelFailed)).GetComponent<Moo_LevelFailed>();
		failed.topBanner = true;
		Wire(failed);
		Button("retry", failed.panel_normal, -6, -3, "retry");
		Button("changelevel", failed.panel_normal, -4.5f, -3, "changelevel");
		Button("shop", failed.panel_normal, -3, -3, "shop");
		Button("back", failed.btn_back, 4.5f, -3, "back");
		for (int i = 0; i < 4; i++) Upgrade("upgrade_" + i, failed.panel_normal, -4.5f + 1.5f * i, 1.5f, i, false);
		for (int i = 0; i < LevelCount; i++) {
			MooLevelButton b = Button("level_" + (i + 1), failed.panel_select, -6 + 1.5f * i, 0, "level", typeof(MooLevelButton)).GetComponent<MooLevelButton>();
			b.myID = i;
			Wire(b, "myClick");
		}
		Menu(manager, "moo_loading", typeof(Moo_LoadingScreen));
		GameObject brief = Menu(manager, "moo_brief", typeof(Moo_Brief), "start");
		Wire(Add<BriefReader>(brief));
		Moo_MessageBox box = Menu(manager, "moo_messagebox", typeof(Moo_MessageBox)).GetComponent<Moo_MessageBox>();
		box.btn_yes = Button("yes", box.gameObject, -3, -3, "yes").GetComponent<MooButton>();
		box.btn_no = Button("no", box.gameObject, -1.5f, -3, "no").GetComponent<MooButton>();
		box.btn_ok = Button("ok", box.gameObject, 0, -3, "ok").GetComponent<MooButton>();
		Wire(box);
		Moo_VSelect vselect = Menu(manager, "moo_vselect", typeof(Moo_VSelect), "next", "prev", "play", "back", "buy", "shop").GetComponent<Moo_VSelect>();
		// The previews stand on a turntable that the mouse turns.
		GameObject turntable = Make("turntable", vselect.gameObject, typeof(MouseLook));
		turntable.GetComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
		vselect.loadSpots = new[] { Make("loadSpot0", turntable), Make("loadSpot1", turntable) };
		vselect.displayPlanes = new GameObject[5];
		vselect.cameraPositions = new[] { Make("cameraPosition0", vselect.gameObject), Make("cameraPosition1", vselect.gameObject) };
		vselect.btn_play = vselect.transform.Find("play").gameObject;
		vselect.btn_buy = vselect.transform.Find("buy").gameObject;
		Wire(vselect, "btn_debug_play");
		Menu(manager, "moo_levelselectsimple", typeof(Moo_LevelSelectSimple), "freeplay", "back");
		Moo_Shop shop = Menu(manager, "moo_shop", typeof(Moo_Shop), "back").GetComponent<Moo_Shop>();
		Wire(shop);
		Moo_InfoMenu info = Menu(manager, "moo_infomenu", typeof(Moo_InfoMenu), "buy", "back").GetComponent<Moo_InfoMenu>();
		info.btn_buy = info.transform.Find("buy").GetComponent<MooButton>();
		info.btn_back = info.transform.Find("back").GetComponent<MooButton>();
		Wire(info);
		// The shop's purchase buttons (myString = SKU) sit under its clickguard, its multibutton on the overlay panel.
		Moo_Purchase purchase = Menu(manager, "moo_purchase", typeof(Moo_Purchase), "back").GetComponent<Moo_Purchase>();
		Wire(purchase);
		Button("multibutton", purchase.overpanel, 0, -1, "multibutton");
		GameObject guard = Make("clickguard", purchase.gameObject);
		string[] skus = { IABHandler.purchase_string_01, IABHandler.purchase_string_02, IABHandler.purchase_string_03 };
		for (int i = 0; i < skus.Length; i++) Button(skus[i], guard, -3 + 3 * i, 1, skus[i]);
		// The HUD's cash and star counters show over the menus where cash is spent.
		foreach (MooMenu m in new MooMenu[] { failed, info, purchase, shop }) m.showCoins = true;
		Wire(Menu(manager, "moo_levelpassedsimple", typeof(Moo_LevelPassedSimple), "nextlevel", "shop").GetComponent<Moo_LevelPassedSimple>());
		Menu(manager, "moo_levelpassed_last", typeof(Moo_LevelPassed_Last));
		Moo_BackScreen back = Menu(manager, "moo_backscreen", typeof(Moo_BackScreen), "yes", "no").GetComponent<Moo_BackScreen>();
		back.btn1 = Advert("advert1", back.gameObject, -4, 1);
		back.btn2 = Advert("advert2", back.gameObject, 0, 1);
		back.btn3 = Advert("advert3", back.gameObject, 4, 1);
		persistent.backScreen = back;
		persistent.gui_main = gui;
		persistent.toast1 = Make("toast1", persistentObject, typeof(GUIText)).GetComponent<GUIText>();
		persistent.toast2 = Make("toast2", persistentObject, typeof(GUIText)).GetComponent<GUIText>();

		MooHud hud = Make("MooHud", gui, typeof(MooHud)).GetComponent<MooHud>();
		// The cash and star counters, and the spinning coin kept near the left edge of the screen.
		hud.icon_text = At(Make("icon_text", hud.gameObject, typeof(MooSubText), typeof(GUIScoreUpdate)), -6, 4).GetComponent<MooSubText>();
		hud.icon_text.GetComponent<GUIScoreUpdate>().mytext = hud.icon_text;
		hud.icon_text_star = At(Make("icon_text_star", hud.gameObject, typeof(MooSubText), typeof(GUIScoreUpdate)), -4, 4);
		GUIScoreUpdate starCounter = hud.icon_text_star.GetComponent<GUIScoreUpdate>();
		starCounter.mytext = hud.icon_text_star.GetComponent<MooSubText>();
		starCounter.starCounter = true;
		At(Make("coin_icon", hud.gameObject, typeof(GUICoinSpin), typeof(MooCamPosHorz)), 0, 4).GetComponent<MooCamPosHorz>().horzVal = 0.05f;
		Wire(hud);
		string[] globals = { "global_exit", "global_endlevel", "global_restart", "global_moregames" };
		for (int i = 0; i < globals.Length; i++) Button(globals[i], hud.inGameMenu, -6 + 1.3f * i, 2, globals[i]);
		// Cheat buttons do nothing while the game is paused for a hint, as it is while the in-game
		// panel is open, so they sit on the debug panels: dbg0 opens the others.
		Button("global_showcheatoptions", hud.dbg0, -7.5f, 4, "global_showcheatoptions");
		string[] cheats = { "global_addcash", "global_resetgame", "global_hidecheats", "global_hidegui" };
		for (int i = 0; i < cheats.Length; i++) Button(cheats[i], hud.dbg1, -6 + 1.3f * i, 3, cheats[i]);
		for (int i = 0; i < 4; i++) Upgrade("ingame_upgrade_" + i, hud.inGameMenu, -4.5f + 1.5f * i, 0.5f, i, true);
		ControlHandler controls = Make("ControlHandler", gui, typeof(ControlHandler)).GetComponent<ControlHandler>();
		controls.btnExit = Button("btn_exit", controls.gameObject, 7, 4, "global_exit").GetComponent<MooButton>();
		controls.btnRestart = Button("btn_restart", controls.gameObject, 5.5f, 4, "global_restart").GetComponent<MooButton>();
		controls.joystick = At(Make("joystick", controls.gameObject, typeof(MooJoystick), typeof(MooClick), typeof(BoxCollider)), -6, -3.5f).GetComponent<MooJoystick>();
		controls.throttleStick = At(Make("throttleStick", controls.gameObject, typeof(MooJoystick), typeof(MooClick), typeof(BoxCollider)), 6, -3.5f).GetComponent<MooJoystick>();
		controls.throttleStick.verticalOnly = true;
		Wire(controls.joystick, "myClick");
		Wire(controls.throttleStick, "myClick");
		Wire(controls);
		Instructor instructor = Make("Instructor", gui, typeof(Instructor)).GetComponent<Instructor>();
		foreach (FieldInfo f in typeof(Instructor).GetFields())
			if (f.Name.StartsWith("arrow_")) f.SetValue(instructor, Make(f.Name, instructor.gameObject, typeof(GUITexture)));
		Wire(instructor);
		// Ends the shown hint; it shows with the hint's panel.
		Button("global_finish", instructor.backPanel.gameObject, 1.5f, 3.5f, "global_finish");
		Moo_ScoreDisplay score = Make("Moo_ScoreDisplay", hud.scoreDisplay, typeof(Moo_ScoreDisplay)).GetComponent<Moo_ScoreDisplay>();
		score.mooList = new MooSubText[Moo_ScoreDisplay.SCORE_LENGTH];
		for (int i = 0; i < score.mooList.Length; i++) score.mooList[i] = Make("score" + i, score.gameObject, typeof(MooSubText)).GetComponent<MooSubText>();

		SoundHandler sound = Make("SoundHandler", null, typeof(SoundHandler)).GetComponent<SoundHandler>();
		foreach (FieldInfo f in typeof(SoundHandler).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, new AudioClip { name = f.Name });
		sound.chatterClips = new[] { new AudioClip { name = "chatter0" } };
		Make("LevelScript", null, typeof(LevelScript));
		Make("PoolManager", null, typeof(PoolManager));
		Make("IASConnect", null, typeof(IASConnect));
		Make("BackScreenConnect", null, typeof(BackScreenConnect));
	}

	static GameObject Box(string name, GameObject parent, float x, float y, Vector3 size, bool trigger, string tag, params Type[] components) {
		GameObject go = At(Make(name, parent, components), x, y);
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// Levels 0..5: a road along world X with one object of each kind and a finish, and lava behind
	/// the start. Level 2 has its water wheels between the start and the lava, and a kicker that throws
	/// high enough for a tilt to turn the truck over.
	/// </summary>
	static void BuildLevel(int level) {
		bool hazards = level == 2;
		GameObject root = Make("lev_" + level, null, typeof(LevelDetails));
		Vector3 one = Vector3.one;
		At(Label("start_point", root, "start", typeof(StartPoint)), 0, 1.5f);
		At(Label("tutorial_board", root, "tutorial", typeof(NumPlaysConditional)), 4, 4);
		At(Make("level_sign", root, typeof(Billboarder)), 6, 4);
		Box("ground", root, 180, -0.5f, new Vector3(400, 1, 20), false, "Untagged");
		Box("lava", root, -15, 0.5f, new Vector3(6, 3, 20), true, "IgnorePlane", typeof(LavaTrigger)).layer = 4;
		Box("coin", root, 10, 1, one, true, "IgnorePlane", typeof(CCollectable));
		Box("star", root, 14, 1, one, true, "IgnorePlane", typeof(CCollectable)).GetComponent<CCollectable>().isStar = true;
		Box("boost", root, 20, 1, one, true, "Missile", typeof(CMissile));
		Box("magnet", root, 26, 1, one, true, "IgnorePlane", typeof(CMagnet));
		Box("waterwheels", root, hazards ? -8 : 32, 1, one, true, "IgnorePlane", typeof(CSled));
		Box("normalwheels", root, 36, 1, one, true, "IgnorePlane", typeof(CSled)).GetComponent<CSled>().isWheels = true;
		Box("smashable", root, 42, 1, one, true, "IgnorePlane", typeof(CSmashable));
		GameObject prop = Box("prop", root, 48, 4, new Vector3(1, 6, 1), true, "IgnorePlane", typeof(Rigidbody), typeof(CMovable));
		prop.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		prop.GetComponent<CMovable>().doesDrop = true;
		Box("onerun", root, 54, 1, one, true, "IgnorePlane", typeof(CDestroy)).GetComponent<CDestroy>().mustDestroyOnClear = true;
		CFan fan = Box("fan", root, 62, 2, new Vector3(6, 4, 2), true, "IgnorePlane", typeof(CFan)).GetComponent<CFan>();
		Wire(fan);
		Box("ramp", root, 75, 0.5f, new Vector3(10, 1, 20), false, "IgnorePlane").transform.localEulerAngles = new Vector3(0, 0, 15);
		CFlipper kicker = Box("kicker", root, 95, 0.5f, new Vector3(2, 1, 2), false, "IgnorePlane", typeof(CFlipper)).GetComponent<CFlipper>();
		kicker.launchAngle = hazards ? 75 : 35;
		kicker.forcedExitSpeed = hazards ? 13 : 12;
		CPortal portal = Box("portal_in", root, 115, 1.5f, new Vector3(1, 3, 2), true, "IgnorePlane", typeof(CPortal)).GetComponent<CPortal>();
		portal.isStart = true;
		portal.target = Box("portal_out", root, 135, 1.5f, new Vector3(1, 3, 2), true, "IgnorePlane", typeof(CPortal)).GetComponent<CPortal>();
		Label("nofly_mesh", Box("nofly", root, 150, 25, new Vector3(20, 6, 20), true, "OOBTrigger"), "no-fly zone", typeof(HideMesh));
		GameObject bezier = Make("bezier_road", root);
		for (int i = 0; i < 4; i++) At(Make("p" + i, bezier), 160 + 5 * i, i % 2 * 3);
		Box("finish", root, 175, 2, new Vector3(1, 4, 20), true, "Finish", typeof(FinishTrigger));
	}

	/// <summary>The truck: body, four Suspension wheels, triggers, audio, lights, particles.</summary>
	static GameObject BuildTruck() {
		GameObject truck = new GameObject("MAINBOOTY");
		truck.transform.position = new Vector3(0, 1.5f, 0);
		Motorcycle_Controller controller = Add<Motorcycle_Controller>(truck);
		Add<Rigidbody>(truck, r => { r.mass = 250; r.drag = 0.05f; });
		Add<BoxCollider>(truck, b => { b.center = new Vector3(0, 0.3f, 0); b.size = new Vector3(3, 1.2f, 1.5f); });
		Box("p_body_fskin", truck, 0, 0, new Vector3(3.1f, 0.6f, 1.5f), true, "Motorcycle", typeof(BodyTrigger));
		Box("roof", truck, 0, 0.85f, new Vector3(2, 0.3f, 1.5f), true, "Motorcycle", typeof(RoofTrigger));
		// The wheels' parent turns their Z (along which each Suspension spreads its colliders) onto the truck's right.
		GameObject wheels = Make("wheels", truck);
		wheels.transform.localEulerAngles = new Vector3(0, 90, 0);
		Suspension Wheel(string name, float x, float z) {
			GameObject w = At(Make(name, wheels), z, -0.5f, x);
			w.SetActive(false);
			Suspension s = Add<Suspension>(w, s => { s.springVal = 5000; s.dampVal = 500; s.maxTravel = 0.5f; });
			// A wheel that breaks off in a crash is a harmless contact for a truck that comes after.
			s.vanityObject = Make("wheel", w, typeof(BoxCollider));
			s.vanityObject.tag = "IgnorePlane";
			s.vanityObject.GetComponent<BoxCollider>().isTrigger = true;
			w.SetActive(true);
			return s;
		}
		controller.suspensionFL = Wheel("FL", 1.2f, -0.6f);
		controller.suspensionFR = Wheel("FR", 1.2f, 0.6f);
		controller.suspensionRL = Wheel("RL", -1.2f, -0.6f);
		controller.suspensionRR = Wheel("RR", -1.2f, 0.6f);
		controller.source_engine = Make("engine", truck, typeof(AudioSource)).GetComponent<AudioSource>();
		controller.source_fans = Make("fans", truck, typeof(AudioSource)).GetComponent<AudioSource>();
		controller.camTargPos = At(Make("camTargPos", truck), -6, 3, -12);
		controller.m_useRollCorrection = false;
		controller.m_useQuatRollCorrection = false;
		Wire(controller, "baseGround", "heavything");
		return truck;
	}
}
