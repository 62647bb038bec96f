/*
 * xUnit tests that build the menu scene with MenuScene and drive it one frame at a time with taps,
 * flicks and key presses. They check the current menu, the camera position, popup texts, stats box
 * texts, PlayerPrefs and the Engine log. Tests that need the scene entered at a world or at the
 * shop first make that request to GameController and run a frame, then build and open a fresh
 * MenuScene. Helpers build linked world signs with their level selects, a main menu with two
 * colliders, and the frisbee picker. Most tests end with NoException, which fails if any log line
 * starts with "Exception:".
 */
using UnityEngine;
using Xunit;

// JOBS.md 5-13: the menu scene, with MenuCameraBehaviour routing every touch and key.
public class MenuTests : TestWorld
{
	/// <summary>
	/// The shop's camera position is 300 units above the main menu's.
	/// </summary>
	static readonly Vector3 MainPos = new Vector3(0, 0, -300), ShopPos = new Vector3(0, 300, -300);

	/// <summary>
	/// Replaced by OpenAtWorld and by tests that simulate a relaunch or a scene request.
	/// </summary>
	MenuScene scene;
	/// <summary>
	/// Null unless a test adds the shop. OpenAtWorld passes this field to Open, so a shop must be
	/// created in its addMore callback to be included.
	/// </summary>
	ShopMenuBehaviour shop;

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts with a new MenuScene.
	/// </summary>
	public MenuTests() { scene = new MenuScene(); }

	static void NoException() { Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception:")); }

	// A generic button is seen once it has faded in.
	static bool Shown(GUITexture button) { return button.gameObject.active && button.color.a > 0; }

	/// <summary>
	/// Passes only when the camera has both switched to the menu and come within 0.01 units of that
	/// menu's camera position, so the move must have finished.
	/// </summary>
	void AtMenu(MenuBehaviour menu)
	{
		Assert.Same(menu, scene.cam.getCurrentMenu());
		Assert.True((scene.camera.transform.position - menu.getCameraPosition()).magnitude < 0.01f);
	}

	// World signs 0..count-1 (each linked to the next and back), each with its level select.
	WorldMenuBehaviour[] AddWorlds(int count)
	{
		// Each world is stored as soon as it is created, so the callback for world w can read
		// worlds[w - 1] and link the two worlds in both directions.
		WorldMenuBehaviour[] worlds = new WorldMenuBehaviour[count];
		for (int i = 0; i < count; i++)
		{
			// A copy for the callbacks, because a for loop's variable is a single variable shared
			// by all iterations.
			int w = i;
			// The level select is created first so the world's callback can link to it. Its
			// topMenu is set only after AddMenu returns, since worlds[w] is filled in then.
			LevelSelectMenuBehaviour levels = AddLevelSelect(w);
			// World w's camera is at x = 200·w. Its level select sits at the same x, 300 further
			// along z.
			worlds[w] = scene.AddMenu<WorldMenuBehaviour>("World " + w, new Vector3(200 * w, 0, 0), m =>
			{
				m.worldIndex = w;
				m.worldNameText = MenuScene.Label(m.gameObject, "Name");
				m.costText = MenuScene.Label(m.gameObject, "Cost");
				m.levelText = MenuScene.Label(m.gameObject, "Level");
				m.superStarIcon = MenuScene.Child(m.gameObject, "SuperStar");
				m.lockIcon = MenuScene.Child(m.gameObject, "Lock");
				m.worldPicture = MenuScene.Child(m.gameObject, "Picture").AddComponent<MeshRenderer>();
				m.pictureTextureName = "world" + w;
				m.levelSelectMenu = levels;
				// The sign is at the centre of the screen as seen from the world's camera pose.
				m.levelSelectCollider = MenuScene.ColliderInView(m, "Sign " + w, 0.5f, 0.5f);
				if (w > 0)
				{
					m.prevWorldMenu = worlds[w - 1];
					worlds[w - 1].nextWorldMenu = m;
				}
			});
			levels.topMenu = worlds[w];
		}
		return worlds;
	}

	LevelSelectMenuBehaviour AddLevelSelect(int world)
	{
		return scene.AddMenu<LevelSelectMenuBehaviour>("Levels " + world, new Vector3(200 * world, 0, 300), m =>
		{
			m.worldIndex = world;
			m.frisbeeSelectButton = MenuScene.ColliderInView(m, "Frisbee button", 0.85f, 0.2f);
			m.frisbeeSelectButtonFrisbeeName = MenuScene.Label(m.gameObject, "Frisbee name");
			m.frisbeeSelectBadge = MenuScene.Child(m.gameObject, "Badge");
			m.frisbeeSelectBadgeText = MenuScene.Label(m.frisbeeSelectBadge, "Badge text");
			m.levelButtons = new Collider[10];
			m.levelButtonNumbers = new TextMesh[10];
			m.levelButtonMedals = new Renderer[10];
			for (int i = 0; i < 10; i++)
			{
				// Two rows of five buttons. x steps by 0.15 from 0.15 to 0.75, and the row is at y
				// 0.7 for i < 5 and y 0.4 otherwise. For example, i = 7 gives (0.45, 0.4).
				m.levelButtons[i] = MenuScene.ColliderInView(m, "Level " + i, 0.15f + 0.15f * (i % 5), i < 5 ? 0.7f : 0.4f);
				m.levelButtonNumbers[i] = MenuScene.Label(m.levelButtons[i].gameObject, "Number");
				m.levelButtonMedals[i] = MenuScene.Child(m.levelButtons[i].gameObject, "Medal").AddComponent<MeshRenderer>();
			}
			m.frisbeeShadowMaterial = new Material();
			m.levelButtonLockedMaterial = new Material();
			m.levelButtonUnlockedMaterial = new Material();
			m.medalBronzeMaterial = new Material();
			m.medalSilverMaterial = new Material();
			m.medalGoldMaterial = new Material();
		});
	}

	[Fact]
	public void EnteringTheMenuSceneFadesInShowsTheStatsBoxAndMovesToTheMainMenu()
	{
		// With 40 coins and 40 XP, the stats box is expected to show "40" and the level bar text
		// for level 2 at half fill.
		GameController.getInstance().addToPlayerAccountBalance(40);
		GameController.getInstance().addToPlayerXP(40);
		MainMenuBehaviour main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos);
		// Opened with zero seconds so no frame has run yet. The next single frame shows the fader
		// active.
		scene.Open(main, null, 0f);
		Engine.Frame();
		GameObject fader = GameObject.Find("ScreenFader obj");
		Assert.True(fader.active);
		Engine.Run(0.5f);
		// By 0.5 s the fader object has been removed.
		Assert.Null(GameObject.Find("ScreenFader obj"));
		AtMenu(main);
		Assert.Equal("40", scene.statsBox.coinCount.text);
		Assert.Equal(Globals.getLevelbarText(2, 0.5f), scene.statsBox.levelBarText.text);
		Assert.True(scene.statsBox.coinCount.gameObject.active);
		Assert.True(Shown(scene.exit));
		NoException();
	}

	[Fact]
	public void MenuLinksMoveTheCameraByColliderSwipeButtonAndEscape()
	{
		// The credits menu sits 300 units below the main menu.
		MenuBehaviour credits = scene.AddMenu<MenuBehaviour>("Credits", new Vector3(0, -300, -300));
		shop = scene.AddShop(ShopPos);
		BoxCollider creditsSign = null;
		MainMenuBehaviour main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos, m =>
		{
			creditsSign = MenuScene.ColliderInView(m, "Credits sign", 0.3f, 0.3f);
			// Main links to credits through a tap on the sign, and to the shop through a left
			// swipe.
			m.menuLinks = new[] { MenuScene.Link(credits, creditsSign), MenuScene.Link(shop, null, Gesture.SwipeLeft) };
		});
		// Both the credits and shop menus return to main through the generic Back button.
		credits.menuLinks = shop.menuLinks = new[] { MenuScene.Link(main, null, Gesture.None, GenericMenuButton.Back) };
		scene.Open(main, shop);

		MenuScene.Tap(creditsSign);
		Engine.Run(0.5f);
		AtMenu(credits);
		Assert.True(Shown(scene.back));
		MenuScene.Tap(scene.back);
		Engine.Run(0.5f);
		AtMenu(main);

		// A 150-pixel drag to the left over three frames, which counts as the left swipe.
		MenuScene.Flick(new Vector2(300, 160), new Vector2(-150, 0));
		Engine.Run(0.5f);
		AtMenu(shop);
		Assert.Contains("Flurry: LogEventWithAParameter(Visit Shop): From=Menu", Engine.log);
		// While Back is shown, Escape follows the Back link.
		MenuScene.Key(KeyCode.Escape);
		Engine.Run(0.5f);
		AtMenu(main);

		// With no back-like button shown, Escape follows no link.
		credits.menuLinks = new[] { MenuScene.Link(main, creditsSign) };
		// Moves the camera to credits directly, without using a link, after credits lost its Back
		// link.
		scene.cam.moveToMenu(credits, 0f);
		MenuScene.Key(KeyCode.Escape);
		Engine.Run(0.5f);
		AtMenu(credits);
		NoException();
	}

	MainMenuBehaviour AddMainMenu(out BoxCollider papaya, out BoxCollider freeCoins)
	{
		BoxCollider p = null, f = null;
		MainMenuBehaviour main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos, m =>
		{
			m.papayaCollider = p = MenuScene.ColliderInView(m, "Papaya", 0.2f, 0.2f);
			m.freeCoinsCollider = f = MenuScene.ColliderInView(m, "Free coins", 0.8f, 0.2f);
		});
		papaya = p;
		freeCoins = f;
		return main;
	}

	[Fact]
	public void MainMenuWelcomesANewVersionGivesTheDailyRewardAndQuitsOnExit()
	{
		// An older welcome version and an earlier start give the welcome popup first, then the
		// daily reward.
		PlayerPrefs.SetString("lastwelcomemsgversion", "0.9");
		PlayerPrefs.SetInt("hasstartedbefore", 1);
		BoxCollider papaya, freeCoins;
		scene.Open(AddMainMenu(out papaya, out freeCoins));
		Assert.Equal(Strings.Get(StringID.WELCOME_POPUP_HEADER), scene.popup.headerText.text);
		Assert.True(scene.popup.okLargeButton.gameObject.active);
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Frame();
		Assert.Equal(Utility.GetBundleVersion(), PlayerPrefs.GetString("lastwelcomemsgversion"));
		Assert.Equal(Strings.Get(StringID.DAILY_POPUP_HEADER), scene.popup.headerText.text);
		// The daily reward is 25 coins. Line breaks from text wrapping are removed before the
		// comparison.
		Assert.Equal(string.Format(Strings.Get(StringID.DAILY_POPUP_TEXT), 25), scene.popup.mainText.text.Replace("\n", " "));
		Assert.Equal(25, PlayerPrefs.GetInt("player.accountbalance"));
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Frame();
		Assert.False(scene.popup.headerText.gameObject.active);
		Assert.Equal("25", scene.statsBox.coinCount.text);

		MenuScene.Tap(papaya);
		// Each of the two main-menu colliders leaves its expected entry in the Engine log.
		Assert.Contains("PPY.ShowSocial(home)", Engine.log);
		MenuScene.Tap(freeCoins);
		Assert.Contains("Tapjoy.showOffers()", Engine.log);

		MenuScene.Tap(scene.exit);
		Assert.Equal(Strings.Get(StringID.EXIT_POPUP_HEADER), scene.popup.headerText.text);
		// The exit popup asks first. The quit request comes only after OK is tapped.
		Assert.False(Engine.quitRequested);
		MenuScene.Tap(scene.popup.okLargeButton);
		Assert.True(Engine.quitRequested);
		NoException();
	}

	[Fact]
	public void WorldSignsShowLockCostAndLevelAndBrowse()
	{
		WorldMenuBehaviour[] worlds = AddWorlds(3);
		BoxCollider play = null;
		MainMenuBehaviour main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos, m =>
		{
			play = MenuScene.ColliderInView(m, "Play", 0.5f, 0.5f);
			m.menuLinks = new[] { MenuScene.Link(worlds[0], play) };
		});
		scene.Open(main);
		MenuScene.Tap(play);
		Engine.Run(0.5f);
		AtMenu(worlds[0]);
		Assert.Equal(GameController.getInstance().getWorldName(0), worlds[0].worldNameText.text);
		// World 0 shows neither a cost nor a lock.
		Assert.False(worlds[0].costText.gameObject.active || worlds[0].lockIcon.active);
		Assert.Equal("world0", worlds[0].worldPicture.material.mainTexture.name);
		Assert.True(Shown(scene.arrowRight) && Shown(scene.home));
		Assert.False(Shown(scene.arrowLeft));
		Assert.True(scene.pageDots.isVisible());
		Assert.Equal(GameController.getInstance().getWorldCount(), scene.pageDots.getPageCount());

		MenuScene.Tap(scene.arrowRight);
		Engine.Run(0.5f);
		AtMenu(worlds[1]);
		Assert.True(worlds[1].costText.gameObject.active && worlds[1].lockIcon.active && worlds[1].superStarIcon.active);
		// World 1 is locked: it costs 30 coins, needs level 2 and shows the locked picture.
		Assert.Equal("30", worlds[1].costText.text);
		Assert.Equal(string.Format(Strings.Get(StringID.LEVEL_NEEDED_SHORT), 2), worlds[1].levelText.text);
		Assert.Equal("world1_locked", worlds[1].worldPicture.material.mainTexture.name);

		// A left swipe moves on to the next world, and a right swipe later goes back one.
		MenuScene.Flick(new Vector2(300, 160), new Vector2(-150, 0));
		Engine.Run(0.5f);
		AtMenu(worlds[2]);
		Assert.False(Shown(scene.arrowRight));
		MenuScene.Flick(new Vector2(100, 160), new Vector2(150, 0));
		Engine.Run(0.5f);
		AtMenu(worlds[1]);
		MenuScene.Tap(scene.arrowLeft);
		Engine.Run(0.5f);
		AtMenu(worlds[0]);
		MenuScene.Tap(scene.home);
		Engine.Run(0.5f);
		AtMenu(main);

		// Dots set up with no page highlighted take a page.
		scene.pageDots.init(3, -1);
		// With three dots, selecting page 1 is expected to give the dot mesh uv[4] the value (0.5,
		// 0).
		scene.pageDots.setPage(1);
		Assert.Equal(new Vector2(0.5f, 0), (scene.pageDots.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter).mesh.uv[4]);
		NoException();
	}

	// A level asked for the menu scene at world `at`; the scene opens there.
	WorldMenuBehaviour[] OpenAtWorld(int at, System.Action addMore = null)
	{
		// The request is made, and one frame is run, before the fresh scene is built.
		GameController.getInstance().loadMainMenuAndGoToWorld(at);
		Engine.Frame();
		scene = new MenuScene();
		// addMore runs before the worlds and Open, so a shop or picker it adds exists when the
		// scene opens.
		if (addMore != null)
			addMore();
		WorldMenuBehaviour[] worlds = AddWorlds(2);
		scene.Open(scene.AddMenu<MainMenuBehaviour>("Main", MainPos), shop);
		AtMenu(worlds[at]);
		return worlds;
	}

	[Fact]
	public void BuyingAWorldTakesItsCostAndUnlocksIt()
	{
		GameController game = GameController.getInstance();
		// 35 coins and 24 XP meet world 1's cost of 30 and its level 2, so buying leaves 35 − 30 =
		// 5 coins.
		game.addToPlayerAccountBalance(35);
		game.addToPlayerXP(24);
		WorldMenuBehaviour[] worlds = OpenAtWorld(1);
		MenuScene.Tap(worlds[1].levelSelectCollider);
		Assert.Equal(Strings.Get(StringID.UNLOCK_WORLD), scene.popup.headerText.text);
		Assert.Equal(Strings.Get(StringID.UNLOCK_WORLD_button), scene.popup.okLargeButtonText.text);
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Frame();
		Assert.Equal(5, PlayerPrefs.GetInt("player.accountbalance"));
		Assert.Equal(1, PlayerPrefs.GetInt("world.leisure02.ispurchased"));
		Assert.False(worlds[1].costText.gameObject.active || worlds[1].lockIcon.active);
		Assert.Equal("5", scene.statsBox.coinCount.text);
		// The unlock is expected to survive a relaunch.
		Assert.True(Relaunch().isWorldUnlocked(1));

		// Now that the world is bought, tapping the sign enters its level select.
		MenuScene.Tap(worlds[1].levelSelectCollider);
		Engine.Run(0.5f);
		AtMenu(worlds[1].levelSelectMenu);
		NoException();
	}

	[Fact]
	public void LevelSelectShowsLevelsMedalsFrisbeeAndNewFrisbees()
	{
		GameController game = GameController.getInstance();
		// Gold on level 0 and bronze on level 1. Level 2 has no medal but is expected to be
		// unlocked, along with levels 0 and 1.
		game.setBestMedalForLevel(0, 0, Medal.Gold);
		game.setBestMedalForLevel(0, 1, Medal.Bronze);
		WorldMenuBehaviour[] worlds = OpenAtWorld(0);
		LevelSelectMenuBehaviour levels = worlds[0].levelSelectMenu;
		// An upward drag of 100 pixels from (240, 100) enters the level select.
		MenuScene.Flick(new Vector2(240, 100), new Vector2(0, 100));
		Engine.Run(0.5f);
		AtMenu(levels);
		Assert.Same(levels.medalGoldMaterial, levels.levelButtonMedals[0].sharedMaterial);
		Assert.Same(levels.medalBronzeMaterial, levels.levelButtonMedals[1].sharedMaterial);
		Assert.False(levels.levelButtonMedals[2].gameObject.active);
		for (int i = 0; i < 10; i++)
		{
			Assert.Same(i <= 2 ? levels.levelButtonUnlockedMaterial : levels.levelButtonLockedMaterial, levels.levelButtons[i].renderer.sharedMaterial);
			Assert.Equal(i <= 2, levels.levelButtonNumbers[i].gameObject.active);
		}
		Assert.Equal("Disc A", levels.frisbeeSelectButtonFrisbeeName.text);
		Assert.True(levels.frisbeeSelectBadge.active);
		// Discs A to C are free, and the badge shows a count of 3.
		Assert.Equal("3", levels.frisbeeSelectBadgeText.text);
		Assert.True(Shown(scene.back));

		MenuScene.Tap(scene.back);
		Engine.Run(0.5f);
		AtMenu(worlds[0]);
		NoException();
	}

	[Fact]
	public void ALevelButtonFadesOutAndTheLoadingScreenLoadsTheLevel()
	{
		WorldMenuBehaviour[] worlds = OpenAtWorld(0);
		MenuScene.Tap(worlds[0].levelSelectCollider);
		Engine.Run(0.5f);
		// Tapping level 0's button starts a fade-out, while the main menu object still exists.
		MenuScene.Tap(worlds[0].levelSelectMenu.levelButtons[0]);
		Engine.Frame();
		Assert.True(GameObject.Find("ScreenFader obj").active);
		Assert.NotNull(GameObject.Find("Main"));
		Engine.Run(0.5f);
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal("leisure00", GameController.getSceneToLoad());
		// After 0.5 s the loading scene has been loaded and the menu objects are gone.
		Assert.Null(GameObject.Find("Main"));

		// The loading scene.
		LoadScreenBehaviour load = MenuScene.LoadScreen(400);
		Engine.Run(0.1f);
		Assert.Equal("leisure00", Application.loadedLevelName);
		string[] tips = new string[7];
		for (int i = 0; i < 7; i++)
			tips[i] = Strings.Get(StringID.TIP_1 + i);
		Assert.Contains(load.tipText.text.Replace("\n", " "), tips);
		NoException();
	}

	// World 0's level select with the frisbee picker (its discs 25 apart, the side discs' colliders
	// beside the middle one), the picker opened.
	FrisbeeSelectBehaviour OpenPicker(out LevelSelectMenuBehaviour levels)
	{
		FrisbeeSelectBehaviour picker = null;
		// The picker is created in addMore, so it exists before Open. The lambda stores it in the
		// local variable.
		levels = OpenAtWorld(0, () => picker = AddPicker())[0].levelSelectMenu;
		MenuScene.Flick(new Vector2(240, 100), new Vector2(0, 100));
		Engine.Run(0.5f);
		MenuScene.Tap(levels.frisbeeSelectButton);
		Engine.Run(0.5f);
		return picker;
	}

	static FrisbeeSelectBehaviour AddPicker()
	{
		GameObject go = new GameObject("FrisbeeSelect");
		go.active = false;
		FrisbeeSelectBehaviour picker = go.AddComponent<FrisbeeSelectBehaviour>();
		picker.frisbeeName = MenuScene.Label(go, "Name");
		picker.frisbeeShadowMaterial = new Material();
		BoxCollider[] discs = new BoxCollider[3];
		for (int i = 0; i < 3; i++)
		{
			discs[i] = MenuScene.Child(go, "Disc collider " + i).AddComponent<BoxCollider>();
			// Three 12-wide colliders at local x = -25, 0 and 25: previous, current and next.
			discs[i].transform.localPosition = new Vector3(25 * (i - 1), 0, 0);
			discs[i].size = new Vector3(12, 12, 12);
		}
		picker.previousFrisbeeSelectCollider = discs[0];
		picker.frisbeeSelectCollider = discs[1];
		picker.nextFrisbeeSelectCollider = discs[2];
		go.active = true;
		return picker;
	}

	[Fact]
	public void FrisbeePickerBrowsesAndKeepsThePickedFrisbee()
	{
		LevelSelectMenuBehaviour levels;
		FrisbeeSelectBehaviour picker = OpenPicker(out levels);
		Assert.True(picker.gameObject.active);
		Assert.Equal("Disc A", picker.frisbeeName.text);
		Assert.False(levels.frisbeeSelectBadge.active);
		// Opening the picker resets the new-frisbee count and hides the badge.
		Assert.Equal(0, PlayerPrefs.GetInt("frisbee.newcount.frisbeeselect"));

		// A 60-pixel drag to the left over six frames moves to the next disc.
		MenuScene.Flick(new Vector2(300, 160), new Vector2(-60, 0), 6);
		Engine.Run(1f);
		Assert.Equal("Disc B", picker.frisbeeName.text);
		MenuScene.Tap(picker.nextFrisbeeSelectCollider);
		Engine.Run(1f);
		Assert.Equal("Disc C", picker.frisbeeName.text);
		MenuScene.Tap(picker.frisbeeSelectCollider);
		Engine.Run(0.5f);
		// Picking Disc C stores Frisbee003 and sets index 2 as the current frisbee. The picker
		// then closes.
		Assert.Equal((int)FrisbeeReferenceId.Frisbee003, PlayerPrefs.GetInt("lastusedfrisbee"));
		Assert.Equal(2, GameController.getInstance().getCurrentFrisbee());
		Assert.Equal("Disc C", levels.frisbeeSelectButtonFrisbeeName.text);
		Assert.False(picker.gameObject.active);
		NoException();
	}

	[Fact]
	public void OptionsToggleSoundAndControlsAndCloseByATapOutside()
	{
		// The options menu's camera position is one unit above the main menu's.
		OptionsMenuBehaviour options = scene.AddMenu<OptionsMenuBehaviour>("Options", MainPos + Vector3.up, o =>
		{
			o.soundButton = MenuScene.Tex(o.gameObject, "Sound", 0.4f, 0.5f);
			o.controlsButton = MenuScene.Tex(o.gameObject, "Controls", 0.6f, 0.5f);
			o.background = MenuScene.Tex(o.gameObject, "Background", 0.5f, 0.5f, 300, 200);
			o.versionText = MenuScene.Text(o.gameObject, "Version", 0.5f, 0.3f);
			o.soundOnTexture = new Texture2D(1, 1);
			o.soundOffTexture = new Texture2D(1, 1);
			o.controlsButtonTextureTap = new Texture2D(1, 1);
			o.controlsButtonTextureTilt = new Texture2D(1, 1);
		});
		BoxCollider sign = null;
		MainMenuBehaviour main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos, m =>
		{
			sign = MenuScene.ColliderInView(m, "Options sign", 0.9f, 0.1f);
			m.menuLinks = new[] { MenuScene.Link(options, sign) };
		});
		options.menuLinks = new[] { MenuScene.Link(main, null, Gesture.None, GenericMenuButton.Back) };
		scene.Open(main);
		MenuScene.Tap(sign);
		Engine.Run(0.5f);
		AtMenu(options);
		Assert.Equal(Utility.GetBundleVersion(), options.versionText.text);
		Assert.Same(options.soundOnTexture, options.soundButton.texture);

		MenuScene.Tap(options.soundButton);
		// Turning sound off sets the listener volume to 0 and stores 0 under option.sound.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("option.sound", 1));
		Assert.Same(options.soundOffTexture, options.soundButton.texture);
		MenuScene.Tap(options.controlsButton);
		Assert.Equal((int)ControlScheme.Tilt, PlayerPrefs.GetInt("option.controlscheme"));
		Assert.Same(options.controlsButtonTextureTilt, options.controlsButton.texture);

		// The background is 300 × 200 pixels centred on the screen. On any screen wider than 340
		// and taller than 240, the point (20, 20) falls outside it and closes the options menu.
		MenuScene.Tap(new Vector2(20, 20));
		Engine.Run(0.5f);
		AtMenu(main);
		Assert.False(options.gameObject.active || options.soundButton.gameObject.active);
		NoException();
	}

	// ---- the branches the jobs above rest on ----

	[Fact]
	public void MainMenuPopupsComeOnlyWhenDue()
	{
		// First run: the welcome, no daily reward.
		PlayerPrefs.DeleteAll();
		BoxCollider papaya, freeCoins;
		scene.Open(AddMainMenu(out papaya, out freeCoins));
		Assert.Equal(Strings.Get(StringID.WELCOME_POPUP_HEADER), scene.popup.headerText.text);
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Run(0.5f);
		Assert.False(scene.popup.headerText.gameObject.active);
		// The first run gives no reward, so the balance stays at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("player.accountbalance"));

		// Exit popup: Escape opens it, Escape again closes it, the game goes on.
		MenuScene.Key(KeyCode.Escape);
		Assert.Equal(Strings.Get(StringID.EXIT_POPUP_HEADER), scene.popup.headerText.text);
		// Some frames run between the two Escape presses.
		Engine.Run(0.1f);
		MenuScene.Key(KeyCode.Escape);
		Engine.Frame();
		Assert.False(scene.popup.headerText.gameObject.active || Engine.quitRequested);

		// Next launch the same day: the daily reward once, then nothing on the launch after.
		for (int launch = 2; launch <= 3; launch++)
		{
			// Each pass simulates a new launch by loading the menu scene and building a fresh
			// MenuScene.
			Relaunch();
			Application.LoadLevel("mainmenu");
			Engine.Frame();
			scene = new MenuScene();
			scene.Open(AddMainMenu(out papaya, out freeCoins));
			// The daily popup appears on the second launch only.
			Assert.Equal(launch == 2, scene.popup.headerText.gameObject.active);
			if (launch == 2)
			{
				Assert.Equal(Strings.Get(StringID.DAILY_POPUP_HEADER), scene.popup.headerText.text);
				MenuScene.Tap(scene.popup.okLargeButton);
			}
			// The balance is 25 after both launches, so the reward was given once.
			Assert.Equal(25, PlayerPrefs.GetInt("player.accountbalance"));
		}
		NoException();
	}

	[Fact]
	public void EnteringTheMenuSceneGoesToTheShopOrAnAskedWorldThatIsThere()
	{
		GameController.getInstance().loadMainMenuAndGoToShop();
		Engine.Frame();
		scene = new MenuScene();
		shop = scene.AddShop(ShopPos);
		MainMenuBehaviour main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos);
		scene.Open(main, shop);
		AtMenu(shop);
		Assert.Equal(shop.tabColorActive, shop.frisbeesTabBackground.color);
		// The shop opens on the frisbee tab, with two item titles visible.
		Assert.Equal(2, System.Array.FindAll((ShopItem[])Object.FindObjectsOfType(typeof(ShopItem)), i => i.title.gameObject.active).Length);
		// The shop request is used up once the scene has opened at the shop.
		Assert.False(GameController.getInstance().shouldMainMenuGoToShop());

		// A world that the scene lacks: the main menu.
		GameController.getInstance().loadMainMenuAndGoToWorld(7);
		Engine.Frame();
		scene = new MenuScene();
		main = scene.AddMenu<MainMenuBehaviour>("Main", MainPos);
		AddWorlds(2);
		scene.Open(main);
		AtMenu(main);
		Assert.False(GameController.getInstance().shouldMainMenuGoToWorld());
		NoException();
	}

	[Fact]
	public void WorldPopupsForMissingLevelOrCoinsLeadToTheRightShopTab()
	{
		GameController game = GameController.getInstance();
		// The shop is made in addMore so OpenAtWorld can pass it to Open.
		WorldMenuBehaviour[] worlds = OpenAtWorld(1, () => shop = scene.AddShop(ShopPos));
		// Back from the shop returns to world 1.
		shop.menuLinks = new[] { MenuScene.Link(worlds[1], null, Gesture.None, GenericMenuButton.Back) };

		// Neither coins nor level: a plain OK that only closes.
		MenuScene.Tap(worlds[1].levelSelectCollider);
		// With no coins and no level, only the plain OK button is shown. Tapping it closes the
		// popup, and the camera stays at world 1.
		Assert.Equal(Strings.Get(StringID.NOT_ENOUGH_COINS), scene.popup.headerText.text);
		Assert.False(scene.popup.okLargeButton.gameObject.active || scene.popup.cancelButton.gameObject.active);
		MenuScene.Tap(scene.popup.okButton);
		MenuScene.Tap(worlds[1].levelSelectCollider);
		MenuScene.Tap(scene.popup.okButton);
		Engine.Run(0.5f);
		AtMenu(worlds[1]);

		// Coins but not the level: the upgrades tab.
		game.addToPlayerAccountBalance(35);
		// The camera goes to world 0 and back before the sign is tapped again.
		MenuScene.Tap(scene.arrowLeft);
		Engine.Run(0.5f);
		MenuScene.Tap(scene.arrowRight);
		Engine.Run(0.5f);
		MenuScene.Tap(worlds[1].levelSelectCollider);
		Assert.Equal(Strings.Get(StringID.LEVEL_UP), scene.popup.okLargeButtonText.text);
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Run(0.5f);
		AtMenu(shop);
		Assert.Equal(shop.tabColorActive, shop.upgradesTabBackground.color);
		Assert.Contains("Flurry: LogEventWithAParameter(Shop Popup Choice): Choice=Accept", Engine.log);
		MenuScene.Tap(scene.back);
		Engine.Run(0.5f);
		AtMenu(worlds[1]);

		// The level but not the coins: the coins tab, and back to the sign.
		game.subtractFromPlayerAccountBalance(35);
		// The balance is back to 0 and XP is 24: the level is met but not the cost.
		game.addToPlayerXP(24);
		MenuScene.Tap(scene.arrowLeft);
		Engine.Run(0.5f);
		MenuScene.Tap(scene.arrowRight);
		Engine.Run(0.5f);
		MenuScene.Tap(worlds[1].levelSelectCollider);
		// The text states the 30-coin cost.
		Assert.Equal(string.Format(Strings.Get(StringID.NOT_ENOUGH_COINS_BLA), 30, Strings.Get(StringID.COINS)), scene.popup.mainText.text.Replace("\n", " "));
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Run(0.5f);
		Assert.Same(shop, scene.cam.getCurrentMenu());
		Assert.Equal(shop.tabColorActive, shop.coinsTabBackground.color);
		// The shop opens on the coins tab, with six item titles visible.
		Assert.Equal(6, System.Array.FindAll((ShopItem[])Object.FindObjectsOfType(typeof(ShopItem)), i => i.title.gameObject.active).Length);
		MenuScene.Tap(scene.back);
		Engine.Run(0.5f);
		AtMenu(worlds[1]);
		// Visiting the shop does not unlock the world.
		Assert.False(game.isWorldUnlocked(1));
		NoException();
	}

	[Fact]
	public void FrisbeePickerSideDiscsAndCancelKeepTheOldFrisbee()
	{
		LevelSelectMenuBehaviour levels;
		FrisbeeSelectBehaviour picker = OpenPicker(out levels);
		// At the first disc, the previous collider leaves Disc A selected.
		MenuScene.Tap(picker.previousFrisbeeSelectCollider);
		Engine.Run(1f);
		Assert.Equal("Disc A", picker.frisbeeName.text);
		MenuScene.Tap(picker.nextFrisbeeSelectCollider);
		Engine.Run(1f);
		Assert.Equal("Disc B", picker.frisbeeName.text);
		// Back closes the picker without picking, so frisbee 0 and Disc A remain.
		MenuScene.Tap(scene.back);
		Engine.Run(0.5f);
		Assert.False(picker.gameObject.active);
		Assert.Equal(0, GameController.getInstance().getCurrentFrisbee());
		Assert.Equal("Disc A", levels.frisbeeSelectButtonFrisbeeName.text);
		Assert.Equal((int)FrisbeeReferenceId.Frisbee001, PlayerPrefs.GetInt("lastusedfrisbee"));

		// Back now leaves the level select.
		MenuScene.Tap(scene.back);
		// With the picker closed, Back leaves the level select for its world sign.
		Engine.Run(0.5f);
		AtMenu(levels.topMenu);
		NoException();
	}
}
