using UnityEngine;

/// <summary>
/// Displays/animates a top banner. Use xDec to modify GUITexture size (use setActive to make sure
/// the gameobject is not visible when it's not supposed to be) and latest.
/// </summary>
[System.Serializable]
public class TopBannerBehaviour : MonoBehaviour {
    public GUITexture tapJoyBanner;
    public Vector2 tapJoyBannerSize; // set the valid tap joy width and height in this size to make sure it's properly detected (use xDec, or assign in inspector)

    private float aniFactor;
    private bool shouldBeHidden;
	
	public virtual void Awake() {
        if(Globals.getScreenType() == ScreenType.IPhone640x960) {
            // Both high-resolution screen types use twice the hit-test size given at base
            // resolution.
            tapJoyBannerSize *= 2;
        } else if(Globals.getScreenType() == ScreenType.IPad768x1024) {
            tapJoyBannerSize *= 2;
        } // end if

        aniFactor = 1;
        shouldBeHidden = true; // start hidden until show() is called
        setActive(false);
        // Starts at the fully-out position matching aniFactor 1, so the first show() slides in
        // from there.
        transform.position = new Vector3(transform.position.x, 0.2f, transform.position.z);
	}

    public virtual void Update() {
        if(shouldBeHidden) {
            if(aniFactor < 1.0f) {
                aniFactor = Mathf.Clamp01(aniFactor + 4.0f * Time.deltaTime);
                // Same ease as the stats boxes: 0 is on screen and 1 is fully out at y 0.2; the
                // banner is deactivated only once fully out.
                float y = 0.2f * (1.0f - Mathf.Cos(aniFactor * Mathf.PI * 0.5f));
			    transform.position = new Vector3(transform.position.x, y, transform.position.z);
                if(aniFactor == 1.0f) {
                    setActive(false);
                }
            } // end if
        } else {
            if(aniFactor > 0) {
                aniFactor = Mathf.Clamp01(aniFactor - 4.0f * Time.deltaTime);
                float y = 0.2f * (1.0f - Mathf.Cos(aniFactor * Mathf.PI * 0.5f));
			    transform.position = new Vector3(transform.position.x, y, transform.position.z);
            }
        } // end if
    }

    public virtual void show() {
        if(shouldBeHidden) {
            shouldBeHidden = false;
            setActive(true);
        } // end if
    }

    private void setActive(bool active) {
        if(tapJoyBanner != null) {
            tapJoyBanner.gameObject.active = active;
        } // end if
    }

    public virtual void hide() {
        shouldBeHidden = true;
    }

    /// <summary>
    /// Performs a hit test on the TapJoy banner and returns true if the touch was a hit.
    /// </summary>
    /// <returns><c>true</c>, if banner was hit, <c>false</c> otherwise.</returns>
    /// <param name="pos">Pos.</param>
    public virtual bool tapJoyHitTest(Vector2 pos) {
        if(tapJoyBanner != null && tapJoyBanner.gameObject.active) {
            Rect r = tapJoyBanner.GetScreenRect();
            // The hit area is kept at the top edge of the screen rect and sized to
            // tapJoyBannerSize rather than to the texture's own rect.
            r.y += (r.height - tapJoyBannerSize.y); // height() is valid the hight the image is supposed to have
            r.width = tapJoyBannerSize.x;
            r.height = tapJoyBannerSize.y;
            return r.Contains(pos);
        } else {
            return false;
        }
    }
}
