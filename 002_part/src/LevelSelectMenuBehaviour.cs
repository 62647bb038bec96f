using UnityEngine;

/// <summary>
/// Menu for the levels of one world. Taps go to the level buttons or, while the frisbee popup is
/// open, to the popup, depending on state.
/// </summary>
[System.Serializable]
public class LevelSelectMenuBehaviour : MenuBehaviour {

	/** The index of the world, as index in GameController */
	public int worldIndex = -1;
	
	/** The top menu, so we can return easily */
	public WorldMenuBehaviour topMenu;
	
	/* Level select */
	public Collider frisbeeSelectButton;
	public TextMesh frisbeeSelectButtonFrisbeeName;
	public GameObject frisbeeSelectBadge;
	public TextMesh frisbeeSelectBadgeText;
	public Collider[] levelButtons;
	public TextMesh[] levelButtonNumbers;
	public Renderer[] levelButtonMedals;
	public Material frisbeeShadowMaterial;
	public Material levelButtonLockedMaterial;
	public Material levelButtonUnlockedMaterial;
	public Material medalBronzeMaterial;
	public Material medalSilverMaterial;
	public Material medalGoldMaterial;
	public AudioClip worldButtonSound;
	public AudioClip worldGestureSound;
	public AudioClip frisbeeSelectToggleSound;
	public AudioClip levelSelectButtonSound;
	
	/** Whether the levels are unlocked or not */
	private bool[] levelUnlocked;
	
	/** The selected frisbee */
	private GameObject selectedFrisbeeObject;
	private GameObject selectedFrisbeeObjectShadow; 
	private int selectedFrisbeeObjectIndex = -1;
	private FrisbeeData frisbeeData;
	
	private FrisbeeSelectBehaviour frisbeeSelectPopup;

	/** Offset from popup to sign */
	private static readonly Vector3 FRISBEE_SELECT_POPUP_OFFSET_TO_SIGN = new Vector3(0f, -25f, 22f);
	
	/// <summary>
	/// The dummy frisbee and its shadow hang under the frisbee select button, so these are local
	/// values in that button's space.
	/// </summary>
	private static readonly Vector3 SELECTED_FRISBEE_SCALE = new Vector3(2.7f, 2.7f, 2.7f); 
	private static readonly Vector3 SELECTED_FRISBEE_OFFSET = new Vector3(20.5f, 1.9f, 7.4f);
	private static readonly Vector3 SELECTED_FRISBEE_SHADOW_OFFSET = new Vector3(0f, -1.3f, 0f);
	private static readonly Vector3 SELECTED_FRISBEE_SHADOW_SCALE = new Vector3(2.6f, 2.6f, 0);
	
	private const float TIME_BETWEEN_ELEMENTS = 0.02f;
	private const float ANIMATION_SPEED = 0.2f;
	private const float ANIMATION_DRAG = 0.6f;
	private const float BOUNCY_ANIMATION_STOP_THRESHOLD = 0.0001f;
	private const float SELECTED_FRISBEE_TILT = 15f;
	private const float SELECTED_FRISBEE_SHADOW_TILT = 5f;
	private const float SELECTED_ROTATION_SPEED = 90f; // degrees per second
	
	[System.Serializable]
	public enum LevelSelectMenuState {
		LevelButtons,
		FrisbeeSelect,
	}
		
	private LevelSelectMenuState state = LevelSelectMenuState.LevelButtons;
	
	private Vector3 actualCameraPos;
	private Quaternion actualCameraRot;
	
	private MenuCameraBehaviour camBehaviour;

	public override void  Start (){
		base.Start();
		
		camBehaviour = Camera.main.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;
				
		// Debug check the world menu
		if (topMenu == null) {
			Debug.LogError("No world menu assigned");
		}
		
		// Validate the world index and level buttons
		if (Debug.isDebugBuild) {
			if (worldIndex < 0 || worldIndex >= GameController.getInstance().getWorldCount()) {
				Debug.LogWarning("Invalid world index in WorldMenuBehaviour: "+worldIndex);
			} else if (levelButtons.Length < GameController.getInstance().getLevelCount(worldIndex)) {
				Debug.LogWarning("Not enough level buttons added to WorldMenuBehaviour. "+levelButtons.Length+
					" are added, but there are "+GameController.getInstance().getLevelCount(worldIndex)+
					" in the world (world index: "+worldIndex+")");
			}
		}
		
		frisbeeData = GameObject.Find("FrisbeeData").GetComponent(typeof(FrisbeeData)) as FrisbeeData;
				
		frisbeeSelectPopup = FrisbeeSelectBehaviour.current;

		// Calculate the cam
		actualCameraPos = cameraPosition.position + cameraPosition.TransformDirection(WorldMenuBehaviour.CAMERA_OFFSET_TO_SIGN);
		// This rotation matches the one used to place the frisbee popup in onColliderTapped, so
		// the camera looks straight at the sign.
		actualCameraRot = cameraPosition.rotation * Quaternion.Euler(270f, 180f, 0);
		
		state = LevelSelectMenuState.LevelButtons;
	}
	
	/** Updates every frame */
	public virtual void Update() {	
		if (selectedFrisbeeObject != null && selectedFrisbeeObject.active) {
			// Both objects turn in world space at the same speed so the shadow stays lined up. At
			// 90 degrees per second and 60 fps that is 1.5 degrees per frame.
			selectedFrisbeeObject.transform.Rotate(0, SELECTED_ROTATION_SPEED * Time.deltaTime, 0, Space.World);
			selectedFrisbeeObjectShadow.transform.Rotate(0, SELECTED_ROTATION_SPEED * Time.deltaTime, 0, Space.World);
		}
	}
		
	/** Refresh the text and material on the world buttons based on the contents of the game controller */
	private void updateLevelButtons() {
		GameController gameController = GameController.getInstance();
		// Only as many buttons as there are levels are used. Tap handling loops over
		// levelUnlocked, so buttons past this count can never start a level.
		int buttonCount = Mathf.Min(levelButtons.Length, gameController.getLevelCount(worldIndex));
		
		// Cache which levels are unlocked, we call it a few times, and this is somewhat expensive
		levelUnlocked = new bool[buttonCount];
		bool worldUnlocked = gameController.isWorldUnlocked(worldIndex);
		
		// levelButtonNumbers and levelButtonMedals are indexed with levelButtons' indices, so both
		// must be at least as long as levelButtons.
		for (int i = 0; i < levelButtons.Length; i++) {
			if (i < buttonCount) {
				// If the world is locked, every level counts as locked without asking the
				// controller per level.
				levelUnlocked[i] = (worldUnlocked ? gameController.isLevelUnlocked(worldIndex, i) : false);
				
				if (levelUnlocked[i]) {
					levelButtonNumbers[i].gameObject.active = true;
					levelButtons[i].renderer.material = levelButtonUnlockedMaterial;
					
					Medal medal = gameController.getBestMedalForLevel(worldIndex, i);
					// Medal.None only hides the medal. The other branches swap the material, so a
					// shown medal always gets one of the three.
					levelButtonMedals[i].gameObject.active = medal != Medal.None;
					if (medal == Medal.Gold) {
						levelButtonMedals[i].material = medalGoldMaterial;
					} else if (medal == Medal.Silver) {
						levelButtonMedals[i].material = medalSilverMaterial;
					} else if (medal == Medal.Bronze) {
						levelButtonMedals[i].material = medalBronzeMaterial;
					}
				} else {
					levelButtons[i].renderer.material = levelButtonLockedMaterial;
					levelButtonNumbers[i].gameObject.active = false;
					levelButtonMedals[i].gameObject.active = false;
				}
			} else {
				// Spare buttons beyond the level count are hidden entirely, not just shown as
				// locked.
				levelButtons[i].gameObject.active = false;
				levelButtonNumbers[i].gameObject.active = false;
				levelButtonMedals[i].gameObject.active = false;
			}
		}
	}
				
	/** This gets called when the user taps a collider */
	public override bool onColliderTapped(Collider collider) {
		// Handle super class menu links
		bool res = false;

		// While the popup is open, the base menu links and level buttons are ignored and every tap
		// goes to the popup.
		if (state == LevelSelectMenuState.LevelButtons) {		
			res = base.onColliderTapped(collider);
			
			if (!res) {
				// ...and handle the custom ones
				if (collider == frisbeeSelectButton) {
					if (frisbeeSelectToggleSound != null)
						audio.PlayOneShot(frisbeeSelectToggleSound);
						
					// The popup object must be active before it is positioned and shown.
					frisbeeSelectPopup.gameObject.SetActiveRecursively(true);				
					
					frisbeeSelectPopup.showAtLevelSelectMenu(this,
						cameraPosition.position + cameraPosition.rotation * FRISBEE_SELECT_POPUP_OFFSET_TO_SIGN, 
						cameraPosition.rotation * Quaternion.Euler(270, 180, 0));
					
					// The state changes before refreshGenericButtons so the refresh sees the popup
					// state.
					state = LevelSelectMenuState.FrisbeeSelect;
					
					camBehaviour.refreshGenericButtons();
					camBehaviour.setStatsBoxHidden(true);
					
					// Get the new frisbees we have now, we have seen them
					GameController.getInstance().resetNewFrisbeesForLevelSelect();
					
					// The new-frisbee count was just reset, so this hides the badge while the
					// popup is open.
					updateFrisbeeBadge();
					
					res = true;
				} else {
					// Check for a level button
					for (int j = 0; j < levelUnlocked.Length; j++) {	
						if (levelUnlocked[j] && levelButtons[j] == collider) {
							if (levelSelectButtonSound != null)
								audio.PlayOneShot(levelSelectButtonSound);
							
							// Enter the level (the camera behaviour will handle loading and unloading the scene)
							camBehaviour.StartCoroutine(camBehaviour.startGame(worldIndex, j));							
							
							res = true;
						}
					}
				}
			}
		} else if (state == LevelSelectMenuState.FrisbeeSelect) {
			// Delegate to frisbee select popup
			res = frisbeeSelectPopup.onColliderTapped(collider);	
		}
		
		return res;
	}
	
	/** This gets called when a gesture is triggered */
	public override bool onGesture(Gesture gesture) {
		// A swipe down returns to the world menu only outside the popup. Otherwise the base links
		// handle the gesture.
		if (gesture == Gesture.SwipeDown && state != LevelSelectMenuState.FrisbeeSelect) {
			if (worldGestureSound != null)
				audio.PlayOneShot(worldGestureSound);
			
			camBehaviour.moveToMenu(topMenu);
			
			return true;
		} else {
			return base.onGesture(gesture);
		}
	}
	
	/** This gets called when a generic feature button is tapped */
	public override bool onGenericButtonTapped(GenericMenuButton button) {
		if (button == GenericMenuButton.Back) {
			if (state == LevelSelectMenuState.FrisbeeSelect) {
				// This only cancels. The state goes back to LevelButtons in
				// frisbeeSelectPopupDidHide, once hiding has finished.
				frisbeeSelectPopup.cancelAndHide();
			} else {
				if (worldButtonSound != null)
					audio.PlayOneShot(worldButtonSound);
				
				camBehaviour.moveToMenu(topMenu);
			}
			
			return true;
		} else {
			return base.onGenericButtonTapped(button);
		}	
	}
	
	/** Whether this menu has a generic button */
	public override bool needsGenericButton(GenericMenuButton button) {
		if (button == GenericMenuButton.Back) {
			return true;
		} else {
			return base.needsGenericButton(button);
		}
	}
		
	/** These may be called externally */
    public override Vector3 getCameraPosition() { return actualCameraPos; }
    public override Quaternion getCameraRotation() { return actualCameraRot; }
			
	/** Called before the camera will move to this menu */
	public override void cameraWillMoveToMenu() {
		// The frisbee and badge refresh before the buttons, so everything is current before the
		// camera arrives.
		updateCurrentFrisbee();
		
		updateFrisbeeBadge();
				
		updateLevelButtons();
	}
	
	/** Called when the camera did move to this menu */
	public override void cameraDidMoveToMenu() {
		// Arriving always starts in the button state, even if the popup was left open.
		state = LevelSelectMenuState.LevelButtons;
		
		Chartboost.setAllowShow(false);
	}
	
	/** Called when the camera will move off this menu */
	public override void cameraWillMoveFromMenu() {
	}
	
	/** UPdate the frisbee badge */
	private void updateFrisbeeBadge() {
		// How many new frisbees did we get since closing the popup last time?
		// (Note that this does not incorporate the ones we saw in the select popup)
		int newFrisbeeCount = GameController.getInstance().getNewFrisbeesForLevelSelect(frisbeeData);
						
		// If the new frisbee count is > 0, show it.
		frisbeeSelectBadge.active = (newFrisbeeCount > 0);
		frisbeeSelectBadgeText.gameObject.active = (newFrisbeeCount > 0);
		if (newFrisbeeCount > 0) {
			// The text is only written when the badge is visible.
			frisbeeSelectBadgeText.text = ""+newFrisbeeCount;
		}
	}
	
	/** Set the current frisbee index based on the game controller. */
	private void updateCurrentFrisbee() {
		int frisbee = GameController.getInstance().getCurrentFrisbee();
		// selectedFrisbeeObjectIndex starts at -1, so the first call always builds the dummy.
		// After that it rebuilds only when the current frisbee changes.
		if (frisbee != selectedFrisbeeObjectIndex) {
			if (selectedFrisbeeObject == null) {
				selectedFrisbeeObject = frisbeeData.instantiateDummyFrisbee(frisbee);
				selectedFrisbeeObject.transform.parent = frisbeeSelectButton.transform;
				selectedFrisbeeObject.transform.localScale = SELECTED_FRISBEE_SCALE;
				// The position is local to the select button because the frisbee was just parented
				// to it.
				selectedFrisbeeObject.transform.localPosition = SELECTED_FRISBEE_OFFSET; // no need to compensate for parent here
				Vector3 ang = selectedFrisbeeObject.transform.localEulerAngles;
				// 270 stands the frisbee flat and the tilt leans it toward the camera: 270 + 15 =
				// 285 degrees.
				ang.x = 270 + SELECTED_FRISBEE_TILT; 
				selectedFrisbeeObject.transform.localEulerAngles = ang;
												
				// The shadow is a sibling of the frisbee, not a child, so its own scale and tilt
				// are not multiplied by the frisbee's.
				selectedFrisbeeObjectShadow = frisbeeData.instantiateDummyFrisbee(frisbee, frisbeeShadowMaterial, null, true);
				selectedFrisbeeObjectShadow.transform.parent = selectedFrisbeeObject.transform.parent;
				selectedFrisbeeObjectShadow.transform.localScale = SELECTED_FRISBEE_SHADOW_SCALE;
				// This gives (20.5, 0.6, 7.4), just below the frisbee.
				selectedFrisbeeObjectShadow.transform.localPosition = selectedFrisbeeObject.transform.localPosition + SELECTED_FRISBEE_SHADOW_OFFSET;
				ang = selectedFrisbeeObjectShadow.transform.localEulerAngles;
				ang.x = 270 + SELECTED_FRISBEE_SHADOW_TILT; 
				selectedFrisbeeObjectShadow.transform.localEulerAngles = ang;
			} else {
				frisbeeData.updateDummyFrisbee(selectedFrisbeeObject, frisbee);
				frisbeeData.updateDummyFrisbee(selectedFrisbeeObjectShadow, frisbee, frisbeeShadowMaterial, null, true);
			}
			
			// Update the name label
			frisbeeSelectButtonFrisbeeName.text = frisbeeData.getFrisbeeName(frisbee);
			
			selectedFrisbeeObjectIndex = frisbee;
		}
	}
					
	/** Called just before hiding the frisbee select popup */
	public virtual void frisbeeSelectPopupWillHide() {
		// Play the hide sound
		if (frisbeeSelectToggleSound != null)
			audio.PlayOneShot(frisbeeSelectToggleSound);
		
		updateCurrentFrisbee();

		
		// Hiding the popup restores this menu's own stats box setting, which was forced hidden
		// when the popup opened.
		camBehaviour.setStatsBoxHidden(hideStatsBox);
	}	
	
	/** Called when the frisbee select has finished hiding */
	public virtual void frisbeeSelectPopupDidHide() {
		// Disable the popup
		frisbeeSelectPopup.gameObject.SetActiveRecursively(false);				
		
		state = LevelSelectMenuState.LevelButtons;
		
		camBehaviour.refreshGenericButtons();
	}
				
	public override void Main () {}
}
