/*
 * Keeps one scene-wide instance that loads the purchase catalogue, starts purchases and applies
 * their results. Start registers the first instance. If the GameController is neither querying nor
 * has queried, it finds the InAppPurchaseData component and runs a coroutine that builds a fixed
 * list of product ids and labels. productRequestSucces turns that list into purchase indices with
 * labels, sorts them and stores them in the GameController. startPurchase goes through PPY or the
 * billing plugin, chosen by Globals.PAPAYA_CURRENCY. Results return through papayaCallback or the
 * plugin events and end in purchaseSucces or purchaseFailed.
 */
using System;
using System.Collections;

using UnityEngine;

/**************************************
Class: InAppPurchaseManager
Notes:
	Keeps track of which inapp purchases are valid and performs the needed work when
	an in app purchase is made.
***************************************/
public class InAppPurchaseManager : MonoBehaviour {
	private const string FLURRY_STOREGROUPNAME_DEFAULT = "default";
	
	/// <summary>
	/// Set only by queryInAppPurchasesIfNeeded; every lookup from product id to index, name, cost,
	/// type and coin reward goes through it.
	/// </summary>
	private InAppPurchaseData inAppPurchaseData = null;
	/// <summary>
	/// Shop told about purchase results; while null, a success refreshes the main camera's stats
	/// box instead and a failure is dropped.
	/// </summary>
	private ShopMenuBehaviour activeShop = null;
	/// <summary>
	/// First instance to run Start; cleared in OnDestroy so a later instance can take over.
	/// </summary>
	private static InAppPurchaseManager instance = null;

	public InAppPurchaseManager() {
	}

	public static InAppPurchaseManager getInstance() {
		return instance;
	}

	public virtual void Start() {
	
		// A second instance logs an error and stays unregistered, so it never starts a query.
		if(instance == null) {
			instance = this;
			queryInAppPurchasesIfNeeded();
		}
		else {
			Debug.LogError("InAppPurchaseManager instance already created");
		}
	}

	public virtual void queryInAppPurchasesIfNeeded() {

		GameController gameController = GameController.getInstance();
		// Both flags are checked so a scene reload during or after a query does not start another
		// one.
		if(!gameController.isQueryingValidInAppPurchases() && !gameController.hasQueriedValidInAppPurchases()) {
			
			GameObject purchaseDataObj = GameObject.Find("InAppPurchaseData");
			if(purchaseDataObj != null) {
				inAppPurchaseData = purchaseDataObj.GetComponent(typeof(InAppPurchaseData)) as InAppPurchaseData;
				if(inAppPurchaseData != null) {
					
					// The coroutine only runs when the GameController returns true here.
					if(gameController.willQueryValidInAppPurchasesIfOk()) {
						StartCoroutine(queryValidInAppPurchases());
					}
				}
				else {
					Debug.LogError("Unable to find InAppPurchaseData component");
				}
			}
			else {
				Debug.LogError("Unable to find InAppPurchaseData in scene");
			}
		}
	}

	/// <summary>
	/// Builds id;label pairs and hands them straight to productRequestSucces without contacting any
	/// store; in the editor it first waits four seconds.
	/// </summary>
	private IEnumerator queryValidInAppPurchases() {

		if(Application.isEditor) {
			yield return new WaitForSeconds(4.0f);
		}

		// Starts null; C# concatenation treats null as empty, so the first += yields just the
		// appended text.
		string validString = null;
		// With PAPAYA_CURRENCY each id is paired with a localized store label, otherwise with a
		// single space. Either way the last pair has no trailing ';', so the split gives 16
		// fields, which is 8 pairs.
		if(Globals.PAPAYA_CURRENCY) {
			validString += "com.seltalio.frisbeeforever.coins1000;" + Strings.Get(StringID.STORE_COINS1000) + ";";
			validString += "com.seltalio.frisbeeforever.coins2500;" + Strings.Get(StringID.STORE_COINS2500) + ";";
			validString += "com.seltalio.frisbeeforever.coins4000;" + Strings.Get(StringID.STORE_COINS4000) + ";";
			validString += "com.seltalio.frisbeeforever.coins10000;" + Strings.Get(StringID.STORE_COINS10000) + ";";
			validString += "com.seltalio.frisbeeforever.coins20000;" + Strings.Get(StringID.STORE_COINS20000) + ";";
			validString += "com.seltalio.frisbeeforever.coins50000;" + Strings.Get(StringID.STORE_COINS50000) + ";";
			validString += "com.seltalio.frisbeeforever.no_ads;" + Strings.Get(StringID.STORE_REMOVE_ADS) + ";";
			validString += "com.seltalio.frisbeeforever.coins275000;" + Strings.Get(StringID.STORE_COINS275000)+"";
		}
		else {
			validString += "com.seltalio.frisbeeforever.coins1000; ;";
			validString += "com.seltalio.frisbeeforever.coins2500; ;";
			validString += "com.seltalio.frisbeeforever.coins4000; ;";
			validString += "com.seltalio.frisbeeforever.coins10000; ;";
			validString += "com.seltalio.frisbeeforever.coins20000; ;";
			validString += "com.seltalio.frisbeeforever.coins50000; ;";
			validString += "com.seltalio.frisbeeforever.no_ads; ;";
			validString += "com.seltalio.frisbeeforever.coins275000; ";
		}
		
		productRequestSucces(validString);
	}

	public virtual void setActiveShop(ShopMenuBehaviour shop) {
		activeShop = shop;
	}

	/// <summary>
	/// Coroutine; in the editor it waits one second before starting.
	/// </summary>
	public virtual IEnumerator startPurchase(int inAppPurchaseIndex) {
		if(Application.isEditor) {
			yield return new WaitForSeconds(1.0f);
		}
		if(Globals.PAPAYA_CURRENCY) {
			string name = null;
			string desc = null;
			int price = default(int);
			string payload = null;
			name = inAppPurchaseData.getInAppPurchaseName(inAppPurchaseIndex);
			
			price = inAppPurchaseData.getPapayaCost(inAppPurchaseIndex);
			
			// The localized template is formatted with the product name and cost as arguments 0
			// and 1.
			desc = string.Format(Strings.Get(StringID.PURCHASE_DESCRIPTION_NEUTRAL), name, price);
			Debug.Log(desc);
			payload = inAppPurchaseData.getInAppPurchaseId(inAppPurchaseIndex);
			// The product id travels as the payload; the last two arguments name the game object
			// and method meant to receive the result string, which papayaCallback parses.
			PPY.ShowPayment(name, desc, price, payload, "HouseKeeper", "papayaCallback");
		}
		else {
			// The purchase is attempted only when billing support initializes, with no failure
			// reported otherwise; the outcome arrives through the events hooked in OnEnable.
			if(RRInappBillingPluginKit.InitInAppBillingSupport() == true) {
				Debug.Log("Trying to buy: " + inAppPurchaseData.getInAppPurchaseId(inAppPurchaseIndex));
				RRInappBillingPluginKit.BuyProduct(inAppPurchaseData.getInAppPurchaseId(inAppPurchaseIndex));
			}
		}
	}

	/// <summary>
	/// Expects alternating id and label fields; integer division drops an unpaired trailing field,
	/// so 'a;x;b;y;' splits into 5 fields and gives 2 pairs.
	/// </summary>
	public virtual void productRequestSucces(string validProductIdsAndPrices) {
		
		string[] productIdAndPrice = validProductIdsAndPrices.Split(new char[] {';'});
		int count = productIdAndPrice.Length/2;
		
		int[] validPurchaseIds = new int[count];
		string[] prices = new string[count];

		//Extract actual coins and prices to sort according to id
		int i = 0;
		while(i<count) {
			string purchaseProductId = productIdAndPrice[i*2];
			validPurchaseIds[i] = inAppPurchaseData.getIndexForPurchaseId(purchaseProductId);
			prices[i] = productIdAndPrice[i*2+1];
			i++;
		}

		// Bubble sort on the indices that swaps labels alongside, so each label stays with its
		// product. Full passes repeat until one makes no swap: [3,1,2] becomes [1,3,2], then
		// [1,2,3] in the first pass, and the second pass confirms it.
		int madeSwap = 1;
		while(madeSwap > 0) {

			madeSwap = 0;
			for(i = 0; i < count-1; i++) {

				if(validPurchaseIds[i] > validPurchaseIds[i+1]) {

					int tmp = validPurchaseIds[i];
					validPurchaseIds[i] = validPurchaseIds[i+1];
					validPurchaseIds[i+1] = tmp;
					string tmpString = prices[i];
					prices[i] = prices[i+1];
					prices[i+1] = tmpString;
					madeSwap++;
				}
			}
		}
		
		GameController.getInstance().setQueriedValidInAppPurchases(validPurchaseIds, prices);
	}

	public virtual void papayaCallback(string message) {
		Debug.Log("Papaya callback");
		//Message: 1;SomeLargeString;{"product_id":"com.seltalio.frisbeeforever.coins1000","transaction_id":"1341428602351.739433","order_id":"WebOrderLineItemId:843902394"}
		string[] messages = message.Split(new char[] {';'});
		int start = 0;
		int end = 0;
		// The third field holds JSON; the product id is cut from the start of its id prefix up to
		// the next double quote. A first field of "1" means success.
		start = messages[2].IndexOf("com.seltalio");
		end = messages[2].IndexOf("\"", start);
		Debug.Log("testcallback id: " + messages[2].Substring(start, end - start));
		if(messages[0].Equals("1")) {
			purchaseSucces(messages[2].Substring(start, end - start));
		}
		else {
			Debug.Log("Payment failed. ");
			purchaseFailed(messages[2].Substring(start, end - start));
		}
	}

	/// <summary>
	/// Handler for the billing plugin's success event; the failure and cancellation handlers below
	/// both pass the plugin's error string on to purchaseFailed.
	/// </summary>
	public virtual void marketSuccess(string productIdentifier) {
		purchaseSucces(productIdentifier);
	}

	public virtual void marketFailure(string error) {
		purchaseFailed(error);
	}

	public virtual void marketCancelled(string error) {
		purchaseFailed(error);
	}

	/// <summary>
	/// The ad-free and coin rewards are checked independently, so one product could grant both.
	/// </summary>
	public virtual void purchaseSucces(string productId) {
		int purchaseIndex = inAppPurchaseData.getIndexForPurchaseId(productId);
		InAppPurchaseType inAppPurchaseType = inAppPurchaseData.getInAppPurchaseType(purchaseIndex);

		if(inAppPurchaseType == InAppPurchaseType.AdFree) {
			
			GameController.getInstance().setAdFreeInAppPurchased();
		}

		// Award player with coins
		int coinValue = inAppPurchaseData.getInAppPurchaseCoinCount(purchaseIndex);
		if(coinValue > 0) {
			
			GameController.getInstance().addToPlayerAccountBalance(coinValue);
		}
		
		// With no shop open, only the stats box on the main camera's MenuCameraBehaviour is
		// refreshed, and only if both exist.
		if(activeShop != null) {
			activeShop.inAppPurchaseSucces(purchaseIndex);
		}
		else {
			//Update coins text in stats box
			Camera mainCamera = Camera.main;
			if(mainCamera != null) {
				MenuCameraBehaviour cameraMenuBehaviour = mainCamera.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;
				if(cameraMenuBehaviour != null) {
					cameraMenuBehaviour.updateStatsBox();
				}
			}	
		}
	}
	
	public virtual void purchaseFailed(string productId) {
		// Without an active shop, a failure has no visible effect.
		if(activeShop != null) {
			int purchaseIndex = inAppPurchaseData.getIndexForPurchaseId(productId);
			activeShop.inAppPurchaseFailed(purchaseIndex);
		}
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
	/// disabled or destroyed instance.
	/// </summary>
	public virtual void OnEnable() {
    	RRInappBillingCallback.purchaseSuccessful += marketSuccess;
    	RRInappBillingCallback.purchaseFailed += marketFailure;
		RRInappBillingCallback.purchaseCancelled += marketCancelled;
	}

	public virtual void OnDisable() {
    	RRInappBillingCallback.purchaseSuccessful -= marketSuccess;
    	RRInappBillingCallback.purchaseFailed -= marketFailure;
		RRInappBillingCallback.purchaseCancelled -= marketCancelled;
	}

	public virtual void OnDestroy() {
		instance = null;
	}
}
