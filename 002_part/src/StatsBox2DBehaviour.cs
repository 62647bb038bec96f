/*
 * A corner HUD box shows either a star count or a coin count with a level bar. Hiding and
 * switching views use one slide animation driven by aniFactor: 0 means resting at y 0, and 1 means
 * raised by ANI_OFFSET_Y. Update moves aniFactor toward 1 while hidden or while a view change is
 * pending, and swaps the active view or deactivates everything at exactly 1. When nothing is
 * pending it slides back toward 0. Awake scales the widths before init, and init must run before
 * the setters and show.
 */
using UnityEngine;

/// <summary>
/// Stats box2 D behaviour.
/// This class implements the behaviour of the stats boxes displayed in the upper-left and -right
/// corners of the level scenes.
/// </summary>
[System.Serializable]
public class StatsBox2DBehaviour : MonoBehaviour {
    /// <summary>
    /// Units of aniFactor per second, so a full slide takes 0.25 s.
    /// </summary>
    public const float ANI_SPEED = 4.0f;
    /// <summary>
    /// With y = ANI_OFFSET_Y·(1−cos(aniFactor·π/2)), aniFactor 0.5 gives about 0.059 and aniFactor
    /// 1 gives 0.2, an ease-in curve.
    /// </summary>
    public const float ANI_OFFSET_Y = 0.2f;

    public float distanceFromCamera;
    public GUITexture background;
    public float backgroundBoxWidth; // use xDec file to change this value in Unity
    public GameObject starsView;
    public GUIText starCount;
    public GUITexture starIcon;
    public GameObject coinsAndLevelbarView;
    public GUIText coinCount;
    public GUITexture coinIcon;
    public GUITexture levelBarFill;
    public GUIText levelBarText;
	public float levelBarFillBorderWidth;
    public float iconAndTextSpacing = 5;

    /// <summary>
    /// Full-bar width, read once in the first init. A later init would otherwise read a width that
    /// setLevelBarWidth had already shrunk.
    /// </summary>
    private float levelBarFillInitialWidth;
    private bool hasSetInitialWidth = false;
    private StatsBox2DView currentView;
    private StatsBox2DView targetView;
    private float aniFactor;
    private bool hidden;
	
	public virtual void Awake() {
        backgroundBoxWidth *= Globals.getWidthMultiplier();
        iconAndTextSpacing *= Globals.getWidthMultiplier();
	}

    public virtual void init(StatsBox2DView view, bool initiallyHidden) {
        // Get initial values which are guaranteed to be unchanged (otherwise, multiple calls to init() would result
        // in the elements to be distorted)
        if(!hasSetInitialWidth) {
            levelBarFillInitialWidth = levelBarFill.pixelInset.width;
            hasSetInitialWidth = true;
        }
        currentView = view;
        targetView = currentView;
        // aniFactor starts at 1, so Update sees the box as fully slid out and does not animate.
        // The transform stays where it is until aniFactor changes.
        if(initiallyHidden) {
            aniFactor = 1.0f;
            hidden = true;
            background.gameObject.active = false;
            starsView.SetActiveRecursively(false);
            coinsAndLevelbarView.SetActiveRecursively(false);
        } else {
            aniFactor = 0;
            hidden = false;
            background.gameObject.active = true;
            starsView.SetActiveRecursively(currentView == StatsBox2DView.Stars);
            coinsAndLevelbarView.SetActiveRecursively(currentView == StatsBox2DView.CoinsAndLevelbar);
        } // end if
        // Resets the counters to zero, disables the bar fill, and clears the bar text.
        setStarCount(0);
        setCoinCount(0);
        setLevelBarWidth(0);
        levelBarText.text = string.Empty;
    }

    public virtual void changeToView(StatsBox2DView view) {
        targetView = view;
    }

    public virtual void setStarCount(int count) {
        starCount.text = "" + count;
        // in left side, make sure the numbers that are displayed on the left are always left of the star icon, and vice versa
        float xPosAdjust = background.pixelInset.x + backgroundBoxWidth * 0.5f;
        // Centres text, spacing and icon as one group on the box centre c. With text width 30,
        // spacing 5 and icon 20 the group spans c−27.5 to c+27.5. The text offset becomes
        // c−27.5+30 = c+2.5, which is the group's left edge plus the text width.
        float iconLeftPos = xPosAdjust - (starCount.GetScreenRect().width + iconAndTextSpacing + starIcon.pixelInset.width) * 0.5f + starCount.GetScreenRect().width;
        starCount.pixelOffset = new Vector2(iconLeftPos, starCount.pixelOffset.y);
        Rect iconInset = starIcon.pixelInset;
        // The icon's left edge is the group's right edge minus the icon width: c+27.5−20 = c+7.5,
        // exactly iconAndTextSpacing past the text offset.
        iconInset.x = xPosAdjust + ((starCount.GetScreenRect().width + iconAndTextSpacing + starIcon.pixelInset.width) * 0.5f) - starIcon.pixelInset.width;
        starIcon.pixelInset = iconInset;
    }

    public virtual void setCoinCount(int count) {
        coinCount.text = "" + count;
        // Adjust positions in case the new count text requires more space. The same dynamic like in setStarCount() applies.
        float xPosAdjust = background.pixelInset.x + backgroundBoxWidth * 0.5f;
        float iconLeftPos = xPosAdjust - (coinCount.GetScreenRect().width + iconAndTextSpacing + coinIcon.pixelInset.width) * 0.5f + coinCount.GetScreenRect().width;
        coinCount.pixelOffset = new Vector2(iconLeftPos, coinCount.pixelOffset.y);
        Rect iconInset = coinIcon.pixelInset;
        iconInset.x = xPosAdjust + ((coinCount.GetScreenRect().width + iconAndTextSpacing + coinIcon.pixelInset.width) * 0.5f) - coinIcon.pixelInset.width;
        coinIcon.pixelInset = iconInset;
    }

    public virtual void setLevelbarSize(float progress) {
        setLevelBarWidth(progress);
    }
	
	private void setLevelBarWidth(float progress) {
		// Exactly 0 hides the fill instead of drawing the minimum width.
		if(progress == 0) {
			levelBarFill.enabled = false;
		} else {
			levelBarFill.enabled = true;
            // With initial width 100 and border 4, progress 0.05 gives 5, clamped up to 8 so both
            // borders fit. Progress 1.5 gives 150, clamped down to 100. Negative progress also
            // yields 8.
            float width = Mathf.Clamp(levelBarFillInitialWidth * progress, levelBarFillBorderWidth * 2, levelBarFillInitialWidth);
            Rect r = levelBarFill.pixelInset;
            r.width = width;
            levelBarFill.pixelInset = r;
		}
	}

    public virtual void setLevelbarText(string text) {
        levelBarText.text = text;
    }

    public virtual void show() {
        // Only reactivates the current view's objects. The slide back in happens in Update as
        // aniFactor falls toward 0.
        if(hidden) {
            hidden = false;
            background.gameObject.active = true;
            coinsAndLevelbarView.SetActiveRecursively(currentView == StatsBox2DView.CoinsAndLevelbar);
            starsView.SetActiveRecursively(currentView == StatsBox2DView.Stars);
        } // end if
    }

    public virtual void hide() {
        // Only sets the flag. Update slides the box out and deactivates its objects once aniFactor
        // reaches 1.
        hidden = true;
    }

    public virtual void Update() {
        float oldAniFactor = aniFactor;
        if(hidden) {
            if(aniFactor < 1.0f) {
                aniFactor = Mathf.Clamp01(aniFactor + ANI_SPEED * Time.deltaTime);
                // Clamp01 makes aniFactor land exactly on 1.0, so this equality check is reached.
                if(aniFactor == 1.0f) {
                    background.gameObject.active = false;
                    starsView.SetActiveRecursively(false);
                    coinsAndLevelbarView.SetActiveRecursively(false);
                }
            } // end if
        } else {
            // A view change slides out, swaps the active view at 1, and then the branch below
            // slides back in on later frames.
            if(currentView != targetView) {
                aniFactor = Mathf.Clamp01(aniFactor + ANI_SPEED * Time.deltaTime);
                if(aniFactor == 1.0f) {
                    currentView = targetView;
                    coinsAndLevelbarView.SetActiveRecursively(currentView == StatsBox2DView.CoinsAndLevelbar);
                    starsView.SetActiveRecursively(currentView == StatsBox2DView.Stars);
                }
            } else {
                if(aniFactor > 0) {
                    aniFactor = Mathf.Clamp01(aniFactor - ANI_SPEED * Time.deltaTime);
                }
            }
        } // end if
        // The transform is written only when aniFactor moved, so a box at rest is left untouched.
        if(aniFactor != oldAniFactor) {
            float y = ANI_OFFSET_Y * (1.0f - Mathf.Cos(aniFactor * Mathf.PI * 0.5f));
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
        } // end if
    }
}
