/*
 * On wake, finds the scene's shop, main menu, trophy room and menu camera behaviours and loads the
 * stored offer credit from PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

using System;

[Serializable]
public class PapayaOffersCallback : MonoBehaviour
{
	public readonly string CREDIT_FROM_OFFERS_PREF = "creditFromOffers";
	/// <summary>
	/// Stays -1 until Awake reads the saved value, which is 0 when the key was never stored.
	/// </summary>
	private int creditFromOffers = -1;
	
	protected ShopMenuBehaviour shopMenuBehaviour;
	protected MainMenuBehaviour mainMenuBehaviour;
	protected TrophyRoomMenuBehaviour trophyMenuBehaviour;
	protected MenuCameraBehaviour camBehaviour;
	
	private bool isShowingPopup = false;
	
	public virtual void Awake()
	{
		// Unity defers the removal until the end of the frame, so the lookups below still run.
		Destroy(this);
		
		// FindObjectOfType returns null when no active object of the type exists, so these fields
		// may be null.
		shopMenuBehaviour = (ShopMenuBehaviour)FindObjectOfType(typeof(ShopMenuBehaviour));
		mainMenuBehaviour = (MainMenuBehaviour)FindObjectOfType(typeof(MainMenuBehaviour));
		trophyMenuBehaviour = (TrophyRoomMenuBehaviour)FindObjectOfType(typeof(TrophyRoomMenuBehaviour));
		camBehaviour = (MenuCameraBehaviour)FindObjectOfType(typeof(MenuCameraBehaviour));
		
		creditFromOffers = PlayerPrefs.GetInt(CREDIT_FROM_OFFERS_PREF, 0);
	}
	
	private void onUserCreditResponse(string newCreditString)
	{
	}
	
	private IEnumerator updateCredit(int newCredit)
	{
		yield break;
	}
}
