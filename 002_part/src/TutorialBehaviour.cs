/*
 * Runs a paged tutorial: show stores a listener, enables the component and opens page 0, then
 * Update changes pages when a touch ends, and on the last page lets the player pick the tap or
 * tilt control scheme. Tapping the scheme that is already active calls exit, which sends
 * tutorialDidHide to the listener, hides every child and disables the component. init sets
 * currentScreen to -1, which makes Update ignore touches until show opens a page. While the
 * control panel is visible, a sine wave pulses its background alpha and bobs the active button.
 */
using UnityEngine;

public class TutorialBehaviour : MonoBehaviour {

	public GameObject[] screens;
	public GUITexture backButton, nextButton, background;
	public GUITexture controlsButtonTap, controlsButtonTilt;
	public GUITexture controlsBackground;

	private const float CONTROL_ANI_SPEED = 8f;
	/// <summary>
	/// The back button's hit test is enlarged by these factors on x and y, and is checked at both
	/// the start and the end of the touch.
	/// </summary>
	private const float SMALL_BUTTON_HITBOX_SCALE_X = 4f;
	private const float SMALL_BUTTON_HITBOX_SCALE_Y = 2f;
	
	// Private members

	private int currentScreen;
	/// <summary>
	/// Phase of the pulse sine; it grows by 8 per second while the control panel shows, so one full
	/// cycle takes about 0.79 s.
	/// </summary>
	private float controlAni;
	/// <summary>
	/// The control button matching the current scheme; set by updateControlButtons, and read by
	/// Update both to animate it and to decide whether a tap exits or toggles.
	/// </summary>
	private GUITexture activeControlButton;
	private Vector2 touchStartPos;
	private GameObject listener;
	
	public virtual void init() {
		Globals.setChildrenActiveRecursively(transform, false);
		controlAni = 0;
		listener = null;
		currentScreen = -1;
	}
	
	private void setScreen(int index) {
		if(index < 0 || index >= screens.Length) Debug.LogError( "index out of bounds: " + index );
		
		if(currentScreen >= 0 && screens[currentScreen] != null) screens[currentScreen].SetActiveRecursively(false);
		currentScreen = index;
		if(screens[currentScreen] != null) screens[currentScreen].SetActiveRecursively(true);
		
		bool lastScreen = currentScreen == (screens.Length-1);
		
		// Back appears on every page after the first; the last page swaps the next button for the
		// two scheme buttons and their background.
		backButton.gameObject.active = currentScreen > 0;
		nextButton.gameObject.active = !lastScreen;
		
		controlsButtonTap.gameObject.active = lastScreen;
		controlsButtonTilt.gameObject.active = lastScreen;
		controlsBackground.gameObject.active = lastScreen;
		
		if(lastScreen) updateControlButtons();
	}

	public virtual void Update() {
		// Once a page is showing, a tap anywhere other than the back button advances, since the
		// next branch makes no hit test on the next button. Before show, touches are ignored.
		CustomTouch circumpsectTouch = Globals.getFirstTouch();
		if(circumpsectTouch != null && currentScreen >= 0) {
			if(circumpsectTouch.phase == TouchPhase.Began) {
				touchStartPos = circumpsectTouch.position;
			}
			else if(circumpsectTouch.phase == TouchPhase.Ended) {
				// Back counts only if both the touch start and end land inside its enlarged box.
				if(currentScreen > 0 && tappedButton( backButton, touchStartPos, circumpsectTouch.position, SMALL_BUTTON_HITBOX_SCALE_X, SMALL_BUTTON_HITBOX_SCALE_Y )) {
					audio.Play();
					setScreen(currentScreen - 1);
				}
				else if(currentScreen < screens.Length-1) {
					audio.Play();
					setScreen(currentScreen + 1);
				}
				else if(controlsButtonTap.HitTest( touchStartPos ) && controlsButtonTap.HitTest( circumpsectTouch.position )) {
					if(activeControlButton == controlsButtonTap) {
						audio.Play();
						exit();
					}
					else {
						audio.Play();
						GameController.getInstance().toggleControlScheme();	
						updateControlButtons();
					}
				}
				else if(controlsButtonTilt.HitTest( touchStartPos ) && controlsButtonTilt.HitTest( circumpsectTouch.position )) {
					if(activeControlButton == controlsButtonTilt) {
						audio.Play();
						exit();
					}
					else {
						audio.Play();
						GameController.getInstance().toggleControlScheme();	
						updateControlButtons();
					}
				}
			}
		}
		
		// Alpha is 0.5 plus sin times 0.2, so it swings between 0.3 and 0.7; the active button's
		// local y swings between 0.49 and 0.51.
		if(controlsBackground.gameObject.active) {
			controlAni += CONTROL_ANI_SPEED * Time.deltaTime;
			float val = 0.5f + Mathf.Sin(controlAni) * 0.2f;
			Color c = controlsBackground.color;
			c.a = val;
			controlsBackground.color = c;
			
			float y = 0.5f + Mathf.Sin(controlAni) * 0.01f;
			Vector3 lpos = activeControlButton.transform.localPosition;
			lpos.y = y;
			activeControlButton.transform.localPosition = lpos;
		}
	}

	/// <summary>
	/// Returns true only if the button is active and both positions pass the enlarged hit test; an
	/// inactive button skips both tests.
	/// </summary>
	bool tappedButton(GUITexture button, Vector2 touchStartPos, Vector2 touchEndPos, float scaleX, float scaleY) {
		bool success = button.gameObject.active;
		
		if(success) success = Globals.EnlargedHitTest( button, touchStartPos, scaleX, scaleY );
		if(success) success = Globals.EnlargedHitTest( button, touchEndPos, scaleX, scaleY );
		
		return success;
	}

	/// <summary>
	/// Selects the button for the current scheme, puts the other button back at the 0.5 rest height
	/// the bob moves around, and centres the background's pixel inset on the selected button.
	/// Example: button inset x 100 and width 64 with background width 128 gives 100 + 32 - 64 = 68.
	/// </summary>
	private void updateControlButtons() {
		if(GameController.getInstance().getControlScheme() == ControlScheme.Tap) {
			activeControlButton = controlsButtonTap;
			
			float vp = 0.5f;
			Vector3 lpos = controlsButtonTilt.transform.localPosition;
			lpos.y = vp;
			controlsButtonTilt.transform.localPosition = lpos;
			
			float x = controlsButtonTap.pixelInset.x + 
				controlsButtonTap.pixelInset.width * 0.5f - 
				controlsBackground.pixelInset.width * 0.5f;
			Rect r = controlsBackground.pixelInset;
			r.x = x;
			controlsBackground.pixelInset = r;
		}
		else {
			activeControlButton = controlsButtonTilt;
			
			float vp = 0.5f;
			Vector3 lpos = controlsButtonTap.transform.localPosition;
			lpos.y = vp;
			controlsButtonTap.transform.localPosition = lpos;
			
			float x = controlsButtonTilt.pixelInset.x + 
				controlsButtonTilt.pixelInset.width * 0.5f - 
					controlsBackground.pixelInset.width * 0.5f;
			Rect r = controlsBackground.pixelInset;
			r.x = x;
			controlsBackground.pixelInset = r;
		}
	}

	public virtual void show(GameObject listener) {
		this.listener = listener;
		// exit disabled this component, so a second show turns Update back on.
		enabled = true;

		background.gameObject.active = true;

		setScreen(0);
	}
	
	/// <summary>
	/// listener is set only by show, and exit is reached only from Update once a page is open.
	/// </summary>
	private void exit() {
		listener.SendMessage("tutorialDidHide");
		Globals.setChildrenActiveRecursively(transform, false);
		enabled = false;
	}
}
