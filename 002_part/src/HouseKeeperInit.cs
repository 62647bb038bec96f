/*
 * Bootstraps app-wide services once. The first Awake, keyed on the static theHouseKeeper, sets the
 * language, debugger, Flurry session and billing, and builds a persistent HouseKeeper object
 * carrying the music, purchase and Tapjoy components. Later instances only refresh the update
 * timestamp. Update requests again every 300 seconds of real time and on the frame after a resume.
 */
using UnityEngine;

public class HouseKeeperInit : MonoBehaviour
{
	/// <summary>
	/// It is static, so it outlives scene loads and acts as the run-once guard in Awake; it refers
	/// to a new object, not this component's GameObject.
	/// </summary>
	public static GameObject theHouseKeeper;
	static readonly float SECONDS_BETWEEN_UPDATEREQUESTS = 300; // Every 5th minute
	
	const string PAPAYA_LOAD_COUNT = "papayaLoadCount";
	
	private float lastRequestUpdateTime;
 	
	private static bool updateNextFrame = false;
	
	//Set languages on first start
	public virtual void Awake () {
		if (theHouseKeeper == null)
		{		
			Strings.Language = Globals.LOADED_LANGUAGE;		
			
			Debugger.activateLogCallback(Debugger.CallbackFilter.ALL_MESSAGES, Debugger.Position.TOP);
			Debugger.dontDestroyOnLoad();
			
			// Initialize Papaya late, 
			// to avoid crashing because of long Awake calls elsewhere
			Invoke("initPapaya", 0.5f); 
			
			// Load last used frisbee - if FrisbeeData still exists
			GameObject frisbeeDataObj = GameObject.Find("FrisbeeData");
			if (frisbeeDataObj != null)
			{
				FrisbeeData frisbeeData = frisbeeDataObj.GetComponent(typeof(FrisbeeData)) as FrisbeeData;
				if (frisbeeData != null)
					GameController.getInstance().loadLastUsedFrisbee(frisbeeData);
			}
			
			FlurryAgent.Instance.setContinueSessionMillis (10000);
			Flurry.StartSession();
			theHouseKeeper = new GameObject("HouseKeeper");
			theHouseKeeper.AddComponent(typeof(MusicController));
			theHouseKeeper.AddComponent(typeof(RRInappBillingCallback));
			theHouseKeeper.AddComponent(typeof(InAppPurchaseManager));
			theHouseKeeper.AddComponent(typeof(TapjoyCallback));
			theHouseKeeper.AddComponent(typeof(Tapjoy));
			DontDestroyOnLoad(theHouseKeeper);
			
			RRInappBillingPluginKit.InitInAppBillingSupport();
			
			lastRequestUpdateTime = Time.realtimeSinceStartup; // Init with the time we went under the radar
		}
		else
		{
			RequestUpdate();
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	public virtual void initPapaya()
	{
		PPY.Init();
		// A missing key reads as 0, so the first launch stores 1, and only the fourth launch shows
		// the recommendation popup.
		int UserLoadCount = PlayerPrefs.GetInt(PAPAYA_LOAD_COUNT,0);
		PlayerPrefs.SetInt(PAPAYA_LOAD_COUNT,UserLoadCount+1);
		Debugger.Log("This is the: " + (UserLoadCount + 1) + "th time you started frisbee!");
		if ((UserLoadCount+1) == 4)
		{	
			Debugger.Log("Showing recommend app");
			PPY.ShowRecommendMyApp(Strings.Get(StringID.RECOMMAND_POPUP));
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(updateNextFrame){
			RequestUpdate();
			updateNextFrame = false;
		}
		
		// For example, with the stamp at 10 this fires at 310 seconds; RequestUpdate then moves
		// the stamp forward, so it repeats every 300 seconds.
		if (Time.realtimeSinceStartup >= lastRequestUpdateTime + SECONDS_BETWEEN_UPDATEREQUESTS)
		{
			RequestUpdate();
		}
	}
	
	public virtual void OnApplicationPause(bool pause){
        if(pause){
			Flurry.EndSession();	
		}else{
			updateNextFrame = true;
			FlurryAgent.Instance.setContinueSessionMillis (120000);
			Flurry.StartSession();
		}
	}
	
	/// <summary>
	/// The stamp changes only once the shared HouseKeeper exists.
	/// </summary>
	public virtual void RequestUpdate () {
		if (theHouseKeeper != null)
		{
			lastRequestUpdateTime = Time.realtimeSinceStartup;
		}
	}
	
	public virtual void OnApplicationQuit()
	{
		FlurryAgent.Instance.onEndSession();
	}
}
