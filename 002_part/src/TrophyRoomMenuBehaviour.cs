/*
 * Drives a two-tab paged grid of frisbee and trophy items that slides in vertically, pages
 * horizontally and opens a detail dialog for a tapped item. Update runs a small state machine:
 * ShowingNextFrame waits one frame, Showing and Hiding ease the root's y position, ItemDialog only
 * listens for a tap or Escape to close, and Idle handles paging, tabs, arrows, the banner and item
 * taps. Only two page containers exist, and updateVisiblePages recycles them by swapping the left
 * and right arrays and parents as PageControl scrolls, refilling pages through initItemsPage.
 * Start must run before show, which fetches the data and resets the menu to the frisbees tab.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class TrophyRoomMenuBehaviour : MenuBehaviour {
	
	/// <summary>
	/// Enabled in Start only when the offers flag is on, and a tap on it opens the offers screen
	/// only under that same flag.
	/// </summary>
	public GUITexture topBanner;
	public Texture coinBanner;
	public GameObject itemPrefab;
	public GameObject itemDialogPrefab;
	
	/// <summary>
	/// Vertical shift of the whole grid. Start scales it by the height multiplier, like the X and Y
	/// spacings below, so values given for 960 x 640 fit the running screen.
	/// </summary>
	public float itemOffsetY;
	public float itemSpacingX = 100; // spacing in pixel from item center to center (on a 960 x 640 screen)
	public float itemSpacingY = 100; // spacing in pixel from item center to center (on a 960 x 640 screen)
	
	public float itemOffsetYIpad;
	public float itemSpacingXIpad = 100; // spacing in pixel from item center to center (on a 960 x 640 screen)
	public float itemSpacingYIpad = 100; // spacing in pixel from item center to center (on a 960 x 640 screen)
	
	/// <summary>
	/// Locked items use the Inactive variants of the text and picture colors in the grid; the item
	/// dialog uses the inactive picture color.
	/// </summary>
	public Color itemTextColor = Color.white;
	public Color itemTextColorInactive = Color.white;
	public Color itemPictureColor = Color.white;
	public Color itemPictureColorInactive = Color.white;
	
	public GUIText frisbeesTabText;
	public GUITexture frisbeesTabBackground;
	public GUITexture frisbeesTabBadge;
	public GUIText frisbeesTabBadgeText;
	
	public GUIText trophiesTabText;
	public GUITexture trophiesTabBackground;
	public GUITexture trophiesTabBadge;
	public GUIText trophiesTabBadgeText;
	
	/// <summary>
	/// Applied by setTabHeader to the tab backgrounds and texts, so the selected tab shows the
	/// active pair.
	/// </summary>
	public Color tabColorActive = Color.white;
	public Color tabColorInactive = Color.black;
	
	public Color tabTextColor = Color.white;
	public Color tabTextColorInactive = Color.white;
	
	public GUITexture leftArrow;
	public GUITexture rightArrow;
	
	public AudioClip itemDialogToggleSound;
	public AudioClip tabChangeSound;
	public AudioClip arrowButtonSound;
	public AudioClip topBannerSound;
	
	private FrisbeeData frisbeeData;
	private TrophyData trophyData;
	
	/// <summary>
	/// A page holds COLUMNS * ROWS = 6 items, and the page count is that division rounded up: 13
	/// items give (13 + 5) / 6 = 3 pages.
	/// </summary>
	private const int COLUMNS = 3;
	private const int ROWS = 2;
		
	/// <summary>
	/// Ordered frisbee list with a parallel unlocked flag per entry, fetched again on every show.
	/// On the frisbees tab the absolute item index is an index into this list, not a frisbee index.
	/// </summary>
	private FrisbeesForTrophyRoomData frisbees;

	private const float ARROW_HIT_SCALE = 1.8f; // available space around the arrow buttons
	
	/// <summary>
	/// GUI elements are placed in viewport units, so a page size of 1 is one full screen width,
	/// matching the touch x that Update divides by Screen.width.
	/// </summary>
	private const float PAGE_SPACING_X = 1;
	private PageControl pageControl;
	/// <summary>
	/// Pages currently filled into the left and right containers, with right always left + 1. A
	/// value of -1 matches no page and forces a refill.
	/// </summary>
	private int visibleLeftPage;
	private int visibleRightPage;
	
	/// <summary>
	/// Each array has COLUMNS * ROWS slots in row-major order (column + row * COLUMNS). A slot
	/// stays null until some page first needs an item there, and is then kept.
	/// </summary>
	private TrophyRoomItem[] leftPageItems;
	private TrophyRoomItem[] rightPageItems;
	
	/// <summary>
	/// Each page's items are children of its container, so changing the container's x scrolls the
	/// whole page. The containers swap roles together with the item arrays.
	/// </summary>
	private Transform leftPageItemsParent;
	private Transform rightPageItemsParent;
	
	/// <summary>
	/// Item count of the current tab. At 0, updateVisiblePages fills page 0 with cleared items and
	/// hitTestCurrentPage returns -1.
	/// </summary>
	private int totalItemCount;
	
	/// <summary>
	/// Decided once when the touch begins, so a drag that leaves the swipe area keeps scrolling
	/// until the touch ends.
	/// </summary>
	private bool touchStartedInPageTouchArea;
	private bool pageTouchAreaInitialized;
	private Rect pageTouchArea; // in screen pixels

	/// <summary>
	/// Set while the popup coroutine waits and cleared by popupDidClose.
	/// </summary>
	private bool isShowingPopup;
	
	private enum TrophyRoomState { ShowingNextFrame, Showing, Hiding, Idle, ItemDialog };
	
	private TrophyRoomState state;
	
	private Vector2 touchStartPos;
	
	/// <summary>
	/// _count is not a tab. It only sizes tabCurrentPage.
	/// </summary>
	private enum TrophyRoomTab { Frisbees, Trophies, _count };
	
	private TrophyRoomTab currentTab;
	
	/// <summary>
	/// Last page shown per tab, so switching tabs returns to the page where each tab was left.
	/// </summary>
	private int[] tabCurrentPage;
	
	/// <summary>
	/// Built from the prefab on first use and reused afterwards.
	/// </summary>
	private TrophyRoomItemDialog itemDialog;

	/// <summary>
	/// Root y offsets in viewport units: -1 keeps the menu one screen height below its shown
	/// position.
	/// </summary>
	private const float POS_Y_HIDDEN = -1.0f;
	private const float POS_Y_SHOWN = 0.0f;

	/// <summary>
	/// Rate per second: at 4 the factor goes from 0 to 1 in a quarter second.
	/// </summary>
	private static readonly float SHOW_ANI_SPEED = 4.0f;
	/// <summary>
	/// 0 means hidden and 1 means shown. It is eased through a sine, so the slide slows near the
	/// shown position.
	/// </summary>
	private float showAniFactor;
	
	public override void Start() {
		
		base.Start();
		
		// Needs scene objects with these exact names. show logs an error if either component is
		// still null.
		frisbeeData = GameObject.Find("FrisbeeData").GetComponent(typeof(FrisbeeData)) as FrisbeeData;
		trophyData = GameObject.Find("TrophyData").GetComponent(typeof(TrophyData)) as TrophyData;
		
		leftPageItems = new TrophyRoomItem[COLUMNS * ROWS];
		rightPageItems = new TrophyRoomItem[COLUMNS * ROWS];
		
		pageControl = new PageControl();
		pageControl.SetPageSize(PAGE_SPACING_X);

		leftPageItemsParent = new GameObject("PageItemsParent").transform; // container holding the items for one page
		leftPageItemsParent.parent = transform;
		
		rightPageItemsParent = new GameObject("PageItemsParent").transform; // container holding the items for one page
		rightPageItemsParent.parent = transform;

		// One remembered page per tab, all starting at page 0.
		tabCurrentPage = new int[(int) TrophyRoomTab._count];
		
		// These are scaled in place, so each further call to Start would scale them again.
		// initItemsPage and updateVisiblePageItems read the scaled values.
		itemOffsetY *= Globals.getHeightMultiplier();
		itemSpacingX *= Globals.getWidthMultiplier();
		itemSpacingY *= Globals.getHeightMultiplier();
		
		// The swipe area depends on arrow and tab positions, so it is computed on first use in
		// isInPageTouchArea.
		pageTouchAreaInitialized = false;

		// hide all the stuff immediately
		gameObject.SetActiveRecursively (false);
			
		// This sets the component's enabled flag, which stays as set when show later reactivates
		// the object.
		topBanner.enabled = Globals.USE_TAPJOY_OFFERS;
	}
	
	// some parts of the screen are reserved for touch-controlling
	// the page swipe feature. The algorithm to determine whether
	// we hit such an area depends on the elements (mostly the screen size)
	// and is therefore performend lazily 
	private bool isInPageTouchArea(Vector2 point) {
		
		if (!pageTouchAreaInitialized) {
			
			// the central metaphor for the page swip area is the
			// reserved space which is guaranteed free for the arrow buttons.
			
			float left = Globals.GetEnlargedScreenRect(leftArrow, ARROW_HIT_SCALE, ARROW_HIT_SCALE).xMax;
			float right = Globals.GetEnlargedScreenRect(rightArrow, ARROW_HIT_SCALE, ARROW_HIT_SCALE).xMin;
			float top = frisbeesTabBackground.GetScreenRect().yMin;
			float bottom = 0;
			
			// The area spans x from the left arrow's enlarged right edge to the right arrow's
			// enlarged left edge, and y from the screen bottom up to the tab bar's lower edge. For
			// example, edges at 150 and 810 with the tab bottom at 520 give Rect(150, 0, 660,
			// 520).
			pageTouchArea = new Rect(left, bottom, right - left, top - bottom);
			
			pageTouchAreaInitialized = true;
		}
		
		return pageTouchArea.Contains(point);
	}
	
	public override void cameraWillMoveToMenu() {
		
		show();
	}
	
	public override void cameraWillMoveFromMenu() {
		hide();
	}
	
	public override void Update () {
		
		CustomTouch touch = null;

		if (state == TrophyRoomState.ShowingNextFrame) { // skip first frame (MonoBehaviours executed in wrong order)
			
			state = TrophyRoomState.Showing;
		}
		else if (state == TrophyRoomState.Showing) {
			
			// At 60 fps the factor grows by about 0.067 per frame. At factor 0.5, sin(0.25π) ≈
			// 0.71, which puts y at about -0.29.
			showAniFactor = Mathf.Clamp01 (showAniFactor + SHOW_ANI_SPEED * Time.deltaTime);
			float targetPosY = Mathf.Lerp (POS_Y_HIDDEN, POS_Y_SHOWN, Mathf.Sin (showAniFactor * Mathf.PI * 0.5f));
			Vector3 pos = transform.position;
			pos.y = targetPosY;
			transform.position = pos;
			
			// Clamp01 lands the factor exactly on 1, so this equality test does end the slide.
			if (showAniFactor == 1) {
				
				state = TrophyRoomState.Idle;
			}
		}
		else if (state == TrophyRoomState.Hiding) {
			
			showAniFactor = Mathf.Clamp01 (showAniFactor - SHOW_ANI_SPEED * Time.deltaTime);
			float targetPosY = Mathf.Lerp (POS_Y_HIDDEN, POS_Y_SHOWN, Mathf.Sin (showAniFactor * Mathf.PI * 0.5f));
			Vector3 pos = transform.position;
			pos.y = targetPosY;
			transform.position = pos;
						
			// Clamp01 lands exactly on 0. The object then deactivates, which stops Update, so the
			// state stays Hiding until show runs.
			if (showAniFactor == 0) {
				
				// triggers invisible item detail, so we can switch immediately
				if (  itemDialog != null ) 
					itemDialog.hide ();

				gameObject.SetActiveRecursively (false);
			}			
		}
		else if (state == TrophyRoomState.ItemDialog) {
			
			// A popup shown by onPapayaCallback takes the taps and Back until it closes.
			if (isShowingPopup) return;
			
			// Any touch that ends closes the dialog. Began only records the start position, and
			// moves do nothing.
			touch = Globals.getFirstTouch();
			
			if (touch != null) {
				
				if (touch.phase == TouchPhase.Began) {
					touchStartPos = touch.position;
				}
				else if (touch.phase == TouchPhase.Ended) {
					if (itemDialogToggleSound != null) audio.PlayOneShot(itemDialogToggleSound);
					closeItemDialog();	
				}
			}
			else if (Input.GetKeyDown(KeyCode.Escape)) {
				if (itemDialogToggleSound != null) audio.PlayOneShot(itemDialogToggleSound);
				closeItemDialog();
			}
		
		}
		else {
		
			// Runs every idle frame before touch handling, so a drag moves the pages in the same
			// frame.
			updateVisiblePages();

			touch = Globals.getFirstTouch();
			
			if (touch == null) {
				
				// With no touch, PageControl is told that no drag is active.
				pageControl.Update(false, 0);
				
			} else {
			
				// A new touch resets PageControl's drag tracking and decides once whether this
				// touch may swipe pages.
				if (touch.phase == TouchPhase.Began) {
					touchStartPos = touch.position;
					touchStartedInPageTouchArea = isInPageTouchArea(touchStartPos);
					pageControl.ResetTouch();
				}
				
				// The position is passed as a screen fraction, e.g. x 480 on a 960-pixel screen
				// gives 0.5. Touches that began outside the swipe area pass false, so they do not
				// drag the pages.
				pageControl.Update(touchStartedInPageTouchArea, touch.position.x / Screen.width);
				
				if (touch.phase == TouchPhase.Ended) {
					
					// A second Update without a touch ends the drag. A true result is handled as a
					// page change, which saves the page and refreshes the arrows.
					if (pageControl.Update(false, 0)) {
						updateCurrentPage();
					}
					
					// A button fires only when both the start and end of the touch hit it, so a
					// swipe across it does not press it. The chain stops at the first match, and a
					// tap on the already active tab falls through to the later tests.
					if (currentTab != TrophyRoomTab.Trophies &&
						trophiesTabBackground.HitTest(touchStartPos) &&
						trophiesTabBackground.HitTest(touch.position)) {
						
						if (tabChangeSound != null) audio.PlayOneShot(tabChangeSound);
						setToTrophiesTab(true);
					}
					else if (currentTab != TrophyRoomTab.Frisbees &&
						frisbeesTabBackground.HitTest(touchStartPos) &&
						frisbeesTabBackground.HitTest(touch.position)) {
						
						if (tabChangeSound != null) audio.PlayOneShot(tabChangeSound);
						setToFrisbeesTab(true);
					}
					else if (leftArrow.gameObject.active &&
						 	 Globals.EnlargedHitTest(leftArrow, touchStartPos, ARROW_HIT_SCALE, ARROW_HIT_SCALE) &&
						 	 Globals.EnlargedHitTest(leftArrow, touch.position, ARROW_HIT_SCALE, ARROW_HIT_SCALE)) {
						
						if (arrowButtonSound != null) audio.PlayOneShot(arrowButtonSound);
						if (pageControl.GoToPrevious()) updateCurrentPage();
					}
					else if (rightArrow.gameObject.active &&
						 	 Globals.EnlargedHitTest(rightArrow, touchStartPos, ARROW_HIT_SCALE, ARROW_HIT_SCALE) &&
						 	 Globals.EnlargedHitTest(rightArrow, touch.position, ARROW_HIT_SCALE, ARROW_HIT_SCALE)) {
						
						if (arrowButtonSound != null) audio.PlayOneShot(arrowButtonSound);
						if (pageControl.GoToNext()) updateCurrentPage();
					}
					else if (topBanner.HitTest(touchStartPos) &&
						 	 topBanner.HitTest(touch.position)) {
						
						// With offers off, the banner still takes the tap, so that tap never
						// reaches the item hit test.
						if (Globals.USE_TAPJOY_OFFERS)
						{
						    if (topBannerSound != null) audio.PlayOneShot(topBannerSound);
						    Tapjoy.showOffers();
						}
					}
					else {
						// An item opens only if the same item lies under both the start and end
						// points. A result of -1 means no item was hit.
						int hit = hitTestCurrentPage(touchStartPos);
						
						if (hit >= 0 && hit == hitTestCurrentPage(touch.position)) {
						
							if (itemDialogToggleSound != null) audio.PlayOneShot(itemDialogToggleSound);
							showItemDialog(hit);
						}
					}
				}
			}
		}
	}
	
	private void show() {
		
		if (frisbeeData == null || trophyData == null) {
			Debug.LogError("TrophyRoom not initialized. Make sure at least the root object is not deactivated");
		}

		// Reactivates all children, including containers and arrows left inactive by
		// hidePageItems. The arrows are then set again by setToFrisbeesTab.
		gameObject.SetActiveRecursively(true);
			
		// The y is set to hidden at once, so the frame skipped in ShowingNextFrame is drawn
		// off-screen.
		state = TrophyRoomState.ShowingNextFrame;
		
		showAniFactor = 0;
		
		float targetPosY = POS_Y_HIDDEN;
		Vector3 pos = transform.position;
		pos.y = targetPosY;
		transform.position = pos;

		// red dot badges
		int newFrisbeeCount = GameController.getInstance().getNewFrisbeeCountForTrophyRoom(frisbeeData);
		int newTrophyCount = GameController.getInstance().getNewTrophyCountForTrophyRoom();

		// Badges use counts read before any tab switch. setToFrisbeesTab(false) below resets the
		// stored frisbee count but leaves this badge visible until the tab is tapped.
		setRedDotBadge(frisbeesTabBadge, frisbeesTabBadgeText, newFrisbeeCount);
		setRedDotBadge(trophiesTabBadge, trophiesTabBadgeText, newTrophyCount);

		// data (might be immutable)
		frisbees = GameController.getInstance().getFrisbeesForTrophyRoom(frisbeeData, frisbees);

		// UI		
		setToFrisbeesTab(false);
	}
	
	private void hide() {

		// Only starts the slide-out. Update's Hiding branch deactivates the object once the menu
		// reaches the bottom.
		state = TrophyRoomState.Hiding;
	}
	
	private void setRedDotBadge(GUITexture badge, GUIText badgeText, int count) {

		// A count of 3 shows the badge reading "3". A count of 0 or less hides badge and text and
		// leaves the old text in place.
		badge.gameObject.active = count > 0;
		badgeText.gameObject.active = count > 0;

		if (count > 0) {
			badgeText.text = "" + count;
			
		}
	}
	
	private void setToFrisbeesTab(bool clearNewCountBadges) {
		
		currentTab = TrophyRoomTab.Frisbees;

		setTabHeader(frisbeesTabText, frisbeesTabBackground, true);
		setTabHeader(trophiesTabText, trophiesTabBackground, false);
		
		GameController.getInstance().resetNewFrisbeeCountForTrophyRoom();
		if ( clearNewCountBadges ) setRedDotBadge(frisbeesTabBadge, frisbeesTabBadgeText, 0);
		
		totalItemCount = frisbees.frisbeeIndexes.Length;
		
		if (totalItemCount > 0) {
			// Rounds up: 6 items give (6 + 5) / 6 = 1 page, and 7 give 2. An empty tab still gets
			// one page.
			pageControl.SetPageCount((totalItemCount + (COLUMNS * ROWS - 1))/(COLUMNS * ROWS));
		}
		else {
			pageControl.SetPageCount(1);
		}
		// Restores the page this tab showed last.
		pageControl.GoTo(tabCurrentPage[(int) currentTab], false);
		
		// Refills both containers with this tab's items and updates the arrows.
		unhidePageItems();
	}
	
	private void setToTrophiesTab(bool clearNewCountBadges) {
		
		currentTab = TrophyRoomTab.Trophies;

		setTabHeader(frisbeesTabText, frisbeesTabBackground, false);
		setTabHeader(trophiesTabText, trophiesTabBackground, true);

		GameController.getInstance().resetNewTrophyCountForTrophyRoom();
		if ( clearNewCountBadges ) setRedDotBadge(trophiesTabBadge, trophiesTabBadgeText, 0);
		
		// On this tab the absolute item index is the trophy index itself, unlike frisbees, which
		// go through frisbees.frisbeeIndexes.
		totalItemCount = trophyData.getTrophyCount();
		
		if (totalItemCount > 0) {
			pageControl.SetPageCount((totalItemCount + (COLUMNS * ROWS - 1))/(COLUMNS * ROWS));
		}
		else {
			pageControl.SetPageCount(1);
		}
		pageControl.GoTo(tabCurrentPage[(int) currentTab], false);
		
		unhidePageItems();
	}
	
	private void setTabHeader(GUIText text, GUITexture background, bool active) {
		
		background.color = (active) ? tabColorActive : tabColorInactive;
		// A GUIText takes its text color from its material color.
		text.material.color = (active) ? tabTextColor : tabTextColorInactive;
	}

	// reset items, or even remove items if part of them are now
	// outside the total item count (only important for frisbees)
	private void invalidateVisiblePages() {
		
		// that's already enough (but calls to initPage() in between don't break anything
		pageControl.GoTo(pageControl.GetCurrentPage(), false);

		// These match no page, so the next updateVisiblePages refills both containers.
		visibleLeftPage = -1;
		visibleRightPage = -1;
	}
	
	private void updateVisiblePages() {
		
		if (totalItemCount > 0) {
			
			// The left container always holds the first visible page and the right one the next
			// page, so two pages can be on screen mid-scroll.
			int newLeftPage = pageControl.GetFirstVisiblePage();;
			bool initLeftPage = false;
			bool initRightPage = false;
			
			bool swap = false;
			
			// With pages 2 and 3 shown, a new left page 3 swaps containers so only page 4 is
			// built, and a new left page 1 swaps so old page 2 sits right and only page 1 is
			// built. Any other jump rebuilds both pages.
			if (newLeftPage != visibleLeftPage) {
				
				if (newLeftPage != visibleRightPage) {
					// new left page is not simply a swapped right page
					
					initLeftPage = true;
					
					if ((newLeftPage + 1) == visibleLeftPage) { // we scrolled left
					
						// -> swap, so we have less image loading until the newly visible right page is initialized
						swap = true;

					}
					else { // we scrolled right

						initRightPage = true;					
					}
				}
				else {
					// new left page actually was the old right page
					swap = true;
					
					initRightPage = true;
				}
			}
			
			if (swap) {
			
				TrophyRoomItem[] swapItems = leftPageItems;
				leftPageItems = rightPageItems;
				rightPageItems = swapItems;
				
				Transform swapParent = leftPageItemsParent;
				leftPageItemsParent = rightPageItemsParent;
				rightPageItemsParent = swapParent;
			}
			
			visibleLeftPage = newLeftPage;
			
			visibleRightPage = newLeftPage + 1;
			
			if (initLeftPage) initItemsPage(visibleLeftPage, leftPageItemsParent, leftPageItems);
			if (initRightPage) initItemsPage(visibleRightPage, rightPageItemsParent, rightPageItems);
			
			// The right container sits one page size after the left, e.g. at 0.6 when the left is
			// at -0.4.
			float offset = pageControl.GetPagePosition(visibleLeftPage);
			float pos = offset;
			Vector3 itemPos = leftPageItemsParent.position;
			itemPos.x = pos;
			leftPageItemsParent.position = itemPos;
			
			pos = offset + pageControl.GetPageSize();
			itemPos = rightPageItemsParent.position;
			itemPos.x = pos;
			rightPageItemsParent.position = itemPos;
			
			// Then hides columns that have moved off-screen.
			updateVisiblePageItems();
		}
		else {
			// With no items, initItemsPage only clears slots that already exist in either
			// container.
			initItemsPage(0, leftPageItemsParent, leftPageItems);
			initItemsPage(0, rightPageItemsParent, rightPageItems);
		}
	}
	
	private void updateVisiblePageItems(TrophyRoomItem[] pageItems) {
			
			
			float hide0 = itemSpacingX / (Screen.width * 2); // no idea why we need 2, but we need it .(maybe because itemSpacingX is for 960px width, while we have 1024 or 2048?)
			// A column counts as on-screen while its center, as a screen fraction, lies within
			// half an item spacing beyond either edge. With a spacing of 100 on a 1000-pixel
			// screen, hide0 is 0.05 and the band runs from -0.05 to 1.05.
			float threshold0 = 0 - hide0;
			float threshold1 = 1.0f + hide0; // also don't know..maybe the item center instead of a edge is used in the check? so in the middle it's longer visible (above) than left/right (below)?

			int i;
			int j;
			
			TrophyRoomItem item = null;
			float itemPosX = 0.0f;
			
			for (i = 0; i < COLUMNS; ++i) {
				
				// use the first items of each column for column checking
				
				item = pageItems[i];
				
				// A column's first-row slot has the lowest absolute index in that column, so it is
				// created before the others. A null there means the column has nothing to show.
				if (item != null) {
				
					// Container x plus the item's pixel offset, converted to a screen fraction,
					// gives the column center.
					itemPosX = item.transform.position.x + (item.getOffsetX() / Screen.width);
					
					if (itemPosX < threshold0 || itemPosX > threshold1) {
						
						// off-screen, hide whole column
						for (j = 0; j < ROWS; ++j) {
						
							item = pageItems[i + j * COLUMNS];
							if (item != null) item.hide();
						}
					}
					else {
						
						// on-screen, unhide whole column
						for (j = 0; j < ROWS; ++j) {
						
								item = pageItems[i + j * COLUMNS];
								if (item != null) item.unhide();
						}
					}
				}
			}
	}
	
	private void updateVisiblePageItems() {
		
		updateVisiblePageItems(leftPageItems);
		updateVisiblePageItems(rightPageItems);
	}
	
	
	
	public override void popupDidClose() {
		// Named as both close callbacks of the popup. Clearing the flag lets the waiting coroutine
		// finish.
		isShowingPopup = false;
	}
	
	/// <summary>
	/// Shows the popup and holds the menu in ItemDialog until it closes, so Update ignores taps and
	/// onGenericButtonTapped swallows Back in the meantime.
	/// </summary>
	public override IEnumerator onPapayaCallback(string header, string text) {

		isShowingPopup = true;
		
		state = TrophyRoomState.ItemDialog;
		hidePageItems();

		MenuCameraBehaviour camBehaviour = (MenuCameraBehaviour) GameObject.FindObjectOfType(typeof(MenuCameraBehaviour)); 
		camBehaviour.getPopup().show(header, text, true, Strings.Get(StringID.OK), false, gameObject, "popupDidClose", "popupDidClose");
		
		while (isShowingPopup) yield return null;
		
		// Polled once per frame. Afterwards the page items and arrows are rebuilt and idle
		// handling resumes.
		unhidePageItems();
		
		state = TrophyRoomState.Idle;
	}	
	
	/// <summary>
	/// absoluteItemIndex comes from hitTestCurrentPage. It indexes frisbees.frisbeeIndexes on the
	/// frisbees tab and is the trophy index on the trophies tab.
	/// </summary>
	private void showItemDialog(int absoluteItemIndex) {
		
		state = TrophyRoomState.ItemDialog;
		
		// Inactive items are skipped by hitTestCurrentPage, so hiding the containers also stops
		// item taps.
		hidePageItems();
		
		// create the item detail object
		if (itemDialog == null) {
			itemDialog = ((GameObject) Instantiate(itemDialogPrefab)).GetComponent(typeof(TrophyRoomItemDialog)) as TrophyRoomItemDialog;
		}

		// populate the dialog
		string itemName = string.Empty;
		string itemSpecialText = null;
		string itemDescription = null;
		Texture itemTexture = null;
		// A local copy, so the inactive color for a locked item leaves the field unchanged.
		Color itemPictureColor = this.itemPictureColor;
		
		if (currentTab == TrophyRoomTab.Frisbees) {
			
			int frisbeeIndex = frisbees.frisbeeIndexes[absoluteItemIndex];
			
			itemName = frisbeeData.getFrisbeeName(frisbeeIndex);
			itemSpecialText = frisbeeData.getFrisbeeSpecialText(frisbeeIndex);
			itemDescription = frisbeeData.getFrisbeeDescription(frisbeeIndex);
			itemTexture = frisbeeData.getFrisbeeMenuTexture(frisbeeIndex);
			
			if (!frisbees.frisbeeIsUnlocked[absoluteItemIndex]) {
				itemPictureColor = itemPictureColorInactive;
			}
		}
		else if (currentTab == TrophyRoomTab.Trophies) {
			
			bool isUnlocked = GameController.getInstance().isTrophyUnlocked(trophyData, absoluteItemIndex);
			
			itemName = trophyData.getTrophyName(absoluteItemIndex);
			itemSpecialText = trophyData.getTrophySpecialText(absoluteItemIndex);
			itemDescription = trophyData.getTrophyDescription(absoluteItemIndex);
			itemTexture = trophyData.getTrophyTexture(absoluteItemIndex);
			
			if (!isUnlocked) {
				itemPictureColor = itemPictureColorInactive;
			}
		}
		
		itemDialog.show(itemName, itemSpecialText, itemDescription, itemTexture, itemPictureColor);
	}
	
	private void closeItemDialog() {
		
		// Rebuilds the page and restores the arrows before the dialog hides.
		unhidePageItems();

		// all currently visible items get displayed again 
		if (itemDialog != null) itemDialog.hide();
		
		state = TrophyRoomState.Idle;
	}
	
	public override bool onGenericButtonTapped(GenericMenuButton button) {
		
		bool consume = false;
		
		// Back is consumed while the dialog is open, so only a tap or Escape closes it. Other
		// buttons and states go to the base menu handling.
		if ((button == GenericMenuButton.Back) && (state == TrophyRoomState.ItemDialog)) {

			Debug.Log("Ignored");
			
			consume = true;
		}
		else {
			consume = base.onGenericButtonTapped(button);
		}
		
		return consume;
	}
	
	private void initItemsPage(int page, Transform pageParent, TrophyRoomItem[] pageItems) {
		
		int pageItemIndex = 0;
		// First absolute index on the page: page 2 starts at 2 * 6 = 12.
		int pageItemAbsoluteIndex = page * COLUMNS * ROWS;
		
		// Centers the grid: the 3 columns sit at -spacing, 0 and +spacing, and the 2 rows half a
		// spacing above and below itemOffsetY.
		float startOffsetX = - 2 * itemSpacingX * 0.5f; // MAGIC 0.5
		
		float startOffsetY = 1 * itemSpacingY * 0.5f + itemOffsetY; // MAGIC 0.5
		
		for (int j = 0; j < ROWS; ++j) {
			
			float itemPosY = startOffsetY - j * itemSpacingY;
			
			for (int i = 0; i < COLUMNS; ++i) {
				
				if (pageItemAbsoluteIndex < totalItemCount) {
					
					// Items are created only when first needed and kept, so later pages and tabs
					// reuse them.
					if (pageItems[pageItemIndex] == null) {
						
						GameObject itemObject = (GameObject) Instantiate(itemPrefab);
						
						itemObject.transform.parent = pageParent;
						itemObject.transform.localPosition = new Vector3(0, 1, 0);
						
						pageItems[pageItemIndex] = itemObject.GetComponent(typeof(TrophyRoomItem)) as TrophyRoomItem;
					}
					
					float itemPosX = startOffsetX + i * itemSpacingX;

					string itemName = string.Empty;
					Color itemTextColor = this.itemTextColor;
					Texture itemTexture = null;
					Color itemPictureColor = this.itemPictureColor;
					
					if (currentTab == TrophyRoomTab.Frisbees) {
			
						int frisbeeIndex = frisbees.frisbeeIndexes[pageItemAbsoluteIndex];
						
						itemName = frisbeeData.getFrisbeeName(frisbeeIndex);
						itemTexture = frisbeeData.getFrisbeeMenuTexture(frisbeeIndex);
						
						if (!frisbees.frisbeeIsUnlocked[pageItemAbsoluteIndex]) {
							itemTextColor = itemTextColorInactive;
							itemPictureColor = itemPictureColorInactive;
						}
					}
					else if (currentTab == TrophyRoomTab.Trophies) {
						
						bool isUnlocked = GameController.getInstance().isTrophyUnlocked(trophyData, pageItemAbsoluteIndex);
						
						itemName = trophyData.getTrophyName(pageItemAbsoluteIndex);
						itemTexture = trophyData.getTrophyTexture(pageItemAbsoluteIndex);
						
						if (!isUnlocked) {
							itemTextColor = itemTextColorInactive;
							itemPictureColor = itemPictureColorInactive;
						}
					}
					
					// Storing the absolute index lets hitTestCurrentPage return it directly.
					pageItems[pageItemIndex].init(pageItemAbsoluteIndex, itemName, itemTextColor, itemTexture, itemPictureColor, itemPosX, itemPosY);
				}
				else {
					
					// no object available, let item clear itself 
					if (pageItems[pageItemIndex] != null) pageItems[pageItemIndex].clear();
				}
				
				++pageItemAbsoluteIndex;
				++pageItemIndex;
			}
		}
	}
	
	private int hitTestCurrentPage(Vector2 pos) {
		
		// Only the current page is tested, in whichever container holds it. The result is -1 if
		// neither container holds it or the tab is empty. Inactive items, such as columns hidden
		// off-screen, are skipped.
		if (totalItemCount > 0) {
			
			int page = pageControl.GetCurrentPage();
			
			TrophyRoomItem[] pageItems = null;
			
			if (page == visibleLeftPage) {
				pageItems = leftPageItems;
			}
			else if (page == visibleRightPage) {
				pageItems = rightPageItems;
			}
			else {
				return -1;
			}

			for (int j = 0; j < ROWS; ++j) {
				
				for (int i = 0; i < COLUMNS; ++i) {
						
					int index = i + j * COLUMNS;
					if (pageItems[index] != null && pageItems[index].gameObject.active && pageItems[index].hitTest(pos)) {
						return pageItems[index].absoluteIndex;
					}
				}
			}
		}

		
		return -1;
	}
	
	private void hidePageItems() {
	
		// just hide all
		leftPageItemsParent.gameObject.SetActiveRecursively(false);
		rightPageItemsParent.gameObject.SetActiveRecursively(false);
		
		// Arrows are hidden too, and updateCurrentPage restores them when the items come back.
		leftArrow.gameObject.active = false;
		rightArrow.gameObject.active = false;
	}
	
	private void unhidePageItems() {
		
		// Refills both containers for the current tab and page, then restores the arrows.
		invalidateVisiblePages();
		updateVisiblePages();
		
		updateCurrentPage();
	}

	private void updateCurrentPage() {
		
		int currentPage = pageControl.GetCurrentPage();
		
		// Saved per tab so setToFrisbeesTab and setToTrophiesTab can restore it.
		tabCurrentPage[(int) currentTab] = currentPage;
		
		// On page 0 of 3 only the right arrow shows, and on page 2 only the left. A single page
		// shows neither.
		leftArrow.gameObject.active = currentPage > 0;
		rightArrow.gameObject.active = currentPage < pageControl.GetPageCount() - 1;
	}
}
