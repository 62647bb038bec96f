/*
 * Drives one world's page in a camera-based menu: the camera parks at a fixed offset from this
 * world's sign, and swipes or arrow buttons move it to the linked previous or next world, home, or
 * this world's level select. Each time the camera heads here, cameraWillMoveToMenu refreshes the
 * lock state, picture, cost and level text and caches whether the player has enough coins and
 * level. Tapping the level-select collider or swiping up opens level select when unlocked,
 * otherwise shows a popup chosen by those cached flags, whose OK callback either buys the world or
 * sends the player to a shop tab.
 */
using UnityEngine;

public class WorldMenuBehaviour : MenuBehaviour {
	
	/// <summary>
	/// Local offset from cameraPosition to the sign; Start turns it into world space with
	/// TransformDirection, so the view of the sign is the same however the anchor is rotated.
	/// </summary>
	public static readonly Vector3 CAMERA_OFFSET_TO_SIGN = new Vector3( 0, -96, 22 );
	
	public int worldIndex = -1;
	public TextMesh worldNameText;
	public TextMesh costText, levelText;
	public GameObject superStarIcon, lockIcon;
	/// <summary>
	/// An empty header or message means no arrival popup; a non-empty popupShowOnceId limits that
	/// popup to one showing, as recorded by GameController.
	/// </summary>
	public string popupHeader = string.Empty, popupMessage = string.Empty, popupShowOnceId = string.Empty;
	public WorldMenuBehaviour prevWorldMenu, nextWorldMenu;
	public LevelSelectMenuBehaviour levelSelectMenu;
	public Collider levelSelectCollider;
	public AudioClip nextWorldButtonSound, prevWorldButtonSound, homeButtonSound;
	public AudioClip nextWorldGestureSound, prevWorldGestureSound;
	public AudioClip levelLockedButtonSound, levelUnlockedButtonSound, levelUnlockedGestureSound;
	public AudioClip popupCloseSound, popupBuyWorldSound;
	
	public MeshRenderer worldPicture;
	public string pictureTextureName;
	
	private bool worldUnlocked, playerHasEnoughCoins, playerHasEnoughLevel;

	// Camera
	private MenuCameraBehaviour camBehaviour;
	private Vector3 actualCameraPos;
	private Quaternion actualCameraRot;
	
	public override void Start() {
		base.Start();
		
		// A header or message set in the inspector is replaced by a localized string; an empty one
		// stays empty, so cameraDidMoveToMenu skips the popup.
		if(!popupHeader.Equals(string.Empty)) popupHeader = Strings.Get(StringID.GENERIC_BLA);
		if(!popupMessage.Equals(string.Empty)) popupMessage = Strings.Get(StringID.GENERIC_BLABLABLA);
		
		camBehaviour = Camera.main.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;
		
		// Assertions
		if(prevWorldMenu == null && nextWorldMenu == null) Debug.LogError( "Not connected to any other world menues" );
		if(levelSelectMenu == null) Debug.LogError( "No level select menu assigned" );
		if(levelSelectCollider == null) Debug.LogError( "No level select trigger collider assigned" );
		
		// Cache fixed offset camera pos and look rot to sign
		actualCameraPos = cameraPosition.position + cameraPosition.TransformDirection( CAMERA_OFFSET_TO_SIGN );
		// The camera pose is computed once here, so moving cameraPosition after Start does not
		// change where the camera goes for this page.
		actualCameraRot = cameraPosition.rotation * Quaternion.Euler( 270, 180, 0 );
	}
	
	/// <summary>
	/// Builds the resource path from a fixed folder, a big subfolder when the width multiplier is
	/// above 1, the name, and a _locked suffix. Example: name forest, locked, multiplier 2 gives
	/// Textures/LevelSelect/big/forest_locked. Returns null when no Texture2D loads from that path.
	/// </summary>
	private static Texture getPictureTexture( string name, bool locked ) {
		string path = "Textures/LevelSelect/";
		
		if(Globals.getWidthMultiplier() > 1) {
			path += "big/";	
		}
		
		path += name;
		
		if(locked) {
			path += "_locked";
		}
		
		return Resources.Load( path, typeof(Texture2D) ) as Texture2D;
	}

	private void updateWorldUnlocked() {
		GameController gc = GameController.getInstance();
		
		worldNameText.text = gc.getWorldName( worldIndex );
		
		worldUnlocked = gc.isWorldUnlocked( worldIndex );
		
		if(worldUnlocked) {
			costText.gameObject.active = false;
			levelText.gameObject.active = false;
			superStarIcon.active = false;
			lockIcon.active = false;
			worldPicture.material.mainTexture = getPictureTexture( pictureTextureName, false );
		}
		else {
			worldPicture.material.mainTexture = getPictureTexture( pictureTextureName, true );
			int cost = gc.getWorldUnlockCost( worldIndex );
			int needLevel = gc.getWorldUnlockLevel( worldIndex );
			
			// These flags are refreshed only while the world is locked, and levelMenuClicked and
			// worldPopupDidTapOk read them, so this method must run before either.
			playerHasEnoughCoins = gc.getPlayerAccountBalance() >= cost;
			playerHasEnoughLevel = gc.getPlayerLevel() >= needLevel;
			
			costText.gameObject.active = true;
			costText.text = string.Empty + cost;
			
			levelText.gameObject.active = true;
			levelText.text = string.Format( Strings.Get(StringID.LEVEL_NEEDED_SHORT), needLevel );
			
			superStarIcon.active = true;
			lockIcon.active = true;
		}
	}
	
	/// <summary>
	/// Returns true when the tap was handled here; any other collider goes to the base menu.
	/// </summary>
	public override bool onColliderTapped(Collider collider) {
		if(collider == levelSelectCollider) {
			levelMenuClicked( levelUnlockedButtonSound );
			return true;
		}
		else return base.onColliderTapped(collider);
	}

	public override bool onGesture(Gesture gesture) {
		if(gesture == Gesture.SwipeLeft && nextWorldMenu != null) {
			camBehaviour.moveToMenu( nextWorldMenu );
			
			if(nextWorldGestureSound != null) GetComponent<AudioSource>().PlayOneShot( nextWorldGestureSound );
			
			return true;
		}
		else if(gesture == Gesture.SwipeRight && prevWorldMenu != null) {
			camBehaviour.moveToMenu( prevWorldMenu );
			
			if(prevWorldGestureSound != null) GetComponent<AudioSource>().PlayOneShot( prevWorldGestureSound );
			
			return true;
		}
		else if(gesture == Gesture.SwipeUp) {
			levelMenuClicked( levelUnlockedGestureSound );
			
			return true;
		}
		else return base.onGesture(gesture);
	}

	public override bool onGenericButtonTapped(GenericMenuButton button) {
		if(button == GenericMenuButton.ArrowRight && nextWorldMenu != null) {
			camBehaviour.moveToMenu( nextWorldMenu );
			
			if(nextWorldButtonSound != null) GetComponent<AudioSource>().PlayOneShot( nextWorldButtonSound );
			
			return true;
		}
		else if(button == GenericMenuButton.ArrowLeft && prevWorldMenu != null) {
			camBehaviour.moveToMenu( prevWorldMenu );
			
			if(prevWorldButtonSound != null) GetComponent<AudioSource>().PlayOneShot( prevWorldButtonSound );
			
			return true;
		}
		else if(button == GenericMenuButton.Home) {
			camBehaviour.moveToMenu( camBehaviour.mainMenu );

			if(homeButtonSound != null) GetComponent<AudioSource>().PlayOneShot( homeButtonSound );

			return true;
		}
		else return base.onGenericButtonTapped(button);
	}

	public override void cameraDidMoveToMenu() {
		base.cameraDidMoveToMenu();
		
		// Arriving at a world page turns off Chartboost display.
		Chartboost.setAllowShow( false );
		
		if(popupHeader.Length > 0 && popupMessage.Length > 0) {
			bool show = true;
			// With a show-once id, the popup appears only if GameController has no record of that
			// id, and the record is written before the popup shows.
			if(popupShowOnceId.Length > 0) {
				show = !GameController.getInstance().hasShownPopupWithId( popupShowOnceId );			
			}
			
			if(show) {
				if(popupShowOnceId.Length > 0) GameController.getInstance().didShowPopupWithId( popupShowOnceId );
				
				camBehaviour.enterPopupState();
				// No OK button is passed, so only the close callback worldPopupDidClose can end
				// this popup.
				camBehaviour.getPopup().show( popupHeader, popupMessage, true, null, false, gameObject, "worldPopupDidClose", string.Empty );
			}
		}
	}
	
	public override void cameraWillMoveToMenu() {
		base.cameraWillMoveToMenu();
		
		updateWorldUnlocked();
	}

	public override Vector3 getCameraPosition() {
		return actualCameraPos;
	}
	
	public override Quaternion getCameraRotation() {
		return actualCameraRot;
	}
	
	/// <summary>
	/// Arrow buttons are requested only when a neighbour exists in that direction, matching the
	/// cases onGenericButtonTapped handles.
	/// </summary>
	public override bool needsGenericButton(GenericMenuButton button) {
		if(button == GenericMenuButton.ArrowRight && nextWorldMenu != null) {
			return true;
		}
		else if(button == GenericMenuButton.ArrowLeft && prevWorldMenu != null) {
			return true;
		}
		else if(button == GenericMenuButton.Home) {
			return true;
		}
		else return base.needsGenericButton(button);
	}

	public override int getPageDotsCount() {
		return GameController.getInstance().getWorldCount();
	}
	
	/// <summary>
	/// worldIndex is used directly as the highlighted dot among getWorldCount dots.
	/// </summary>
	public override int getPageDotsCurrent() {
		return worldIndex;
	}
	
	// Private
	
	private void levelMenuClicked( AudioClip soundIfUnlocked ) {
		// The locked branch fetches cost and level again for the message text but picks the popup
		// from the flags cached by updateWorldUnlocked. Both met offers the purchase; short of
		// coins offers the shop; short of level offers a level up; short of both shows only a
		// close button.
		if(worldUnlocked) {
			GetComponent<AudioSource>().PlayOneShot( soundIfUnlocked );
			camBehaviour.moveToMenu( levelSelectMenu );
		}
		else {
			GetComponent<AudioSource>().PlayOneShot( levelLockedButtonSound );
			string worldUnlockPopupMessage = null;
			
			GameController gc = GameController.getInstance();
			int cost = gc.getWorldUnlockCost( worldIndex );
			int needLevel = gc.getWorldUnlockLevel( worldIndex );
			
			if(playerHasEnoughCoins && playerHasEnoughLevel) {
				// Can unlock world with coins
				worldUnlockPopupMessage = string.Format( Strings.Get(StringID.UNLOCK_WORLD_BLA), cost );
				
				camBehaviour.enterPopupState();
				camBehaviour.getPopup().show( Strings.Get(StringID.UNLOCK_WORLD), worldUnlockPopupMessage, true, Strings.Get(StringID.UNLOCK_WORLD_button), true, gameObject, "worldPopupDidTapOk", "worldPopupDidClose" );
			}
			else if(!playerHasEnoughCoins && playerHasEnoughLevel) {
				// Not enough money, but level
				worldUnlockPopupMessage = string.Format( Strings.Get(StringID.NOT_ENOUGH_COINS_BLA), cost, ( cost != 1 ? Strings.Get(StringID.COINS) : Strings.Get(StringID.COIN) ) );
				
				camBehaviour.enterPopupState();
				camBehaviour.getPopup().show( Strings.Get(StringID.NOT_ENOUGH_COINS), worldUnlockPopupMessage, true, Strings.Get(StringID.NOT_ENOUGH_COINS_button), true, gameObject, "worldPopupDidTapOk", "worldPopupDidClose" );
			}
			else if(!playerHasEnoughLevel && playerHasEnoughCoins) {
				// Not enough level, but coins
				worldUnlockPopupMessage = string.Format( Strings.Get(StringID.LEVEL_NEEDED_BLA), needLevel );
				
				camBehaviour.enterPopupState();
				camBehaviour.getPopup().show( Strings.Get(StringID.NOT_ENOUGH_COINS), worldUnlockPopupMessage, true, Strings.Get(StringID.LEVEL_UP), true, gameObject, "worldPopupDidTapOk", "worldPopupDidClose" );
			}
			else {
				// Not enough neither money, nor level
				worldUnlockPopupMessage = string.Format( Strings.Get(StringID.LEVEL_COST_NEEDED_BLA), needLevel, cost + ( cost != 1 ? Strings.Get(StringID.COINS) : Strings.Get(StringID.COIN) ) );
				
				camBehaviour.enterPopupState();
				// Without an OK button here, worldPopupDidTapOk is reached only from the first
				// three cases.
				camBehaviour.getPopup().show( Strings.Get(StringID.NOT_ENOUGH_COINS), worldUnlockPopupMessage, true, null, false, gameObject, "worldPopupDidClose", null );
			}
		}
	}
	
	/// <summary>
	/// Reads the cached flags again: with both met it buys the world, then refreshes this page and
	/// the stats box; otherwise it logs a shop event and opens the upgrades tab when level is
	/// short, else the coins tab with a return to this page.
	/// </summary>
	public override void worldPopupDidTapOk() {
		camBehaviour.exitPopupState();
		
		if(playerHasEnoughLevel && playerHasEnoughCoins) {
			GameController.getInstance().buyWorld( worldIndex );
			updateWorldUnlocked();
			camBehaviour.updateStatsBox();
			
			if(popupBuyWorldSound != null) GetComponent<AudioSource>().PlayOneShot( popupBuyWorldSound );
		}
		else {
			Flurry.LogShopEvent( true, true, "Popup" );
			
			ShopMenuBehaviour shop = camBehaviour.getShopMenu();
			if(!playerHasEnoughLevel) {
				shop.setOneTimeTabToOpen( ShopMenuBehaviour.ShopTab.Upgrades );
				
				camBehaviour.moveToMenu( shop );
			}
			else if(!playerHasEnoughCoins) {
				shop.setOneTimeTabToOpen( ShopMenuBehaviour.ShopTab.Coins );
				// Only the coins route sets a return menu; the upgrades route leaves the shop's
				// default.
				shop.setOneTimeReturnMenu( this );
				
				camBehaviour.moveToMenu( shop );
			}
			
			if(popupCloseSound != null) GetComponent<AudioSource>().PlayOneShot( popupCloseSound );
		}
	}

	/// <summary>
	/// Close callback for the arrival popup and for every unlock popup.
	/// </summary>
	public override void worldPopupDidClose() {
		if(popupCloseSound != null) GetComponent<AudioSource>().PlayOneShot( popupCloseSound );
		camBehaviour.exitPopupState();
	}
}
