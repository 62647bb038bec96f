using UnityEngine;
using System.Collections;

/** A simple menu with a play, help and back button */
[System.Serializable]
public class MainMenuBehaviour : MenuBehaviour {

	/** Sound to play when the popup opens and closes */
	public AudioClip popupOpenCloseSound;

	protected MenuCameraBehaviour camBehaviour;

	/// <summary>
	/// Polled by the popup coroutines and cleared by the name-based callbacks popupDidClose and
	/// popupExitPressed.
	/// </summary>
	private bool isShowingPopup = false;
	
	public Collider papayaCollider;
	public Collider freeCoinsCollider;
	
	public override void Start() {
		base.Start();
		
		camBehaviour = Camera.main.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;
	}

	public override void cameraDidMoveToMenu() {
		base.cameraDidMoveToMenu();
		
		// Chartboost ads may show on the main menu. The level select menu turns them off again.
		Chartboost.setAllowShow(true);
		
		StartCoroutine(checkForWelcomeMessageAndDailyReward());
	}
	
	public override bool needsGenericButton(GenericMenuButton button) {
		if (button == GenericMenuButton.Exit) {
			return true;
		} else {
			return base.needsGenericButton(button);
		}
	}

	public override bool onGenericButtonTapped(GenericMenuButton button) {
		if (button == GenericMenuButton.Exit) {
			StartCoroutine(showExitPopup());
			return true;
		} else {
			return base.onGenericButtonTapped(button);
		}
	}
	
	/** Called when the exit button is pressed */
	public virtual void popupExitPressed() {
		isShowingPopup = false;
		Application.Quit();
	}

	private IEnumerator showExitPopup() {
		isShowingPopup = true;

		// Show the popup		
		camBehaviour.enterPopupState();
		// The popup calls back by method name on this gameObject, so renaming popupExitPressed or
		// popupDidClose breaks closing.
		camBehaviour.getPopup().show(Strings.Get(StringID.EXIT_POPUP_HEADER), Strings.Get(StringID.EXIT_POPUP_TEXT), true, Strings.Get(StringID.EXIT_POPUP_BUTTON), true,
			gameObject, "popupExitPressed", "popupDidClose");
		
		// Wait for the popup to close
		while (isShowingPopup) {
			// Waits frame by frame until a callback clears the flag, then plays the sound and
			// leaves popup state.
			yield return null;
		}
		
		if (popupOpenCloseSound != null && audio != null)
			audio.PlayOneShot(popupOpenCloseSound);
					
		camBehaviour.exitPopupState();
	}
	
	/** Check for welcome message */
	private IEnumerator checkForWelcomeMessageAndDailyReward() {
		// Welcome
		if (GameController.getInstance().shouldShowWelcomeMessage()) {
			// The welcome popup must close before the daily reward popup opens, because both share
			// isShowingPopup.
			yield return StartCoroutine(showPopup(Strings.Get(StringID.WELCOME_POPUP_HEADER), Strings.Get(StringID.WELCOME_POPUP_TEXT)));
				
			// Mark it as shown
			GameController.getInstance().didShowWelcomeMessage();
		}
		
		// Show a daily reward popup
		int newDailyRewardCoins = GameController.getInstance().awardDailyRewardCoins();
		if (newDailyRewardCoins > 0) {
			yield return StartCoroutine(showPopup(Strings.Get(StringID.DAILY_POPUP_HEADER), 
				string.Format(Strings.Get(StringID.DAILY_POPUP_TEXT), newDailyRewardCoins)));
			
			// Update the number of coins in the stats box
			camBehaviour.updateStatsBox();
		}
	}
	
	/** Show a popup with the specified header and text */
	private IEnumerator showPopup(string header, string text) {
		isShowingPopup = true;
				
		camBehaviour.enterPopupState();
		
		// "Close" button, no exit visible button
		camBehaviour.getPopup().show(header, text, true, Strings.Get(StringID.POPUP_BUTTON_CLOSE), false,
			gameObject, "popupDidClose", null);
		
		// Wait for the popup to close
		while (isShowingPopup) {
			yield return null;
		}
		
		if (popupOpenCloseSound != null && audio != null)
			audio.PlayOneShot(popupOpenCloseSound);
					
		camBehaviour.exitPopupState();
	}
	
	public virtual IEnumerator onPapayaCallback(string header, string text) {
		isShowingPopup = true;
				
		camBehaviour.enterPopupState();
		
		// "Close" button, no exit visible button
		camBehaviour.getPopup().show(header, text, true, Strings.Get(StringID.POPUP_BUTTON_CLOSE), false,
			gameObject, "popupDidClose", null);
		
		// Wait for the popup to close
		while (isShowingPopup) {
			yield return null;
		}
		
		if (popupOpenCloseSound != null && audio != null)
			audio.PlayOneShot(popupOpenCloseSound);
					
		camBehaviour.exitPopupState();
	}
	
	/** Called when the popup closes */
	public virtual void popupDidClose() {
		isShowingPopup = false;
	}
		
	/** This gets called when the user taps a collider */
	public override bool onColliderTapped(Collider collider) {
		// This override does not call the base method. The menu link loop below repeats the base
		// one, so changes there are not picked up here.
		if(collider == papayaCollider) {
			PPY.ShowSocial(PPY.UI_HOME);
			return true;
		}
		
		if(collider == freeCoinsCollider) {
			Tapjoy.showOffers();
			return true;
		}
		
		// Handle super class menu links
		for (int j = 0; j < menuLinks.Length; j++) {
			if (collider == menuLinks[j].triggerCollider) {
				goToMenuLink(menuLinks[j]);
				return true;
			}
		}
		
		return false;
	}

	public override void Main() {}
}
