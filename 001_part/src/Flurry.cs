/*
 * Wraps the FlurryAgent singleton with session tracking and event-logging helpers. StartSession
 * must run first. Every logging method returns silently while no session is open, and a session
 * opens only when the disable flag is false. Event calls that pass this gate write a debug line,
 * then forward to FlurryAgent. Multi-parameter events travel as two ';'-joined strings, which are
 * split back into a dictionary. LogShopEvent and LogPlayedEvent build these strings from game
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Flurry {
    public const string EVENT_PURCHASE_WORLD = "Purchase Levels";
    public const string EVENT_PURCHASE_UPGRADE = "Purchase Upgrade";
    public const string EVENT_PURCHASE_FRISBEE = "Purchase Frisbee";
    public const string EVENT_UNLOCK_BONUS_FRISBEE = "Unlock Bonus Frisbee";
    public const string EVENT_VISIT_SHOP = "Visit Shop";
    public const string EVENT_SHOP_POPUP_CHOICE = "Shop Popup Choice";
    public const string EVENT_ENTERED_FRIEND_CODE = "Enter Friend Code";
    public const string EVENT_REACHED_LEVEL = "Reach Level";
    public const string EVENT_SPEND = "Spend";
    public const string EVENT_TROPHY_UNLOCKED = "Trophy Unlocked";
    public const string EVENT_PLAYED = "Played";
    public const string EVENT_DID_HIDE_AD = "Did Hide Ad";
    public const string EVENT_REVIEWREQUEST = "Review Request";
	public const string EVENT_INAPP_PURCHASE = "In App";

    public const string EVENT_ARGKEY_ID = "Id";
    public const string EVENT_ARGKEY_FROM = "From";
    public const string EVENT_ARGKEY_CHOICE = "Choice";
	public const string EVENT_ARGKEY_LEVEL = "Level";
	public const string EVENT_ARGKEY_AMOUNT = "Amount";
	public const string EVENT_ARGKEY_TROPHY = "Trophy";
	public const string EVENT_ARGKEY_TIME = "Time";
	public const string EVENT_ARGKEY_STOREGROUP = "Store Group";
	public const string EVENT_ARGKEY_WORLD = "World";
	public const string EVENT_ARGKEY_RESULT = "Result";
	public const string EVENT_ARGKEY_STARS = "Stars";
	public const string EVENT_ARGKEY_FRISBEE = "Frisbee";

    public const string EVENT_ARGVALUE_MENU = "Menu";
    public const string EVENT_ARGVALUE_POPUP = "Popup";
    public const string EVENT_ARGVALUE_LEVEL_COMPLETE = "LevelComplete";
    public const string EVENT_ARGVALUE_ACCEPT = "Accept";
    public const string EVENT_ARGVALUE_REJECT = "Reject";
    public const string EVENT_ARGVALUE_NOT_NOW = "Not now";
    public const string EVENT_ARGVALUE_DONT_ASK_AGAIN = "Dont ask again";
	public const string EVENT_ARGVALUE_RESULT_QUIT = "quit";
	public const string EVENT_ARGVALUE_RESULT_CRASH = "crash";

    /// <summary>
    /// Read once when the class is first used. When true, StartSession never opens a session, so
    /// nothing reaches FlurryAgent.
    /// </summary>
    private static bool disable = Utility.DISABLE_FLURRY;
    /// <summary>
    /// Gates every logging call. Only StartSession sets it and only EndSession clears it, so a
    /// repeated start or end is ignored.
    /// </summary>
    private static bool inSession = false;

	public static void StartSession() {
        if (!inSession && !disable)
        {
            FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
            inSession = true;
        }
    }

    public static void EndSession() {
        // No disable check is needed here, because inSession can only be true when disable was
        // false.
        if (inSession)
        {
            FlurryAgent.Instance.onEndSession();
            inSession = false;
        }
    }

    public static void SetUserInfo(string userId) {
        // Zero is passed for both age and gender.
        SetUserInfo(userId, 0, 0);
    }
    public static void SetUserInfo (string userId, int age, int gender) {
        if (!inSession)
        {
            return;
        }
        if (!disable)
        {
            FlurryAgent.Instance.setUserID(userId);
            FlurryAgent.Instance.setAge(age);
        }
    }

    public static void LogEvent(string eventName) {
        if (!inSession)
        {
            return;
        }
        Debug.Log("Flurry: LogEvent(" + eventName + ")");
        if (!disable) {
            FlurryAgent.Instance.logEvent(eventName);
        }
    }

    public static void LogEventWithAParameter (string eventName, string argKey, string argValue) {
        if (!inSession)
        {
            return;
        }
        Debug.Log("Flurry: LogEventWithAParameter(" + eventName + "): " + argKey + "=" + argValue);
        if (!disable) {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add(argKey, argValue);
            FlurryAgent.Instance.logEvent(eventName, parameters);
        }
    }

    /// <summary>
    /// The number of keys and values must be equal.
    /// If there are multiple keys/values, the keys/values must be separated with ';'.
    /// </summary>
    public static void LogEventWithSeveralParameters (string eventName, string argKeys, string argValues) {
        if (!inSession)
        {
            return;
        }
        Debug.Log("Flurry: LogEventWithSeveralParameters(" + eventName + "): keys=" + argKeys + ", values=" + argValues);
        if (!disable) {
            // Keys drive the loop, so each key needs a value at the same index. Fewer values than
            // keys throws IndexOutOfRangeException, and surplus values are dropped. Keys must be
            // distinct, since Dictionary.Add throws on a repeat.
            string[] keyArray = argKeys.Split(';');
            string[] valueArray = argValues.Split(';');
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            for (int i = 0; i < keyArray.Length; i++) {
                parameters.Add(keyArray[i], valueArray[i]);
            }
            FlurryAgent.Instance.logEvent(eventName, parameters);
        }
    }

    public static void LogError (string errorName, string message) {
        if (!inSession)
        {
            return;
        }
        if (!disable) {
            // The error-class argument of FlurryAgent.onError is fixed to "N/A".
            FlurryAgent.Instance.onError(errorName, message, "N/A");
        }
    }
	
    /// <summary>
    /// Logs the events about populating the level list and clicking on the popup questions for entering the store.
    /// </summary>
    public static void LogShopEvent(bool enterShop, bool isPopup, string fromHere) {
        // Visit and popup choice are separate events. A popup acceptance logs both, a popup
        // rejection logs only the choice, and a non-popup entry logs only the visit.
        if (enterShop)
        {
			LogEventWithAParameter(EVENT_VISIT_SHOP, EVENT_ARGKEY_FROM, fromHere);
        }
        if (isPopup)
        {
			LogEventWithAParameter(EVENT_SHOP_POPUP_CHOICE, EVENT_ARGKEY_CHOICE, enterShop ? EVENT_ARGVALUE_ACCEPT : EVENT_ARGVALUE_REJECT);
        }
    }
	
	public static void LogPlayedEvent (string world, string level, string frisbee, string medal, bool quit, int stars, float time) {
		// Quitting takes precedence over the medal. Otherwise any medal other than the string
		// "None" is the result, and "None" is reported as a crash.
		string result = quit ? EVENT_ARGVALUE_RESULT_QUIT : (medal != "None" ? medal : EVENT_ARGVALUE_RESULT_CRASH);
		string argKeys = Flurry.EVENT_ARGKEY_WORLD +";" +
			Flurry.EVENT_ARGKEY_LEVEL +";"+
			Flurry.EVENT_ARGKEY_RESULT +";"+
			Flurry.EVENT_ARGKEY_STARS +";"+
			Flurry.EVENT_ARGKEY_FRISBEE +";"+
			Flurry.EVENT_ARGKEY_TIME;
		// Example: world "W1", level "3", medal "None", quit false, stars 2, frisbee "F" and time
		// 45.7 give "W1;W1 3;crash;2;F;45". The Level value joins world and level with a space,
		// and the int cast truncates the time. A ';' inside any argument would shift which value
		// pairs with which key.
		string argValues = world +";"+
			world +" "+ level +";"+
				result +";"+
				stars +";"+
				frisbee +";"+
				(int)time;
		Flurry.LogEventWithSeveralParameters(Flurry.EVENT_PLAYED, argKeys, argValues);
	}
}
