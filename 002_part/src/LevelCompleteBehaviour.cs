/*
 * Drives the level-complete screen as one long coroutine. After init hides every group,
 * showLevelComplete fades in a backdrop and bounces in the header. It then slides the medal, the
 * trophy and unlocked-frisbee cards, and a star/coin/level-bar panel in from the right and out to
 * the left, one after another. Tapping skips waits and count-ups, and a shared Boolean flag
 * carries a skip forward so later stages jump to their final values. Optional popups can send the
 * player to the main menu; otherwise the buttons slide in and handleInput waits for a tap on one
 * of them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LevelCompleteBehaviour : MonoBehaviour
{

    private const int FIRST_PRICE_TIER_FOR_SHOP_POPUP = 0;

    private const int MIN_WORLD_FOR_REVIEW_REQUEST = 1;


    /*
     * Popup
     */   
    public GameObject popupPrefab = null;
    /*
     * End: Popup 
     */

    /*
     * Fader
     */
    public GameObject faderPlane = null;
    /*
     * End: Fader
     */

    
    /*
     * Header
     */
    public TextMesh levelCompleteHeader = null;
    /*
     * End: Header
     */

    
    /*
     * Medal
     */
    public Transform medalItems = null;
    public TextMesh medalName = null;
    public Animation medalObject = null;
    public Animation medalSunburstGlow = null;
    public Animation medalOverlayGlow = null;
    /*
     * End: Medal
     */

    
    /*
     * Trophy
     */
    public Transform trophyItems = null;
    public TextMesh trophyHeader = null;
    public TextMesh trophyName = null;
    public GameObject trophyPicture = null;
    /*
     * End: Trophy
     */

    
    /*
     * StarLevelbar
     */
    public Transform starCoinLevelbarItems = null;
    public GameObject starIcon= null;
    public TextMesh starCountText = null;
    public GameObject coinIcon = null;
    public TextMesh coinCountText = null;

    public GameObject levelBarBackground = null;
    public LevelBar levelBar = null;
    public TextMesh levelBarText = null;
    public Animation levelBarGlow = null;
    /*
     * End: StarLevelbar
     */

    
    public Transform buttonItems = null;
    public Transform mainMenuButton = null;
    public Transform retryButton = null;
    public Transform nextLevelButton = null;
    public GameObject shopButton = null;

    /// <summary>
    /// Set by init from the header's authored scale, and used by showLevelCompleteHeader as the
    /// scale the bounce ends on. If init has not run, this is a zero vector and the header stays
    /// invisible.
    /// </summary>
    Vector3 levelHeaderScale;
    private const int STARS_COUNTUP_PER_SECOND = 10;
    private const float STARS_MIN_COUNTUP_TIME = 0.5f;
    private const float STARS_MAX_COUNTUP_TIME = 3.0f;
    
    public AudioClip buttonSound = null;
    public AudioClip medalSound = null;
    public AudioClip trophySound = null;
    public AudioClip starCountSound = null;
    public AudioClip coinCountSound = null;
    public AudioClip skipSound = null;
    public AudioClip levelUpSound = null;
    
    /// <summary>
    /// Looked up in Start. Used to start navigation after a popup is accepted and after a button
    /// tap in handleInput.
    /// </summary>
    private GameSceneController gameSceneCont;

    /// <summary>
    /// Authored x positions of the three buttons, read once in Awake. updateNextLevelButton uses
    /// them to switch between the three-button and two-button layouts.
    /// </summary>
    private float leftButtonPosX;
    private float centerButtonPosX;
    private float rightButtonPosX;


    /*
     * REVIEW REQUEST popup
     */
    private const string REVIEW_REQUEST_URL = "http://rating.example/appstoreratingredirect.php";
    private const string REVIEW_POPUP_TITLE = "Do you like Frisbee® Forever?";
    private const string REVIEW_POPUP_MESSAGE = "";
    private const string REVIEW_POPUP_REVIEW_LATER_BUTTON = "Ask later";
    private const string REVIEW_POPUP_REVIEW_NOW_BUTTON = "Yeah, I want to rate it!";
    private const string REVIEW_POPUP_REVIEW_NEVER_BUTTON = "Don't ask me again";
    private const int REVIEW_POPUP_REVIEW_LATER_BUTTONINDEX = 0;
    private const int REVIEW_POPUP_REVIEW_NOW_BUTTONINDEX = 1;
    private const int REVIEW_POPUP_REVIEW_NEVER_BUTTONINDEX = 2;

    /// <summary>
    /// Created from popupPrefab the first time a popup is needed, then reused for both the
    /// bonus-level popup and the shop popup.
    /// </summary>
    private PopupBehaviour popup = null;
    /// <summary>
    /// PopupBehaviour sets these through the callback names passed to show. The coroutine clears
    /// both before each show, then polls until one turns true.
    /// </summary>
    private bool popupClosedByOk = false;
    private bool popupClosedByCancel = false;
    /*
     * END: REVIEW REQUEST popup
     */

    public virtual void Awake() {
        // Must be read before updateNextLevelButton ever moves the buttons. Reading later could
        // capture already shifted positions and make the layouts drift.
        leftButtonPosX = mainMenuButton.localPosition.x;
        centerButtonPosX = retryButton.localPosition.x;
        rightButtonPosX = nextLevelButton.localPosition.x;
    }

	public virtual void Start () {
		gameSceneCont = GameSceneController.findController();
	}
	
	/// <summary>
	/// Stops every coroutine this behaviour is running, including a handleInput loop from an
	/// earlier showing, and hides all groups. Call it before showLevelComplete so the sequence
	/// starts from a blank screen.
	/// </summary>
	public virtual void init () { 
        StopAllCoroutines();

		// Re-reading the scale each time is stable, because bouncify(1) is exactly 1 and the
		// header ends at its cached scale.
		levelHeaderScale = levelCompleteHeader.transform.localScale;
	    faderPlane.gameObject.active = false;
	    
		levelCompleteHeader.gameObject.active = false;
		medalItems.gameObject.SetActiveRecursively(false);
		trophyItems.gameObject.SetActiveRecursively(false);
		starCoinLevelbarItems.gameObject.SetActiveRecursively(false);
		buttonItems.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Runs the whole sequence: fader, header, medal, each trophy, each unlocked frisbee,
	/// stars/coins/XP, optional popups, then buttons. It assumes the player's balance and XP
	/// already include coinsEarned and xpGained, since it subtracts them to find the starting
	/// values. The trophy and frisbee lists must not be null; when one is empty, its section is
	/// skipped.
	/// </summary>
	public virtual IEnumerator showLevelComplete(string headerText, bool forceHideNextButton, float fadeAmount, Medal medal, 
	                                             int starsPickedUp, int coinsEarned, int xpGained, List<int> trophies, 
	                                             List<int> frisbeeIndexes, TrophyData trophyData, FrisbeeData frisbeeData, 
	                                             StatsBox2DBehaviour statsBox) {
        GameController gameCont = GameController.getInstance();

        /*
		 * Animate fader plane
		 */
		if (fadeAmount > 0) {
		    faderPlane.gameObject.active = true;
		    // The fade is started but not waited on, so it runs alongside the header animation.
		    StartCoroutine(animateFaderPlane(fadeAmount));
		}
		else {
		    faderPlane.gameObject.active = false;
		}

		/*
		 * Animate in HEADER 
		 */
		yield return StartCoroutine(showLevelCompleteHeader(headerText));

		// A speed of 5 per second means each slide takes 0.2 s and covers 10 local units. The
		// level bar fills at 1 per second, so a full bar takes 1 s.
		var ITEMS_ANI_SPEED = 5.0f;
		var ITEMS_ANI_DIST_X = 10.0f;
		var LEVEL_BAR_COUNT_SPEED = 1.0f;
		var aniFactor = 0.0f;
		var startTime = 0.0f;
		/*
		 * Animate in MEDAL
		 */
        medalItems.gameObject.active = true;
		// Puts the group back at x = 0, because the previous slide-out left it at -10.
		Vector3 medalStartPos = medalItems.transform.localPosition;
		medalStartPos.x = 0;
		medalItems.transform.localPosition = medalStartPos;
		// With Medal.None the whole medal block is skipped, including its slide-out.
		if (medal != Medal.None) {
		    if (medal == Medal.Gold) {
			    medalObject.renderer.material.mainTexture = TextureSelector.SelectAndLoadTexture("Textures/gold_medal", false, true);
			    medalName.text = Strings.Get(StringID.Medal_GoldName);
		    }
		    else if (medal == Medal.Silver) {
			    medalObject.renderer.material.mainTexture = TextureSelector.SelectAndLoadTexture("Textures/silver_medal", false, true);
			    medalName.text = Strings.Get(StringID.Medal_SilverName);
		    }
		    else {
			    medalObject.renderer.material.mainTexture = TextureSelector.SelectAndLoadTexture("Textures/bronze_medal", false, true);
			    medalName.text = Strings.Get(StringID.Medal_BronzeName);
		    }
		    medalObject.gameObject.active = true;
		    medalObject.Play();
		    // Started without waiting, so the 1 s delayed sound does not hold up the display loop.
		    StartCoroutine (playMedalSound());
		    // Gold gets both the overlay glow and the sunburst; silver gets only the sunburst;
		    // bronze gets neither.
		    if (medal == Medal.Gold) {
			    medalOverlayGlow.gameObject.active = true;
                medalOverlayGlow.Play();
	            }
		    if (medal == Medal.Silver || medal == Medal.Gold) {
			    medalSunburstGlow.gameObject.active = true;
                medalSunburstGlow.Play();
		    }
		
			startTime = Time.time;
			const float MEDAL_ANI_TIME = 4.0f;
			const float MEDAL_NAME_SHOW_DELAY = 1.0f;
			// The medal stays up for at most 4 s, and a release ends it early. The name appears
			// only after 1 s, so tapping sooner skips the name as well.
			while (Time.time < startTime + MEDAL_ANI_TIME) {
				/*
				 * Allow skipping
				 */
				CustomTouch touch = Globals.getFirstTouch();
                if (touch != null && touch.phase == TouchPhase.Ended) {
                    if (skipSound != null) audio.PlayOneShot(skipSound);
					break;
				}
                if (Time.time > startTime + MEDAL_NAME_SHOW_DELAY) {
					medalName.gameObject.active = true;
				}
				yield return null;
			}
			
            // Slides the medal out to x = -10 over about 0.2 s, then hides the group.
            aniFactor = 0.0f;
            while (aniFactor < 1.0f) {
                aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
                Vector3 pos = medalItems.transform.localPosition;
                pos.x = -ITEMS_ANI_DIST_X * aniFactor;
                medalItems.transform.localPosition = pos;
                yield return null;
            }
			medalItems.gameObject.SetActiveRecursively(false);
        }

        /*
		 * Animate in TROPHIES
		 */
		if (trophies.Count > 0) {
			trophyItems.gameObject.SetActiveRecursively(true);
			trophyHeader.text = Strings.Get(StringID.LevelComplete_Trophy_Header);
			for (int i=0; i<trophies.Count; i++) {
				int trophyIndex = trophies[i];
				trophyName.text = trophyData.getTrophyName(trophyIndex);
				trophyPicture.renderer.material.mainTexture = trophyData.getTrophyTexture(trophyIndex);
				aniFactor = 0.0f;
                while (aniFactor < 1.0f) {
                	aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
                    Vector3 pos = trophyItems.transform.localPosition;
                    // Position shrinks linearly to 0. For example, aniFactor 0.5 gives x = 10 *
                    // 0.5 = 5.
                    pos.x = ITEMS_ANI_DIST_X * (1.0f - aniFactor);
                    trophyItems.transform.localPosition = pos;
                    yield return null;
                }
                if (trophySound != null) audio.PlayOneShot(trophySound);
                // No flag is passed, so a tap here only shortens this card and does not skip the
                // count-ups later on.
                yield return StartCoroutine(interruptableWait(3.0f));
                
                aniFactor = 0.0f;
                while (aniFactor < 1.0f) {
                	aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
                    Vector3 pos = trophyItems.transform.localPosition;
                    pos.x = -ITEMS_ANI_DIST_X * aniFactor;
                    trophyItems.transform.localPosition = pos;
                    yield return null;
                }
            }
			trophyItems.gameObject.SetActiveRecursively(false);
        }

        /*
		 * Animate in UNLOCKED FRISBEES
		 */
		if (frisbeeIndexes.Count > 0) {
			trophyItems.gameObject.SetActiveRecursively(true);
			trophyHeader.text = Strings.Get(StringID.LevelComplete_Frisbee_Header);
			for (int i=0; i<frisbeeIndexes.Count; i++) {
				trophyName.text = frisbeeData.getFrisbeeName(frisbeeIndexes[i]);
				trophyPicture.renderer.material.mainTexture = frisbeeData.getFrisbeeMenuTexture(frisbeeIndexes[i]);
				aniFactor = 0.0f;
                while (aniFactor < 1.0f) {
                	aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
                    Vector3 pos = trophyItems.transform.localPosition;
                    pos.x = ITEMS_ANI_DIST_X * (1.0f - aniFactor);
                    trophyItems.transform.localPosition = pos;
                    yield return null;
                }
                if (trophySound != null) audio.PlayOneShot(trophySound);
                yield return StartCoroutine(interruptableWait(3.0f));
                
                aniFactor = 0.0f;
                while (aniFactor < 1.0f) {
                	aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
                    Vector3 pos = trophyItems.transform.localPosition;
                    pos.x = -ITEMS_ANI_DIST_X * aniFactor;
                    trophyItems.transform.localPosition = pos;
                    yield return null;
                }
            }
			trophyItems.gameObject.SetActiveRecursively(false);
		}
		
		/*
		 * Animate in STARS AND LEVELBAR
		 */
		starCoinLevelbarItems.gameObject.SetActiveRecursively(true);
		levelBarGlow.gameObject.active = false;
		starCountText.text = "0";
        // Balance before this level. For example, a balance of 120 with 30 earned gives 90, which
        // the stats box shows before counting up.
        int coinOldBalance = gameCont.getPlayerAccountBalance() - coinsEarned;
	    // A reference wrapper whose value interruptableWait and the count-up loops set on a tap.
	    // Because it is shared, a single tap in any of those places makes every later stage jump
	    // to its final values.
	    Boolean countUpSkipped = new Boolean();
        coinCountText.text = "0";
        statsBox.setCoinCount(coinOldBalance);

        int currentXP = gameCont.getPlayerXP();
	    int currentPlayerLevel = gameCont.getPlayerLevel();
	    int xpForThisPlayerLevel = gameCont.getXPNeededForPlayerLevel(currentPlayerLevel);
	    int xpForNextPlayerLevel = gameCont.getXPNeededForPlayerLevel(currentPlayerLevel + 1);
	    // The level went up if the XP before this run was below the threshold of the current
	    // level. For example, with level 3 at 100 XP, current XP 130 and 50 gained, 80 < 100 means
	    // a level up. The animation covers one level step.
	    bool didLevelUp = ((currentXP - xpGained) < xpForThisPlayerLevel);
	    
		float xpPreviousLevelProgressFrom = 0.0f;
		float xpThisLevelProgressFrom;
		float xpThisLevelProgressTo;
		if (didLevelUp) {
			int xpForPreviousPlayerLevel = gameCont.getXPNeededForPlayerLevel(currentPlayerLevel - 1);
		    // With level 2 at 40 and level 3 at 100, prior XP 80 gives (80-40)/60 ≈ 0.67 of the
		    // old level. With level 4 at 200, the new level's target is (130-100)/100 = 0.3.
		    xpPreviousLevelProgressFrom = Mathf.InverseLerp(xpForPreviousPlayerLevel, xpForThisPlayerLevel, currentXP - xpGained);
		    xpThisLevelProgressFrom = 0.0f;
		    xpThisLevelProgressTo = Mathf.InverseLerp(xpForThisPlayerLevel, xpForNextPlayerLevel, currentXP);
            levelBarText.text = Globals.getLevelbarText(currentPlayerLevel - 1, xpPreviousLevelProgressFrom);
            levelBar.setBarFillSize(xpPreviousLevelProgressFrom);
            statsBox.setLevelbarSize(xpPreviousLevelProgressFrom);
            statsBox.setLevelbarText(levelBarText.text);
        }
		else {
		    // Without a level up, for example current 170 with 50 gained, the bar goes from
		    // (120-100)/100 = 0.2 to 0.7 within the current level.
		    xpThisLevelProgressFrom = Mathf.InverseLerp(xpForThisPlayerLevel, xpForNextPlayerLevel, currentXP - xpGained);
		    xpThisLevelProgressTo = Mathf.InverseLerp(xpForThisPlayerLevel, xpForNextPlayerLevel, currentXP);
		    levelBarText.text = Globals.getLevelbarText(currentPlayerLevel, xpThisLevelProgressFrom);
		    levelBar.setBarFillSize(xpThisLevelProgressFrom);
		    statsBox.setLevelbarSize(xpThisLevelProgressFrom);
		    statsBox.setLevelbarText(levelBarText.text);
		}

        /*
         * Start changing vals on test panel
         */
        statsBox.changeToView(StatsBox2DView.CoinsAndLevelbar);

		aniFactor = 0.0f;
        while (aniFactor < 1.0f) {
        	aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
            Vector3 pos = starCoinLevelbarItems.transform.localPosition;
            pos.x = ITEMS_ANI_DIST_X * (1.0f - aniFactor);
            starCoinLevelbarItems.transform.localPosition = pos;
            yield return null;
        }

        // A tap during this 1 s pause sets countUpSkipped, which skips both the star/coin and the
        // XP count-ups.
        yield return StartCoroutine(interruptableWait(1.0f, countUpSkipped));
        
        /*
         * Count up stars and coins
         */
		if (!countUpSkipped.value) {
		    if (starsPickedUp > 0 || coinsEarned > 0) {
			    // The duration depends on stars only, and the division is between whole numbers.
			    // 25 stars gives 2 s, 3 stars gives 0, clamped up to 0.5 s, and 50 stars gives 5,
			    // clamped down to 3 s. Coins use the same duration.
			    var countUpTime = Mathf.Clamp(starsPickedUp / STARS_COUNTUP_PER_SECOND, STARS_MIN_COUNTUP_TIME, STARS_MAX_COUNTUP_TIME);
			    // Rate of aniFactor per second. For example, 2 s gives 0.5 per second.
			    var countUpSpeed = 1.0f / countUpTime;
			    aniFactor = 0.0f;
			    int lastStarCount = 0;
			    int lastCoinCount = 0;
                while (aniFactor < 1.0f) {
	                /*
	                 * Allow skipping
	                 */
                    CustomTouch touch = Globals.getFirstTouch();
	                if (touch != null && touch.phase == TouchPhase.Ended) {
                        if (skipSound != null) audio.PlayOneShot(skipSound);
                        // Setting aniFactor to 1 lets this same pass write the final counts before
                        // the loop exits.
                        aniFactor = 1.0f;
		                countUpSkipped.value = true;
	                }
	                else {
                	    aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * countUpSpeed);
	                }
                    // Sound and text change only when the rounded count changes, so each increment
                    // plays one tick, not one per frame.
                    int newStarCount = Mathf.RoundToInt(starsPickedUp * aniFactor);
                    if (newStarCount != lastStarCount) {
                        if (starCountSound != null) audio.PlayOneShot(starCountSound);
                        starCountText.text = string.Empty + newStarCount;
                        lastStarCount = newStarCount;
                    }
                    int coinCount = Mathf.RoundToInt(coinsEarned * aniFactor);
                    if (coinCount != lastCoinCount) {
                        if (coinCountSound != null) audio.PlayOneShot(coinCountSound);
                        coinCountText.text = string.Empty + coinCount;
                        // The stats box shows the old balance plus the coins counted so far, and
                        // ends at the full new balance.
                        statsBox.setCoinCount(coinOldBalance + coinCount);
                        lastCoinCount = coinCount;
                    }
			        yield return null;
                }
            }
		}
		// The second 1 s pause is skipped once anything has been skipped.
		if (!countUpSkipped.value) yield return StartCoroutine(interruptableWait(1.0f, countUpSkipped));
		
		/*
		 * Count up XP and Levelbar
		 */
		if (!countUpSkipped.value && xpGained > 0) {
			if (didLevelUp) {
				aniFactor = 0.0f;
				// The level bar's own audio source plays while the bar fills and is stopped once
				// the loop ends.
				levelBar.audio.Play();
				while (aniFactor < 1.0f) {
					/*
					 * Allow skipping
					 */
					CustomTouch touch = Globals.getFirstTouch();
					if (touch != null && touch.phase == TouchPhase.Ended) {
	                    if (skipSound != null) audio.PlayOneShot(skipSound);
	                    aniFactor = 1.0f;
		                countUpSkipped.value = true;
	                }
	                else {
	                	aniFactor = Mathf.Clamp01(aniFactor + LEVEL_BAR_COUNT_SPEED * Time.deltaTime);
	                }
	                // First phase: fills from the old progress to full over up to 1 s, labelled
	                // with the previous level.
	                float barSize = Mathf.Lerp(xpPreviousLevelProgressFrom, 1.0f, aniFactor);
	                levelBar.setBarFillSize(barSize);
                    statsBox.setLevelbarSize(barSize);
	                levelBarText.text = Globals.getLevelbarText(currentPlayerLevel - 1, barSize);
                    statsBox.setLevelbarText(levelBarText.text);
					yield return null;
				}
				levelBar.audio.Stop();
	            // The glow and level-up sound appear only if the fill ran to its end without a
	            // tap.
	            if (!countUpSkipped.value) {
                	levelBarGlow.gameObject.active = true;
                	levelBarGlow.Play();
                	if (levelUpSound != null) audio.PlayOneShot(levelUpSound);
                    yield return StartCoroutine(interruptableWait(1.0f, countUpSkipped));
	            }
			}
			// Second phase: fills within the current level. After a level up it starts from 0.
			if (!countUpSkipped.value) {
				aniFactor = 0.0f;
				levelBar.audio.Play();
				while (aniFactor < 1.0f) {
                	CustomTouch touch = Globals.getFirstTouch();
					if (touch != null && touch.phase == TouchPhase.Ended) {
	                    if (skipSound != null) audio.PlayOneShot(skipSound);
	                    aniFactor = 1.0f;
		                countUpSkipped.value = true;
	                }
	                else {
	                	aniFactor = Mathf.Clamp01(aniFactor + LEVEL_BAR_COUNT_SPEED * Time.deltaTime);
	                }
	                float barSize = Mathf.Lerp(xpThisLevelProgressFrom, xpThisLevelProgressTo, aniFactor);
	                levelBar.setBarFillSize(barSize);
                    statsBox.setLevelbarSize(barSize);
    	            levelBarText.text = Globals.getLevelbarText(currentPlayerLevel, barSize);
	                statsBox.setLevelbarText(levelBarText.text);
					yield return null;
				}
				levelBar.audio.Stop();
			}
		}

		/*
		 * Rest assured that values are at the end values
		 */
        starCountText.text = string.Empty + starsPickedUp;
        coinCountText.text = string.Empty + coinsEarned;
        statsBox.setCoinCount(coinOldBalance + coinsEarned);
        levelBarText.text = Globals.getLevelbarText(currentPlayerLevel, xpThisLevelProgressTo);
        statsBox.setLevelbarText(levelBarText.text);
        levelBar.setBarFillSize(xpThisLevelProgressTo);
        statsBox.setLevelbarSize(xpThisLevelProgressTo);
        
        /*
         * Small wait right before sliding out again
         */
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(interruptableWait(2.0f, countUpSkipped));
		aniFactor = 0.0f;
        // Slides the panel out to -10, then hides it.
        while (aniFactor < 1.0f) {
        	aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
            Vector3 pos = starCoinLevelbarItems.transform.localPosition;
            pos.x = -ITEMS_ANI_DIST_X * aniFactor;
            starCoinLevelbarItems.transform.localPosition = pos;
            yield return null;
        }
        starCoinLevelbarItems.gameObject.SetActiveRecursively(false);

		/*
		 * POPUP: Bonus level unlocked
		 */
		bool hasGoneToMainMenu = false;
        if (didLevelUp) {
            // Looks up a bonus world for the new player level; a negative result means none is
            // unlocked.
            int bonusWorld = GameController.getInstance().getBonusWorldWithLevelWithUnlockLevel(currentPlayerLevel);
            if (bonusWorld >= 0) {
                /*
                 * POPUP: Bonus level unlocked
                 */
                if (popup == null) popup = (Instantiate(popupPrefab) as GameObject).GetComponent(typeof(PopupBehaviour)) as PopupBehaviour;
                // Both flags are cleared before show, otherwise a previous popup's result would
                // end the wait at once.
                popupClosedByOk = false;
                popupClosedByCancel = false;
                // The callback names are passed as strings together with this gameObject, which is
                // how popupOkCallback and popupCancelCallback get called.
                popup.show(Strings.Get(StringID.Popup_BonusLevelUnlocked_Header), Strings.Get(StringID.Popup_BonusLevelUnlocked_Text), true, Strings.Get(StringID.Popup_BonusLevelUnlocked_OkButton), true, gameObject, "popupOkCallback", "popupCancelCallback");
                while (!popupClosedByOk && !popupClosedByCancel) {
                    yield return null;
                }
                if (popupClosedByOk) {
                    // Started on the scene controller, so init's StopAllCoroutines on this
                    // behaviour does not stop it.
                    gameSceneCont.StartCoroutine(gameSceneCont.loadMainMenu(bonusWorld));
                    hasGoneToMainMenu = true;
                }
            }
        }

		/*
		 * POPUP: New items in shop
		 */
		if (!hasGoneToMainMenu && GameController.getInstance().mayShowNewItemsInShopPopup()) {
            bool showShopPopup = false;
            int[] frisbeePriceTiers = frisbeeData.getFrisbeePriceTiers();
            for (int i = 0; i < frisbeePriceTiers.Length; i++) {
                // A popup is needed when the balance crosses a price tier during this level,
                // meaning old < tier <= new. With tiers {100, 250}, old 90 plus 30 earned crosses
                // 100; old 120 plus 30 earned crosses nothing.
                if (coinOldBalance < frisbeePriceTiers[i] && coinOldBalance + coinsEarned >= frisbeePriceTiers[i]) {
                    showShopPopup = true;
                    break;
                }
            }
            if (showShopPopup) {
                // Records that the popup was shown before showing it, so GameController can limit
                // how often it appears.
                GameController.getInstance().didShowNewItemsInShopPopup();
                
                /*
                 * POPUP: New items in shop
                 */
                if (popup == null) popup = (Instantiate(popupPrefab) as GameObject).GetComponent(typeof(PopupBehaviour)) as PopupBehaviour;
                popupClosedByOk = false;
                popupClosedByCancel = false;
                popup.show(Strings.Get(StringID.Popup_NewShopItem_Header), Strings.Get(StringID.Popup_NewShopItem_Text), true, Strings.Get(StringID.Popup_NewShopItem_OkButton), true, gameObject, "popupOkCallback", "popupCancelCallback");
                while (!popupClosedByOk && !popupClosedByCancel) {
                    yield return null;
                }
                // Logs whether the player accepted the shop popup.
                Flurry.LogShopEvent(popupClosedByOk, true, "Popup");
                if (popupClosedByOk) {
                    gameSceneCont.StartCoroutine(gameSceneCont.loadMainMenuAndGoToShop());
                    hasGoneToMainMenu = true;
                }
            }
        }
        
		/*
		 * Animate in BUTTONS
		 */
		if (!hasGoneToMainMenu) {
            buttonItems.gameObject.SetActiveRecursively(true);
		    // Arranges the button layout before the buttons slide in, so they never appear in the
		    // wrong places.
		    updateNextLevelButton(forceHideNextButton);
		    aniFactor = 0.0f;
		    while (aniFactor < 1.0f) {
                aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * ITEMS_ANI_SPEED);
                Vector3 pos = buttonItems.transform.localPosition;
                pos.x = ITEMS_ANI_DIST_X * (1.0f - aniFactor);
                buttonItems.transform.localPosition = pos;
                yield return null;
            }

			// The text is chosen by count: a formatted text with the number for several trophies,
			// a fixed text for one.
			if (trophies.Count > 0) {
				string newsfeed = null;
				if (trophies.Count > 1) newsfeed = string.Format(Strings.Get(StringID.Facebook_MultipleTrophyUnlockedText), trophies.Count);
				else if (trophies.Count == 1) newsfeed = Strings.Get(StringID.Facebook_SingleTrophyUnlockedText);
				PPY.ShowPostNewsfeedDialog(newsfeed, string.Empty);
			}
	        
            // Started without waiting, so showLevelComplete finishes while the input loop keeps
            // running until a button is tapped or init stops it.
            StartCoroutine(handleInput());
		}
	}

	public virtual void popupOkCallback() {
	    popupClosedByOk = true;
	}

    public virtual void popupCancelCallback() {
	    popupClosedByCancel = true;
	}

	/// <summary>
	/// Delays the medal sound by 1 s to line up with the medal animation; with no clip set, it does
	/// nothing.
	/// </summary>
	private IEnumerator playMedalSound() {
		if (medalSound != null) {
			yield return new WaitForSeconds(1.0f);
			audio.PlayOneShot(medalSound);
		}
	}
	
	/// <summary>
	/// Grows linearly to 1 over the first 60 % of the animation, then wobbles around 1 for one full
	/// sine cycle, since 0.4 * 5π = 2π. The wobble is 5 % until 0.8, then 2.5 %. For example, 0.3 →
	/// 0.5, 0.7 → 1.05, 0.9 → 0.975, 1 → 1.
	/// </summary>
	private float bouncify(float f) {
	    if (f < 0.6f) return f / 0.6f;
	    return 1.0f + Mathf.Sin((f -0.6f) * 5 * Mathf.PI) * (f < 0.8f ? 0.05f : 0.025f);
	}
	
	/// <summary>
	/// Waits up to waitTime seconds but ends on any touch release, playing the skip sound. The flag
	/// is set only when one is passed; with the default null, the skip is not reported to the
	/// caller.
	/// </summary>
	private IEnumerator interruptableWait(float waitTime, Boolean didInterrupt = null) {
		var startTime = Time.time;
		while (Time.time < startTime + waitTime) {
			/*
			* Allow skipping
			*/
	        CustomTouch touch = Globals.getFirstTouch();
			if (touch != null && touch.phase == TouchPhase.Ended) {
                if (skipSound != null) audio.PlayOneShot(skipSound);
				if (didInterrupt != null) didInterrupt.value = true;
				break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Bounces the header up to its cached scale over about 1/3 s, at a speed of 3 per second.
	/// </summary>
	private IEnumerator showLevelCompleteHeader(string text) {
	    levelCompleteHeader.text = text;
	    levelCompleteHeader.gameObject.active = true;
	    var HEADER_ANI_SPEED = 3.0f;
		var aniFactor = 0.0f;
        while (aniFactor < 1.0f) {
            aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * HEADER_ANI_SPEED);
            levelCompleteHeader.transform.localScale = levelHeaderScale * bouncify(aniFactor);
            yield return null;
        }
	}
	
	/// <summary>
	/// Raises only the alpha from 0 to targetAlpha over 1 s. The color is re-read each frame so its
	/// RGB stays as set on the material.
	/// </summary>
	private IEnumerator animateFaderPlane(float targetAlpha) {
	    Color color = faderPlane.renderer.material.color;
	    color.a = 0;
	    faderPlane.renderer.material.color = color;
		faderPlane.gameObject.active = true;
		var FADERPLANE_ANI_SPEED = 1.0f;
		var aniFactor = 0.0f;
        while (aniFactor < 1.0f) {
            aniFactor = Mathf.Clamp01(aniFactor + Time.deltaTime * FADERPLANE_ANI_SPEED);
            float alpha = Mathf.Lerp(0, targetAlpha, aniFactor);
            color = faderPlane.renderer.material.color;
            color.a = alpha;
            faderPlane.renderer.material.color = color;
            yield return null;
        }
	}
	
	/// <summary>
	/// Polls the first touch each frame and raycasts on release against the button layer mask. The
	/// loop ends only once the hit object is one of the four buttons; hits on anything else keep it
	/// waiting.
	/// </summary>
	private IEnumerator handleInput() {
		GameObject tappedGameObject = null;

		while (true) {
	    	CustomTouch touch = Globals.getFirstTouch();
		    if (touch != null && touch.phase == TouchPhase.Ended) {
		        Ray ray = Camera.main.ScreenPointToRay(touch.position);
		        RaycastHit hitInfo = new RaycastHit();
		        if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, Globals.LEVELCOMPLETE_BUTTONS_LAYERMASK)) {
		            tappedGameObject = hitInfo.collider.gameObject;
		        }
	        }
	        if (tappedGameObject == mainMenuButton.gameObject || tappedGameObject == retryButton.gameObject 
	                || tappedGameObject == nextLevelButton.gameObject || tappedGameObject == shopButton) 
	            break;
	        yield return null;
        }

	    if (buttonSound != null) this.audio.PlayOneShot(buttonSound);
		if (tappedGameObject == mainMenuButton.gameObject)  {
		    // In a bonus world, the main-menu load runs as a coroutine on the scene controller
		    // with 0 as its argument; otherwise the plain method is called.
		    if (GameController.getInstance().isCurrentWorldABonusWorld()) gameSceneCont.StartCoroutine(gameSceneCont.loadMainMenu(0));
		    else gameSceneCont.loadMainMenu();
		}
		else if (tappedGameObject == retryButton.gameObject)  {
			gameSceneCont.reloadLevel();
        }
		else if (tappedGameObject == nextLevelButton.gameObject)  {
			gameSceneCont.nextLevelButtonTapped();
        } else if (tappedGameObject == shopButton)  {
            Flurry.LogShopEvent(true, false, "LevelComplete");
            gameSceneCont.StartCoroutine(gameSceneCont.loadMainMenuAndGoToShop());
        }
	}

	/// <summary>
	/// Hides the next button when forced, or when this is not the last level of the world and the
	/// next level is still locked. The remaining two buttons then sit at the center ∓ half the
	/// left-to-center gap. For example, left -4 and center 0 give -2 and +2.
	/// </summary>
	private void updateNextLevelButton(bool forceHideNextButton) {
		if (forceHideNextButton || (!GameController.getInstance().isCurrentLevelLastInWorld() && !GameController.getInstance().isNextLevelUnlocked())) {
		    nextLevelButton.gameObject.active = false;
		    float x;
		    x = centerButtonPosX - (centerButtonPosX - leftButtonPosX) * 0.5f;
		    Vector3 pos = mainMenuButton.localPosition;
		    pos.x = x;
		    mainMenuButton.localPosition = pos;
		    x = centerButtonPosX + (centerButtonPosX - leftButtonPosX) * 0.5f;
		    pos = retryButton.localPosition;
		    pos.x = x;
		    retryButton.localPosition = pos;
		}
		else {
			nextLevelButton.gameObject.active = true;
		    float x;
		    x = leftButtonPosX;
		    Vector3 pos = mainMenuButton.localPosition;
		    pos.x = x;
		    mainMenuButton.localPosition = pos;
		    x = centerButtonPosX;
		    pos = retryButton.localPosition;
		    pos.x = x;
		    retryButton.localPosition = pos;
		}
	}
}
