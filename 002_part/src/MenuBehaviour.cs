using System;
using UnityEngine;

/** A menu and the connections between it and other menus */
[System.Serializable]
public class MenuLink {
	
	/** The generic button to be pressed */
	public GenericMenuButton triggerGenericButton;
	
	/** The gesture to be triggered */
	public Gesture triggerGesture;
	
	/** The collider to be tapped */
	public Collider triggerCollider;
	
	/** Target menu */
	public MenuBehaviour targetMenu;
	
	/** Optional sound to play when this link gets used */
	public AudioClip sound;
	
}

/** A menu */
[System.Serializable]
public class MenuBehaviour : MonoBehaviour {

	/** The camera position to go to when showing this menu */
	public Transform cameraPosition;
	
	/** Whether the stats box is hidden or not when this menu is shown */
	public bool hideStatsBox = false;
	
	/** Whether the 3D stuff should be hidden or not when this menu is shown */
	public bool hide3D = false;
	
	/** Connections from this menu */
	public MenuLink[] menuLinks;
	
	virtual public void Start() {
	}
	
	/** This gets called when the user taps a collider */
	virtual public bool onColliderTapped(Collider collider) {		
		// The first matching link wins, so the order of menuLinks decides between duplicates.
		for (int j = 0; j < menuLinks.Length; j++) {
			if (collider == menuLinks[j].triggerCollider) {
				goToMenuLink(menuLinks[j]);
				return true;
			}
		}
		
		return false;
	}
	
	/** This gets called when a gesture is triggered */
	virtual public bool onGesture(Gesture gesture) {
		// Handle super class menu links
		for (int j = 0; j < menuLinks.Length; j++) {
			// A link whose gesture was never set holds the enum's default value and matches that
			// gesture, and likewise for generic buttons below.
			if (gesture == menuLinks[j].triggerGesture) {
				goToMenuLink(menuLinks[j]);
				return true;
			}
		}
		
		return false;
	}
	
	/** This gets called when a generic feature button is tapped */
	virtual public bool onGenericButtonTapped(GenericMenuButton button) {
		// Handle super class menu links
		for (int j = 0; j < menuLinks.Length; j++) {
			if (button == menuLinks[j].triggerGenericButton) {
				goToMenuLink(menuLinks[j]);
				return true;
			}
		}
		
		return false;	
	}
	
    virtual protected void goToMenuLink(MenuLink menuLink) {
		MenuCameraBehaviour camBehaviour = Camera.main.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;
				
		if (menuLink.sound != null)
			camBehaviour.audio.PlayOneShot(menuLink.sound);
		
		// With no target the link's sound still plays before the error is logged.
		if (menuLink.targetMenu != null) {
			if (menuLink.targetMenu == camBehaviour.getShopMenu()) {
				Flurry.LogShopEvent(true, false, "Menu");
			}
						
			camBehaviour.moveToMenu(menuLink.targetMenu);
		} else {
			Debug.LogError("No valid target set for menu link. Set either another menu or enter the name of a new scene to load");
		}
	}

	/** Called before the camera will move to this menu */
	virtual public void cameraWillMoveToMenu() {
	}
	
	/** Called when the camera did move to this menu */
	virtual public void cameraDidMoveToMenu() {
	}
	
	/** Called when the camera will move off this menu */
	virtual public void cameraWillMoveFromMenu() {
	}
	
    virtual public Vector3 getCameraPosition() { return cameraPosition.position; }
    virtual public Quaternion getCameraRotation() { return cameraPosition.rotation; }
	
	/** Page dots stuff (for the levels only), default is to say zero page dots */
	virtual public int getPageDotsCount() { return 0; }
	/// <summary>
	/// -1 means no current page, consistent with zero page dots.
	/// </summary>
	virtual public int getPageDotsCurrent() { return -1; }
					
	/** Whether the menu has a generic button */
	virtual public bool needsGenericButton(GenericMenuButton button) {
		// A generic button is shown exactly when some link would handle it, so this must agree
		// with onGenericButtonTapped.
		for (int j = 0; j < menuLinks.Length; j++) {
			if (button == menuLinks[j].triggerGenericButton) {
				return true;
			}
		}
		
		return false;	
	}

	virtual public void Awake() {
	}

	virtual public void Update() {
	}

	/** Called when a popup shown by this menu closed */
	virtual public void popupDidClose() {
	}

	/** Called with the result of a Papaya request made from this menu */
	virtual public System.Collections.IEnumerator onPapayaCallback(string header, string text) {
		yield break;
	}

	/** Shop only: the tab to open the next time the shop is shown */
	virtual public void setOneTimeTabToOpen(ShopMenuBehaviour.ShopTab tab) {
	}

	/** Shop only: the menu to go back to the next time the shop is left */
	virtual public void setOneTimeReturnMenu(MenuBehaviour menu) {
	}

	virtual public void inAppPurchaseSucces(int index) {
	}

	virtual public void inAppPurchaseFailed(int index) {
	}

	/** World signs' unlock popup */
	virtual public void worldPopupDidTapOk() {
	}

	virtual public void worldPopupDidClose() {
	}
				
	virtual public void Main () {}
}
