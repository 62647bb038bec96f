using System;
using UnityEngine;
using Xunit;

// The rules, branches and error paths of the first commit's classes that the jobs rest on, one test a
// class or rule family.
public class RulesTests : TestWorld
{
	static void NoException() { Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception:")); }

	// ---- PageControl: the shop's and trophy room's paging (viewport units, one page a screen) ----

	// A touch held at `from`, moved by `by` over `frames` frames, then let go; what the release says.
	static bool Drag(PageControl pages, float from, float by, int frames)
	{
		Engine.Frame();
		pages.Update(true, from);
		for (int i = 1; i <= frames; i++)
		{
			Engine.Frame();
			pages.Update(true, from + by * i / frames);
		}
		return pages.Update(false, 0);
	}

	static void Settle(PageControl pages)
	{
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame();
			pages.Update(false, 0);
		}
	}

	[Fact]
	public void PageControlFlicksOnePageBySpeedSnapsSlowDragsToTheNearestPageAndStopsAtTheEnds()
	{
		PageControl pages = new PageControl();
		pages.SetPageSize(1f);
		pages.SetPageCount(3);
		pages.GoTo(0, false);
		Assert.Equal(0.5f, pages.GetPagePosition(0));

		// A quick flick to the left: the next page, eased there at most maxSpeed a second.
		Assert.True(Drag(pages, 0.6f, -0.2f, 3));
		Assert.Equal(1, pages.GetCurrentPage());
		float before = pages.GetPagePosition(0);
		Engine.Frame();
		pages.Update(false, 0);
		Assert.Equal(before - 3f * Time.deltaTime, pages.GetPagePosition(0), 4);
		Settle(pages);
		Assert.Equal(-0.5f, pages.GetPagePosition(0));

		// Too slow for a flick: back to the page in the centre.
		Assert.False(Drag(pages, 0.5f, -0.04f, 3));
		Assert.Equal(1, pages.GetCurrentPage());
		// A flick to the right: the previous page; past the first page it stays there.
		Assert.True(Drag(pages, 0.4f, 0.2f, 3));
		Assert.Equal(0, pages.GetCurrentPage());
		Assert.False(Drag(pages, 0.4f, 0.2f, 3));
		Assert.Equal(0, pages.GetCurrentPage());

		// A long drag lands on the page nearest the centre, however many pages it crossed.
		Settle(pages);
		Assert.False(Drag(pages, 0.9f, -0.4f, 30));
		Assert.Equal(0, pages.GetCurrentPage());
		Settle(pages);
		Assert.True(Drag(pages, 0.9f, -1.6f, 30));
		Assert.Equal(2, pages.GetCurrentPage());
		Assert.False(pages.GoToNext());
		Assert.Equal(2, pages.GetCurrentPage());

		// Settings that make no sense are refused.
		pages.SetPageCount(0);
		pages.SetPageSize(0f);
		pages.SetVisibleRange(1f, 0f);
		Assert.Equal(3, pages.GetPageCount());
		Assert.Equal(1f, pages.GetPageSize());
		Assert.Equal(0f, pages.GetVisibleStart());
		Assert.Equal(3, Engine.log.FindAll(l => l.StartsWith("Error: ")).Count);
	}

	// ---- Flurry: the analytics wrapper ----

	const string Agent = "AndroidJavaClass(com.flurry.android.FlurryAgent).CallStatic(";

	static string Pair(string key, string value)
	{
		return "AndroidJNIHelper.CreateJNIArgArray(AndroidJavaObject(java.lang.String, " + key + "), AndroidJavaObject(java.lang.String, " + value + "))";
	}

	[Fact]
	public void FlurryLogsOnlyInASessionPairsKeysWithValuesAndNamesThePlayedResult()
	{
		Flurry.LogEvent("Enter Friend Code");
		Flurry.LogEventWithAParameter("Visit Shop", "From", "Menu");
		Flurry.LogEventWithSeveralParameters("Purchase Frisbee", "Id;Amount", "Disc D;50");
		Flurry.SetUserInfo("K7Q2");
		Assert.Empty(Engine.log);

		Flurry.StartSession();
		Flurry.StartSession();
		Assert.Single(Engine.log, l => l.StartsWith(Agent + "onStartSession"));
		Flurry.LogEventWithSeveralParameters("Purchase Frisbee", "Id;Amount", "Disc D;50");
		Assert.Contains(Pair("Id", "Disc D"), Engine.log);
		Assert.Contains(Pair("Amount", "50"), Engine.log);
		Assert.Contains(Agent + "logEvent, Purchase Frisbee, AndroidJavaObject(java.util.HashMap))", Engine.log);

		// The result: a quit from the pause menu (no medal), a crash (medal None), or the medal.
		Flurry.LogPlayedEvent("Leisure 1", "Level 2", "Classic", null, true, 0, 12.9f);
		Flurry.LogPlayedEvent("Leisure 1", "Level 2", "Classic", "None", false, 3, 20f);
		Flurry.LogPlayedEvent("Leisure 1", "Level 2", "Classic", "Gold", false, 6, 30f);
		const string Played = "Flurry: LogEventWithSeveralParameters(Played): keys=World;Level;Result;Stars;Frisbee;Time, values=Leisure 1;Leisure 1 Level 2;";
		Assert.Contains(Played + "quit;0;Classic;12", Engine.log);
		Assert.Contains(Played + "crash;3;Classic;20", Engine.log);
		Assert.Contains(Played + "Gold;6;Classic;30", Engine.log);
		Assert.Contains(Pair("Result", "crash"), Engine.log);

		Flurry.EndSession();
		Engine.log.Clear();
		Flurry.LogEvent("Enter Friend Code");
		Assert.Empty(Engine.log);
	}

	// ---- InAppPurchaseManager: the store's list and a payment answered after the shop was left ----

	static string Answer(string paid, string product)
	{
		return paid + ";receipt;{\"product_id\":\"com.seltalio.frisbeeforever." + product + "\",\"transaction_id\":\"1.5\",\"order_id\":\"o:1\"}";
	}

	[Fact]
	public void StoreProductsAreSortedByCatalogueWithTheirPricesAndALatePaymentStillPays()
	{
		MenuScene scene = new MenuScene();
		MenuBehaviour main = scene.AddMenu<MenuBehaviour>("Main", new Vector3(0, 0, -100));
		scene.Open(main, scene.AddShop(new Vector3(100, 0, -100)));
		GameObject keeper = GameObject.Find("HouseKeeper");
		keeper.SendMessage("productRequestSucces", "com.seltalio.frisbeeforever.no_ads;3 EUR;com.seltalio.frisbeeforever.coins2500;2 EUR;com.seltalio.frisbeeforever.coins1000;1 EUR");
		GameController game = GameController.getInstance();
		Assert.Equal(new[] { 0, 1, 6 }, game.getValidInAppPurchaseIndexes());
		Assert.Equal(new[] { "1 EUR", "2 EUR", "3 EUR" }, game.getValidInAppPurchasePrices());

		// Papaya answers while no shop is open: unpaid gives nothing, paid adds the coins to the
		// stats box, or removes the ads.
		keeper.SendMessage("papayaCallback", Answer("0", "coins1000"));
		Assert.Equal(0, game.getPlayerAccountBalance());
		keeper.SendMessage("papayaCallback", Answer("1", "coins1000"));
		Assert.Equal(1000, PlayerPrefs.GetInt("player.accountbalance"));
		Assert.Equal("1000", scene.statsBox.coinCount.text);
		keeper.SendMessage("papayaCallback", Answer("1", "no_ads"));
		Assert.Equal(1, PlayerPrefs.GetInt("adfree_purchased"));
		Assert.Equal(1000, game.getPlayerAccountBalance());
		NoException();
	}

	// ---- PopupBehaviour: which callback its listener gets ----

	public class PopupListener : MonoBehaviour
	{
		public string calls = "";
		public void onOk() { calls += "ok "; }
		public void onCancel() { calls += "cancel "; }
	}

	[Fact]
	public void PopupBackKeyClosesByCancelElseByOkNeverInItsFirstFrameAndATapMustStartAndEndOnOneButton()
	{
		MenuScene scene = new MenuScene();
		PopupBehaviour popup = (UnityEngine.Object.Instantiate(scene.popupPrefab) as GameObject).GetComponent(typeof(PopupBehaviour)) as PopupBehaviour;
		PopupListener listener = new GameObject("Listener").AddComponent<PopupListener>();
		Engine.Frame();
		Func<bool, string, bool, bool> show = (ok, okText, cancel) =>
		{
			popup.show("Header", "Text", ok, okText, cancel, listener.gameObject, "onOk", "onCancel");
			return popup.headerText.gameObject.active;
		};

		// Back in the first frame after the popup opens: ignored; then it closes by cancel.
		Assert.True(show(true, "BUY", true));
		Assert.True(popup.okLargeButton.gameObject.active && !popup.okButton.gameObject.active);
		MenuScene.Key(KeyCode.Escape);
		Assert.True(popup.headerText.gameObject.active);
		MenuScene.Key(KeyCode.Escape);
		Assert.False(popup.headerText.gameObject.active || popup.cancelButton.gameObject.active);
		Assert.Equal("cancel ", listener.calls);

		// No cancel button: back closes by OK. No button at all: back closes by cancel.
		show(true, "", false);
		Assert.True(popup.okButton.gameObject.active && !popup.okLargeButton.gameObject.active);
		Engine.Frame();
		MenuScene.Key(KeyCode.Escape);
		Assert.Equal("cancel ok ", listener.calls);
		show(false, null, false);
		Engine.Frame();
		MenuScene.Key(KeyCode.Escape);
		Assert.False(popup.headerText.gameObject.active);
		Assert.Equal("cancel ok cancel ", listener.calls);

		// A slide from one button onto the other fires neither; a tap on OK fires OK.
		show(true, null, true);
		Vector2 ok = popup.okButton.GetScreenRect().center, cancel = popup.cancelButton.GetScreenRect().center;
		MenuScene.Touch(ok, Vector2.zero, TouchPhase.Began);
		MenuScene.Touch(cancel, cancel - ok, TouchPhase.Ended);
		MenuScene.Touch(cancel, Vector2.zero, TouchPhase.Began);
		MenuScene.Touch(ok, ok - cancel, TouchPhase.Ended);
		Assert.True(popup.headerText.gameObject.active);
		MenuScene.Tap(ok);
		Assert.Equal("cancel ok cancel ok ", listener.calls);
		Assert.False(popup.headerText.gameObject.active);
		NoException();
	}

	// ---- The level bars: the menu's stats box and the end screen's bar follow the XP progress ----

	[Fact]
	public void LevelBarsFillByProgressWithAMinimumAndHideWhenEmpty()
	{
		MenuScene scene = new MenuScene();
		scene.Open(scene.AddMenu<MenuBehaviour>("Main", new Vector3(0, 0, -100)));
		GUITexture fill = scene.statsBox.levelBarFill;
		Assert.False(fill.enabled);
		// Player level 5 runs from 144 to 200 XP: one XP is drawn at the least width (two borders).
		GameController.getInstance().addToPlayerXP(145);
		scene.cam.updateStatsBox();
		Assert.True(fill.enabled);
		Assert.Equal(4f, fill.pixelInset.width);
		GameController.getInstance().addToPlayerXP(27);
		scene.cam.updateStatsBox();
		Assert.Equal(50f, fill.pixelInset.width);

		// The end screen's bar (4 wide, caps 0.25): a small fill is lengthened, and one too short
		// for both caps squeezes them, cropping their texture.
		GameObject go = new GameObject("LevelBar");
		go.active = false;
		LevelBar bar = go.AddComponent<LevelBar>();
		bar.barMaterial = new Material();
		go.active = true;
		Func<Vector3[]> v = () => (go.transform.Find("LevelBarMesh").GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.vertices;
		Assert.Equal(-2f, v()[6].x);
		bar.setBarFillSize(0.5f);
		Assert.Equal(new[] { -1.75f, -0.11f, 0.14f }, new[] { v()[2].x, v()[4].x, v()[6].x }, new FloatNear());
		bar.setBarFillSize(0.05f);
		Assert.Equal(new[] { -1.767f, -1.767f, -1.534f }, new[] { v()[2].x, v()[4].x, v()[6].x }, new FloatNear());
		Vector2[] uv = (go.transform.Find("LevelBarMesh").GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.uv;
		Assert.Equal(new[] { 0.233f, 0.767f }, new[] { uv[2].x, uv[4].x }, new FloatNear());
		bar.setBarFillSize(1f);
		Assert.Equal(2f, v()[6].x, 4);
		NoException();
	}

	class FloatNear : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 0.001f; }
		public int GetHashCode(float f) { return 0; }
	}

	// ---- LevelCompleteBehaviour: the end screen after the goal (level 2 of the first world) ----

	// The player holds `xp` and `coins`; the level has four stars, one coin and the goal.
	static LevelScene PlayToGoal(int xp, int coins)
	{
		GameController.getInstance().addToPlayerXP(xp);
		GameController.getInstance().addToPlayerAccountBalance(coins);
		LevelScene s = new LevelScene(0, 1);
		foreach (float z in new[] { 40f, 80f, 120f, 160f })
			s.Star(new Vector3(0, 2.5f + 0.1f * Mathf.Max(0, z - 50), z));
		s.Star(new Vector3(0, 7.5f, 100)).isCoin = true;
		s.Goal(200);
		s.levelComplete.popupPrefab = MenuScene.PopupPrefab();
		s.Begin();
		s.Flick();
		return s;
	}

	static PopupBehaviour PopupShowing(StringID header)
	{
		PopupBehaviour p = UnityEngine.Object.FindObjectOfType(typeof(PopupBehaviour)) as PopupBehaviour;
		return p != null && p.headerText.gameObject.active && p.headerText.text == Strings.Get(header) ? p : null;
	}

	// Reaching player level 5 opens a bonus level; the coins reach the 500 price tier.
	[Theory]
	[InlineData("ok", "")]
	[InlineData("cancel", "ok")]
	[InlineData("cancel", "cancel")]
	public void EndScreenOffersTheOpenedBonusWorldThenTheShopWhenCoinsReachAPriceTier(string bonusChoice, string shopChoice)
	{
		Flurry.StartSession();
		LevelScene s = PlayToGoal(140, 499);
		LevelCompleteBehaviour end = s.levelComplete;
		Assert.True(LevelScene.RunUntil(() => end.levelBarGlow.gameObject.active, 15));
		Assert.True(LevelScene.RunUntil(() => PopupShowing(StringID.Popup_BonusLevelUnlocked_Header) != null, 5));
		PopupBehaviour popup = PopupShowing(StringID.Popup_BonusLevelUnlocked_Header);
		MenuScene.Tap(bonusChoice == "ok" ? popup.okLargeButton : popup.cancelButton);
		if (bonusChoice == "cancel")
		{
			Assert.True(LevelScene.RunUntil(() => PopupShowing(StringID.Popup_NewShopItem_Header) != null, 1));
			MenuScene.Tap(shopChoice == "ok" ? popup.okLargeButton : popup.cancelButton);
			Assert.Contains("Flurry: LogEventWithAParameter(Shop Popup Choice): Choice=" + (shopChoice == "ok" ? "Accept" : "Reject"), Engine.log);
		}
		Engine.Frame();
		Assert.Null(PopupShowing(StringID.Popup_NewShopItem_Header));
		if (shopChoice == "cancel")
		{
			Assert.True(LevelScene.RunUntil(() => end.retryButton.gameObject.active, 2));
			Assert.False(s.game.mayShowNewItemsInShopPopup());
		}
		else
		{
			Assert.True(LevelScene.RunUntil(() => Application.loadedLevelName == "loading", 2));
			Assert.Equal(shopChoice == "ok", s.game.shouldMainMenuGoToShop());
			Assert.Equal(bonusChoice == "ok" ? s.game.getWorldCount() - 1 : -1, s.game.getMainMenuWorldMenu());
			Assert.False(end.retryButton.gameObject.active);
		}
		NoException();
	}

	[Fact]
	public void EndScreenTapEndsTheMedalEarlyAndATapInTheCountUpShowsTheFinalValues()
	{
		// 92 + 4 XP: player level 4, no bonus level.
		LevelScene s = PlayToGoal(92, 0);
		LevelCompleteBehaviour end = s.levelComplete;
		Assert.True(LevelScene.RunUntil(() => end.medalObject.gameObject.active, 10));
		LevelScene.Tap(new Vector2(240, 160));
		Assert.True(LevelScene.RunUntil(() => end.starCountText.gameObject.active, 0.5f));
		Assert.True(LevelScene.RunUntil(() => end.starCountText.text == "1", 2));
		LevelScene.Tap(new Vector2(240, 160));
		Engine.Frame();
		Assert.Equal("4", end.starCountText.text);
		Assert.Equal("1", end.coinCountText.text);
		Assert.Equal(Globals.getLevelbarText(4, 0), end.levelBarText.text);
		bool glow = false;
		Assert.True(LevelScene.RunUntil(() => { glow |= end.levelBarGlow.gameObject.active; return end.retryButton.gameObject.active; }, 10));
		Assert.False(glow);
		Assert.Equal("1", s.statsBox.coinCount.text);
		NoException();
	}

	// ---- Art and files by screen size: TextureSelector, the frisbee textures, the wallpaper file ----

	static GameObject Selected(string path, bool bySize, Type shownBy)
	{
		GameObject go = new GameObject(path);
		go.active = false;
		if (shownBy == typeof(GUITexture))
			go.AddComponent<GUITexture>().pixelInset = new Rect(-20, -10, 40, 20);
		else if (shownBy != null)
			go.AddComponent(shownBy);
		TextureSelector t = go.AddComponent<TextureSelector>();
		t.baseResourcePath = path;
		t.considerSize = bySize;
		go.active = true;
		return go;
	}

	[Fact]
	public void TexturesAndTheWallpaperFileFollowTheScreenSize()
	{
		FrisbeeData frisbees = new GameObject("FrisbeeData").AddComponent<FrisbeeData>();
		frisbees.frisbees = new[] { new FrisbeeDataEntry { name = "A", textureName = "discA", material = new Material() }, new FrisbeeDataEntry { name = "B", textureName = "discB" } };
		UpgradeData upgrades = new GameObject("UpgradeData").AddComponent<UpgradeData>();
		upgrades.upgradeData = new[] { new UpgradeStaticData { refId = UpgradeReferenceId.WallPaper, wallPaperFilename = "beach" } };

		// The small screen: the plain art, a GUI texture's inset sized to it about the same anchor.
		GUITexture logo = Selected("Textures/logo", true, typeof(GUITexture)).guiTexture;
		Assert.Equal("logo", logo.texture.name);
		Assert.Equal(new Rect(-32, -32, 64, 64), logo.pixelInset);
		Assert.Equal("discA", frisbees.instantiateDummyFrisbee(0).renderer.material.mainTexture.name);
		Selected("Textures/none", true, null);
		Assert.Contains("Error: Texture Selector must have a GUITexture or Renderer on the same GameObject", Engine.log);

		// Larger screens: the big art where it is asked for by size.
		Screen.SetResolution(960, 640, true);
		Assert.Equal("sky_big", Selected("Textures/sky", true, typeof(MeshRenderer)).renderer.material.mainTexture.name);
		Assert.Equal("sky", Selected("Textures/sky", false, typeof(MeshRenderer)).renderer.material.mainTexture.name);
		Assert.Equal("discB_2d_big", frisbees.getFrisbeeMenuTexture(1).name);
		Assert.Equal("beachiphone4.png", upgrades.getWallpaperFilename(0));
		Screen.SetResolution(1024, 768, true);
		Assert.Equal("beachipad.png", upgrades.getWallpaperFilename(0));
		Screen.SetResolution(800, 480, true);
		Assert.Equal("beachipad.png", upgrades.getWallpaperFilename(0));
		NoException();
	}

	// ---- LoadScreenBehaviour: a tip on each loading screen ----

	[Fact]
	public void EachLoadingScreenShowsTheNextTipInTurn()
	{
		string[] tips = new string[7];
		for (int i = 0; i < 7; i++)
			tips[i] = Strings.Get(StringID.TIP_1 + i);
		int first = -1;
		for (int load = 0; load < 8; load++)
		{
			GameController.getInstance().loadMainMenu();
			Engine.Frame();
			LoadScreenBehaviour screen = MenuScene.LoadScreen(10000);
			Engine.Frame();
			int tip = Array.IndexOf(tips, screen.tipText.text);
			if (load == 0)
				first = tip;
			Assert.Equal((first + load) % 7, tip);
		}
		NoException();
	}
}
