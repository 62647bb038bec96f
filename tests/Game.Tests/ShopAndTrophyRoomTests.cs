/*
 * Touch-driven tests of the menu scene's shop and trophy room. OpenScene builds the main menu and
 * shop, and optionally the trophy room, through ShopScene. Each test then moves the camera, taps
 * textures or screen points, and advances engine time. Results are checked through GUIText
 * contents, active flags, the coin balance, PlayerPrefs keys and lines in Engine.log. Every test
 * ends with NoException, so any exception that the engine logged fails it. The TestWorld base
 * resets the world and the static singletons, so tests share no state.
 */
using UnityEngine;
using Xunit;

// JOBS.md 14-19: the shop (tabs, pages, item dialog, buying frisbees, upgrades and coins), Tapjoy
// and the trophy room, driven by touches in the menu scene.
public class ShopAndTrophyRoomTests : TestWorld
{
	/// <summary>
	/// Set by OpenScene; xUnit builds a new class instance for each test, so these never carry over
	/// between tests.
	/// </summary>
	MenuScene scene;
	MenuBehaviour main;
	ShopMenuBehaviour shop;
	TrophyRoomMenuBehaviour room;
	GameController game;

	// The menu scene with the shop (and the trophy room), on the main menu.
	void OpenScene(bool trophyRoom = false)
	{
		scene = new MenuScene();
		main = scene.AddMenu<MenuBehaviour>("Main", new Vector3(0, 0, -100));
		shop = ShopScene.AddShop(scene, new Vector3(100, 0, -100));
		// The shop's only menu link is a Back button to the main menu; the Escape step in the
		// Papaya test expects it to leave the shop.
		shop.menuLinks = new[] { MenuScene.Link(main, button: GenericMenuButton.Back) };
		if (trophyRoom)
			room = ShopScene.AddTrophyRoom(scene, new Vector3(200, 0, -100));
		scene.Open(main, shop);
		// Fetched after the scene is built; because TestWorld cleared the singleton, this is a
		// fresh controller reading the empty PlayerPrefs.
		game = GameController.getInstance();
	}

	// As a world sign's popup sends the player to the shop on a tab.
	void GoToShop(ShopMenuBehaviour.ShopTab tab)
	{
		// The one-time tab has to be set before the camera arrives, since the shop picks its tab
		// on arrival; tapping a tab afterwards is the other way to switch.
		shop.setOneTimeTabToOpen(tab);
		scene.cam.moveToMenu(shop);
		// Half a second lets the camera move and the shop's opening finish before the test
		// inspects the items.
		Engine.Run(0.5f);
	}

	void TapItem(string title)
	{
		// Items are tapped on their picture texture, which is what opens the item dialog.
		MenuScene.Tap(ShopScene.ShopItem(title).picture);
	}

	static void NoException()
	{
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void ShopOpensOnATabSwitchesTabsPagesAndShowsAnItemDialog()
	{
		OpenScene();
		GoToShop(ShopMenuBehaviour.ShopTab.Upgrades);
		Assert.Equal(shop.tabColorActive, shop.upgradesTabBackground.color);
		Assert.Equal("Star magnet, Wallpaper, Buy all", ShopScene.ShopTitles());
		Assert.Equal("50", ShopScene.ShopItem("Star magnet").costText.text);

		MenuScene.Tap(shop.coinsTabBackground);
		Assert.Equal(shop.tabColorActive, shop.coinsTabBackground.color);
		Assert.Equal(shop.tabColorInactive, shop.upgradesTabBackground.color);
		Assert.Equal("10 papayas, 20 papayas, 30 papayas, 70 papayas, 130 papayas, 300 papayas", ShopScene.ShopTitles());
		Assert.False(shop.leftArrow.gameObject.active);
		MenuScene.Tap(shop.rightArrow);
		Engine.Run(1f);
		Assert.True(shop.leftArrow.gameObject.active);
		Assert.False(shop.rightArrow.gameObject.active);
		Assert.Equal("50 papayas, 1500 papayas", ShopScene.ShopTitles());

		MenuScene.Tap(shop.frisbeesTabBackground);
		Assert.Equal("Disc D, Disc E", ShopScene.ShopTitles());
		Assert.Equal("Level 2", ShopScene.ShopItem("Disc D").lockedOverlayText.text);
		TapItem("Disc E");
		ShopItemDialog dialog = ShopScene.Dialog;
		Assert.Equal("Disc E", dialog.title.text);
		Assert.Equal("200", dialog.costText.text);
		Assert.Equal("Level 3", dialog.lockedOverlayText.text);
		Assert.False(dialog.okButton.gameObject.active);
		Assert.Equal("", ShopScene.ShopTitles());

		// A tap at (10, 10), away from the dialog, closes it and brings the shop items back.
		MenuScene.Tap(new Vector2(10, 10));
		Assert.Null(ShopScene.Dialog);
		Assert.Equal("Disc D, Disc E", ShopScene.ShopTitles());
		NoException();
	}

	[Fact]
	public void BuyAFrisbeeWithCoinsOnceLevelAndCoinsAreEnough()
	{
		OpenScene();
		game.addToPlayerAccountBalance(40);
		GoToShop(ShopMenuBehaviour.ShopTab.Frisbees);
		TapItem("Disc D");
		Assert.Equal("Level 2", ShopScene.Dialog.lockedOverlayText.text);
		Assert.False(ShopScene.Dialog.okButton.gameObject.active);
		// With the OK button inactive, a tap on its spot acts like a tap outside and only closes
		// the dialog.
		MenuScene.Tap(ShopScene.Dialog.okButton.GetScreenRect().center);
		Assert.Null(ShopScene.Dialog);

		// 24 XP is enough to lift Disc D's Level 2 lock, so the dialog now weighs coins alone.
		game.addToPlayerXP(24);
		TapItem("Disc D");
		Assert.False(ShopScene.Dialog.lockedOverlayText.gameObject.active);
		Assert.Equal("GET COINS", ShopScene.Dialog.okButtonText.text);
		MenuScene.Tap(ShopScene.Dialog.okButton);
		Assert.Equal(shop.tabColorActive, shop.coinsTabBackground.color);
		// GET COINS only switches to the coins tab; the 40 coins stay untouched.
		Assert.Equal(40, game.getPlayerAccountBalance());

		game.addToPlayerAccountBalance(20);
		MenuScene.Tap(shop.frisbeesTabBackground);
		TapItem("Disc D");
		Assert.Equal("BUY", ShopScene.Dialog.okButtonText.text);
		MenuScene.Tap(ShopScene.Dialog.okButton);
		// 60 - 10 = 50, so Disc D costs 50 coins.
		Assert.Equal(10, game.getPlayerAccountBalance());
		Assert.Equal(1, PlayerPrefs.GetInt("frisbee.Frisbee004.ispurchased"));
		Assert.Equal("10", scene.statsBox.coinCount.text);
		Assert.Equal("Purchased", ShopScene.ShopItem("Disc D").costText.text);
		// The three starting discs (A to C, as the trophy room shows) plus Disc D.
		Assert.Equal(4, game.getUnlockedFrisbeeIndexes(scene.frisbeeData).Length);
		NoException();
	}

	[Fact]
	public void BuyAnUpgradeLevelTheWallpaperAndBuyAll()
	{
		OpenScene();
		game.addToPlayerAccountBalance(570);
		GoToShop(ShopMenuBehaviour.ShopTab.Upgrades);
		TapItem("Star magnet");
		Assert.Equal("UPGRADE", ShopScene.Dialog.okButtonText.text);
		MenuScene.Tap(ShopScene.Dialog.okButton);
		// 570 - 50 = 520; the next Star magnet level then costs 100, the second entry of its level
		// costs.
		Assert.Equal(520, game.getPlayerAccountBalance());
		Assert.Equal(1, PlayerPrefs.GetInt("upgrade.StarMagnet.currentlevel"));
		Assert.Equal("100", ShopScene.ShopItem("Star magnet").costText.text);

		TapItem("Wallpaper");
		Assert.Equal("BUY", ShopScene.Dialog.okButtonText.text);
		MenuScene.Tap(ShopScene.Dialog.okButton);
		// The wallpaper costs 20; after buying it, the dialog stays open and offers saving the
		// picture instead of closing.
		Assert.Equal(500, game.getPlayerAccountBalance());
		Assert.Equal(1, PlayerPrefs.GetInt("upgrade.WallPaper.beach.currentlevel"));
		Assert.Equal("SAVE IN PHOTOS", ShopScene.Dialog.okButtonText.text);
		MenuScene.Tap(ShopScene.Dialog.okButton);
		Assert.Contains("WallpaperSaver.PutInAlbum(beach.png)", Engine.log);
		Assert.Equal("Purchased", ShopScene.ShopItem("Wallpaper").costText.text);

		TapItem("Buy all");
		MenuScene.Tap(ShopScene.Dialog.okButton);
		// Buy all takes the remaining 500 coins down to 0 and unlocks everything, including Disc
		// E, which was locked at Level 3.
		Assert.Equal(0, game.getPlayerAccountBalance());
		Assert.Equal("0", scene.statsBox.coinCount.text);
		Assert.Equal(1, PlayerPrefs.GetInt("hasBoughtBuyAll"));
		Assert.Equal("Max level", ShopScene.ShopItem("Star magnet").costText.text);
		Assert.Equal(5, game.getUnlockedFrisbeeIndexes(scene.frisbeeData).Length);
		MenuScene.Tap(shop.frisbeesTabBackground);
		Assert.Equal("Purchased", ShopScene.ShopItem("Disc E").costText.text);
		NoException();
	}

	[Fact]
	public void BuyCoinsAndRemoveAdsInAppThroughPapaya()
	{
		OpenScene();
		GoToShop(ShopMenuBehaviour.ShopTab.Coins);
		TapItem("10 papayas");
		Engine.Run(1f);
		Assert.Contains(Engine.log, l => l.StartsWith("PPY.ShowPayment(10 papayas, ") && l.EndsWith(", HouseKeeper, papayaCallback)"));
		Assert.Equal("Purchase failed", scene.popup.headerText.text);
		Assert.Equal(0, game.getPlayerAccountBalance());
		Assert.Equal("", ShopScene.ShopTitles());
		MenuScene.Tap(scene.popup.cancelButton);
		Engine.Run(0.2f);
		Assert.False(scene.popup.headerText.gameObject.active);
		Assert.Equal(6, ShopScene.ShopTitles().Split(',').Length);

		PPY.SucceedNextPayment();
		TapItem("10 papayas");
		Engine.Run(1f);
		// A successful "10 papayas" payment credits 1000 coins, and the stats box follows.
		Assert.Equal(1000, game.getPlayerAccountBalance());
		Assert.Equal("1000", scene.statsBox.coinCount.text);
		Assert.Equal("Purchase successful", scene.popup.headerText.text);
		Assert.Equal("Thank you for your purchase!", scene.popup.mainText.text);
		MenuScene.Tap(scene.popup.okButton);
		Engine.Run(0.2f);

		MenuScene.Tap(shop.rightArrow);
		Engine.Run(1f);
		PPY.SucceedNextPayment();
		TapItem("50 papayas");
		Engine.Run(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("adfree_purchased"));
		// The remove-ads item sets its own flag and leaves the coin balance alone.
		Assert.Equal(1000, game.getPlayerAccountBalance());
		MenuScene.Tap(scene.popup.okButton);
		Engine.Run(0.2f);
		Assert.Equal("Purchased", ShopScene.ShopItem("50 papayas").costText.text);
		TapItem("50 papayas");
		Engine.Run(1f);
		// Two payments for "10 papayas" and one for "50 papayas": tapping the remove-ads item once
		// it is purchased opens no payment.
		Assert.Equal(3, Engine.log.FindAll(l => l.StartsWith("PPY.ShowPayment(")).Count);
		MenuScene.Key(KeyCode.Escape);
		Engine.Run(1f);
		Assert.False(shop.gameObject.active);
		NoException();
	}

	[Fact]
	public void TapjoyOffersOpenAndReportedPointsBecomeCoins()
	{
		OpenScene();
		GoToShop(ShopMenuBehaviour.ShopTab.Frisbees);
		MenuScene.Tap(shop.topBanner);
		Assert.Contains("Tapjoy.showOffers()", Engine.log);

		GameObject houseKeeper = GameObject.Find("HouseKeeper");
		houseKeeper.SendMessage("OnTapjoyPointsUpdated", 50);
		// The reported 50 points are spent at Tapjoy first and are not yet credited as coins.
		Assert.Contains("Tapjoy.spendPoints(50)", Engine.log);
		Assert.Equal(0, game.getPlayerAccountBalance());
		houseKeeper.SendMessage("OnTapjoyPointsUpdated", 0);
		// The next update, reporting 0, credits the 50 spent points and clears the stored
		// unredeemed count; the one spendPoints call shows the points are not spent twice.
		Assert.Equal(50, game.getPlayerAccountBalance());
		Assert.Equal("50", scene.statsBox.coinCount.text);
		Assert.Equal(0, PlayerPrefs.GetInt("tapjoy.unredeemed.points", -1));
		Assert.Single(Engine.log.FindAll(l => l.StartsWith("Tapjoy.spendPoints(")));
		NoException();
	}

	[Fact]
	public void TrophyRoomShowsFrisbeesAndTrophiesTheirDetailsAndClearsTheNewBadges()
	{
		OpenScene(true);
		TrophyData trophies = GameObject.Find("TrophyData").GetComponent<TrophyData>();
		// Index 1 is "Faster" in the trophy order that ShopScene sets up.
		game.unlockTrophy(trophies, 1);
		scene.cam.moveToMenu(room);
		Engine.Run(0.5f);
		Assert.Equal("Disc A, Disc B, Disc C", RoomTitles());
		Assert.True(room.frisbeesTabBadge.gameObject.active);
		// The badges count the new items: 3 discs and 1 unlocked trophy.
		Assert.Equal("3", room.frisbeesTabBadgeText.text);
		Assert.Equal("1", room.trophiesTabBadgeText.text);
		// The frisbee new-count is cleared as soon as the room opens on the frisbees tab, even
		// while the badge still shows.
		Assert.Equal(0, PlayerPrefs.GetInt("frisbee.newcount.trophyroom"));

		MenuScene.Tap(Item("Disc B").background);
		TrophyRoomItemDialog dialog = UnityEngine.Object.FindObjectOfType(typeof(TrophyRoomItemDialog)) as TrophyRoomItemDialog;
		Assert.Equal("Disc B", dialog.title.text);
		Assert.Equal("", RoomTitles());
		MenuScene.Tap(new Vector2(10, 10));
		Assert.False(dialog.gameObject.active);

		// A Papaya message popup holds the items back until its OK closes it.
		room.StartCoroutine(room.onPapayaCallback("Header", "Text"));
		// One frame lets the coroutine show the popup before the taps.
		Engine.Frame();
		// Unlike the item dialog, the popup ignores a tap outside and keeps the items hidden.
		MenuScene.Tap(new Vector2(10, 10));
		Assert.Equal("", RoomTitles());
		MenuScene.Tap(scene.popup.okLargeButton);
		Engine.Frame();
		Assert.Equal("Disc A, Disc B, Disc C", RoomTitles());

		MenuScene.Tap(room.trophiesTabBackground);
		Assert.Equal("Fast, Faster, Crashes", RoomTitles());
		Assert.False(room.trophiesTabBadge.gameObject.active);
		Assert.Equal(0, PlayerPrefs.GetInt("trophy.newcount.trophyroom"));
		// Locked trophies are drawn in the inactive picture color; only the unlocked "Faster" uses
		// the normal color.
		Assert.Equal(room.itemPictureColorInactive, Item("Fast").picture.color);
		Assert.Equal(room.itemPictureColor, Item("Faster").picture.color);
		MenuScene.Tap(Item("Faster").background);
		Assert.Equal("Faster", dialog.title.text);
		Assert.Equal("Faster info", dialog.description.text);
		// Escape closes the item dialog so the tab tap below reaches the room.
		MenuScene.Key(KeyCode.Escape);

		MenuScene.Tap(room.frisbeesTabBackground);
		Assert.False(room.frisbeesTabBadge.gameObject.active);
		MenuScene.Tap(room.topBanner);
		Assert.Contains("Tapjoy.showOffers()", Engine.log);
		Assert.Equal("Disc A, Disc B, Disc C", RoomTitles());
		NoException();
	}

	// The branches the shop jobs rest on.

	[Fact]
	public void CoinsTabAsksForTheStoreListFirstAndLeavesOutRemoveAdsWhenAdsAreOff()
	{
		// Ads switched off, which should drop the remove-ads item from the coins list.
		PlayerPrefs.SetInt("app.adcontrol", 0);
		new GameObject("HouseKeeperInit").AddComponent<HouseKeeperInit>();
		Engine.Frame();
		// The housekeeper starts without an InAppPurchaseData object in the scene and logs this
		// error, but no exception.
		Assert.Contains("Error: Unable to find InAppPurchaseData in scene", Engine.log);
		OpenScene();
		shop.setOneTimeTabToOpen(ShopMenuBehaviour.ShopTab.Coins);
		scene.cam.moveToMenu(shop);
		// Checked before any time passes: the coins tab first shows this message with no items,
		// and the list appears after the store responds.
		Assert.Equal("Contacting the Android Market...", shop.centerMessage.text);
		Assert.Equal("", ShopScene.ShopTitles());
		Engine.Run(0.5f);
		Assert.False(shop.centerMessage.gameObject.active);
		Assert.Equal(6, ShopScene.ShopTitles().Split(',').Length);
		MenuScene.Tap(shop.rightArrow);
		Engine.Run(1f);
		// Page two keeps only "1500 papayas"; the "50 papayas" remove-ads item is left out.
		Assert.Equal("1500 papayas", ShopScene.ShopTitles());
		NoException();
	}

	[Fact]
	public void NewItemsAreMarkedAndAnUpgradeWithoutCoinsLeadsToTheCoinsTab()
	{
		OpenScene();
		// Index 3 is Disc D in the order A to E.
		scene.frisbeeData.frisbees[3].isNew = true;
		GoToShop(ShopMenuBehaviour.ShopTab.Frisbees);
		Assert.True(ShopScene.ShopItem("Disc D").newIcon.gameObject.active);
		Assert.False(ShopScene.ShopItem("Disc E").newIcon.gameObject.active);

		MenuScene.Tap(shop.upgradesTabBackground);
		TapItem("Star magnet");
		// At 0 coins, the 50-coin first level cannot be paid, so the dialog offers GET COINS and
		// the level stays 0.
		Assert.Equal("50", ShopScene.Dialog.costText.text);
		Assert.Equal("GET COINS", ShopScene.Dialog.okButtonText.text);
		MenuScene.Tap(ShopScene.Dialog.okButton);
		Assert.Equal(shop.tabColorActive, shop.coinsTabBackground.color);
		Assert.Equal(0, PlayerPrefs.GetInt("upgrade.StarMagnet.currentlevel"));
		NoException();
	}

	/// <summary>
	/// Titles of the trophy room items now on screen, ordered by absolute index and joined with ",
	/// "; empty while a dialog or popup hides them.
	/// </summary>
	static string RoomTitles() { return ShopScene.Titles<TrophyRoomItem>(i => i.absoluteIndex, i => i.title); }

	static TrophyRoomItem Item(string title)
	{
		// The first trophy room item with this title text, or null when none is shown.
		return System.Array.Find((TrophyRoomItem[])UnityEngine.Object.FindObjectsOfType(typeof(TrophyRoomItem)), i => i.title.text == title);
	}
}
