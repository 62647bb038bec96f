/*
 * Builds a small playable level in code and drives it a frame at a time through the Engine test
 * host. The constructor sets the current world and level on the shared GameController, then
 * creates the data holders, a second level root and the current one, ground, goal targets, the
 * camera and the GUI screens, and adds GameSceneController last, once everything it is handed
 * already exists. A test places stars, goals or boxes under root and then calls Begin, which runs
 * the first frames and reads back the frisbee the controller placed. The static helpers turn
 * screen points into touches, one touch phase per frame.
 */
using System;
using UnityEngine;

// A small level as its scene holds it: "FrisbeeData" (with the in-game frisbee prefab),
// "TrophyData", "UpgradeData", two level roots (the current level's with its "Spawnpoint" at
// (0, 3, 0) facing +z, "GoalReachedTargets" and ground), the main camera with CameraScript and a
// ScreenFader, the GUI screens the controller inits (the end screen in front of the camera) and the
// controller. A test adds stars, walls, rings... to root, then Begin() runs the first frames.
public class LevelScene
{
	/// <summary>
	/// The GameController singleton; the constructor sets its world and level before the level root
	/// is named from it.
	/// </summary>
	public GameController game;
	/// <summary>
	/// root is the current level's root. otherRoot's Spawnpoint at (100, 3, 0) lies apart from
	/// root's at (0, 3, 0), so the frisbee's position shows which spawn point was used.
	/// </summary>
	public GameObject root, otherRoot, cam;
	public GameSceneController controller;
	public FrisbeeData frisbeeData;
	public TrophyData trophyData;
	public UpgradeData upgradeData;
	public GUILevelStartBehaviour levelStart;
	public LevelCompleteBehaviour levelComplete;
	public PauseMenuBehaviour pauseMenu;
	public ResumeCountdownBehaviour countdown;
	public TutorialBehaviour tutorial;
	public GUITrophyPopupBehaviour trophyPopup;
	public StatsBox2DBehaviour statsBox;
	/// <summary>
	/// Null until Begin reads it from the controller.
	/// </summary>
	public FrisbeeBehaviour frisbee;

	public LevelScene(int world, int level)
	{
		game = GameController.getInstance();
		// Needs to run before getCurrentLevelRootObjectName below, because the current root's name
		// comes from the world and level set here.
		game.setCurrentWorldAndLevel(world, level);
		// Creates the FrisbeeData, TrophyData and UpgradeData objects at the top level under those
		// names.
		BuildData();
		otherRoot = Obj("Level9", null, Vector3.zero);
		Obj("Spawnpoint", otherRoot.transform, new Vector3(100, 3, 0));
		root = Obj(game.getCurrentLevelRootObjectName(), null, Vector3.zero);
		Obj("Spawnpoint", root.transform, new Vector3(0, 3, 0));
		// Box places its object under root, so root has to exist first. Centred at (0, -1, 400)
		// with size (400, 2, 2000), the ground's top is at y = 0 and it runs from z = -600 to z =
		// 1400.
		Box("Ground", new Vector3(0, -1, 400), new Vector3(400, 2, 2000), 8, false);
		// The targets sit 20 above the ground, level with the goal distance z = 400. Their
		// children are 40 apart, at world x = -20 and x = 20.
		GameObject targets = Obj("GoalReachedTargets", root.transform, new Vector3(0, 20, 400), typeof(GoalReachedTargets));
		Obj("Target1", targets.transform, new Vector3(-20, 0, 0));
		Obj("Target2", targets.transform, new Vector3(20, 0, 0));

		// Tagged MainCamera so that Camera.main, which At and the touch helpers rely on, returns
		// this camera.
		cam = Obj("Main Camera", null, Vector3.zero, typeof(Camera), typeof(CameraScript), typeof(ScreenFader));
		cam.tag = "MainCamera";
		// Runs after the camera exists, because the end screen is parented to cam.transform.
		BuildGui();
		GameObject holder = Obj("LevelRoots", null, Vector3.zero, typeof(LevelRootObjects));
		(holder.GetComponent(typeof(LevelRootObjects)) as LevelRootObjects).levelRootObjects = new[] { otherRoot, root };
		// Added last. Its coin mesh and material are set right after the component is added,
		// before Begin runs any frame.
		controller = Add<GameSceneController>(Obj("GameSceneController", null, Vector3.zero));
		controller.coinMesh = new Mesh();
		controller.coinMaterial = new Material();
	}

	// The first frames: the controller sets the level up and the frisbee takes its place.
	public void Begin()
	{
		// Runs frames adding up to 0.1 s. Only after these frames does getFrisbee return the
		// frisbee the controller spawned.
		Engine.Run(0.1f);
		frisbee = controller.getFrisbee();
	}

	void BuildData()
	{
		// The prefab's layer is set before any children are added, because Obj copies the parent's
		// layer to each child only when that child is created.
		GameObject prefab = Engine.CreatePrefab("IngameFrisbee");
		prefab.layer = 9;
		Obj("Model", prefab.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
		GameObject splash = Engine.CreatePrefab("WaterSplash");
		// The splash prefab gets an empty rings array and its own particle emitter.
		Add<WaterRingsBehaviour>(splash).rings = new Transform[0];
		(splash.GetComponent(typeof(WaterRingsBehaviour)) as WaterRingsBehaviour).particles = Add<ParticleEmitter>(splash);
		Rigidbody body = Add<Rigidbody>(prefab);
		// Gravity is off for the frisbee's rigidbody.
		body.useGravity = false;
		Add<SphereCollider>(prefab);
		Add<AudioSource>(prefab);
		FrisbeeBehaviour f = Add<FrisbeeBehaviour>(prefab);
		f.particle = Add<ParticleEmitter>(prefab);
		f.stripesLeft = Add<TrailRenderer>(Obj("StripesLeft", prefab.transform, Vector3.zero));
		f.stripesRight = Add<TrailRenderer>(Obj("StripesRight", prefab.transform, Vector3.zero));
		f.flightSoundObject = Add<AudioSource>(Obj("FlightSound", prefab.transform, Vector3.zero));
		f.insideTunnelLoopSound = Add<AudioSource>(Obj("TunnelSound", prefab.transform, Vector3.zero));
		f.insideSpeedzoneLoopSound = Add<AudioSource>(Obj("SpeedzoneSound", prefab.transform, Vector3.zero));
		f.waterSplashPrefab = splash;

		frisbeeData = Add<FrisbeeData>(Obj("FrisbeeData", null, Vector3.zero));
		frisbeeData.ingameFrisbeePrefab = prefab;
		// Both arrays have three entries, one for each price category 0 to 2. The two discs use
		// categories 0 and 2.
		frisbeeData.frisbeePrices = new[] { 0, 500, -1 };
		frisbeeData.frisbeeRequiredLevels = new[] { 0, 5, 0 };
		frisbeeData.frisbees = new[] { Disc("Classic", FrisbeeReferenceId.Frisbee001, 0), Disc("Bonus disc", FrisbeeReferenceId.BonusLevel1, 2) };

		trophyData = Add<TrophyData>(Obj("TrophyData", null, Vector3.zero));
		// Builds one static entry per TrophyReferenceId value, stored at index (int)id. This needs
		// the enum values to run from 0 to Length - 1 with no gaps, or the store throws.
		Array ids = Enum.GetValues(typeof(TrophyReferenceId));
		trophyData.trophyData = new TrophyStaticData[ids.Length];
		foreach (TrophyReferenceId id in ids)
			trophyData.trophyData[(int)id] = new TrophyStaticData { name = id.ToString(), id = id, progressToUnlockAt = 10, papayaId = (int)id };
		trophyData.playTimeTrophies = new[] { TrophyReferenceId.PlayTime1, TrophyReferenceId.PlayTime2, TrophyReferenceId.PlayTime3 };
		// The thresholds are 600, 3600 and 36000 seconds, that is 10 minutes, 1 hour and 10 hours,
		// for the three play-time trophies in order.
		trophyData.playTimeTrophySeconds = new[] { 600, 3600, 36000 };
		trophyData.frisbeeSpeedForTrophies = new[] { 300f, 400f, 500f };

		upgradeData = Add<UpgradeData>(Obj("UpgradeData", null, Vector3.zero));
		// Each of the three upgrades costs 0, 100 and 200 across its levels. The three multiplier
		// and chance arrays below have one value per level.
		upgradeData.upgradeData = new[] { Upgrade(UpgradeReferenceId.StarMagnet), Upgrade(UpgradeReferenceId.RandomSpawn), Upgrade(UpgradeReferenceId.XPBoost) };
		upgradeData.starMagnetSizeMultiplier = new[] { 1f, 1.5f, 2f };
		upgradeData.xpBoostMultiplier = new[] { 1f, 1.5f, 2f };
		upgradeData.randomSpawnChance = new[] { 0f, 0.5f, 1f };
	}

	static FrisbeeDataEntry Disc(string name, FrisbeeReferenceId id, int priceCategory)
	{
		// textureName repeats the display name. Each entry gets its own new mesh and material.
		return new FrisbeeDataEntry { name = name, id = id, priceCategory = priceCategory, mesh = new Mesh(), material = new Material(), textureName = name };
	}

	static UpgradeStaticData Upgrade(UpgradeReferenceId id)
	{
		return new UpgradeStaticData { name = id.ToString(), refId = id, levelCosts = new[] { 0, 100, 200 } };
	}

	void BuildGui()
	{
		// Each screen is put together inactive and woken once its fields are set, as a scene loads.
		GameObject start = Obj("LevelStart", null, Vector3.zero);
		// The screen stays inactive while its text fields are assigned and is switched on once
		// they are all set.
		start.active = false;
		levelStart = Add<GUILevelStartBehaviour>(start);
		levelStart.worldName = Text(start, "WorldName", 0.5f, 0.6f);
		levelStart.levelName = Text(start, "LevelName", 0.5f, 0.5f);
		levelStart.throwText = Text(start, "ThrowText", 0.5f, 0.2f);
		start.active = true;

		// A child of the camera, 5 units straight ahead in local space, with its own AudioSource.
		GameObject end = Obj("LevelComplete", cam.transform, new Vector3(0, 0, 5), typeof(AudioSource));
		end.active = false;
		LevelCompleteBehaviour lc = levelComplete = Add<LevelCompleteBehaviour>(end);
		lc.faderPlane = Obj("Fader", end.transform, Vector3.zero, typeof(MeshRenderer));
		lc.levelCompleteHeader = Add<TextMesh>(Obj("Header", end.transform, new Vector3(0, 1, 0)));
		lc.medalItems = Obj("Medal", end.transform, Vector3.zero).transform;
		lc.medalName = Add<TextMesh>(Obj("MedalName", lc.medalItems, Vector3.zero));
		lc.medalObject = Anim(lc.medalItems, "MedalObject");
		lc.medalSunburstGlow = Anim(lc.medalItems, "Sunburst");
		lc.medalOverlayGlow = Anim(lc.medalItems, "OverlayGlow");
		lc.trophyItems = Obj("Trophy", end.transform, Vector3.zero).transform;
		lc.trophyHeader = Add<TextMesh>(Obj("TrophyHeader", lc.trophyItems, Vector3.zero));
		lc.trophyName = Add<TextMesh>(Obj("TrophyName", lc.trophyItems, Vector3.zero));
		lc.trophyPicture = Obj("TrophyPicture", lc.trophyItems, Vector3.zero, typeof(MeshRenderer));
		Transform counts = lc.starCoinLevelbarItems = Obj("Counts", end.transform, Vector3.zero).transform;
		lc.starIcon = Obj("StarIcon", counts, Vector3.zero);
		lc.starCountText = Add<TextMesh>(Obj("StarCount", counts, Vector3.zero));
		lc.coinIcon = Obj("CoinIcon", counts, Vector3.zero);
		lc.coinCountText = Add<TextMesh>(Obj("CoinCount", counts, Vector3.zero));
		lc.levelBarBackground = Obj("LevelBarBackground", counts, Vector3.zero);
		GameObject bar = Obj("LevelBar", counts, Vector3.zero, typeof(AudioSource));
		// The level bar follows the same pattern: it is inactive while barMaterial is set, then
		// switched on again.
		bar.active = false;
		lc.levelBar = Add<LevelBar>(bar);
		lc.levelBar.barMaterial = new Material();
		bar.active = true;
		lc.levelBarText = Add<TextMesh>(Obj("LevelBarText", counts, Vector3.zero));
		lc.levelBarGlow = Anim(counts, "LevelBarGlow");
		lc.buttonItems = Obj("Buttons", end.transform, new Vector3(0, -1, 0)).transform;
		// The three buttons sit at local x = -2, 0 and 2. Each is 1.5 wide, which leaves a gap of
		// 0.5 between them. The shop button sits 1.6 above the retry button, and its field holds
		// the GameObject rather than the Transform.
		lc.mainMenuButton = Box("MainMenuButton", lc.buttonItems, new Vector3(-2, 0, 0)).transform;
		lc.retryButton = Box("RetryButton", lc.buttonItems, Vector3.zero).transform;
		lc.nextLevelButton = Box("NextLevelButton", lc.buttonItems, new Vector3(2, 0, 0)).transform;
		lc.shopButton = Box("ShopButton", lc.buttonItems, new Vector3(0, 1.6f, 0));
		end.active = true;

		// The pause menu is built active and stays active while its fields are filled.
		GameObject pause = Obj("PauseMenu", null, Vector3.zero, typeof(AudioSource));
		pauseMenu = Add<PauseMenuBehaviour>(pause);
		pauseMenu.retryButton = Button(pause, "Retry", 0.3f, 0.5f);
		pauseMenu.mainMenuButton = Button(pause, "MainMenu", 0.7f, 0.5f);
		pauseMenu.soundOnOffButton = Button(pause, "Sound", 0.3f, 0.2f);
		pauseMenu.controlsButton = Button(pause, "Controls", 0.7f, 0.2f);
		pauseMenu.worldNameText = Text(pause, "WorldName", 0.5f, 0.9f);
		pauseMenu.levelNameText = Text(pause, "LevelName", 0.5f, 0.8f);
		pauseMenu.soundOnTexture = new Texture2D(64, 64);
		pauseMenu.soundOffTexture = new Texture2D(64, 64);

		// The countdown's GUIText sits at viewport (0.5, 0.5), the middle of the screen.
		countdown = Add<ResumeCountdownBehaviour>(Obj("Countdown", null, new Vector3(0.5f, 0.5f, 0), typeof(GUIText)));

		GameObject tut = Obj("Tutorial", null, Vector3.zero, typeof(AudioSource));
		tutorial = Add<TutorialBehaviour>(tut);
		// The tutorial has three pages, all children of the tutorial object.
		tutorial.screens = new[] { Obj("Page1", tut.transform, Vector3.zero), Obj("Page2", tut.transform, Vector3.zero), Obj("Page3", tut.transform, Vector3.zero) };
		tutorial.background = Button(tut, "Background", 0.5f, 0.5f);
		tutorial.backButton = Button(tut, "Back", 0.1f, 0.1f);
		tutorial.nextButton = Button(tut, "Next", 0.9f, 0.1f);
		tutorial.controlsButtonTap = Button(tut, "Tap", 0.3f, 0.5f);
		tutorial.controlsButtonTilt = Button(tut, "Tilt", 0.7f, 0.5f);
		tutorial.controlsBackground = Button(tut, "ControlsBackground", 0.5f, 0.5f);

		GameObject popup = Obj("TrophyPopup", null, new Vector3(0.5f, 0.9f, 0), typeof(AudioSource));
		// The popup is built inactive at viewport (0.5, 0.9) and woken after its text and textures
		// are set.
		popup.active = false;
		trophyPopup = Add<GUITrophyPopupBehaviour>(popup);
		trophyPopup.trophyNameText = Text(popup, "TrophyName", 0.5f, 0.9f);
		trophyPopup.trophyTexture = Button(popup, "TrophyTexture", 0.4f, 0.9f);
		trophyPopup.overlayGlow = Button(popup, "Glow", 0.4f, 0.9f);
		popup.active = true;

		GameObject stats = Obj("StatsBox", null, Vector3.zero);
		statsBox = Add<StatsBox2DBehaviour>(stats);
		statsBox.background = Button(stats, "Background", 0.1f, 0.9f);
		statsBox.starsView = Obj("Stars", stats.transform, Vector3.zero);
		statsBox.starCount = Text(statsBox.starsView, "StarCount", 0.1f, 0.9f);
		statsBox.starIcon = Button(statsBox.starsView, "StarIcon", 0.1f, 0.9f);
		statsBox.coinsAndLevelbarView = Obj("Coins", stats.transform, Vector3.zero);
		statsBox.coinCount = Text(statsBox.coinsAndLevelbarView, "CoinCount", 0.1f, 0.9f);
		statsBox.coinIcon = Button(statsBox.coinsAndLevelbarView, "CoinIcon", 0.1f, 0.9f);
		statsBox.levelBarFill = Button(statsBox.coinsAndLevelbarView, "LevelBarFill", 0.1f, 0.8f);
		statsBox.levelBarText = Text(statsBox.coinsAndLevelbarView, "LevelBarText", 0.1f, 0.8f);
	}

	// ---- building blocks ----

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
	{
		// A child takes its parent's layer only at this moment. A later layer change on the
		// parent, such as the one in Box, does not reach children that already exist.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		// Set after parenting, so the position is relative to the parent, or to the world when
		// there is no parent.
		go.transform.localPosition = localPosition;
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Returns the added component cast to T.
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent(typeof(T)) as T; }

	// A box collider under the level root (a wall, water, a trigger zone).
	public GameObject Box(string name, Vector3 position, Vector3 size, int layer, bool trigger)
	{
		// The static overload below sets layer 11 and a 1.5 × 1 × 0.1 collider. This overload then
		// overwrites the layer, size and trigger flag. Because root sits at the origin, the
		// position given is also the world position.
		GameObject go = Box(name, root.transform, position);
		go.layer = layer;
		BoxCollider box = go.GetComponent(typeof(BoxCollider)) as BoxCollider;
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	// An end-screen button: a collider on the level-complete buttons layer.
	static GameObject Box(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent, localPosition, typeof(BoxCollider));
		// Set after Obj, so only this object gets layer 11, not its parent.
		go.layer = 11;
		(go.GetComponent(typeof(BoxCollider)) as BoxCollider).size = new Vector3(1.5f, 1f, 0.1f);
		return go;
	}

	public starScript Star(Vector3 position)
	{
		// Stars are triggers with a sphere of radius 2 and a Halo. The model is a separate child,
		// assigned to starModel.
		GameObject go = Obj("Star", root.transform, position, typeof(Halo));
		(Add<SphereCollider>(go)).isTrigger = true;
		(go.GetComponent(typeof(SphereCollider)) as SphereCollider).radius = 2f;
		GameObject model = Obj("StarModel", go.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
		starScript star = Add<starScript>(go);
		star.starModel = model.transform;
		return star;
	}

	public GoalBehaviour Goal(float z)
	{
		// The goal is a trigger on layer 0, 100 wide, 60 tall and 4 deep, centred at height 10.
		// For z = 400 it covers x from -50 to 50 and y from -20 to 40.
		return Add<GoalBehaviour>(Box("Goal", new Vector3(0, 10, z), new Vector3(100, 60, 4), 0, true));
	}

	static GUIText Text(GameObject parent, string name, float x, float y)
	{
		// z = 1 sets the text's depth among the GUI elements. x and y are viewport coordinates
		// relative to the parent.
		return Add<GUIText>(Obj(name, parent.transform, new Vector3(x, y, 1)));
	}

	// A GUI button as the editor makes it: no scale, 80 x 40 pixels about its viewport position.
	static GUITexture Button(GameObject parent, string name, float x, float y)
	{
		GameObject go = Obj(name, parent.transform, new Vector3(x, y, 1));
		// With zero scale, the button's size comes only from pixelInset: an 80 × 40 rectangle
		// centred on its viewport point.
		go.transform.localScale = Vector3.zero;
		GUITexture t = Add<GUITexture>(go);
		t.pixelInset = new Rect(-40, -20, 80, 40);
		return t;
	}

	static Animation Anim(Transform parent, string name)
	{
		Animation a = Add<Animation>(Obj(name, parent, Vector3.zero, typeof(MeshRenderer)));
		// Each animation gets a new clip one second long.
		a.clip = new AnimationClip { length = 1f };
		return a;
	}

	// ---- driving ----

	// The screen point of a GUI element's viewport position or of a 3D object.
	public static Vector2 At(Component c)
	{
		// A GUI element's position is in viewport units, so scaling by the screen size gives
		// pixels. For example, (0.5, 0.9) on a 480 × 320 screen becomes (240, 288). Any other
		// component is projected through Camera.main. Depth is dropped.
		Vector3 p = c is GUIElement ? Vector3.Scale(c.transform.position, new Vector3(Screen.width, Screen.height, 0)) : Camera.main.WorldToScreenPoint(c.transform.position);
		return new Vector2(p.x, p.y);
	}

	// A touch that begins and ends at one point, one frame each.
	public static void Tap(Vector2 at)
	{
		Touch(at, TouchPhase.Began);
		Touch(at, TouchPhase.Ended);
	}

	public static void Touch(Vector2 at, TouchPhase phase)
	{
		// Finger 0, with a zero delta in every phase, followed by exactly one frame.
		Engine.SetTouches(Engine.MakeTouch(0, at, Vector2.zero, phase));
		Engine.Frame();
	}

	// A flick from the frisbee (the middle of the screen) upwards: it throws the frisbee ahead.
	public void Flick()
	{
		// Uses integer division. On a 480 × 320 screen the flick starts at (240, 160) and then
		// moves 60 and 120 pixels up over the next two frames.
		Vector2 at = new Vector2(Screen.width / 2, Screen.height / 2);
		Touch(at, TouchPhase.Began);
		Touch(at + new Vector2(0, 60), TouchPhase.Moved);
		Touch(at + new Vector2(0, 120), TouchPhase.Ended);
	}

	// Frames until the condition holds, at most the seconds given.
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		// Checks the condition before each frame and adds Engine.frameDeltaTime per frame. With
		// seconds of 0 or less, no frame runs. The final check means a condition met on the last
		// frame still returns true.
		for (float t = 0; t < seconds && !done(); t += Engine.frameDeltaTime)
			Engine.Frame();
		return done();
	}
}
