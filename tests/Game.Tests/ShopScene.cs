using System;
using UnityEngine;

// What the shop and the trophy room add to the menu scene (MenuScene), as the editor holds them:
// the shop's upgrades and item dialog, the level select's frisbee picker (a purchase refreshes it),
// "TrophyData" and the trophy room with its prefabs; and what the player sees of their items.
public static class ShopScene
{
	// The shop of MenuScene.AddShop with upgrades star magnet (50, then 100 coins), a wallpaper
	// (20) and buy-all (500), its item dialog (OK button low right) and the frisbee picker.
	public static ShopMenuBehaviour AddShop(MenuScene scene, Vector3 camPos)
	{
		ShopMenuBehaviour shop = scene.AddShop(camPos);
		UpgradeData upgrades = GameObject.Find("UpgradeData").GetComponent<UpgradeData>();
		upgrades.upgradeData = new[] { Upgrade("Star magnet", UpgradeReferenceId.StarMagnet, 0, 50, 100),
			Upgrade("Wallpaper", UpgradeReferenceId.WallPaper, 0, 20), Upgrade("Buy all", UpgradeReferenceId.BuyAll, 0, 500) };
		upgrades.upgradeData[1].wallPaperFilename = "beach";

		GameObject d = Engine.CreatePrefab("ShopItemDialog");
		GUIText title = MenuScene.Text(d, "Title", 0.5f, 0.8f), special = MenuScene.Text(d, "Special", 0.6f, 0.65f),
			description = MenuScene.Text(d, "Description", 0.6f, 0.5f), lockedText = MenuScene.Text(d, "LockedText", 0.25f, 0.5f),
			cost = MenuScene.Text(d, "Cost", 0.25f, 0.3f), okText = MenuScene.Text(d, "OkText", 0.7f, 0.2f);
		GUITexture picture = MenuScene.Tex(d, "Picture", 0.25f, 0.5f, 64, 64), locked = MenuScene.Tex(d, "Locked", 0.25f, 0.5f),
			lockIcon = MenuScene.Tex(d, "LockIcon", 0.25f, 0.5f), costIcon = MenuScene.Tex(d, "CostIcon", 0.3f, 0.3f),
			ok = MenuScene.Tex(d, "Ok", 0.7f, 0.2f, 100, 30);
		ShopItemDialog dialog = d.AddComponent<ShopItemDialog>();
		dialog.title = title; dialog.specialText = special; dialog.description = description; dialog.picture = picture;
		dialog.lockedOverlay = locked; dialog.lockedOverlayIcon = lockIcon; dialog.lockedOverlayText = lockedText;
		dialog.costText = cost; dialog.costIcon = costIcon; dialog.okButton = ok; dialog.okButtonText = okText;
		shop.itemDialogPrefab = d;

		GameObject picker = new GameObject("FrisbeeSelect");
		TextMesh name = MenuScene.Label(picker, "Name");
		picker.active = false;
		FrisbeeSelectBehaviour select = picker.AddComponent<FrisbeeSelectBehaviour>();
		select.frisbeeName = name;
		select.frisbeeShadowMaterial = new Material();
		picker.active = true;
		return shop;
	}

	static UpgradeStaticData Upgrade(string name, UpgradeReferenceId id, params int[] costs)
	{
		return new UpgradeStaticData { name = name, refId = id, description = name + " info", levelCosts = costs, levelTextures = new Texture[costs.Length] };
	}

	// "TrophyData" with trophies Fast, Faster and Crashes, and the trophy room with its item and
	// dialog prefabs (tabs at the top, arrows at the sides as in the shop).
	public static TrophyRoomMenuBehaviour AddTrophyRoom(MenuScene scene, Vector3 camPos)
	{
		TrophyData trophies = new GameObject("TrophyData").AddComponent<TrophyData>();
		trophies.trophyData = new[] { Trophy("Fast", TrophyReferenceId.SpeedFast), Trophy("Faster", TrophyReferenceId.SpeedFaster),
			Trophy("Crashes", TrophyReferenceId.Crashes) };

		GameObject item = Engine.CreatePrefab("TrophyRoomItem");
		GUIText title = MenuScene.Text(item, "Title", 0.5f, 0.4f);
		GUITexture picture = MenuScene.Tex(item, "Picture", 0.5f, 0.5f), background = MenuScene.Tex(item, "Background", 0.5f, 0.5f, 60, 60);
		TrophyRoomItem ti = item.AddComponent<TrophyRoomItem>();
		ti.title = title; ti.picture = picture; ti.background = background;

		GameObject d = Engine.CreatePrefab("TrophyRoomItemDialog");
		GUIText dTitle = MenuScene.Text(d, "Title", 0.5f, 0.8f), special = MenuScene.Text(d, "Special", 0.6f, 0.65f),
			description = MenuScene.Text(d, "Description", 0.6f, 0.5f);
		GUITexture dPicture = MenuScene.Tex(d, "Picture", 0.25f, 0.5f, 64, 64), dBackground = MenuScene.Tex(d, "Background", 0.5f, 0.5f, 400, 240);
		TrophyRoomItemDialog dialog = d.AddComponent<TrophyRoomItemDialog>();
		dialog.title = dTitle; dialog.specialText = special; dialog.description = description; dialog.picture = dPicture; dialog.background = dBackground;

		return scene.AddMenu<TrophyRoomMenuBehaviour>("TrophyRoom", camPos, r =>
		{
			GameObject go = r.gameObject;
			r.itemPrefab = item;
			r.itemPictureColorInactive = Color.grey;
			r.itemDialogPrefab = d;
			r.topBanner = MenuScene.Tex(go, "TopBanner", 0.5f, 0.95f, 200);
			r.frisbeesTabText = MenuScene.Text(go, "FrisbeesTab", 0.3f, 0.85f);
			r.frisbeesTabBackground = MenuScene.Tex(go, "FrisbeesTabBg", 0.3f, 0.85f, 100);
			r.frisbeesTabBadge = MenuScene.Tex(go, "FrisbeesBadge", 0.4f, 0.9f, 10, 10);
			r.frisbeesTabBadgeText = MenuScene.Text(go, "FrisbeesBadgeText", 0.4f, 0.9f);
			r.trophiesTabText = MenuScene.Text(go, "TrophiesTab", 0.7f, 0.85f);
			r.trophiesTabBackground = MenuScene.Tex(go, "TrophiesTabBg", 0.7f, 0.85f, 100);
			r.trophiesTabBadge = MenuScene.Tex(go, "TrophiesBadge", 0.8f, 0.9f, 10, 10);
			r.trophiesTabBadgeText = MenuScene.Text(go, "TrophiesBadgeText", 0.8f, 0.9f);
			r.leftArrow = MenuScene.Tex(go, "LeftArrow", 0.05f, 0.4f);
			r.rightArrow = MenuScene.Tex(go, "RightArrow", 0.95f, 0.4f);
		});
	}

	static TrophyStaticData Trophy(string name, TrophyReferenceId id)
	{
		return new TrophyStaticData { name = name, id = id, description = name + " info", specialText = "", progressToUnlockAt = 1 };
	}

	// The shown items' titles (their GUIText), in item order.
	public static string Titles<T>(Func<T, int> index, Func<T, GUIText> title) where T : Component
	{
		T[] items = (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
		Array.Sort(items, (a, b) => index(a) - index(b));
		return string.Join(", ", Array.ConvertAll(items, i => title(i).text));
	}

	public static string ShopTitles() { return Titles<ShopItem>(i => i.absoluteIndex, i => i.title); }

	public static ShopItem ShopItem(string title)
	{
		return Array.Find((ShopItem[])UnityEngine.Object.FindObjectsOfType(typeof(ShopItem)), i => i.title.text == title);
	}

	public static ShopItemDialog Dialog { get { return UnityEngine.Object.FindObjectOfType(typeof(ShopItemDialog)) as ShopItemDialog; } }
}
