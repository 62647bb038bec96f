using UnityEngine;

/// <summary>
/// Popup behaviour.
/// Displays a popup that was designed according to the guidelines.
/// Settings (like flicking messages etc.) have to be make before calling show();
/// This class respects the display/rect ratio so there shouldn't be need to consider
/// the display size.
/// </summary>
[System.Serializable]
public class PopupBehaviour : MonoBehaviour {
    public GameObject background;
    public GameObject backgroundLeft;
    public GameObject backgroundRight;
    public GameObject backgroundOverlay;
    public GUIText headerText;
    public GUIText mainText;
    public GUITexture okButton;
    public GUITexture okLargeButton;
    public GUIText okLargeButtonText;
    public GUITexture cancelButton;
	public float mainTextWrapWidth = 100;
    /// <summary>
    /// okLargeButtonWidth is scaled in Awake() like the wrap width, so the inspector value is given
    /// at the base screen size.
    /// </summary>
    public float okLargeButtonWidth; // has to be set in inspector, because the asset we used doesn't have even dimensions - this introduces a small error which can be seen if we just multiply all values by the width multiplier (see Awake()).
    public float cancelOkSpacingX;

    private bool visible;
    private Vector2 touchStartPos;
    private GameObject listener;
    private string okCallbackName;
    private string cancelCallbackName;
    private bool listenForBackButtonEvents;

    public virtual void Awake() {
        Globals.setChildrenActiveRecursively(transform, false);
        visible = false;
		// Converts the wrap width from base-screen units to the current screen by the same
		// multiplier as the other widths.
		mainTextWrapWidth *= Globals.getWidthMultiplier();
        okLargeButtonWidth *= Globals.getWidthMultiplier();
	}
    
    /// <summary>
    /// Enables the listener of back button events.
    /// </summary>
    public virtual void startListeningForBackEvents() {
        listenForBackButtonEvents = true;
    }

	public virtual void Update () {
        if(visible) {
            // Back is ignored until one frame after show(), so the key press that opened the popup
            // cannot close it at once.
            if(Input.GetKeyDown(KeyCode.Escape) && listenForBackButtonEvents) {
                // Special requirement: when no okbutton is displayed (i.e. it's not clear how to get out of the popup),
                // the caller is notified that the popup should be killed (cancelCallback called), instead of just hiding it.
                if(cancelButton.gameObject.active || !(okButton.gameObject.active || okLargeButton.gameObject.active)) {
                    // Cancel takes priority, and with neither button back acts as cancel; with no
                    // cancel button but an OK button, back acts as OK.
                    hide();
                    if(listener != null && cancelCallbackName != null && cancelCallbackName.Length > 0) {
                        listener.SendMessage(cancelCallbackName);
                    }
                } else if(okButton.gameObject.active || okLargeButton.gameObject.active) {
                    hide();
                    if(listener != null && okCallbackName != null && okCallbackName.Length > 0) {
                        listener.SendMessage(okCallbackName);
                    } // end if
                } // end if
            } // end if

            // Other touch events.
            CustomTouch touch = Globals.getFirstTouch();
            if(touch != null) {
                if(touch.phase == TouchPhase.Began) {
                    touchStartPos = touch.position;
                } else if(touch.phase == TouchPhase.Ended) {
                    // Both the start and the end of the touch must lie on the same button, so a
                    // slide from one button onto another fires nothing.
                    if((okButton.gameObject.active && okButton.HitTest(touchStartPos) && okButton.HitTest(touch.position)) ||
                       (okLargeButton.gameObject.active && okLargeButton.HitTest(touchStartPos) && okLargeButton.HitTest(touch.position))) {
                        hide();
                        if(listener != null && okCallbackName != null && okCallbackName.Length > 0) {
                            listener.SendMessage(okCallbackName);
                        } // end if
                    } else if(cancelButton.gameObject.active && cancelButton.HitTest(touchStartPos) && cancelButton.HitTest(touch.position)) {
                        hide();
                        if(listener != null && cancelCallbackName != null && cancelCallbackName.Length > 0) {
                            listener.SendMessage(cancelCallbackName);
                        } // end if
                    } // end if
                } // end if
            } // end if
        } // end if
	}

	/// <summary>
    /// Show the specified header, text, showOkButton, okButtonText and showCancelButton.
    /// </summary>
    /// <param name='header'>
    /// Header. To hide the header, set to null.
    /// </param>
    /// <param name='text'>
    /// Text of the message.
    /// </param>
    /// <param name='showOkButton'>
    /// Show ok button.
    /// </param>
    /// <param name='okButtonText'>
    /// Ok button text (only for large ok buttons). If this parameter is null, a small ok button will be displayed.
    /// </param>
    /// <param name='showCancelButton'>
    /// Show cancel button. The "X" in the upper-right corner.
    /// </param>
    /// <param name='listener'>
    /// Listener.
    /// </param>
    /// <param name='okCallbackName'>
    /// Ok callback name.
    /// </param>
    /// <param name='cancelCallbackName'>
    /// Cancel callback name.
    /// </param>
    public virtual void show(string header, string text, bool showOkButton, string okButtonText, bool showCancelButton,
                              GameObject listener, string okCallbackName, string cancelCallbackName) {
        // Reset on every show(), including a show() while the popup is already visible, then
        // re-enabled after one frame.
        listenForBackButtonEvents = false;
        Invoke("startListeningForBackEvents", Time.deltaTime);
        if(!visible) {
            visible = true;
            background.gameObject.active = true;
            backgroundLeft.gameObject.active = true;
            backgroundRight.gameObject.active = true;
            backgroundOverlay.gameObject.active = true;
            headerText.gameObject.active = true;
            mainText.gameObject.active = true;
        } // end if
        cancelButton.gameObject.active = showCancelButton;
        // A non-empty okButtonText selects the large button; null or "" falls back to the small
        // one.
        bool useLargeButton = showOkButton && okButtonText != null && okButtonText.Length > 0;
		okButton.gameObject.active = showOkButton && !useLargeButton;
        okLargeButton.gameObject.active = showOkButton && useLargeButton;
        okLargeButtonText.gameObject.active = showOkButton && useLargeButton;
        if(useLargeButton) {
            okLargeButtonText.text = okButtonText;
            if(cancelButton.gameObject.active) {
                // In this case we need to move the cancel button a bit to the left...
                cancelButton.transform.position = new Vector3(0.195f, cancelButton.transform.position.y, cancelButton.transform.position.z); 
            } // end if
        } // end if
        // Reposition buttons when necessary.
        if(okButton.gameObject.active) {
            // Positions are viewport fractions: OK and cancel side by side at 0.3 and 0.7, or a
            // lone button centred at 0.5.
            if(cancelButton.gameObject.active) {
                cancelButton.transform.position = new Vector3(0.7f, cancelButton.transform.position.y, cancelButton.transform.position.z); 
                okButton.transform.position = new Vector3(0.3f, okButton.transform.position.y, okButton.transform.position.z); 
            } else {
                okButton.transform.position = new Vector3(0.5f, okButton.transform.position.y, okButton.transform.position.z); 
            } // end if
        } else if(cancelButton.gameObject.active && !okLargeButton.gameObject.active) {
            cancelButton.transform.position = new Vector3(0.5f, cancelButton.transform.position.y, cancelButton.transform.position.z); 
        } // end if

        headerText.text = header;
        mainText.text = text;
        // Text is wrapped before the lines are counted, so the vertical offset includes the
        // inserted line breaks.
        Globals.wrapGuiText(mainText, mainTextWrapWidth);
        string[] lines = mainText.text.Split('\n');
        // Move the main text up or down depeding on the number of lines it contains...
        mainText.transform.position = new Vector3(mainText.transform.position.x, 0.45f + lines.Length * 0.05f, mainText.transform.position.z);
        // ...but move it at most to 0.65! (This avoids overlays.)
        if(mainText.transform.position.y > 0.65f) {
            mainText.transform.position = new Vector3(mainText.transform.position.x, 0.65f, mainText.transform.position.z);
        } // end if

        // Listener and callback names are replaced on each call, so only the latest caller is
        // notified.
        this.listener = listener;
        this.cancelCallbackName = cancelCallbackName;
        this.okCallbackName = okCallbackName;
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    private void hide() {
        if(visible) {
            Globals.setChildrenActiveRecursively(transform, false);
            visible = false;
        } // end if
    }
}
