/*
 * Runs a three-tab shop menu for frisbees, upgrades and in-app coin packs, driven as a state
 * machine that Update steps once per frame. Camera callbacks call show and hide, which slide the
 * menu in or out vertically and activate or deactivate it. Items are laid out six to a page in two
 * reusable page buffers; PageControl tracks swipe and arrow paging, and updateVisiblePages reloads
 * or swaps the buffers as the visible page changes. Tapping an item opens a detail dialog or
 * starts a purchase coroutine; popups are awaited by spinning on isShowingPopup until
 * popupDidClose clears it. Start must run first, since it allocates the buffers and finds the data
 * objects that show and every tab method use.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class ShopMenuBehaviour : MenuBehaviour
{

	/// <summary>
	/// Added to the return menu's camera height in getCameraPosition, so the camera sits 5 units
	/// above that menu's own view.
	/// </summary>
	const float ONE_TIME_RETURN_MENU_POS_Y_ADJUSTMENT = 5.0F;

	/// <summary>
	/// When PAPAYA_CURRENCY is false, Start swaps this banner's texture for coinBanner; show
	/// activates the banner only when USE_TAPJOY_OFFERS is set.
	/// </summary>
	public GUITexture topBanner;
	public Texture coinBanner;
	/// <summary>
	/// show activates exactly one of these two sets, chosen by whether the screen type is
	/// IPad768x1024.
	/// </summary>
	public GameObject backgroundObjects;
	public GameObject backgroundObjectsIpad;

	/// <summary>
	/// itemPrefab is instantiated lazily per page slot in initItemsPage; itemDialogPrefab is
	/// instantiated once, on the first showItemDialog, and then reused.
	/// </summary>
	public GameObject itemPrefab;
	public GameObject itemDialogPrefab;
	
	/// <summary>
	/// Layout values in design units; Start multiplies offset and spacing by the screen's height
	/// and width multipliers once, so they are in screen pixels afterwards.
	/// </summary>
	public float itemOffsetY;
	public float itemSpacingX = 100.0f;
	public float itemSpacingY = 100.0f;
	
	public float itemOffsetYIpad;
	public float itemSpacingXIpad = 100.0f;
	public float itemSpacingYIpad = 100.0f;
	
	public Color itemTextColor = Color.white;
	public Color itemTextColorInactive = Color.white;
	
	public Color itemPictureColor = Color.white;
	public Color itemPictureColorInactive = Color.white;
	
	public GUIText frisbeesTabText;
	public GUITexture frisbeesTabBackground;
	public GUIText upgradesTabText;
	public GUITexture upgradesTabBackground;
	public GUIText coinsTabText;
	public GUITexture coinsTabBackground;
	
	/// <summary>
	/// Applied by setTabHeader: the selected tab gets the active pair of colours, the other two
	/// tabs get the inactive pair.
	/// </summary>
	public Color tabColorActive = Color.white;
	public Color tabColorInactive = Color.black;
	
	public Color tabTextColor = Color.white;
	public Color tabTextColorInactive = Color.white;
	
	/// <summary>
	/// Shows the empty-list, loading or products-unavailable text; the tab methods switch it on or
	/// off.
	/// </summary>
	public GUIText centerMessage;
	
	/// <summary>
	/// updateCurrentPage activates each arrow only when a page exists in its direction; their
	/// enlarged inner edges also bound the swipe area in isInPageTouchArea.
	/// </summary>
	public GUITexture leftArrow;
	public GUITexture rightArrow;
	
	public AudioClip itemDialogToggleSound;
	public AudioClip itemBuySound;
	public AudioClip tabChangeSound;
	public AudioClip arrowButtonSound;
	public AudioClip topBannerSound;
	
	
	/// <summary>
	/// Tab values double as indexes into tabCurrentPage, which Start sizes with _count, so _count
	/// must equal the number of real tabs.
	/// </summary>
	public enum ShopTab { Frisbees = 0, Upgrades, Coins, _count = 3 }
	
	private FrisbeeData frisbeeData;
	private UpgradeData upgradeData;
	private InAppPurchaseData inAppData;
	
	/// <summary>
	/// Six items per page; the tab methods derive page counts from COLUMNS * ROWS and initItemsPage
	/// maps slot index to row * COLUMNS + column.
	/// </summary>
	private const int COLUMNS = 3;
	private const int ROWS = 2;
	
	/// <summary>
	/// Refreshed on every show; maps an absolute item index on the frisbees tab to a frisbee index
	/// in frisbeeData.
	/// </summary>
	private int[] lockedFrisbeeIndexes;
	
	/// <summary>
	/// Set when the coins tab is opened before the product query has finished; Update polls the
	/// query while it is true.
	/// </summary>
	private bool checkForValidProductsBeingFetched = false;
	
	private int inAppPurchaseIndexBeingBought;
	/// <summary>
	/// Parallel arrays: entry i of inAppPrices is the price of product inAppIndexes[i], and
	/// setToCoinsTab filters both together to keep them aligned.
	/// </summary>
	private int[] inAppIndexes;
	private string[] inAppPrices;
	
	/// <summary>
	/// When null, an absolute item index on the upgrades tab is used directly as the upgrade index.
	/// </summary>
	private int[] upgradeIndexesToShow = null;
	
	/// <summary>
	/// Arrow hit rects are enlarged 1.8 times in both directions. A page is 1.0 wide in the page
	/// control's units, the same normalized screen width used for touch x and item visibility.
	/// </summary>
	private const float ARROW_HIT_SCALE = 1.8F;
	private const float PAGE_SPACING_X = 1.0F;
	
	private PageControl pageControl;
	
	/// <summary>
	/// Page numbers currently loaded into the left and right buffers; -1 forces both to be rebuilt
	/// on the next updateVisiblePages.
	/// </summary>
	private int visibleLeftPage;
	private int visibleRightPage;
	
	/// <summary>
	/// Two six-slot buffers holding two adjacent pages; updateVisiblePages swaps them with their
	/// parents instead of rebuilding when the view moves by one page.
	/// </summary>
	private ShopItem[] leftPageItems;
	private ShopItem[] rightPageItems;
	
	/// <summary>
	/// Moving a parent's x scrolls all items of that page together.
	/// </summary>
	private Transform leftPageItemsParent;
	private Transform rightPageItemsParent;

	/// <summary>
	/// Item count of the current tab, set by the tab methods; 0 means a single empty page.
	/// </summary>
	private int totalItemCount;

	/// <summary>
	/// A drag moves pages only if the touch began inside the page area, so touches starting on tabs
	/// or the banner do not scroll.
	/// </summary>
	private bool touchStartedInPageTouchArea;
	/// <summary>
	/// The page area is computed on first use from the arrows and tab, then cached.
	/// </summary>
	private bool pageTouchAreaInitialized = false;
	private Rect pageTouchArea;
	
	/// <summary>
	/// ShowingNextFrame waits one frame before the slide-in; Idle is the state in which taps and
	/// swipes reach the shop.
	/// </summary>
	private enum ShopState { ShowingNextFrame, Showing, Hiding, Idle, ItemDialog, RunningInAppPurchase }
	private ShopState state = ShopState.ShowingNextFrame;
	
	private Vector2 touchStartPos;
	
	private ShopTab currentTab;
	
	/// <summary>
	/// Remembers the last page per tab, so switching tabs returns to where the player was.
	/// </summary>
	private int[] tabCurrentPage;
	
	private ShopItemDialog itemDialog = null;
	/// <summary>
	/// Absolute index of the item the dialog shows; itemDialogOkTapped and the reopen after a
	/// wallpaper purchase read it.
	/// </summary>
	private int itemDialogAbsoluteItemIndex;
	
	/// <summary>
	/// With speed 4 the slide factor goes from 0 to 1 in 0.25 seconds; the menu moves between y =
	/// -1 (hidden) and y = 0 (shown).
	/// </summary>
	static readonly float SHOW_ANI_SPEED = 4.0F;
	const float POS_Y_SHOWN = 0.0F;
	static readonly float POS_Y_HIDDEN = -1.0F;
	
	/// <summary>
	/// Animation progress from 0 (hidden) to 1 (shown), kept in range by Mathf.Clamp01.
	/// </summary>
	private float showAniFactor;
	
	/// <summary>
	/// Popup coroutines yield every frame while this is true; popupDidClose clears it.
	/// </summary>
	private bool isShowingPopup = false;
	
	private MenuCameraBehaviour camBehaviour;

	/// <summary>
	/// A tab requested through setOneTimeTabToOpen; the next show opens it once and clears the
	/// flag.
	/// </summary>
	private bool hasOneTimeTabToOpen = false;
	private ShopTab oneTimeTabToOpen;
	
	/// <summary>
	/// While set, camera placement is derived from this menu and a generic button returns to it,
	/// after which it is cleared.
	/// </summary>
	private MenuBehaviour oneTimeReturnMenu = null;
	
	public override void Start()
	{
		base.Start();
		
		// The main camera's menu behaviour supplies the shared popup, popup state and stats box
		// used by the purchase flows.
		camBehaviour = Camera.main.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;

		// GameObject.Find only finds active objects, so these lookups come back null if the data
		// objects are inactive; show logs an error in that case.
		frisbeeData = GameObject.Find("FrisbeeData").GetComponent(typeof(FrisbeeData)) as FrisbeeData;
		upgradeData = GameObject.Find("UpgradeData").GetComponent(typeof(UpgradeData)) as UpgradeData;
		inAppData = GameObject.Find("InAppPurchaseData").GetComponent(typeof(InAppPurchaseData)) as InAppPurchaseData;
		
		// Slots start null and are filled lazily by initItemsPage.
		leftPageItems = new ShopItem[COLUMNS * ROWS];
		rightPageItems = new ShopItem[COLUMNS * ROWS];

		pageControl = new PageControl();
		pageControl.SetPageSize(PAGE_SPACING_X);
		
		// Both page parents are children of the shop, so they move with the slide animation and
		// are deactivated with it.
		leftPageItemsParent = new GameObject("PageItemsParent").transform;
		leftPageItemsParent.parent = transform;
		
		rightPageItemsParent = new GameObject("PageItemsParent").transform;
		rightPageItemsParent.parent = transform;
		
		// One remembered page per tab, all starting at page 0.
		tabCurrentPage = new int[(int) ShopTab._count];
		
		// Scaling is done here once; running Start again would scale the values a second time.
		itemOffsetY *= Globals.getHeightMultiplier();
		itemSpacingX *= Globals.getWidthMultiplier();
		itemSpacingY *= Globals.getHeightMultiplier();
		
		pageTouchAreaInitialized = false;
		
		// The shop stays inactive until cameraWillMoveToMenu calls show.
		gameObject.SetActiveRecursively(false);
		
		// Swaps the top banner texture unless PAPAYA_CURRENCY is set.
		if (Globals.PAPAYA_CURRENCY == false)
			topBanner.texture = coinBanner;
		else
			Debug.Log("Not showing coin banner");
						
	}
	
	/// <summary>
	/// Shows the given header and text in a popup with one OK button, hiding the page items and
	/// entering popup state while it is open, and yields each frame until popupDidClose clears
	/// isShowingPopup; it then restores the items, goes to Idle and plays the buy sound.
	/// </summary>
	override public IEnumerator onPapayaCallback(string header, string text) {
		state = ShopState.RunningInAppPurchase;
		isShowingPopup = true;
		hidePageItems();
		camBehaviour.enterPopupState();
		camBehaviour.getPopup().show(header, text,
			true, Strings.Get(StringID.sp_ok),
			false, gameObject, "popupDidClose", "popupDidClose");
		
		while (isShowingPopup)
			yield return null;
			
		camBehaviour.exitPopupState();
		unhidePageItems();
		state = ShopState.Idle;
		
		if (itemBuySound != null)
			audio.PlayOneShot(itemBuySound);
	}

	
	/// <summary>
	/// The area spans from the enlarged left arrow's right edge to the enlarged right arrow's left
	/// edge, and from the screen bottom up to the bottom of the frisbees tab. For example, arrow
	/// edges at x 80 and 400 and a tab bottom at y 600 give Rect(80, 0, 320, 600). It is cached
	/// after the first call.
	/// </summary>
	bool isInPageTouchArea(Vector2 point)
	{
		if ( ! pageTouchAreaInitialized)
		{
			float left = Globals.GetEnlargedScreenRect(leftArrow, ARROW_HIT_SCALE, ARROW_HIT_SCALE).xMax;
			float right = Globals.GetEnlargedScreenRect(rightArrow, ARROW_HIT_SCALE, ARROW_HIT_SCALE).xMin;
			float top = frisbeesTabBackground.GetScreenRect().yMin;
			float bottom = 0;
			pageTouchArea = new Rect(left, bottom, right - left, top - bottom);
			pageTouchAreaInitialized = true;
		}
		
		return pageTouchArea.Contains(point);
	}

	public override void cameraWillMoveToMenu()
	{
		// Allows ads to show again on the ad SDK, then starts the slide-in.
		Chartboost.setAllowShow(true);
		show();
	}
	
	public override void cameraWillMoveFromMenu()
	{
		hide();
	}
	
	/// <summary>
	/// With a return menu set, the camera goes to that menu's position raised by 5 units and uses
	/// its rotation, instead of the shop's own placement.
	/// </summary>
	public override Vector3 getCameraPosition()
	{
		if (oneTimeReturnMenu != null)
		{
			Vector3 camPos = oneTimeReturnMenu.getCameraPosition();
			camPos.y += ONE_TIME_RETURN_MENU_POS_Y_ADJUSTMENT;
			return camPos;
		}
		else
		{
			return base.getCameraPosition();
		}
	}
	
	public override Quaternion getCameraRotation()
	{
		if (oneTimeReturnMenu != null)
		{
			return oneTimeReturnMenu.getCameraRotation();
		}
		else
		{
			return base.getCameraRotation();
		}
	}
	
	public override void Update()
	{
		CustomTouch touch = null;
		
		// Waits one frame after show, so that layout has sized up before the slide starts.
		if (state == ShopState.ShowingNextFrame) {
			// no-op, wait until everything sizes up
			state = ShopState.Showing;
		}
		else if (state == ShopState.Showing) {
			// Factor grows by 4 * deltaTime; at 60 fps that is about 0.067 per frame, so the slide
			// takes about 15 frames.
			showAniFactor = Mathf.Clamp01(showAniFactor + SHOW_ANI_SPEED*Time.deltaTime);
			// Sine ease-out: a factor of 0.5 gives sin(pi/4) = 0.707, so y = -1 + 0.707 = -0.293,
			// already more than two thirds of the way up.
			float animationHeight = Mathf.Lerp(POS_Y_HIDDEN, POS_Y_SHOWN, Mathf.Sin(showAniFactor*Mathf.PI*0.5F));
			Vector3 pos = transform.position;
			transform.position = pos = new Vector3(pos.x, animationHeight, pos.z);
			// Clamp01 makes the factor land on exactly 1.0, so this equality test ends the
			// animation.
			if (showAniFactor == 1.0F)
				state = ShopState.Idle;
		}
		else if (state == ShopState.Hiding) {
			showAniFactor = Mathf.Clamp01(showAniFactor - SHOW_ANI_SPEED*Time.deltaTime);
			float animationHeight = Mathf.Lerp(POS_Y_HIDDEN, POS_Y_SHOWN, Mathf.Sin(showAniFactor*Mathf.PI*0.5F));
			Vector3 pos = transform.position;
			transform.position = pos = new Vector3(pos.x, animationHeight, pos.z);
			// Once fully down, the dialog is hidden and the whole shop deactivated, which also
			// stops Update until the next show.
			if (showAniFactor == 0) {
				if (itemDialog != null)
					itemDialog.hide();
				gameObject.SetActiveRecursively(false);
			}
		}
		else if (state == ShopState.RunningInAppPurchase) {
			// no-op
		}
		else if (state == ShopState.ItemDialog) {
			// In the dialog, a release on the OK button counts only if the touch also began on it;
			// any other release closes the dialog.
			touch = Globals.getFirstTouch();
			if (touch != null) {
				if (touch.phase == TouchPhase.Began)
					touchStartPos = touch.position;
				else if (touch.phase == TouchPhase.Ended) {
					if (itemDialog.okButtonHitTest(touchStartPos) && itemDialog.okButtonHitTest(touch.position))
						itemDialogOkTapped();
					else {
						if (itemDialogToggleSound != null)
							audio.PlayOneShot(itemDialogToggleSound);
						closeItemDialog();
					}
				}
			} else if (Input.GetKeyDown(KeyCode.Escape)) {
				if (itemDialogToggleSound != null)
					audio.PlayOneShot(itemDialogToggleSound);
				closeItemDialog();
			}
		}
		else {
			// Idle state: refresh the loaded pages, then handle swiping and taps.
			updateVisiblePages();
			touch = Globals.getFirstTouch();
			if (touch == null) {
				// With no touch the page control is updated without a drag, so it can settle on a
				// page.
				pageControl.Update(false, 0);
			} else {
				if (touch.phase == TouchPhase.Began) {
					touchStartPos = touch.position;
					// Decided once at touch start and kept for the whole gesture.
					touchStartedInPageTouchArea = isInPageTouchArea(touchStartPos);
					pageControl.ResetTouch();
				}
				
				// Touch x is normalized to screen width to match the page size of 1.0.
				pageControl.Update(touchStartedInPageTouchArea, touch.position.x / Screen.width);
				
				if (touch.phase == TouchPhase.Ended) {
					// On release, one more non-drag update; when it returns true,
					// updateCurrentPage stores the new page and refreshes the arrows.
					if (pageControl.Update(false, 0)) {
						updateCurrentPage();
					}
					// Each button acts only when the touch both began and ended on it, and a tab
					// only when it is not already selected; the first matching branch wins.
					if ((currentTab != ShopTab.Frisbees) &&
						frisbeesTabBackground.HitTest(touchStartPos) &&
						frisbeesTabBackground.HitTest(touch.position)) {
						if (tabChangeSound != null)
							audio.PlayOneShot(tabChangeSound);
						this.setToFrisbeesTab();
					} else if ((currentTab != ShopTab.Upgrades) &&
						upgradesTabBackground.HitTest(touchStartPos) &&
						upgradesTabBackground.HitTest(touch.position)) {
						if (tabChangeSound != null)
							audio.PlayOneShot(tabChangeSound);
						this.setToUpgradesTab();
					} else if ((currentTab != ShopTab.Coins) &&
						coinsTabBackground.HitTest(touchStartPos) &&
						coinsTabBackground.HitTest(touch.position)) {
						if (tabChangeSound != null)
							audio.PlayOneShot(tabChangeSound);
						this.setToCoinsTab();
					} else if (leftArrow.gameObject.active &&
						Globals.EnlargedHitTest(leftArrow, touchStartPos, ARROW_HIT_SCALE, ARROW_HIT_SCALE) &&
						Globals.EnlargedHitTest(leftArrow, touch.position, ARROW_HIT_SCALE, ARROW_HIT_SCALE)) {
						if (arrowButtonSound != null)
							audio.PlayOneShot(arrowButtonSound);
						if (pageControl.GoToPrevious())
							updateCurrentPage();
					} else if (rightArrow.gameObject.active &&
						Globals.EnlargedHitTest(rightArrow, touchStartPos, ARROW_HIT_SCALE, ARROW_HIT_SCALE) &&
						Globals.EnlargedHitTest(rightArrow, touch.position, ARROW_HIT_SCALE, ARROW_HIT_SCALE)) {
						if (arrowButtonSound != null)
							audio.PlayOneShot(arrowButtonSound);
						if (pageControl.GoToNext())
							updateCurrentPage();
					} else if (topBanner.HitTest(touchStartPos) &&
						topBanner.HitTest(touch.position) 
						) {
							if (Globals.USE_TAPJOY_OFFERS)
							{
								if (topBannerSound != null && this.audio != null)
									audio.PlayOneShot(topBannerSound);
								Tapjoy.showOffers();
							}
							else
							{
								Debug.Log("Tapjoy not enabled in globals");
							}
					} else { // tapped a shop item
						// An item is tapped only if the start and end positions hit the same item
						// on the current page; -1 means no item.
						int pageIndex = hitTestCurrentPage(touchStartPos);
						if ((pageIndex >= 0) && (pageIndex == hitTestCurrentPage(touch.position))) {
							if (currentTab == ShopTab.Coins) {
								int inAppIndex = inAppIndexes[pageIndex];
								// An ad-free product that has already been bought is not offered
								// for purchase again.
								if ((inAppData.getInAppPurchaseType(inAppIndex) == InAppPurchaseType.AdFree) &&
									GameController.getInstance().isAdFreeInAppPurchased())
								{
									// Can't buy
								}
								else
								{
									if (itemDialogToggleSound != null)
										audio.PlayOneShot(itemDialogToggleSound);
									StartCoroutine(startInAppPurchase(pageIndex));
								}
							} else {
								if (itemDialogToggleSound != null)
									audio.PlayOneShot(itemDialogToggleSound);
								showItemDialog(pageIndex);
							}
						}
					}
				}
				
			}
			
			// While the coins tab waits for products, it reopens the tab once the query has
			// finished, or shows the unavailable message once no query is running and stops
			// polling.
			if ((currentTab == ShopTab.Coins) && checkForValidProductsBeingFetched) {
				if (GameController.getInstance().hasQueriedValidInAppPurchases()) {
					setToCoinsTab();
				} else if (!GameController.getInstance().isQueryingValidInAppPurchases()) {
					centerMessage.gameObject.active = true;
					centerMessage.text = Globals.PAPAYA_CURRENCY ? Strings.Get(StringID.shop_iap_not_available_android) : Strings.Get(StringID.shop_iap_not_available_iOS);
					checkForValidProductsBeingFetched = false;
				}
			}
		}
	}
	
	private void show()
	{
		// Only logs; the code below runs regardless.
		if (frisbeeData == null || upgradeData == null || inAppData == null)
			Debug.LogError("Shop not initialized. Make sure at least the root object is not deactivated");
		
		gameObject.active = true;
		bool isIPad = (Globals.getScreenType() == ScreenType.IPad768x1024);
		backgroundObjects.SetActiveRecursively(!isIPad);
		backgroundObjectsIpad.SetActiveRecursively(isIPad);
		frisbeesTabText.gameObject.active = true;
		frisbeesTabBackground.gameObject.active = true;
		upgradesTabText.gameObject.active = true;
		upgradesTabBackground.gameObject.active = true;
		coinsTabText.gameObject.active = true;
		coinsTabBackground.gameObject.active = true;
		centerMessage.gameObject.active = true;
		// The banner is only active when USE_TAPJOY_OFFERS is set.
		topBanner.gameObject.active = Globals.USE_TAPJOY_OFFERS;
		
		// Registers this shop with the purchase manager; hide clears it again.
		InAppPurchaseManager.getInstance().setActiveShop(this);
		
		// Starts fully hidden at y = -1 with the factor at 0, so Update performs the slide-in from
		// there.
		state = ShopState.ShowingNextFrame;
		showAniFactor = 0;
		float animationHeight = POS_Y_HIDDEN;
		Vector3 pos = transform.position;
		transform.position = pos = new Vector3(pos.x, animationHeight, pos.z);

		// Refreshed on each show, so changes in which frisbees can be bought are picked up.
		lockedFrisbeeIndexes = GameController.getInstance().getPurchasableFrisbeeIndexes(frisbeeData);
		
		// Opens the requested one-time tab and then clears the request; otherwise the frisbees tab
		// opens.
		if (hasOneTimeTabToOpen) {
			if (oneTimeTabToOpen == ShopTab.Coins)
				this.setToCoinsTab();
			else if (oneTimeTabToOpen == ShopTab.Upgrades)
				this.setToUpgradesTab();
			else
				this.setToFrisbeesTab();
			hasOneTimeTabToOpen = false;
		} else {
			this.setToFrisbeesTab();
		}
	}
	
	private void hide()
	{
		// Update slides the menu down and deactivates it when the factor reaches 0.
		state = ShopState.Hiding;
		InAppPurchaseManager.getInstance().setActiveShop(null);
	}
	
	private void setToFrisbeesTab()
	{
		currentTab = ShopTab.Frisbees;
		setTabHeader(frisbeesTabText, frisbeesTabBackground, true);
		setTabHeader(upgradesTabText, upgradesTabBackground, false);
		setTabHeader(coinsTabText, coinsTabBackground, false);
		
		// Page count is 1 + (n - 1) / 6 with integer division: 6 items give 1 page, 7 give 2, and
		// 0 items still give 1 empty page with the message.
		totalItemCount = lockedFrisbeeIndexes.Length;
		if (totalItemCount == 0) {
			centerMessage.gameObject.active = true;
			centerMessage.text = Strings.Get(StringID.shop_no_more_frisbees);
		} else
			centerMessage.gameObject.active = false;
		
		if (totalItemCount > 0)
			pageControl.SetPageCount(1 + (totalItemCount - 1) / (COLUMNS * ROWS));
		else
			pageControl.SetPageCount(1);
		
		// Returns to the page remembered for this tab.
		pageControl.GoTo(tabCurrentPage[((int) currentTab)], false);
		
		// Rebuilds both page buffers for the new tab and refreshes the arrows.
		unhidePageItems();
	}
	
	private void setToUpgradesTab()
	{
		currentTab = ShopTab.Upgrades;
		setTabHeader(frisbeesTabText, frisbeesTabBackground, false);
		setTabHeader(upgradesTabText, upgradesTabBackground, true);
		setTabHeader(coinsTabText, coinsTabBackground, false);
		
		// upgradeIndexesToShow is cleared here, so the count below comes from upgradeData.
		upgradeIndexesToShow = null;
		
		centerMessage.gameObject.active = false;
		
		if (upgradeIndexesToShow != null)
			totalItemCount = upgradeIndexesToShow.Length;
		else
			totalItemCount = upgradeData.getUpgradeCount();
		
		if (totalItemCount > 0)
			pageControl.SetPageCount(1 + (totalItemCount - 1) / (COLUMNS * ROWS));
		else
			pageControl.SetPageCount(1);
		
		pageControl.GoTo(tabCurrentPage[((int) currentTab)], false);
		
		unhidePageItems();
	}
	
	private void setToCoinsTab()
	{
		currentTab = ShopTab.Coins;
		setTabHeader(frisbeesTabText, frisbeesTabBackground, false);
		setTabHeader(upgradesTabText, upgradesTabBackground, false);
		setTabHeader(coinsTabText, coinsTabBackground, true);
		
		// Cleared here and set again below only if the product list is still pending.
		checkForValidProductsBeingFetched = false;
		
		if (GameController.getInstance().hasQueriedValidInAppPurchases()) {
			inAppIndexes = GameController.getInstance().getValidInAppPurchaseIndexes();
			inAppPrices = GameController.getInstance().getValidInAppPurchasePrices();
			
			// Filters both arrays together. For example, indexes [4, 7, 9] with prices [a, b, c],
			// where 7 is ad-free, become [4, 9] and [a, c].
			if (GameController.getInstance().shouldHideAdFreeInAppItemsFromStore()) {
				// Create a copy of the two arrays without the ad free item(s)
				int adFreeCount = 0;
				for (int inAppIndex = 0; inAppIndex < inAppIndexes.Length; ++inAppIndex) {
					if (inAppData.getInAppPurchaseType(inAppIndexes[inAppIndex]) ==
						InAppPurchaseType.AdFree)
						++adFreeCount;
				}
				if (adFreeCount > 0) {
					int copyLength = inAppIndexes.Length - adFreeCount;
					int[] newInAppIndexes = new int[copyLength];
					string[] newInAppPrices = new string[copyLength];
					int indexCopy = 0;
					for (int inAppIndex = 0; inAppIndex < inAppIndexes.Length; ++inAppIndex) {
						if (inAppData.getInAppPurchaseType(inAppIndexes[inAppIndex]) !=
							InAppPurchaseType.AdFree) {
							newInAppIndexes[indexCopy] = inAppIndexes[inAppIndex];
							newInAppPrices[indexCopy] = inAppPrices[inAppIndex];
							++indexCopy;
						}
					}
					inAppIndexes = newInAppIndexes;
					inAppPrices = newInAppPrices;
				}
			}
	
			totalItemCount = inAppIndexes.Length;
			
			Debug.Log(totalItemCount);
			
			if (totalItemCount == 0) {
				centerMessage.gameObject.active = true;
				centerMessage.text = Strings.Get(StringID.shop_no_more_frisbees);
			} else
				centerMessage.gameObject.active = false;
		} else {
			// Products are not known yet: show the requesting text, start the query if none is
			// running, and let Update call this method again when it finishes.
			totalItemCount = 0;
			
			centerMessage.gameObject.active = true;
			centerMessage.text = Globals.PAPAYA_CURRENCY ? Strings.Get(StringID.shop_requesting_iaps_android) : Strings.Get(StringID.shop_requesting_iaps_ios);
			
			checkForValidProductsBeingFetched = true;
			
			if ( ! GameController.getInstance().isQueryingValidInAppPurchases())
				InAppPurchaseManager.getInstance().queryInAppPurchasesIfNeeded();
		}
		
		if (totalItemCount > 0)
			pageControl.SetPageCount(1 + (totalItemCount - 1) / (COLUMNS * ROWS));
		else
			pageControl.SetPageCount(1);
		
		pageControl.GoTo(tabCurrentPage[((int) currentTab)], false);
		
		unhidePageItems();
	}
	
	/// <summary>
	/// Colours one tab: background from the tab colour pair, label material from the text colour
	/// pair.
	/// </summary>
	private void setTabHeader(GUIText text, GUITexture background, bool active) {
		background.color = active ? tabColorActive : tabColorInactive;
		text.material.color = active ? tabTextColor : tabTextColorInactive;
	}
	
	/// <summary>
	/// Runs only once the product list has been queried. It hides the page items, enters popup
	/// state, maps the absolute item index to a product index, waits half a second, and then starts
	/// the purchase coroutine on the purchase manager.
	/// </summary>
	private IEnumerator startInAppPurchase(int absoluteItemIndex) {
		if (GameController.getInstance().hasQueriedValidInAppPurchases())
		{
			state = ShopState.RunningInAppPurchase;
			isShowingPopup = true;
			hidePageItems();
			
			// The loading popup has no buttons and is shown only when PAPAYA_CURRENCY is false.
			if (Globals.PAPAYA_CURRENCY == false)
			{
				string centerMessage = Globals.PAPAYA_CURRENCY ? Strings.Get(StringID.shop_requesting_iaps_android) : Strings.Get(StringID.shop_requesting_iaps_ios);
				camBehaviour.getPopup().show(Strings.Get(StringID.shop_loading), centerMessage,
					false, null,
					false, null, null, null);
			}
			camBehaviour.enterPopupState();
			
			inAppPurchaseIndexBeingBought = inAppIndexes[absoluteItemIndex];
	
			// Gotta show the "loading" popup for at least a little while,
			// or it looks like it blinks itself off
			yield return new WaitForSeconds(0.5F);
	
			// Started on the manager's MonoBehaviour, so its lifetime is tied to that object
			// rather than to the shop.
			InAppPurchaseManager.getInstance().StartCoroutine(
				InAppPurchaseManager.getInstance().startPurchase(inAppPurchaseIndexBeingBought));
	
			// With PAPAYA_CURRENCY the shop returns to Idle at once; the result arrives later
			// through inAppPurchaseSucces or inAppPurchaseFailed, which enter popup state again.
			if (Globals.PAPAYA_CURRENCY) {
				isShowingPopup = false;
				camBehaviour.exitPopupState();
				unhidePageItems();
				state = ShopState.Idle;
			}
		}
	}
	
	/// <summary>
	/// Under PAPAYA_CURRENCY this first puts the shop back into popup state. The result popup then
	/// runs only if the state is RunningInAppPurchase.
	/// </summary>
	public override void inAppPurchaseSucces(int inAppPurchaseIndex)
	{
		if (Globals.PAPAYA_CURRENCY)
		{
			state = ShopState.RunningInAppPurchase;
			isShowingPopup = true;
			hidePageItems();
			camBehaviour.enterPopupState();
		}
		
		if (state == ShopState.RunningInAppPurchase)	
			StartCoroutine(inAppPurchaseEnded(true));
	}
	public override void inAppPurchaseFailed(int inAppPurchaseIndex)
	{
		if (Globals.PAPAYA_CURRENCY)
		{
			state = ShopState.RunningInAppPurchase;
			isShowingPopup = true;
			hidePageItems();
			camBehaviour.enterPopupState();
		}
		
		if (state == ShopState.RunningInAppPurchase)
			StartCoroutine(inAppPurchaseEnded(false));
	}
	/// <summary>
	/// Shows a success popup (after the buy sound and a stats box refresh) or a failure popup,
	/// waits until popupDidClose clears isShowingPopup, then leaves popup state, restores the items
	/// and returns to Idle.
	/// </summary>
	private IEnumerator inAppPurchaseEnded(bool success) {
		if (success) {
			if (itemBuySound != null)
				audio.PlayOneShot(itemBuySound);
			camBehaviour.updateStatsBox();
			camBehaviour.getPopup().show(Strings.Get(StringID.shop_purchase_successful),
				Strings.Get(StringID.shop_purchase_successful_thank_you),
				true, null,
				false, gameObject, "popupDidClose", "popupDidClose");
		} else {
			camBehaviour.getPopup().show(Strings.Get(StringID.shop_iap_unsuccessful),
				Strings.Get(StringID.shop_iap_unsuccessful_try_later),
				false, null,
				true, gameObject, "popupDidClose", "popupDidClose");
		}
		while (isShowingPopup)
			yield return null;
		camBehaviour.exitPopupState();
		unhidePageItems();
		state = ShopState.Idle;
	}
	
	/// <summary>
	/// Named as the popup's close callback in every show call here, so it ends any of the waiting
	/// loops.
	/// </summary>
	override public void popupDidClose()
	{
		if (itemDialogToggleSound != null)
			audio.PlayOneShot(itemDialogToggleSound);
		
		isShowingPopup = false;
	}

	/// <summary>
	/// Puts the page control back on its current page and marks both buffers stale, so the next
	/// updateVisiblePages rebuilds them.
	/// </summary>
	private void invalidateVisiblePages()
	{
		pageControl.GoTo(pageControl.GetCurrentPage(), false);
		visibleLeftPage = -1;
		visibleRightPage = -1;
	}
	
	/// <summary>
	/// With F as the first visible page, L as the left buffer's page and R as the right buffer's
	/// page: if F equals L, nothing is reloaded; if F equals R, the buffers swap and the right one
	/// is reloaded with F + 1; if F + 1 equals L, they swap and the left one is reloaded with F;
	/// otherwise both are reloaded. For example, L = 2, R = 3 and F = 3 swap, and the old page-2
	/// buffer becomes page 4.
	/// </summary>
	private void updateVisiblePages()
	{
		if (totalItemCount > 0) {
			int firstVisiblePage = pageControl.GetFirstVisiblePage();
	
			bool initLeft = false;
			bool initRight = false;
			bool rotate = false;
	
			if (firstVisiblePage != visibleLeftPage) {
				if (firstVisiblePage != visibleRightPage) {
					initLeft = true;
					if (firstVisiblePage + 1 == visibleLeftPage)
						rotate = true;
					else
						initRight = true;
				} else {
					rotate = true;
					initRight = true;
				}
			}
			
			if (rotate) {
				ShopItem[] swap = leftPageItems;
				leftPageItems = rightPageItems;
				rightPageItems = swap;
				
				Transform swap2 = leftPageItemsParent;
				leftPageItemsParent = rightPageItemsParent;
				rightPageItemsParent = swap2;
			}
	
			visibleLeftPage = firstVisiblePage;
			visibleRightPage = firstVisiblePage + 1;
	
			if (initLeft)
				initItemsPage(visibleLeftPage, leftPageItemsParent, leftPageItems);
			if (initRight)
				initItemsPage(visibleRightPage, rightPageItemsParent, rightPageItems);
	
			{
				// The right page is placed exactly one page width to the right of the left page.
				float leftPageViewPosX = pageControl.GetPagePosition(visibleLeftPage);
				
				Vector3 pos = leftPageItemsParent.position;
				pos.x = leftPageViewPosX;
				leftPageItemsParent.position = pos;
				
				float rightPageViewPosX = leftPageViewPosX + pageControl.GetPageSize();
				
				pos = rightPageItemsParent.position;
				pos.x = rightPageViewPosX;
				rightPageItemsParent.position = pos;
			}
			
			updateVisiblePageItems();
		} else {
			// Nothing to show: initializing page 0 with a count of 0 clears every slot in both
			// buffers.
			initItemsPage(0, leftPageItemsParent, leftPageItems);
			initItemsPage(0, rightPageItemsParent, rightPageItems);
		}
	}
	
	/// <summary>
	/// Each column is hidden or shown as a whole, based on its top-row item's normalized x (parent
	/// x plus item offset divided by screen width). The allowed range is widened by half an item
	/// spacing on each side; for example, spacing 100 on a 1000-pixel screen gives a margin of
	/// 0.05, so the range is -0.05 to 1.05. A column whose top slot is null is skipped.
	/// </summary>
	private void updateVisiblePageItems(ShopItem[] pageItems)
	{
		float marginLimit = itemSpacingX / (Screen.width * 2.0F);
		float minX = 0 - marginLimit;
		float maxX = PAGE_SPACING_X + marginLimit;

		for (int column = 0; column < COLUMNS; ++column) {
			ShopItem item = pageItems[column];
			if (item != null) {
				float posX = item.transform.position.x + item.getOffsetX() / Screen.width;
				if ((posX < minX) || (posX > maxX)) {
					for (int row = 0; row < ROWS; ++row) {
						item = pageItems[row * COLUMNS + column];
						if (item != null)
							item.hide();
					}
				} else {
					for (int row = 0; row < ROWS; ++row) {
						item = pageItems[row * COLUMNS + column];
						if (item != null)
							item.unhide();
					}
				}
			}
		}
	}
	
	private void updateVisiblePageItems()
	{
		updateVisiblePageItems(leftPageItems);
		updateVisiblePageItems(rightPageItems);
	}
	
	/// <summary>
	/// Switches to the dialog state, hides the grid, and fills the reused dialog with the item's
	/// text and picture, choosing between an OK label and a status text according to purchase
	/// state, level and balance.
	/// </summary>
	private void showItemDialog(int absoluteItemIndex)
	{
		state = ShopState.ItemDialog;
		itemDialogAbsoluteItemIndex = absoluteItemIndex;
		hidePageItems();
		
		if (itemDialog == null)
			itemDialog = (Instantiate(itemDialogPrefab) as GameObject).GetComponent(typeof(ShopItemDialog)) as ShopItemDialog;
		
		string name = String.Empty;
		string special = null;
		string description = null;
		string requirements = null;
		int cost = 0;
		string statusText = null;
		string okText = null;
		Texture picture = null;
		Color pictureColor = itemPictureColor;
		
		if (currentTab == ShopTab.Frisbees) {
			int frisbeeIndex = lockedFrisbeeIndexes[absoluteItemIndex];
			name = frisbeeData.getFrisbeeName(frisbeeIndex);
			special = frisbeeData.getFrisbeeSpecialText(frisbeeIndex);
			description = frisbeeData.getFrisbeeDescription(frisbeeIndex);
			picture = frisbeeData.getFrisbeeMenuTexture(frisbeeIndex);
			// An unmet level requirement takes precedence over cost; otherwise the OK label is buy
			// when affordable and buy-coins when not.
			if (GameController.getInstance().isFrisbeeUnlocked(frisbeeData, frisbeeIndex))
				statusText = Strings.Get(StringID.shop_purchased);
			else {
				int requiredLevel = frisbeeData.getFrisbeeRequiredLevel(frisbeeIndex);
				cost = frisbeeData.getFrisbeeUnlockCost(frisbeeIndex);
				if (requiredLevel > GameController.getInstance().getPlayerLevel())
					requirements = String.Format(Strings.Get(StringID.shop_level_req), requiredLevel);
				else if (cost <= GameController.getInstance().getPlayerAccountBalance())
					okText = Strings.Get(StringID.shop_buy); // buy
				else
					okText = Strings.Get(StringID.shop_buy_coins);
			}
		} else if (currentTab == ShopTab.Upgrades) {
			int level = GameController.getInstance().getUpgradeCurrentLevel(upgradeData, absoluteItemIndex);
			int upgradeIndex = (upgradeIndexesToShow == null) ? absoluteItemIndex : upgradeIndexesToShow[absoluteItemIndex];
			name = upgradeData.getUpgradeName(upgradeIndex);
			description = upgradeData.getUpgradeDescription(upgradeIndex);
			picture = upgradeData.getUpgradeTexture(upgradeIndex, level);
			
			bool isWallpaper = upgradeData.isUpgradeWallpaper(upgradeIndex);
			bool isBuyAll = upgradeData.isUpgradeBuyAll(upgradeIndex);
			// A level below count - 1 means a further level exists; the cost shown is that next
			// level's cost.
			if (level < upgradeData.getUpgradeLevelCount(upgradeIndex) - 1) {
				cost = upgradeData.getUpgradeCost(upgradeIndex, level + 1);
				if (cost <= GameController.getInstance().getPlayerAccountBalance())
					if (isWallpaper || isBuyAll)
						okText = Strings.Get(StringID.shop_buy); // buy
					else
						okText = Strings.Get(StringID.shop_upgrade); // upgrade
				else
					okText = Strings.Get(StringID.shop_buy_coins);
			} else {
				// At the top level, a wallpaper offers saving as its OK action, while other items
				// show a status text instead of a button.
				if (isWallpaper)
					okText = "SAVE IN PHOTOS";
				else if (isBuyAll)
					statusText = Strings.Get(StringID.shop_purchased);
				else
					statusText = Strings.Get(StringID.shop_level_max);
			}
		}
		
		itemDialog.show(name, special, description, requirements, cost, statusText, okText, picture, pictureColor);
	}
	
	private void closeItemDialog() {
		unhidePageItems();
		itemDialog.hide();
		state = ShopState.Idle;
	}
	
	/// <summary>
	/// Checks level, cost and balance again rather than relying on the dialog's text. A frisbee or
	/// upgrade the player cannot afford switches to the coins tab, and a maxed wallpaper is saved
	/// to the photo album. The dialog is always closed; after a wallpaper purchase it is reopened
	/// to show the item's new state.
	/// </summary>
	private void itemDialogOkTapped()
	{
		bool purchasedUpgrade = false;
		bool shouldShowItemDialogAgain = false;
		
		if (state == ShopState.ItemDialog) {
			if (currentTab == ShopTab.Frisbees) {
				int frisbeeIndex = lockedFrisbeeIndexes[itemDialogAbsoluteItemIndex];
				if ( ! GameController.getInstance().isFrisbeeUnlocked(frisbeeData, frisbeeIndex)) {
					int requiredLevel = frisbeeData.getFrisbeeRequiredLevel(frisbeeIndex);
					int playerLevel = GameController.getInstance().getPlayerLevel();
					if (playerLevel >= requiredLevel) {
						int cost = frisbeeData.getFrisbeeUnlockCost(frisbeeIndex);
						int balance = GameController.getInstance().getPlayerAccountBalance();
						if (balance >= cost) {
							GameController.getInstance().buyFrisbee(frisbeeData, frisbeeIndex);
							purchasedUpgrade = true;
							camBehaviour.updateStatsBox();
							FrisbeeSelectBehaviour.current.updateFrisbees();
						} else
							setToCoinsTab();
					}
				}
			} else if (currentTab == ShopTab.Upgrades) {
				// The same index mapping as showItemDialog, so the item bought matches the one
				// displayed.
				int upgradeIndex = (upgradeIndexesToShow == null) ? itemDialogAbsoluteItemIndex : upgradeIndexesToShow[itemDialogAbsoluteItemIndex];
				int currentLevel = GameController.getInstance().getUpgradeCurrentLevel(upgradeData, upgradeIndex);
				if (currentLevel < upgradeData.getUpgradeLevelCount(upgradeIndex) - 1) {
					int cost = upgradeData.getUpgradeCost(upgradeIndex, currentLevel+1);
					if (cost <= GameController.getInstance().getPlayerAccountBalance()) {
						GameController.getInstance().buyUpgrade(upgradeData, upgradeIndex, frisbeeData);
						purchasedUpgrade = true;
						
						if (upgradeData.isUpgradeBuyAll(upgradeIndex))
							FrisbeeSelectBehaviour.current.updateFrisbees();
							
						camBehaviour.updateStatsBox();
						
						if (upgradeData.isUpgradeWallpaper(upgradeIndex))
							shouldShowItemDialogAgain = true;
					} else
						setToCoinsTab();
				} else {
					if (upgradeData.isUpgradeWallpaper(upgradeIndex))
						WallpaperSaver.PutInAlbum(upgradeData.getWallpaperFilename(upgradeIndex));
				}
			}
		} else
			Debug.LogError("Unexpected state: " + state);
			
		if (purchasedUpgrade) {
			if (itemBuySound != null)
				audio.PlayOneShot(itemBuySound);
		} else {
			if (itemDialogToggleSound != null)
				audio.PlayOneShot(itemDialogToggleSound);
		}
		
		closeItemDialog();
		
		if (shouldShowItemDialogAgain)
			showItemDialog(itemDialogAbsoluteItemIndex);
	}
	
	/// <summary>
	/// Swallows generic buttons while a purchase runs, and Back while the dialog is open. With a
	/// return menu set, the camera moves to that menu and the setting is cleared, so it is used
	/// only once.
	/// </summary>
	public override bool onGenericButtonTapped(GenericMenuButton button) {
		if (state == ShopState.RunningInAppPurchase)
		{
			return true;
		}
		else if (button == GenericMenuButton.Back && state == ShopState.ItemDialog)
		{
			// Already handled
			return true;
		}
		else if (oneTimeReturnMenu != null)
		{
			if (itemDialogToggleSound != null)
				audio.PlayOneShot(itemDialogToggleSound);
		
			camBehaviour.moveToMenu(oneTimeReturnMenu);
			oneTimeReturnMenu = null;
			return true;
		}
		else
		{
			return base.onGenericButtonTapped(button);
		}
	}
	
	/// <summary>
	/// Fills the six slots for one page: the absolute index starts at page * 6 and advances across
	/// each row. The grid is centred: with spacing 100, column x values are -100, 0 and 100, and
	/// rows sit at 50 + itemOffsetY and -50 + itemOffsetY. Slots past totalItemCount are cleared
	/// but kept for reuse.
	/// </summary>
	private void initItemsPage(int page, Transform pageParent, ShopItem[] pageItems)
	{
		int pageItemIndex = 0;
		int absoluteItemIndex = page * ROWS * COLUMNS;
		float offsetUnitX = -(COLUMNS-1) * itemSpacingX * 0.5F;
		float offsetUnitY = (ROWS-1) * itemSpacingY * 0.5F + itemOffsetY;
		// Holds the player level, fetched at most once per call and only when a locked frisbee
		// needs it.
		int numLocked = -1;
		GameController gameController = GameController.getInstance();
		bool showNewOverlaysInShop = gameController.shouldShowNewItemOverlaysInShop();

		for (int rowIndex = 0; rowIndex < ROWS; ++rowIndex) {
			float itemPosY = offsetUnitY - rowIndex * itemSpacingY;
			for (int colIndex = 0; colIndex < COLUMNS; ++colIndex, ++absoluteItemIndex, ++pageItemIndex) {
				int itemIndex = rowIndex * COLUMNS + colIndex;
				if (absoluteItemIndex < totalItemCount) {
					// Instantitate item if needed
					if (pageItems[pageItemIndex] == null) {
						// New items are parented to this page's parent, so they scroll with it.
						GameObject item = Instantiate(itemPrefab) as GameObject;
						item.transform.parent = pageParent;
						item.transform.localPosition = new Vector3(0, ROWS-1, 0);
						pageItems[pageItemIndex] = item.GetComponent(typeof(ShopItem)) as ShopItem;
					}
					float itemPosX = offsetUnitX + colIndex * itemSpacingX;
					
					string name = String.Empty;
					Color nameColor = itemTextColor;
					Texture picture = null;
					Color pictureColor = itemPictureColor;
					string requirements = null;
					int cost = 0;
					string buy = null;
					bool isNew = false;
					
					if (currentTab == ShopTab.Frisbees) {
						int frisbeeIndex = lockedFrisbeeIndexes[absoluteItemIndex];
						name = frisbeeData.getFrisbeeName(frisbeeIndex);
						picture = frisbeeData.getFrisbeeMenuTexture(frisbeeIndex);
						
						if (gameController.isFrisbeeUnlocked(frisbeeData, frisbeeIndex))
							buy = Strings.Get(StringID.shop_purchased);
						else {
							cost = frisbeeData.getFrisbeeUnlockCost(frisbeeIndex);
							int requiredLevel = frisbeeData.getFrisbeeRequiredLevel(frisbeeIndex);
							if (numLocked == -1)
								numLocked = GameController.getInstance().getPlayerLevel();
							if (numLocked < requiredLevel) {
								requirements = String.Format(Strings.Get(StringID.shop_level_req), requiredLevel);
							}
							// The new-item overlay is shown only on frisbees that are still
							// locked, and only when the game controller allows overlays in the
							// shop.
							isNew = showNewOverlaysInShop && frisbeeData.isFrisbeeNew(frisbeeIndex);
						}
					}
	
					else if (currentTab == ShopTab.Upgrades) {
						int level = gameController.getUpgradeCurrentLevel(upgradeData, absoluteItemIndex);
	
						int upgradeIndex = (upgradeIndexesToShow == null) ? absoluteItemIndex : upgradeIndexesToShow[absoluteItemIndex];
						
						name = upgradeData.getUpgradeName(upgradeIndex);
						picture = upgradeData.getUpgradeTexture(upgradeIndex, level);
						
						if (level < upgradeData.getUpgradeLevelCount(upgradeIndex) - 1) {
							cost = upgradeData.getUpgradeCost(upgradeIndex, level + 1);
							isNew |= showNewOverlaysInShop && upgradeData.isUpgradeNew(upgradeIndex);
						} else if (upgradeData.isUpgradeWallpaper(upgradeIndex) ||
							upgradeData.isUpgradeBuyAll(upgradeIndex))
							buy = Strings.Get( StringID.shop_purchased );
						else
							buy = Strings.Get( StringID.shop_level_max);
					}
					
					else if (currentTab == ShopTab.Coins) {
						// The price comes from the parallel prices array, unless an already bought
						// ad-free product shows the purchased text instead.
						int inAppIndex = inAppIndexes[absoluteItemIndex];
						name = inAppData.getInAppPurchaseName(inAppIndex);
						picture = inAppData.getInAppPurchaseTexture(inAppIndex);
						if (inAppData.getInAppPurchaseType(inAppIndex) == InAppPurchaseType.AdFree) {
							if (GameController.getInstance().isAdFreeInAppPurchased()) {
								buy = Strings.Get( StringID.shop_purchased );
							}
						}
						if (buy == null)
							buy = inAppPrices[absoluteItemIndex];
					}
					
					pageItems[pageItemIndex].init(absoluteItemIndex, name, nameColor,
						picture, pictureColor, requirements, cost, buy, isNew,
						itemPosX, itemPosY);
				} else if (pageItems[pageItemIndex] != null)
					pageItems[pageItemIndex].clear();
			}
		}
	}
	
	/// <summary>
	/// Read and cleared by the next show.
	/// </summary>
	public override void setOneTimeTabToOpen(ShopTab tab)
	{
		hasOneTimeTabToOpen = true;
		oneTimeTabToOpen = tab;
	}
	
	public override void setOneTimeReturnMenu(MenuBehaviour menu)
	{
		oneTimeReturnMenu = menu;
	}
	
	/// <summary>
	/// Returns the absolute index of the active item under pos on the current page, or -1. The
	/// current page must be one of the two loaded buffers; otherwise no item is hit.
	/// </summary>
	private int hitTestCurrentPage(Vector2 pos)
	{
		if (totalItemCount > 0) {
			int currentPageIndex = pageControl.GetCurrentPage();
			ShopItem[] pageItems = null;
			if (currentPageIndex == visibleLeftPage)
				pageItems = leftPageItems;
			else if (currentPageIndex == visibleRightPage)
				pageItems = rightPageItems;
			else
				return -1;
			for (int row = 0; row < ROWS; ++row) {
				for (int column = 0; column < COLUMNS; ++column) {
					int itemIndex = column + row * COLUMNS;
					if (pageItems[itemIndex] != null
						&& pageItems[itemIndex].gameObject.active
						&& pageItems[itemIndex].hitTest(pos))
					{
						return pageItems[itemIndex].absoluteIndex;
					}
				}
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Used while dialogs and popups are open; the arrows are hidden too, and updateCurrentPage
	/// switches them back on.
	/// </summary>
	private void hidePageItems() {
		leftPageItemsParent.gameObject.SetActiveRecursively(false);
		rightPageItemsParent.gameObject.SetActiveRecursively(false);
		leftArrow.gameObject.active = false;
		rightArrow.gameObject.active = false;
	}
	
	/// <summary>
	/// Order matters: marking the buffers stale first makes updateVisiblePages rebuild both from
	/// the current tab's data, then updateCurrentPage refreshes the arrows.
	/// </summary>
	private void unhidePageItems() {
		invalidateVisiblePages();
		updateVisiblePages();
		updateCurrentPage();
	}
	
	/// <summary>
	/// Stores the page for the current tab and shows each arrow only where a page exists: with 3
	/// pages, page 0 shows only the right arrow and page 2 only the left arrow.
	/// </summary>
	private void updateCurrentPage() {
		int currentIndex = pageControl.GetCurrentPage();
		tabCurrentPage[((int) currentTab)] = currentIndex;
		leftArrow.gameObject.active = (currentIndex > 0);
		rightArrow.gameObject.active = (currentIndex < pageControl.GetPageCount() - 1);
	}
}
