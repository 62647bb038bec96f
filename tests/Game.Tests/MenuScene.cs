using System;
using UnityEngine;

// The menu scene's objects as the editor holds them (fields set before Awake), and input driven
// through the Engine. Build: new MenuScene(), AddMenu..., AddShop, then Open(mainMenu[, shop]),
// which adds the scene's boot object (HouseKeeperInit) and the camera's MenuCameraBehaviour last,
// so the menus have started when the camera first moves.
public class MenuScene
{
	public GameObject camera;
	public MenuCameraBehaviour cam;
	public GameObject popupPrefab, statsBoxPrefab;
	public PageDots pageDots;
	public GUITexture back, arrowLeft, arrowRight, home, exit;
	public FrisbeeData frisbeeData;

	// The player has seen this version's welcome popup (PlayerPrefs.DeleteAll before Open makes a
	// first run). "FrisbeeData": discs A-C free, D 50 coins (level 2), E 200 coins (level 3).
	public MenuScene()
	{
		PlayerPrefs.SetString("lastwelcomemsgversion", Utility.GetBundleVersion());
		frisbeeData = new GameObject("FrisbeeData").AddComponent<FrisbeeData>();
		frisbeeData.frisbeePrices = new[] { 0, 50, 200 };
		frisbeeData.frisbeeRequiredLevels = new[] { 0, 2, 3 };
		frisbeeData.frisbees = new FrisbeeDataEntry[5];
		for (int i = 0; i < 5; i++)
			frisbeeData.frisbees[i] = new FrisbeeDataEntry { name = "Disc " + (char)('A' + i), id = FrisbeeReferenceId.Frisbee001 + i,
				priceCategory = Math.Max(0, i - 2), material = new Material(), textureName = "disc" + i, specialText = "", description = "" };

		camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<ScreenFader>();
		GameObject gui = new GameObject("Generic buttons");
		back = Tex(gui, "Back", 0.1f, 0.9f);
		home = Tex(gui, "Home", 0.1f, 0.9f);
		exit = Tex(gui, "Exit", 0.9f, 0.9f);
		arrowLeft = Tex(gui, "ArrowLeft", 0.05f, 0.5f);
		arrowRight = Tex(gui, "ArrowRight", 0.95f, 0.5f);
		pageDots = new GameObject("PageDots").AddComponent<PageDots>();

		popupPrefab = PopupPrefab();

		statsBoxPrefab = Engine.CreatePrefab("StatsBox");
		GUITexture box = Tex(statsBoxPrefab, "Background", 0.85f, 0.92f, 120, 40);
		GameObject stars = Child(statsBoxPrefab, "Stars"), coins = Child(statsBoxPrefab, "CoinsAndLevelbar");
		GUIText starCount = Text(stars, "StarCount", 0.85f, 0.95f), coinCount = Text(coins, "CoinCount", 0.85f, 0.95f), barText = Text(coins, "LevelBarText", 0.85f, 0.9f);
		GUITexture starIcon = Tex(stars, "StarIcon", 0.9f, 0.95f), coinIcon = Tex(coins, "CoinIcon", 0.9f, 0.95f), fill = Tex(coins, "LevelBarFill", 0.85f, 0.9f, 100, 8);
		StatsBox2DBehaviour s = statsBoxPrefab.AddComponent<StatsBox2DBehaviour>();
		s.background = box; s.backgroundBoxWidth = 120; s.starsView = stars; s.starCount = starCount; s.starIcon = starIcon;
		s.coinsAndLevelbarView = coins; s.coinCount = coinCount; s.coinIcon = coinIcon; s.levelBarFill = fill; s.levelBarText = barText;
		s.levelBarFillBorderWidth = 2;
	}

	// The popup prefab (OK, large OK and cancel buttons), as the menu camera and the end screen hold it.
	public static GameObject PopupPrefab()
	{
		GameObject popupPrefab = Engine.CreatePrefab("Popup");
		GameObject[] bg = { Child(popupPrefab, "Bg"), Child(popupPrefab, "BgLeft"), Child(popupPrefab, "BgRight"), Child(popupPrefab, "Overlay") };
		GUIText header = Text(popupPrefab, "Header", 0.5f, 0.8f), text = Text(popupPrefab, "Text", 0.5f, 0.6f), okText = Text(popupPrefab, "OkText", 0.5f, 0.25f);
		GUITexture ok = Tex(popupPrefab, "Ok", 0.5f, 0.25f), okLarge = Tex(popupPrefab, "OkLarge", 0.5f, 0.25f, 120), cancel = Tex(popupPrefab, "Cancel", 0.8f, 0.8f);
		PopupBehaviour p = popupPrefab.AddComponent<PopupBehaviour>();
		p.background = bg[0]; p.backgroundLeft = bg[1]; p.backgroundRight = bg[2]; p.backgroundOverlay = bg[3];
		p.headerText = header; p.mainText = text; p.okButton = ok; p.okLargeButton = okLarge; p.okLargeButtonText = okText;
		p.cancelButton = cancel; p.mainTextWrapWidth = 300; p.okLargeButtonWidth = 120;
		return popupPrefab;
	}

	// A menu whose camera position is camPos (looking along +z); set fills its fields before Awake.
	public T AddMenu<T>(string name, Vector3 camPos, Action<T> set = null) where T : MenuBehaviour
	{
		GameObject go = new GameObject(name);
		go.active = false;
		go.AddComponent<AudioSource>();
		T menu = go.AddComponent<T>();
		menu.cameraPosition = new GameObject(name + " camera").transform;
		menu.cameraPosition.position = camPos;
		menu.menuLinks = new MenuLink[0];
		if (set != null)
			set(menu);
		go.active = true;
		return menu;
	}

	public static MenuLink Link(MenuBehaviour target, Collider collider = null, Gesture gesture = Gesture.None, GenericMenuButton button = GenericMenuButton.None)
	{
		return new MenuLink { targetMenu = target, triggerCollider = collider, triggerGesture = gesture, triggerGenericButton = button };
	}

	// A box (with a renderer, as the signs' buttons have) seen at viewport point (x, y), `distance`
	// ahead of the camera pose of menu m; a world sign and a level select are seen from
	// CAMERA_OFFSET_TO_SIGN, turned as those menus turn the camera.
	public static BoxCollider ColliderInView(MenuBehaviour m, string name, float x, float y, float distance = 90f, float size = 8f)
	{
		Transform cp = m.cameraPosition;
		bool sign = m is WorldMenuBehaviour || m is LevelSelectMenuBehaviour;
		Vector3 eye = sign ? cp.position + cp.TransformDirection(WorldMenuBehaviour.CAMERA_OFFSET_TO_SIGN) : cp.position;
		Quaternion rot = sign ? cp.rotation * Quaternion.Euler(270, 180, 0) : cp.rotation;
		float h = distance * Mathf.Tan(30f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
		GameObject go = new GameObject(name);
		go.transform.position = eye + rot * new Vector3((x * 2 - 1) * w, (y * 2 - 1) * h, distance);
		go.transform.rotation = rot;
		go.AddComponent<MeshRenderer>();
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(size, size, size);
		return c;
	}

	// The shop with "UpgradeData" (no upgrades) and "InAppPurchaseData" holding the eight products
	// the purchase manager asks the store for; no item dialog prefab. Call before Open.
	public ShopMenuBehaviour AddShop(Vector3 camPos)
	{
		UpgradeData upgrades = new GameObject("UpgradeData").AddComponent<UpgradeData>();
		upgrades.upgradeData = new UpgradeStaticData[0];
		string[] packs = { "1000", "2500", "4000", "10000", "20000", "50000", "", "275000" };
		InAppPurchaseData iap = new GameObject("InAppPurchaseData").AddComponent<InAppPurchaseData>();
		iap.inAppData = new InAppStaticData[packs.Length];
		for (int i = 0; i < packs.Length; i++)
			iap.inAppData[i] = new InAppStaticData { type = packs[i] == "" ? InAppPurchaseType.AdFree : InAppPurchaseType.Coins,
				name = packs[i] == "" ? "STORE_REMOVE_ADS" : "STORE_COINS" + packs[i], coinCount = packs[i] == "" ? 0 : int.Parse(packs[i]),
				purchaseId = "com.seltalio.frisbeeforever." + (packs[i] == "" ? "no_ads" : "coins" + packs[i]), papayaCost = 10 * (i + 1) };
		GameObject item = Engine.CreatePrefab("ShopItem");
		GUIText title = Text(item, "Title", 0.5f, 0.6f), lockedText = Text(item, "LockedText", 0.5f, 0.5f), cost = Text(item, "Cost", 0.5f, 0.4f);
		GUITexture picture = Tex(item, "Picture", 0.5f, 0.5f, 60, 60), locked = Tex(item, "Locked", 0.5f, 0.5f), lockIcon = Tex(item, "LockIcon", 0.5f, 0.5f),
			costIcon = Tex(item, "CostIcon", 0.55f, 0.4f), newIcon = Tex(item, "New", 0.6f, 0.6f);
		ShopItem si = item.AddComponent<ShopItem>();
		si.title = title; si.picture = picture; si.lockedOverlay = locked; si.lockedOverlayIcon = lockIcon; si.lockedOverlayText = lockedText;
		si.costText = cost; si.costIcon = costIcon; si.newIcon = newIcon;
		return AddMenu<ShopMenuBehaviour>("Shop", camPos, s =>
		{
			GameObject go = s.gameObject;
			s.itemPrefab = item;
			s.topBanner = Tex(go, "TopBanner", 0.5f, 0.95f, 200);
			s.backgroundObjects = Child(go, "Background");
			s.backgroundObjectsIpad = Child(go, "BackgroundIpad");
			s.frisbeesTabText = Text(go, "FrisbeesTab", 0.2f, 0.85f);
			s.frisbeesTabBackground = Tex(go, "FrisbeesTabBg", 0.2f, 0.85f, 100);
			s.upgradesTabText = Text(go, "UpgradesTab", 0.5f, 0.85f);
			s.upgradesTabBackground = Tex(go, "UpgradesTabBg", 0.5f, 0.85f, 100);
			s.coinsTabText = Text(go, "CoinsTab", 0.8f, 0.85f);
			s.coinsTabBackground = Tex(go, "CoinsTabBg", 0.8f, 0.85f, 100);
			s.centerMessage = Text(go, "CenterMessage", 0.5f, 0.5f);
			s.leftArrow = Tex(go, "LeftArrow", 0.05f, 0.4f);
			s.rightArrow = Tex(go, "RightArrow", 0.95f, 0.4f);
		});
	}

	// The scene's boot object, then the menu camera; runs `seconds` of frames (fade-in and the
	// camera's first move).
	public MenuCameraBehaviour Open(MenuBehaviour mainMenu, ShopMenuBehaviour shop = null, float seconds = 0.5f)
	{
		new GameObject("HouseKeeperInit").AddComponent<HouseKeeperInit>();
		cam = camera.AddComponent<MenuCameraBehaviour>();
		cam.mainMenu = mainMenu; cam.shopMenu = shop; cam.popupPrefab = popupPrefab; cam.statsBoxPrefab = statsBoxPrefab;
		cam.pageDots = pageDots; cam.genericBackButton = back; cam.genericHomeButton = home; cam.genericExitButton = exit;
		cam.genericArrowLeftButton = arrowLeft; cam.genericArrowRightButton = arrowRight;
		Engine.Run(seconds);
		return cam;
	}

	public PopupBehaviour popup { get { return cam.getPopup(); } }
	public StatsBox2DBehaviour statsBox { get { return UnityEngine.Object.FindObjectOfType(typeof(StatsBox2DBehaviour)) as StatsBox2DBehaviour; } }

	// ---- building blocks ----

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A GUI texture as the editor makes one: zero scale, its size in the pixel inset, centred on
	// viewport point (x, y).
	public static GUITexture Tex(GameObject parent, string name, float x, float y, float w = 40, float h = 40)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 1);
		go.transform.localScale = Vector3.zero;
		GUITexture t = go.AddComponent<GUITexture>();
		t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
		return t;
	}

	// The loading scene's screen, as that scene holds it (woken once its fields are set).
	public static LoadScreenBehaviour LoadScreen(float tipTextWrapWidth)
	{
		GameObject go = new GameObject("LoadScreen");
		go.active = false;
		LoadScreenBehaviour screen = go.AddComponent<LoadScreenBehaviour>();
		screen.loadScreenPrefab = Engine.CreatePrefab("Loading art");
		screen.tipText = Text(go, "Tip", 0.5f, 0.2f);
		screen.tipTextWrapWidth = tipTextWrapWidth;
		go.active = true;
		return screen;
	}

	public static GUIText Text(GameObject parent, string name, float x, float y)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 2);
		GUIText t = go.AddComponent<GUIText>();
		t.anchor = TextAnchor.MiddleCenter;
		return t;
	}

	public static TextMesh Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<TextMesh>();
	}

	// ---- input: each touch phase is one frame ----

	public static void Touch(Vector2 at, Vector2 delta, TouchPhase phase)
	{
		Engine.SetTouches(Engine.MakeTouch(0, at, delta, phase));
		Engine.Frame();
	}

	public static void Tap(Vector2 at)
	{
		Touch(at, Vector2.zero, TouchPhase.Began);
		Touch(at, Vector2.zero, TouchPhase.Ended);
	}

	public static void Tap(GUIElement e) { Tap(e.GetScreenRect().center); }

	public static void Tap(Collider c)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(c.bounds.center);
		Tap(new Vector2(p.x, p.y));
	}

	// A drag of `by` pixels over `steps` frames, then the finger lifts.
	public static void Flick(Vector2 from, Vector2 by, int steps = 3)
	{
		Touch(from, Vector2.zero, TouchPhase.Began);
		for (int i = 1; i <= steps; i++)
			Touch(from + by * ((float)i / steps), by / steps, TouchPhase.Moved);
		Touch(from + by, Vector2.zero, TouchPhase.Ended);
	}

	public static void Key(KeyCode key)
	{
		Engine.PressKey(key);
		Engine.Frame();
	}
}
