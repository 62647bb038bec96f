/*
 * Drives the menu camera. On start it fades in from the loading color, creates the shared popup
 * and an optional stats box, and then moves to a world menu, the shop or the main menu, depending
 * on what GameController asks for. moveToMenu records the current menu and refreshes the five
 * generic buttons and the page dots. It then either snaps the camera or lets Update ease it toward
 * the menu's camera pose. Each frame Update advances that move, fades the generic buttons in or
 * out, and, outside the Popup state, routes Escape, swipes, generic button taps and collider taps
 * to the current menu until one handler reports the touch consumed.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MenuCameraBehaviour : MonoBehaviour
{
    /// <summary>
    /// Seconds a camera move takes when moveToMenu gets no time; also the default for
    /// moveTimeForInitialMenu.
    /// </summary>
    private const float MOVE_TIME_DEFAULT = 0.3f;

    /// <summary>
    /// A touch that ends within this fraction of screen width and of screen height from where it
    /// began counts as a tap; on a 640-pixel-wide screen that is 38 pixels horizontally.
    /// </summary>
    private static readonly float TAP_DELTA_XY_THRESHOLD = 0.059375f;

    /// <summary>
    /// Swipe distance, as a fraction of screen width for horizontal swipes or height for vertical
    /// ones, that fires a gesture while the touch moves; 0.125 of a 640-pixel width is 80 pixels.
    /// </summary>
    private static readonly float GESTURE_DELTA_XY_THRESHOLD = 0.125f;

    private const float FADE_IN_OUT_TIME = 0.3f;

    /// <summary>
    /// Alpha change per second for generic button fades; at 20 a full fade takes 0.05 seconds.
    /// </summary>
    private const float GENERIC_BUTTON_ANI_SPEED = 20f;

    public MenuBehaviour mainMenu;

    /// <summary>
    /// Seconds for the first move to the main menu in Start; the world and shop jumps in Start are
    /// instant instead.
    /// </summary>
    public float moveTimeForInitialMenu = MOVE_TIME_DEFAULT;

    public Transform startPosition;

    public GameObject loadingScreenPrefab;

    public GameObject popupPrefab;

    public ShopMenuBehaviour shopMenu;

    public PageDots pageDots;

    public GUITexture genericBackButton;

    public GUITexture genericArrowLeftButton;

    public GUITexture genericArrowRightButton;

    public GUITexture genericHomeButton;

    public GUITexture genericExitButton;

    public GameObject statsBoxPrefab;

    public float arrowLeftPosXIpad;

    public float arrowRightPosXIpad = 1f;

    /// <summary>
    /// Enabled flag and fade progress for each generic button, paired with the GUITexture fields
    /// above; refreshGenericButtons sets enabled and updateGenericButton advances aniFactor.
    /// </summary>
    private GenericButtonState genericBackButtonState;

    private GenericButtonState genericArrowLeftButtonState;

    private GenericButtonState genericArrowRightButtonState;

    private GenericButtonState genericHomeButtonState;

    private GenericButtonState genericExitButtonState;

    /// <summary>
    /// Far clip distance captured in Start so updateHide3DForCurrentMenu can restore it after
    /// collapsing it.
    /// </summary>
    private float initialFarClipPlace;

    /// <summary>
    /// Idle and Moving accept input; Popup, set by enterPopupState, skips all input handling in
    /// Update while the buttons keep animating.
    /// </summary>
    private MenuCamState state;

    private MenuBehaviour currentMenu;

    private Vector3 currentMenuInitialPosition;

    /// <summary>
    /// Move progress from 0 to 1; timeFactor is its rate per second, the reciprocal of the move
    /// time.
    /// </summary>
    private float moveFactor;

    private float timeFactor;

    /// <summary>
    /// Pose when the move began and pose the target menu asked for; Update interpolates between
    /// them.
    /// </summary>
    private Vector3 startPos;

    private Quaternion startRot;

    private Vector3 targetPos;

    private Quaternion targetRot;

    // Touch state
    private Vector2 touchStartPos;

    /// <summary>
    /// Set once a handler accepts the current touch or Escape press, so later phases of the same
    /// touch can't fire a second gesture, button tap or collider tap.
    /// </summary>
    private bool currentTouchIsConsumed = false;

    /// <summary>
    /// Generic button under the finger when the touch began; a tap fires only if the release is
    /// over the same button.
    /// </summary>
    private GenericMenuButton touchBeginGenericButton;

    // ScreenFader
    private ScreenFader screenFader;

    // Popup state
    private PopupBehaviour popup;
    
    /// <summary>
    /// State that exitPopupState restores.
    /// </summary>
    private MenuCamState oldState;

    // Statsbox
    private StatsBox2DBehaviour statsBox;

    // Methods

    public virtual void Start()
    {
        // Store original far clip place
        initialFarClipPlace = camera.farClipPlane;

        // Set correct time scale
        Time.timeScale = 1.0f;
        // Physics step of 0.025 seconds, 40 steps per second, scaled by the time scale that was
        // just set to 1.
        Time.fixedDeltaTime = 0.025f * Time.timeScale;

        screenFader = gameObject.GetComponent(typeof(ScreenFader)) as ScreenFader;
        if (screenFader == null)
        {
            Debug.LogError("No ScreenFader script found on menu camera. Please add one :)");
        }
        // Starts fully covered in the loading color with duration 0, so the setup below happens
        // behind it until fadeToClear further down reveals the scene.
        screenFader.fadeToColor(Globals.SCREENFADER_LOADING_COLOR, 0f, false, 100f);
        
        // Start in custom position
        if (startPosition != null)
        {
            // Optional authored start pose; the timed move to the initial menu interpolates from
            // here.
            transform.position = startPosition.position;
            transform.rotation = startPosition.rotation;
        }

        // Each button state is built from its texture before Update animates it;
        // refreshGenericButtons in moveToMenu then decides which buttons are enabled.
        genericBackButtonState = GenericButtonState.init(genericBackButton);
        genericArrowLeftButtonState = GenericButtonState.init(genericArrowLeftButton);
        genericArrowRightButtonState = GenericButtonState.init(genericArrowRightButton);
        genericHomeButtonState = GenericButtonState.init(genericHomeButton);
        genericExitButtonState = GenericButtonState.init(genericExitButton);

        // One popup instance is created for the menu scene and handed out through getPopup.
        popup = (PopupBehaviour)((GameObject)Instantiate(popupPrefab)).GetComponent(typeof(PopupBehaviour));

        if (statsBoxPrefab != null)
        {
            statsBox = (StatsBox2DBehaviour)((GameObject)Instantiate(statsBoxPrefab)).GetComponent(typeof(StatsBox2DBehaviour));
            // The stats box is set up to show coins and a level bar and is given the main menu's
            // hideStatsBox flag.
            statsBox.init(StatsBox2DView.CoinsAndLevelbar, mainMenu.hideStatsBox);
            updateStatsBox();
        }

        screenFader.fadeToClear(FADE_IN_OUT_TIME);
        // Idle is set before moveToMenu below, because a timed move switches to Moving and an
        // instant move leaves the state as it is.
        state = MenuCamState.Idle;
        // Camera is now controller by intial menu


        // Also check if we should move somewhere else
        bool didMove = false;

        // Should go to world?
        if (GameController.getInstance().shouldMainMenuGoToWorld())
        {
            // A negative index requests no world. World menus are matched linearly on worldIndex,
            // and if none matches, the shop and main-menu checks below still run.
            int worldIndex = GameController.getInstance().getMainMenuWorldMenu();
            if (worldIndex >= 0)
            {
                WorldMenuBehaviour[] worldMenus = FindObjectsOfType(typeof(WorldMenuBehaviour)) as WorldMenuBehaviour[];
                for (int i = 0; i < worldMenus.Length; i++)
                {
                    if (worldMenus[i].worldIndex == worldIndex)
                    {
                        // A move time of 0 snaps the camera there without animation.
                        moveToMenu(worldMenus[i], 0f);
                        didMove = true;
                        break;
                    }
                }
            }
        }

        // Should go to shop?
        if (!didMove && GameController.getInstance().shouldMainMenuGoToShop() && shopMenu != null)
        {
            // Go to shop menu!
            moveToMenu(shopMenu, 0f);
            didMove = true;
        }

        // Normal move to initial menu
        if (!didMove) moveToMenu(mainMenu, moveTimeForInitialMenu);

        // tell GameController we are done with initially showing the main menu
        GameController.getInstance().didShowMainMenu();
    }

    /// <summary>
    /// Refreshes coins and level progress. The bar fill is where the player's XP sits between the
    /// XP needed for the current level and for the next one; for example, 150 XP between thresholds
    /// 100 and 200 gives 0.5. InverseLerp clamps to 0..1. statsBox is created in Start only when
    /// statsBoxPrefab is set.
    /// </summary>
    public virtual void updateStatsBox()
    {
        GameController game = GameController.getInstance();
        statsBox.setCoinCount(game.getPlayerAccountBalance());

        int playerXPCurrentLevel = game.getXPNeededForPlayerLevel(game.getPlayerLevel());
        int playerXPNextLevel = game.getXPNeededForPlayerLevel(game.getPlayerLevel() + 1);
        float levelFactor = Mathf.InverseLerp(playerXPCurrentLevel, playerXPNextLevel, game.getPlayerXP());

        statsBox.setLevelbarSize(levelFactor);
        statsBox.setLevelbarText(Globals.getLevelbarText(game.getPlayerLevel(), levelFactor));
    }

    /// <summary>
    /// Runs the camera move, then the button fades, then input. On touch end a generic button gets
    /// the first chance, and a raycast tap follows only if the finger stayed within the tap
    /// threshold.
    /// </summary>
    public virtual void Update()
    {
        if (state == MenuCamState.Moving)
        {
            // Progress is clamped so the last frame lands exactly on 1, which the equality check
            // below needs; for a 0.3 second move timeFactor is about 3.33, so a 0.1 second frame
            // adds about 0.33.
            moveFactor = Mathf.Clamp01(moveFactor + (Time.deltaTime*timeFactor));

            // Sine ease-out that starts fast and slows into the target; at half the time (0.5) the
            // camera is already about 71% of the way there.
            float lerp = Mathf.Sin(moveFactor * 0.5f * Mathf.PI);
            transform.position = Vector3.Lerp(startPos, targetPos, lerp);
            transform.rotation = Quaternion.Lerp(startRot, targetRot, lerp);

            if (moveFactor == 1f)
            {
                state = MenuCamState.Idle;

                // Page dots get their full refresh and 3D hiding is applied only on arrival;
                // before the move, moveToMenu refreshed visible dots only and cleared the hiding.
                updatePageDots(false);
                updateHide3DForCurrentMenu(true);

                // Now notify menu that we are done moving
                currentMenu.cameraDidMoveToMenu();
            }
        }

        // Anis for buttons
        updateGenericButton(genericBackButton, genericBackButtonState);
        updateGenericButton(genericArrowLeftButton, genericArrowLeftButtonState);
        updateGenericButton(genericArrowRightButton, genericArrowRightButtonState);
        updateGenericButton(genericHomeButton, genericHomeButtonState);
        updateGenericButton(genericExitButton, genericExitButtonState);

        // In Popup state no key or touch reaches the current menu.
        if (state == MenuCamState.Idle || state == MenuCamState.Moving)
        {
            // Handle user input
            // Process keys
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape acts as the first enabled of Back, Home, ArrowLeft or Exit, and it marks
                // the touch consumed if the menu handled it.
                touchBeginGenericButton = getEnabledBackButton();
                if (touchBeginGenericButton != GenericMenuButton.None)
                    currentTouchIsConsumed = currentMenu.onGenericButtonTapped(touchBeginGenericButton);
            }

            // Process touch
            CustomTouch touch = Globals.getFirstTouch();
            // A missing touch means there is nothing to process this frame.
            if (!RuntimeServices.EqualityOperator(touch, null))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    // A new touch resets consumption and remembers its start point for the gesture
                    // and tap distance checks.
                    touchStartPos = touch.position;
                    currentTouchIsConsumed = false;
                    touchBeginGenericButton = genericButtonHitTest(touch.position);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    // Look for gestures each frame while moving for a faster response

                    Vector2 delta = touch.position - touchStartPos;

                    if (!currentTouchIsConsumed)
                    {
                        // Checks run in the order right, left, down, up, so at most one gesture
                        // fires per frame, and a diagonal drag past both thresholds counts as
                        // horizontal. If the menu rejects a gesture, it is offered again on later
                        // frames.
                        if (delta.x > 0 && delta.x/Screen.width >= GESTURE_DELTA_XY_THRESHOLD)
                        {
                            currentTouchIsConsumed = currentMenu.onGesture(Gesture.SwipeRight);
                        }
                        else if (delta.x < 0 && delta.x/Screen.width <= -GESTURE_DELTA_XY_THRESHOLD)
                        {
                            currentTouchIsConsumed = currentMenu.onGesture(Gesture.SwipeLeft);
                        }
                        else if (delta.y < 0 && delta.y/Screen.height <= -GESTURE_DELTA_XY_THRESHOLD)
                        {
                            currentTouchIsConsumed = currentMenu.onGesture(Gesture.SwipeDown);
                        }
                        else if (delta.y > 0 && delta.y/Screen.height >= GESTURE_DELTA_XY_THRESHOLD)
                        {
                            currentTouchIsConsumed = currentMenu.onGesture(Gesture.SwipeUp);
                        }
                    }
                }

                if (touch.phase == TouchPhase.Ended)
                {
                    // Generic buttons get first chance to handle the tap
                    if (!currentTouchIsConsumed
                        && touchBeginGenericButton != GenericMenuButton.None)
                    {
                        // Verify we actually released on the same button
                        if (touchBeginGenericButton == genericButtonHitTest(touch.position))
                        {
                            currentTouchIsConsumed = currentMenu.onGenericButtonTapped(touchBeginGenericButton);
                        }
                    }

                    // 2D gestures have passed, did we move too much for a tap?
                    // Then the user was dragging stuff around
                    if (!currentTouchIsConsumed)
                    {
                        Vector2 delta = touch.position - touchStartPos;
                        // Both axes must stay within the tap threshold as fractions of screen
                        // size, so a drag that wasn't taken as a gesture doesn't turn into a tap.
                        if (Mathf.Abs(delta.x/Screen.width) <= TAP_DELTA_XY_THRESHOLD &&
                            Mathf.Abs(delta.y/Screen.height) <= TAP_DELTA_XY_THRESHOLD)
                        {
                          
                            // The ray is cast from Camera.main, not from this component's camera,
                            // and the first collider hit is offered to the current menu.
                            Ray ray = Camera.main.ScreenPointToRay(touch.position);
                            RaycastHit hit = default(RaycastHit);
                          
                            if (Physics.Raycast(ray, out hit))
                            {
                                currentTouchIsConsumed = currentMenu.onColliderTapped(hit.collider);
                            }
                        }//end if delta < TAP_DELTA_XY_THRESHOLD

                    }//end if is consumed
                }//end if phase == ended
            }//end if touch exists
        }//end if idle or moving
    }

    /// <summary>
    /// Chooses the button Escape acts as, by the fixed priority Back, Home, ArrowLeft, Exit;
    /// ArrowRight is never chosen, and None makes Escape do nothing.
    /// </summary>
    private GenericMenuButton getEnabledBackButton()
    {
        if (genericBackButtonState.enabled)
        {
            return GenericMenuButton.Back;
        }
        else if (genericHomeButtonState.enabled)
        {
            return GenericMenuButton.Home;
        }
        else if (genericArrowLeftButtonState.enabled)
        {
            return GenericMenuButton.ArrowLeft;
        }
        else if (genericExitButtonState.enabled)
        {
            return GenericMenuButton.Exit;
        }
        return GenericMenuButton.None;
    }

    /// <summary>
    /// Returns the first enabled button whose enlarged hit area contains the point, checked in the
    /// order Back, ArrowLeft, ArrowRight, Home, Exit. The arrows pass larger enlargement factors
    /// (1.5 and 4) than the other buttons (1 and 1.5).
    /// </summary>
    private GenericMenuButton genericButtonHitTest(Vector2 touchPos)
    {
        if (genericBackButtonState.enabled
            && Globals.EnlargedHitTest(genericBackButton, touchPos, 1f, 1.5f))
        {
            return GenericMenuButton.Back;
        }
        else if (genericArrowLeftButtonState.enabled
            && Globals.EnlargedHitTest(genericArrowLeftButton, touchPos, 1.5f, 4f))
        {
            return GenericMenuButton.ArrowLeft;
        }
        else if (genericArrowRightButtonState.enabled
            && Globals.EnlargedHitTest(genericArrowRightButton, touchPos, 1.5f, 4f))
        {
            return GenericMenuButton.ArrowRight;
        }
        else if (genericHomeButtonState.enabled
            && Globals.EnlargedHitTest(genericHomeButton, touchPos, 1f, 1.5f))
        {
            return GenericMenuButton.Home;
        }
        else if (genericExitButtonState.enabled
            && Globals.EnlargedHitTest(genericExitButton, touchPos, 1f, 1.5f))
        {
            return GenericMenuButton.Exit;
        }
        return GenericMenuButton.None;
    }

    /// <summary>
    /// Fades one button toward its enabled flag; the parameter state hides the camera's state field
    /// here. Fading in activates the object first so the alpha change shows, and fading out
    /// deactivates it when the factor reaches 0 instead of writing alpha 0. At 60 frames per second
    /// each frame moves aniFactor by about 0.33, so a fade takes three frames.
    /// </summary>
    private void updateGenericButton(GUITexture button, GenericButtonState state)
    {
        if (state.enabled)
        {
            // If not fully faded in, we have to fade in
            if (state.aniFactor < 1)
            {
                // Enable button if needed
                if (!button.gameObject.active)
                {
                    button.gameObject.active = true;
                }

                state.aniFactor = Mathf.Clamp01(state.aniFactor + GENERIC_BUTTON_ANI_SPEED*Time.deltaTime);
                float alpha = state.aniFactor;
                Color color = button.color;
                color.a = alpha;
                button.color = color;
            }
        }
        else
        {
            // If not fully faded out, we have to fade out
            if (state.aniFactor > 0)
            {
                state.aniFactor = Mathf.Clamp01(state.aniFactor - GENERIC_BUTTON_ANI_SPEED*Time.deltaTime);
                if (state.aniFactor == 0)
                {
                    button.gameObject.active = false;
                }
                else
                {
                    float alpha = state.aniFactor;
                    Color color = button.color;
                    color.a = alpha;
                    button.color = color;
                }
            }
        }
    }

    /// <summary>
    /// Asks the current menu which of the five buttons it wants; this only sets the fade targets,
    /// and Update does the fading. When Back and Home are both wanted, an error is logged but both
    /// stay enabled.
    /// </summary>
    public virtual void refreshGenericButtons()
    {
        genericBackButtonState.enabled = currentMenu.needsGenericButton(GenericMenuButton.Back);
        genericArrowLeftButtonState.enabled = currentMenu.needsGenericButton(GenericMenuButton.ArrowLeft);
        genericArrowRightButtonState.enabled = currentMenu.needsGenericButton(GenericMenuButton.ArrowRight);
        genericHomeButtonState.enabled = currentMenu.needsGenericButton(GenericMenuButton.Home);
        genericExitButtonState.enabled = currentMenu.needsGenericButton(GenericMenuButton.Exit);

        if (genericBackButtonState.enabled && genericHomeButtonState.enabled)
        {
            Debug.LogError("Both Back and Home buttons are active for the current menu. These buttons will overlap.");
        }
    }

    public virtual void moveToMenu(MenuBehaviour menu)
    {
        moveToMenu(menu, MOVE_TIME_DEFAULT);
    }

    /// <summary>
    /// Does nothing when no stats box was created.
    /// </summary>
    public virtual void setStatsBoxHidden(bool hidden)
    {
        if (statsBox != null)
        {
            if (hidden) statsBox.hide();
            else statsBox.show();
        }
    }

    /// <summary>
    /// Switches the current menu. The old menu gets cameraWillMoveFromMenu with 3D hiding cleared,
    /// and the new one gets cameraWillMoveToMenu after buttons and dots are refreshed.
    /// cameraDidMoveToMenu follows at once for a moveTime of 0 or less, or from Update when the
    /// move finishes.
    /// </summary>
    public virtual void moveToMenu(MenuBehaviour menu, float moveTime)
    {
        setStatsBoxHidden(menu.hideStatsBox);

        // currentMenu is null until the first moveToMenu, so then there is no previous menu to
        // notify.
        if (currentMenu != null)
        {
            updateHide3DForCurrentMenu(false);
            currentMenu.cameraWillMoveFromMenu();
        }

        Vector3 position = menu.getCameraPosition();
        Quaternion rotation = menu.getCameraRotation();


        currentMenu = menu;
        currentMenuInitialPosition = position;
        refreshGenericButtons();
        // Passing true keeps the dots from being newly shown mid-move, though they are hidden at
        // once if the new menu has no pages.
        updatePageDots(true);

        // Now notify menu that we are about to move
        currentMenu.cameraWillMoveToMenu();

        if (moveTime <= 0f)
        {
            // Move immediately
            transform.position = position;
            transform.rotation = rotation;

            updatePageDots(false);
            updateHide3DForCurrentMenu(true);

            // Notify menu that we are done moving
            currentMenu.cameraDidMoveToMenu();
        }
        else
        {
            // Move over time
            state = MenuCamState.Moving;
            moveFactor = 0f;
            // A 0.3 second move gives a rate of about 3.33 per second; Update adds rate times
            // frame time to moveFactor.
            timeFactor = 1f / moveTime;
            // The move starts from the camera's current pose, so a move that interrupts another
            // one continues from wherever the camera is.
            startPos = transform.position;
            startRot = transform.rotation;
            targetPos = position;
            targetRot = rotation;
        }
    }

    /// <summary>
    /// With a page count of 0 or less the dots are hidden. Otherwise, when allowed, visible dots
    /// with the same count only change page, and any other case reinitializes them with the new
    /// count and current page.
    /// </summary>
    private void updatePageDots(bool onlyUpdateOrShowIfAlreadyVisible)
    {
        int pageCount = currentMenu.getPageDotsCount();
        if (pageCount <= 0)
        {
            pageDots.hide();
        }
        else
        {
            // Update the dots

            if (!onlyUpdateOrShowIfAlreadyVisible || pageDots.isVisible())
            {
                // see if we can simply update
                if (pageDots.isVisible() && pageDots.getPageCount() == pageCount)
                {
                    pageDots.setPage(currentMenu.getPageDotsCurrent());
                }
                // if we can not simply update, re-init
                else
                {
                    pageDots.init(pageCount, currentMenu.getPageDotsCurrent());
                }
            }
        }
    }

    public virtual PopupBehaviour getPopup()
    {
        return popup;
    }

    /// <summary>
    /// Saves the current state for exitPopupState to restore.
    /// </summary>
    public virtual void enterPopupState()
    {
        Debug.Log("Enter");
        oldState = state;
        state = MenuCamState.Popup;
    }

    public virtual void exitPopupState()
    {
        if (state != MenuCamState.Popup)
        {
            // A mismatch is only logged; the saved state is restored either way.
            Debug.LogError(RuntimeServices.op_Addition("Should be in popup state but is: ", state));
        }
        state = oldState;
    }

    /// <summary>
    /// Coroutine: calls Chartboost.setAllowShow(false), fades to the loading color and yields each
    /// frame until the fade ends, then sets the world and level and starts the game. The wait only
    /// takes effect when the coroutine is run with StartCoroutine.
    /// </summary>
    public virtual System.Collections.IEnumerator startGame(int world, int level)
    {
        Chartboost.setAllowShow(false);
      
        screenFader.fadeToColor(Globals.SCREENFADER_LOADING_COLOR, FADE_IN_OUT_TIME, false, 1000f);
        while (screenFader.isFading())
        {
            yield return null;
        }

        GameController.getInstance().setCurrentWorldAndLevel(world, level);
        GameController.getInstance().startGame();
    }

    public virtual MenuBehaviour getCurrentMenu()
    {
        return currentMenu;
    }

    public virtual ShopMenuBehaviour getShopMenu()
    {
        return shopMenu;
    }

    /// <summary>
    /// With allowHide set and a menu flagged hide3D, the far clip drops to 1; otherwise the value
    /// captured in Start is restored. moveToMenu clears this before leaving a menu and applies it
    /// only on arrival.
    /// </summary>
    private void updateHide3DForCurrentMenu(bool allowHide)
    {
        if (allowHide && currentMenu.hide3D)
        {
            camera.farClipPlane = 1f; // Nothing should be visible
        }
        else
        {
            camera.farClipPlane = initialFarClipPlace;
        }
    }

}//end class
