/*
 * Holds the game's global state in one lazily created object: getInstance constructs it and runs
 * init, which builds the ordered list of worlds and levels and then calls reloadCachedSavedData to
 * pull options and progress from PlayerPrefs. Callers address levels by (world, level) positions
 * in that list, and they change scenes by storing a target name and loading a 'loading' scene.
 * They also query and record medals, purchases, trophies, XP and coins here. Medals, purchases,
 * trophies and upgrade levels are kept only in PlayerPrefs, under keys built from scene and
 * save-key names, while options, XP, coin balance and the friend code are cached in fields and
 * saved on each change. Server, store and reward callbacks feed results into the same fields, and
 * the ad, shop and popup queries read them.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

/// <summary>
/// The private constructor and getInstance make this a lazily built single object, so static
/// helpers such as loadSceneWithLoadScreen and every caller share one set of cached fields and one
/// world list.
/// </summary>
[System.Serializable]
public class GameController {
    /// <summary>
    /// Each element is a WorldStaticData, in the order init adds them. A world's position here is
    /// the world number every method takes, so inserting or reordering entries shifts which world
    /// an index means, while saved medals and purchases stay attached because their keys use scene
    /// names, not indexes.
    /// </summary>
    private UnityScript.Lang.Array worldStaticDataArray;
	
	// Saved Player Preferences
	private bool optionSoundOn;
	/// <summary>
	/// Read from and written to PlayerPrefs as the enum's int value; toggleControlScheme flips only
	/// between Tilt and Tap.
	/// </summary>
	private ControlScheme optionControlScheme;
	/// <summary>
	/// Raw experience total; the player level is never stored but is recomputed from it with
	/// getLevelForXP on each query.
	/// </summary>
	private int playerXP;
	/// <summary>
	/// Coin balance cached from PlayerPrefs; addToPlayerAccountBalance and
	/// subtractFromPlayerAccountBalance update it and write it back in the same call, so the cache
	/// and the saved value stay equal.
	/// </summary>
	private int playerAccountBalance;
	private float totalPlayTime;

	// Friend references and game center
	private string friendCode;
	/// <summary>
	/// Highest friend-reference count already paid out;
	/// onFrisbeeServerConnectFriendReferenceCountUpdate pays only for the amount a new count
	/// exceeds it.
	/// </summary>
	private int friendCodeRefCount;
	/// <summary>
	/// Holds one of the AD_CONTROL_* values, as last received from the server and saved, or
	/// AD_CONTROL_DEFAULT when nothing was saved; the ad query methods compare against it.
	/// </summary>
	private int appAddControl;
	/// <summary>
	/// Paid to the code owner per new reference and to a player who enters a code; init also passes
	/// this constant as the number 250 when building a world, so changing it changes that world's
	/// data too.
	/// </summary>
	public const int FRIENDCODE_BONUS = 250;
	/// <summary>
	/// Coins granted by awardDailyRewardCoins; init also passes it as the number 25 in several
	/// level and world entries, so those entries change with it.
	/// </summary>
	public const int DAILY_REWARD_AMOUNT = 25;
	/// <summary>
	/// Ad-control modes compared against appAddControl; the number arrives from the server and is
	/// persisted, so these values have to stay in step with what the server sends.
	/// </summary>
	private const int AD_CONTROL_DONT_SHOW_ADS = 0;
    private const int  AD_CONTROL_SHOW_ADS_WITH_HIDE_BUTTON = 1;
    private const int AD_CONTROL_SHOW_ADS = 2;
    private const int AD_CONTROL_MENU_FULLSCREEN_CHARTBOOST = 3;
    private const int AD_CONTROL_MENU_FULLSCREEN_TAPJOY = 4;
    private const int AD_CONTROL_MENU_PLAYHAVEN = 5;
    /// <summary>
    /// With the default of 3, shouldShowIngameAds and shouldShouldPlayHavenContent stay false and
    /// shouldShowChartBoost is the only ad check that can return true until the server sends
    /// another mode.
    /// </summary>
    private static readonly int AD_CONTROL_DEFAULT = 3;

	// Temporary variables
	private bool hasBoughtBuyAllUpgrade;
	/// <summary>
	/// True when the saved welcome-message version equals the current bundle version, so a new
	/// bundle version makes the message due again.
	/// </summary>
	private bool hasShownWelcomeMessageForThisVersion;
	/// <summary>
	/// Whole days since this bundle version was first launched on the device, computed in
	/// reloadCachedSavedData from UTC day-of-year numbers.
	/// </summary>
	private int daysSinceCurrentVersionWasFirstRun;
	/// <summary>
	/// Tracks registration of this player's own code: NotSet with no saved code, then InProgress,
	/// RequestFailed or OK through the onFrisbeeServerConnectRegister callbacks.
	/// </summary>
	private VarStatus friendCodeStatus;
	/// <summary>
	/// Tracks the player entering someone else's code; only OK is persisted, through
	/// FRIENDCODE_USED_KEY, while the other states last only for the session.
	/// </summary>
	private VarStatus friendCodeEnteredStatus;
	/// <summary>
	/// Set only by onFrisbeeServerConnectFriendCodeEnteredFailed and kept after a later success, so
	/// it describes the last failure and is meaningful while the entered status is RequestFailed.
	/// </summary>
	private int friendCodeEnteredErrorCode;
	/// <summary>
	/// Set once in init from the device generation; when true, the in-game and fullscreen ad checks
	/// return false and ad-free store items are hidden.
	/// </summary>
	private bool slowDevice;
	/// <summary>
	/// True only during the session in which HAS_STARTED_GAME_BEFORE was still unset;
	/// awardDailyRewardCoins gives nothing while it is true.
	/// </summary>
	private bool isFirstTimeTheGameIsRun;
	private bool showShopInMainMenu;
	/// <summary>
	/// World menu the main menu should open, or -1 for none; didShowMainMenu resets it so a request
	/// applies to one main-menu visit.
	/// </summary>
	private int worldMenuToShowInMainMenu;
	/// <summary>
	/// Index into the FrisbeeData passed by callers, not a reference id; setCurrentFrisbee saves
	/// the id so the choice survives a change in frisbee order.
	/// </summary>
	private int currentFrisbee;
	private int currentWorld;
	private int currentLevel;
    /// <summary>
    /// Session totals of coins credited by each source, kept in memory only; they start at zero on
    /// every launch.
    /// </summary>
    private int coinsAddedByFriendReferences;
    private int coinsAddedByEnterFriendCode;
	/// <summary>
	/// Kept in memory only, so the new-items popup may appear once per launch rather than once per
	/// install.
	/// </summary>
	private bool hasShownNewItemsInShopPopup;
	/// <summary>
	/// Scene name handed from loadSceneWithLoadScreen to whatever reads getSceneToLoad after the
	/// 'loading' scene starts.
	/// </summary>
	private string sceneToLoad;
    
    [System.Serializable]
    private enum InAppPurchaseState:int { NotStarted, Started, Failed, Complete}
	private InAppPurchaseState validInAppPurchaseState;
	/// <summary>
	/// Filled together by setQueriedValidInAppPurchases and handed out only once the state is
	/// Complete; before that the getters return null.
	/// </summary>
	private int[] validInAppPurchaseIndexes;
	private string[] validInAppPurchasePrices;
	
    /// <summary>
    /// Inclusive upper bound on daysSinceCurrentVersionWasFirstRun for
    /// shouldShowNewItemOverlaysInShop, so overlays show on days 0 through 7 of a version.
    /// </summary>
    private const int DAYS_TO_SHOW_NEW_ITEM_OVERLAYS_IN_SHOP = 7;
	
	// Tapjoy variables
	private int tapjoyUnredeemedPoints;
	private int coinsAddedByTapjoy;

    // Keys for saved game data
    private const string LAST_USED_FRISBEE_REFID = "lastusedfrisbee";
    private const string OPTION_SOUND_KEY = "option.sound";
    private const string OPTION_CONTROLSCHEME_KEY = "option.controlscheme";
    private const string PLAYER_XP_KEY = "player.xp";
    private const string PLAYER_ACCOUNTBALANCE_KEY = "player.accountbalance";
    private const string TOTAL_PLAYTIME_KEY = "totalplaytime";
    private const string FRIENDCODE_KEY = "friendcode";
    private const string FRIENDCODE_REFCOUNT_KEY = "friendcode.refcount";
    private const string FRIENDCODE_USED_KEY = "friendcode.used";
    private const string TAPJOY_UNREDEEMED_POINTS_KEY = "tapjoy.unredeemed.points";
    /// <summary>
    /// World purchase keys are prefix + the world's base scene name + postfix, for example
    /// world.western00.ispurchased.
    /// </summary>
    private const string WORLD_DATA_PREFIX = "world.";
    private const string WORLD_DATA_ISPURCHASED_POSTFIX = ".ispurchased";
    /// <summary>
    /// Medal keys are lvl. + scene name + '.' + level root object name + .medal, as built by
    /// getLevelDataPrefix.
    /// </summary>
    private const string LEVEL_DATA_PREFIX = "lvl.";
    private const string LEVEL_DATA_MEDAL_POSTFIX = ".medal";
    /// <summary>
    /// Trophy keys wrap TrophyData.getTrophySaveKey with this prefix and the .unlocked or .progress
    /// postfix.
    /// </summary>
    private const string TROPHY_DATA_PREFIX = "trophy.";
    private const string TROPHY_DATA_UNLOCKED_POSTFIX = ".unlocked";
    private const string TROPHY_DATA_PROGRESS_POSTFIX = ".progress";
    /// <summary>
    /// Count of trophies unlocked since the trophy room last reset it; a missing key reads as 0.
    /// </summary>
    private const string TROPHY_NEWCOUNT_TROPHYROOM = "trophy.newcount.trophyroom";
    private const string FRISBEE_DATA_PREFIX = "frisbee.";
    private const string FRISBEE_DATA_ISPURCHASED_POSTFIX = ".ispurchased";
    /// <summary>
    /// Counts of newly unlocked frisbees for two screens; a missing value reads as -1 and makes the
    /// getters call initNewFrisbeeCounts to seed both.
    /// </summary>
    private const string FRISBEE_NEWCOUNT_TROPHYROOM = "frisbee.newcount.trophyroom";
    private const string FRISBEE_NEWCOUNT_FRISBEESELECT = "frisbee.newcount.frisbeeselect";
    private const string UPGRADE_DATA_PREFIX = "upgrade.";
    private const string UPGRADE_DATA_CURRENTLEVEL_POSTFIX = ".currentlevel";
    private const string APP_AD_CONTROL_KEY = "app.adcontrol";
    /// <summary>
    /// Prefixed to any caller-chosen id, so each popup id gets its own shown flag.
    /// </summary>
    private const string POPUP_HAS_BEEN_SHOWN_PREFIX = "popupshown.";
    private const string ADFREE_INAPP_PURCHASED_KEY = "adfree_purchased";
    /// <summary>
    /// Holds the UTC day-of-year, 1 to 366, of the last daily reward.
    /// </summary>
    private const string DAILYREWARD_LAST_DAYOFYEAR_GIVEN_KEY = "dailyrewardgiven";
    private const string HAS_BOUGHT_BUYALL_UPGRADE = "hasBoughtBuyAll";
    private const string HAS_STARTED_GAME_BEFORE = "hasstartedbefore";
    private const string HAS_SYNCHED_TROPHIES_WITH_GAMECENTER = "hassynchedgamecenter";
    private const string WELCOME_MESSAGE_SHOWN_VERSION_KEY = "lastwelcomemsgversion";
    private const string HAS_CHECKED_FOR_GOLDINALL_TROPHY_BUG = "checkedgoldtrophies";
    /// <summary>
    /// Together these record which bundle version first ran and on which UTC day-of-year, the basis
    /// for daysSinceCurrentVersionWasFirstRun.
    /// </summary>
    private const string FIRST_RUN_CURRENTVERSION_VERSION_KEY  = "firstrun.version";
    private const string FIRST_RUN_CURRENTVERSION_DAYOFYEAR_KEY = "firstrun.dayofyear";

	// Enforce Singleton pattern
	private static GameController instance;
	
	/// <summary>
	/// Sets only the fields whose starting value differs from the type default; init must still run
	/// before use, which getInstance does right after construction.
	/// </summary>
	private GameController ()
	{
		friendCodeStatus = VarStatus.NotSet;
		friendCodeEnteredStatus = VarStatus.NotSet;
		worldMenuToShowInMainMenu = -1;
		validInAppPurchaseState = InAppPurchaseState.NotStarted;
	}

	// Called once. Getting arrays from data serialized in editor seems
	// impossible, but this is as close as it can get
	private void  init (){
		iPhoneGeneration gen = iPhoneSettings.generation;
		// Only the four listed early generations count as slow; any other value, including newer
		// devices, leaves slowDevice false for the whole process.
		slowDevice = (gen == iPhoneGeneration.iPhone) || (gen == iPhoneGeneration.iPhone3G) || (gen == iPhoneGeneration.iPodTouch1Gen) || (gen == iPhoneGeneration.iPodTouch2Gen);
		// Globals.EDITOR_IS_SLOW_DEVICE lets editor runs take the slow-device path, which turns
		// off ads and hides ad-free items.
		if (Application.isEditor && Globals.EDITOR_IS_SLOW_DEVICE)
			slowDevice = true;

		// The list is rebuilt from scratch, and list position defines world numbers: the first
		// world added is 0, and the bonus world added last ends up at index 13 of 14.
		worldStaticDataArray = new UnityScript.Lang.Array();		
		WorldStaticData world = null;
        // Format string filled with each level's 1-based number via string.Format to make
        // displayed level names; the Master world uses literal names instead.
        string levelTemplateString = Strings.Get(StringID.XPExperienceLevelRequirement);

		// -------------------------------------------------------------------
		// ---------------------------Level1 Begin----------------------------
		world = new WorldStaticData(Strings.Get(StringID.WorldLeisureName), "leisure00", WorldType.Normal, 0, 0, TrophyReferenceId.CompleteLeisure1, WorldTheme.Leisure);
        // Levels are added in play order: isLevelUnlocked opens a Normal level once the one before
        // it in this list has any medal, so the order of addLevel calls is the unlock order.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 2, 3));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 4, 6));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 7, 9));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 9, 12));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 9, 12));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 7, 9));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 9, 12));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 12, 16));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 16, 21));
        worldStaticDataArray.Add(world);
		// ----------------------------Level1 End-----------------------------
		// -------------------------------------------------------------------

		// -------------------------------------------------------------------
		// ---------------------------Level2 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldLeisureName2), "leisure02", WorldType.Normal, 30, 2, TrophyReferenceId.CompleteLeisure2, WorldTheme.Leisure);
        // Level names repeat in every Normal world; saved medal keys stay separate per world
        // because getLevelDataPrefix starts with the scene name chosen by getSceneNameForLevel.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 8, 11));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 7, 9));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 14, 18));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 14, 18));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 19, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 27, 33));
        worldStaticDataArray.Add(world);
		//-----------------------------Level2 End-----------------------------
		// -------------------------------------------------------------------
				
		// -------------------------------------------------------------------
		// ---------------------------Level3 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldLeisureName3), "leisure01", WorldType.Normal, FRIENDCODE_BONUS, 5, TrophyReferenceId.CompleteLeisure3, WorldTheme.Leisure);
        // Passing FRIENDCODE_BONUS gives this world the number 250; changing the friend-code bonus
        // changes this world's data as well.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 8, 10));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 10, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 18, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 18, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 14, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 20, 27));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 13, 17));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 24, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 40, 54));
        worldStaticDataArray.Add(world);
       // ----------------------------Level3 End-----------------------------
        // -------------------------------------------------------------------
				
        // -------------------------------------------------------------------
		// ---------------------------Level4 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldWesternName), "western00", WorldType.Normal, 100, 5, TrophyReferenceId.CompleteWestern1, WorldTheme.Western);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 13, 17));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 29, 35));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 19, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 16, 21));
        // DAILY_REWARD_AMOUNT, whose value is 25, is passed as a plain number here, so changing
        // the daily reward also changes this level's data.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 20, DAILY_REWARD_AMOUNT));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 14, 18));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 37, 45));
        worldStaticDataArray.Add(world);
        // ----------------------------Level4 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // --------------------------Level4.5 Begin---------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldWesternName2), "western01", WorldType.Normal, 150, 10, TrophyReferenceId.CompleteWestern2, WorldTheme.Western);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 19, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 29, 35));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 29, 36));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 29, 35));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 32, 39));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 32, 39));
        worldStaticDataArray.Add(world);
        // ----------------------------Level4.5 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // ---------------------------Level5 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldWesternName3), "western02", WorldType.Normal, 500, 15, TrophyReferenceId.CompleteWestern3, WorldTheme.Western);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 8, 11));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 19, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 29, 36));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 26, 32));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 56, 66));
        worldStaticDataArray.Add(world);
        // ----------------------------Level5 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // ---------------------------Level6 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldPirateName), "pirate00", WorldType.Normal, 100, 10, TrophyReferenceId.CompletePirate1, WorldTheme.Pirate);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 10, 13));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 17, 22));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 23, 29));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 29, 36));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 19, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 24, 30));
        worldStaticDataArray.Add(world);
        // ----------------------------Level6 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // --------------------------Level6.5 Begin---------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldPirateName2), "pirate01", WorldType.Normal, 500, 15, TrophyReferenceId.CompletePirate2, WorldTheme.Pirate);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 9, 12));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 23, 29));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 19, 24));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 14, 18));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 29, 36));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 46, 54));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 22, 27));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 29, 36));
        worldStaticDataArray.Add(world);
        // ----------------------------Level6.5 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // ---------------------------Level7 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldPirateName3), "pirate02", WorldType.Normal, 2500, DAILY_REWARD_AMOUNT, TrophyReferenceId.CompletePirate3, WorldTheme.Pirate);
        // The world above receives DAILY_REWARD_AMOUNT (25) as a constructor number, as the Snow02
        // world further down does, so both follow that constant.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 11, 15));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 29, 35));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 29, 36));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 32, 39));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 46, 54));
        worldStaticDataArray.Add(world);
        // ----------------------------Level7 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // ---------------------------Level8 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldSnowName), "snow00", WorldType.Normal, 100, 10, TrophyReferenceId.CompleteSnow1, WorldTheme.Snow);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 16, 21));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 40, 48));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 22, 27));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 36, 43));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 54, 63));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 22, 28));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 39, 47));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 30, 48));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 28, 34));
        worldStaticDataArray.Add(world);
        // ----------------------------Level8 End-----------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // ------------------------Level8.5 Begin-----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldSnowName2), "Snow01_night", WorldType.Normal, 500, 15, TrophyReferenceId.CompleteSnow2, WorldTheme.Snow);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 35, 42));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 32, 39));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 46, 54));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 35, 42));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 14, 18));
        // Another level entry that takes the number 25 from DAILY_REWARD_AMOUNT.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 20, DAILY_REWARD_AMOUNT));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 24, 30));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 40, 48));
        worldStaticDataArray.Add(world);
        // ----------------------------Level8.5 End---------------------------
        // -------------------------------------------------------------------

        // -------------------------------------------------------------------
        // ---------------------------Level9 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldSnowName3), "Snow02", WorldType.Normal, 2500, DAILY_REWARD_AMOUNT, TrophyReferenceId.CompleteSnow3, WorldTheme.Snow);
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "Level1", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "Level2", 0, 46, 54));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "Level3", 0, 27, 33));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "Level4", 0, 43, 51));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "Level5", 0, 51, 60));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "Level6", 0, 37, 45));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "Level7", 0, 37, 45));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "Level8", 0, 48, 57));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "Level9", 0, 51, 60));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "Level10", 0, 54, 63));
        worldStaticDataArray.Add(world);
        // ----------------------------Level9 End-----------------------------
        // -------------------------------------------------------------------

	
		// -------------------------------------------------------------------
		// ---------------------------Bonus1 Begin----------------------------
        world = new WorldStaticData("Master", "masterdummy", WorldType.Normal, 0, 0, TrophyReferenceId.CompleteMaster, WorldTheme.Undefined);
        // Unlike Normal worlds, each Master level passes its own scene string and theme;
        // getWorldTheme prefers a level's worldThemeOverride over the world's theme, which for
        // this world is Undefined.
        world.addLevel(new LevelStaticData("Level 1", "LevelM", 0, 11, 14, LevelType.Normal, 0, "leisure00", FrisbeeReferenceId.None, WorldTheme.MasterLeisure));
        world.addLevel(new LevelStaticData("Level 2", "LevelM", 0, 14, 18, LevelType.Normal, 0, "pirate00", FrisbeeReferenceId.None, WorldTheme.MasterPirate));
        world.addLevel(new LevelStaticData("Level 3", "LevelM", 0, 27, 33, LevelType.Normal, 0, "western00", FrisbeeReferenceId.None, WorldTheme.MasterWestern));
        world.addLevel(new LevelStaticData("Level 4", "LevelM", 0, 22, 27, LevelType.Normal, 0, "Snow01_night", FrisbeeReferenceId.None, WorldTheme.MasterSnow));
        world.addLevel(new LevelStaticData("Level 5", "LevelM", 0, 16, 21, LevelType.Normal, 0, "leisure01", FrisbeeReferenceId.None, WorldTheme.MasterLeisure));
        world.addLevel(new LevelStaticData("Level 6", "LevelM", 0, 35, 42, LevelType.Normal, 0, "pirate02", FrisbeeReferenceId.None, WorldTheme.MasterPirate));
        world.addLevel(new LevelStaticData("Level 7", "LevelM", 0, 27, 33, LevelType.Normal, 0, "western01", FrisbeeReferenceId.None, WorldTheme.MasterWestern));
        world.addLevel(new LevelStaticData("Level 8", "LevelM", 0, 29, 36, LevelType.Normal, 0, "pirate01", FrisbeeReferenceId.None, WorldTheme.MasterPirate));
        world.addLevel(new LevelStaticData("Level 9", "LevelM", 0, 24, 30, LevelType.Normal, 0, "western02", FrisbeeReferenceId.None, WorldTheme.MasterWestern));
        world.addLevel(new LevelStaticData("Level 10", "LevelM", 0, 56, 66, LevelType.Normal, 0, "Snow02", FrisbeeReferenceId.None, WorldTheme.MasterSnow));
        worldStaticDataArray.Add(world);
		// ----------------------------Bonus1 End-----------------------------
		// -------------------------------------------------------------------
		
		// -------------------------------------------------------------------
		// ---------------------------Bonus2 Begin----------------------------
        world = new WorldStaticData(Strings.Get(StringID.WorldBonusLevelsTitle), "bonusdummy", WorldType.Bonus, 0, 0, TrophyReferenceId.CompleteBonusLevels, WorldTheme.Undefined);
        // These levels are LevelType.UnlockedByPlayerLevel, so isLevelUnlocked opens them by
        // player level rather than by a previous medal, and getBonusWorldWithLevelWithUnlockLevel
        // finds them by their player-level requirement.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 1), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 5, "leisure01", FrisbeeReferenceId.BonusLevel1, WorldTheme.BonusLeisure));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 2), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 10, "western01", FrisbeeReferenceId.BonusLevel2, WorldTheme.BonusWestern));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 3), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 15, "bonus02", FrisbeeReferenceId.BonusLevel3, WorldTheme.BonusPirate));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 4), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 20, "bonus01", FrisbeeReferenceId.BonusLevel4, WorldTheme.BonusLeisure));
        // DAILY_REWARD_AMOUNT gives the value 25 here, which keeps the step of five between
        // neighbouring entries only while that constant stays 25.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 5), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, DAILY_REWARD_AMOUNT, "western02", FrisbeeReferenceId.BonusLevel5, WorldTheme.BonusWestern));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 6), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 30, "pirate02", FrisbeeReferenceId.BonusLevel6, WorldTheme.BonusPirate));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 7), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 35, "bonus00", FrisbeeReferenceId.BonusLevel7, WorldTheme.BonusLeisure));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 8), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 40, "western00", FrisbeeReferenceId.BonusLevel8, WorldTheme.BonusWestern));
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 9), "LevelB", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 45, "pirate01", FrisbeeReferenceId.BonusLevel9, WorldTheme.BonusPirate));
        // This level and level 6 above share the scene string pirate02; the different second
        // argument, LevelB2, keeps them apart where levels are matched by scene plus root object
        // name, as in getLevelDataPrefix and setRunningDebugLevel.
        world.addLevel(new LevelStaticData(string.Format(levelTemplateString, 10), "LevelB2", 0, 0, 0, LevelType.UnlockedByPlayerLevel, 50, "pirate02", FrisbeeReferenceId.BonusLevel10, WorldTheme.BonusPirate));
        worldStaticDataArray.Add(world);
		// ----------------------------Bonus2 End-----------------------------
		// -------------------------------------------------------------------
		
		reloadCachedSavedData();
		
		// Debug builds cross-check getLevelForXP against getXPNeededForPlayerLevel for XP 0 to
		// 9999 and log the first mismatch; the two formulas must stay exact inverses.
		if (Debug.isDebugBuild) {
			for (int i = 0; i < 10000; ++i) {
				int testLevel = getLevelForXP(i);
				// Each XP value must satisfy threshold(level) <= xp < threshold(level + 1); for
				// example xp 30 gives level 2, with thresholds 24 for level 2 and 56 for level 3.
				if (i < getXPNeededForPlayerLevel(testLevel) || i >= getXPNeededForPlayerLevel((testLevel + 1))) {
					Debug.LogError("Something appears to be wrong with level/xp calculations. XP: " + i + "  level: " + testLevel);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Copies every cached option and progress value from PlayerPrefs, using defaults for missing
	/// keys, and also does first-run bookkeeping that writes keys back, so a second call in the
	/// same session already sees the first-run flag cleared.
	/// </summary>
	public virtual void  reloadCachedSavedData (){
		optionSoundOn = PlayerPrefs.GetInt(OPTION_SOUND_KEY, 1) == 1;
		// Applies the loaded sound state to the global listener volume, both at startup and after
		// clearAllSavedData.
		AudioListener.volume = (optionSoundOn)?(1):(0);
		optionControlScheme = ((ControlScheme)(PlayerPrefs.GetInt(OPTION_CONTROLSCHEME_KEY, 0)));
		playerXP = PlayerPrefs.GetInt(PLAYER_XP_KEY, 0);
		playerAccountBalance = PlayerPrefs.GetInt(PLAYER_ACCOUNTBALANCE_KEY, 0);
		totalPlayTime = PlayerPrefs.GetFloat(TOTAL_PLAYTIME_KEY, 0f);
		hasBoughtBuyAllUpgrade = PlayerPrefs.GetInt(HAS_BOUGHT_BUYALL_UPGRADE, 0) != 0;
		hasShownWelcomeMessageForThisVersion = PlayerPrefs.GetString(WELCOME_MESSAGE_SHOWN_VERSION_KEY, String.Empty).Equals(Utility.GetBundleVersion());
		// The flag is saved in the same call that detects it, so only the first load of a fresh
		// install sees true.
		isFirstTimeTheGameIsRun = (PlayerPrefs.GetInt(HAS_STARTED_GAME_BEFORE, 0) == 0);
		if (isFirstTimeTheGameIsRun)
			PlayerPrefs.SetInt(HAS_STARTED_GAME_BEFORE, 1);
		
		// UTC day-of-year, 1 to 366, the same measure stored as the first-run day, so the
		// difference is a whole number of days.
		int now = DateTime.UtcNow.DayOfYear;		
		// Same version as recorded: measure days since its first run. Example: first run on day
		// 360 and now day 5 gives -355, which the correction below turns into 11.
		if (PlayerPrefs.GetString(FIRST_RUN_CURRENTVERSION_VERSION_KEY, String.Empty).Equals(Utility.GetBundleVersion())) {
			int firstrundate = PlayerPrefs.GetInt(FIRST_RUN_CURRENTVERSION_DAYOFYEAR_KEY, now);
			daysSinceCurrentVersionWasFirstRun = (now - firstrundate);
			if (daysSinceCurrentVersionWasFirstRun < 0)
				daysSinceCurrentVersionWasFirstRun += 366; // Must have crossed year boundary
		} else {
			// Different or missing version: record today as this version's first run, which
			// restarts the new-item overlay window at day 0.
			PlayerPrefs.SetString(FIRST_RUN_CURRENTVERSION_VERSION_KEY, Utility.GetBundleVersion());
			PlayerPrefs.SetInt(FIRST_RUN_CURRENTVERSION_DAYOFYEAR_KEY, now);
			daysSinceCurrentVersionWasFirstRun = 0;
		}		
		
		tapjoyUnredeemedPoints = PlayerPrefs.GetInt(TAPJOY_UNREDEEMED_POINTS_KEY, 0);
		
		// GetString returns an empty string for a missing key; it is turned into null with status
		// NotSet, so callers test the code for null.
		friendCode = PlayerPrefs.GetString(FRIENDCODE_KEY);
	  	if (friendCode.Length == 0) {
	  		friendCode = null;
	  		friendCodeStatus = VarStatus.NotSet;
	  	} else
		 	friendCodeStatus = VarStatus.OK;
		// Only a successful entered code persists; a failed or in-progress attempt from an earlier
		// session reloads as NotSet.
		if (PlayerPrefs.GetInt(FRIENDCODE_USED_KEY, 0) == 0)
		 	friendCodeEnteredStatus = VarStatus.NotSet;
		else
		 	friendCodeEnteredStatus = VarStatus.OK;

		friendCodeRefCount = PlayerPrefs.GetInt(FRIENDCODE_REFCOUNT_KEY, 0);
		
		// Falls back to AD_CONTROL_DEFAULT until the server has sent a mode at least once.
		appAddControl = PlayerPrefs.GetInt(APP_AD_CONTROL_KEY, AD_CONTROL_DEFAULT);
	}
		
	/// <summary>
	/// Wipes every PlayerPrefs key, including purchases, medals and first-run markers, then reloads
	/// so the cached fields match the empty store, and the session behaves like a first run. Fields
	/// kept only in memory, such as the session coin counters, the current world and the purchase
	/// query state, stay as they were.
	/// </summary>
	public virtual void  clearAllSavedData (){
		PlayerPrefs.DeleteAll();
		reloadCachedSavedData();
	}

	// Static data	

    private WorldStaticData getWorldData(int world)
    {
        // Casts the untyped list entry; callers must pass 0 to getWorldCount() - 1, as there is no
        // range handling here.
        return (WorldStaticData)worldStaticDataArray[world];
    }
	
	/// <summary>
	/// Looks up by world then level index, both positions in the lists built by init.
	/// </summary>
	private LevelStaticData getLevelData (int world, int level){
		WorldStaticData worldData = (WorldStaticData)worldStaticDataArray[world];
		return worldData.getLevelData(level);
	}

	public virtual void  loadMainMenu (){
		loadMainMenu(false, -1);
	}	
	
	public virtual void  loadMainMenuAndGoToWorld ( int worldMenuToShow  ){
		loadMainMenu(false, worldMenuToShow);
	}

	public virtual void  loadMainMenuAndGoToShop (){
		loadMainMenu(true, -1);
	}	
	
	/// <summary>
	/// Records what the main menu should open, then goes through the loading scene;
	/// shouldMainMenuGoToShop, shouldMainMenuGoToWorld and getMainMenuWorldMenu expose the request
	/// and didShowMainMenu clears it.
	/// </summary>
	private void  loadMainMenu ( bool showShop   ,   int worldMenu    ){
		showShopInMainMenu = showShop;    
	    worldMenuToShowInMainMenu = worldMenu;
		loadSceneWithLoadScreen("mainmenu");
	}
	
	public virtual bool  shouldMainMenuGoToShop (){
		return showShopInMainMenu;
	}
	
	/// <summary>
	/// Any index of 0 or more counts as a request; -1 means none.
	/// </summary>
	public virtual bool  shouldMainMenuGoToWorld (){
		return worldMenuToShowInMainMenu >= 0;
	}
	
	public virtual int getMainMenuWorldMenu (){
		return worldMenuToShowInMainMenu;
	}
	
	/// <summary>
	/// Clears both requests so reaching the main menu by another path does not reopen the shop or a
	/// world menu.
	/// </summary>
	public virtual void  didShowMainMenu (){
		showShopInMainMenu = false;
		worldMenuToShowInMainMenu = -1;
	}
	
	/// <summary>
	/// Only moves the pointer; nothing loads until startGame, and the indexes are not checked until
	/// a lookup uses them.
	/// </summary>
	public virtual void  setCurrentWorldAndLevel ( int world ,  int level  ){
        currentWorld = world;
        currentLevel = level;
    } 

    public virtual void setCurrentFrisbee(FrisbeeData frisbeeData, int frisbeeIndex)
    {
        currentFrisbee = frisbeeIndex;
		// Saves the frisbee's reference id rather than its index, so loadLastUsedFrisbee can find
		// the same frisbee even if indexes shift.
		PlayerPrefs.SetInt(LAST_USED_FRISBEE_REFID, (int)frisbeeData.getFrisbeeReferenceId(frisbeeIndex));
    }

	public virtual void loadLastUsedFrisbee(FrisbeeData frisbeeData) {
		FrisbeeReferenceId savedFrisbee = (FrisbeeReferenceId)PlayerPrefs.GetInt(LAST_USED_FRISBEE_REFID, 0);
		if (savedFrisbee != FrisbeeReferenceId.None) {
			// Falls back to index 0 when the saved id is None or when getFrisbeeIndexForRefId
			// reports -1 for an id no longer present.
			currentFrisbee = frisbeeData.getFrisbeeIndexForRefId(savedFrisbee);
			if (currentFrisbee == -1) currentFrisbee = 0;
		} else 
			currentFrisbee = 0;
	}
	
	/// <summary>
	/// Static so a scene can read the pending target without holding the instance; getInstance
	/// builds the controller if needed.
	/// </summary>
	public static string getSceneToLoad(){
		return getInstance().sceneToLoad;
	}	
	
	/// <summary>
	/// Every scene change in this class passes through here: the target name is stored first, then
	/// the scene named 'loading' is loaded, so the name is in place before LoadLevel runs.
	/// </summary>
	public static void  loadSceneWithLoadScreen ( string scene    ){
        getInstance().sceneToLoad = scene;
		Application.LoadLevel("loading");
	}

    public virtual void startGame()
    {
        loadLevel(currentWorld, currentLevel);
    }
	
	private void  loadLevel ( int world  ,  int level    ){
        // Updates the current pointer before loading, so level queries made by the new scene refer
        // to the level being loaded.
        currentWorld = world;
		currentLevel = level;
        loadSceneWithLoadScreen(getSceneNameForLevel(currentWorld, currentLevel));
    }
	
	/// <summary>
	/// A level's own scene name wins; when getSceneName returns null the world's base scene is
	/// used.
	/// </summary>
	private string getSceneNameForLevel(int world, int level){
		WorldStaticData worldData = getWorldData(world);
		LevelStaticData levelData = worldData.getLevelData(level);
		
		string scene = levelData.getSceneName();
		if (scene == null)
			scene = worldData.getBaseSceneName();
		return scene;
	}
	
	// If we're completing the last level in a world, we'll try to find the next normal world
	public virtual void  loadNextLevel (){
        // Example: in world 0 at level 9 of 10, the next level would be 10, past the end, so it
        // wraps to level 0 and the loop moves to world 1.
        int nextWorld = currentWorld;
        int nextLevelInWorld = currentLevel + 1;

        if (nextLevelInWorld >= getWorldData(currentWorld).getLevelCount())
        {
            nextLevelInWorld = 0;
            // The walk stops at the first Normal world after the current one, or at the last index
            // if none is found; within a world no search happens.
            while (nextWorld < (getWorldCount() - 1))
            {
                ++nextWorld;
                WorldStaticData data = ((WorldStaticData)(worldStaticDataArray[nextWorld]));
                if (data.type == WorldType.Normal)
                    break;
            }
        }
		loadLevel(nextWorld, nextLevelInWorld);
	}

    public virtual int getCurrentWorld()
    {
        return currentWorld;
    }
	
	public virtual void  reloadCurrentLevel (){
		Debug.Log("GameController.reloadCurrentLevel() current is " + currentLevel);
		loadLevel(currentWorld, currentLevel);
	}

    /// <summary>
    /// Searches every world and level for a level whose scene and root object name both match,
    /// setting the current pointers on a hit; a miss only logs a warning and leaves them unchanged.
    /// </summary>
    public virtual void  setRunningDebugLevel (string sceneName  ,  string levelName   ){
        bool found = false;
        
        for (int w = 0; w < worldStaticDataArray.length; ++w) {
            WorldStaticData world = ((WorldStaticData)(worldStaticDataArray[w]));
            for (int i = 0; i < world.getLevelCount(); ++i) {
                if (string.Equals(getSceneNameForLevel(w, i), sceneName) && string.Equals(levelName, world.getLevelData(i).sceneLevelRootObjectName)) {
                    currentWorld = w;
                    currentLevel = i;  
                    found = true;
                    break;
                }
            }
        }
        if (!found) Debug.LogWarning("Unable to find level '" + levelName + "' in level-data. Please add it to GameController");
	}
	    
    public virtual int getCurrentFrisbee()
    {
        return currentFrisbee;
    }
	    
    public virtual string getCurrentLevelRootObjectName()
    {
        return getLevelData(currentWorld, currentLevel).sceneLevelRootObjectName;
    }
	
	public virtual Medal getMedalForCurrentLevel(int currentStarsInLevel){
		LevelStaticData data = getLevelData(currentWorld, currentLevel);
		// Compares against the highest threshold first: at or above gold gives Gold, else at or
		// above silver gives Silver, else at or above bronze gives Bronze, else None. With
		// thresholds bronze 9, silver 12 and gold 16, 12 stars give Silver and 8 give None.
		return (currentStarsInLevel < data.starsForGold) ? 
			((currentStarsInLevel < data.starsForSilver) ? 
				((currentStarsInLevel < data.starsForBronze) ? 
					Medal.None 
				: 
					Medal.Bronze
				) 
			: 
				Medal.Silver
			)
		: 
			Medal.Gold;
	}
	
	/// <summary>
	/// The int is matched against the Medal enum's values; Medal.None or any other number gives 0.
	/// </summary>
	public virtual int getStarsRequiredForMedal(int medal){
		LevelStaticData data = getLevelData(currentWorld, currentLevel);
		switch (medal) {
			case (int)Medal.Gold: return data.starsForGold;
			case (int)Medal.Silver: return data.starsForSilver;
			case (int)Medal.Bronze: return data.starsForBronze;
			default: return 0;
		}
	}
	
    public virtual int getWorldCount()
    {
        // Counts every world, the Master and Bonus worlds included.
        return worldStaticDataArray.length;
    }
    
    public virtual TrophyReferenceId getCurrentWorldCompleteTrophy()
    {
        return getWorldData(currentWorld).completionTrophy;
    }
    
    public virtual WorldTheme getWorldTheme(int world, int level) {
		LevelStaticData levelData = getLevelData(world, level);
		WorldTheme levelTheme = levelData.worldThemeOverride;
		// Returns the level's worldThemeOverride unless it is WorldTheme.Undefined, in which case
		// the world's own theme applies.
		return (levelTheme == WorldTheme.Undefined) ? getWorldData(world).theme : levelTheme;
    }
    
	public virtual WorldTheme getCurrentWorldTheme() {
		return getWorldTheme(currentWorld, currentLevel);
    }
    
    public virtual int getLevelCount(int world)
    {
        return getWorldData(world).getLevelCount();
    }
    
    public virtual int getTotalLevelCount(){
        // Sums level counts over all worlds, so Master and Bonus levels are included in the total.
        int numLevels = 0;
        int numWorlds = getWorldCount();
        for (int i = 0; i < numWorlds; ++i)
            numLevels = numLevels + getWorldData(i).getLevelCount();
        return numLevels;
    }

    public virtual string getCurrentWorldName()
    {
        return getWorldName(currentWorld);
    }
    
    public virtual WorldType getCurrentWorldType()
    {
        return getWorldData(currentWorld).type;
    }
    
    public virtual string getWorldName ( int world   ){
        return ((WorldStaticData)(worldStaticDataArray[world])).worldName;
    }
    
    public virtual int getWorldUnlockCost ( int world   ){
        // Debug builds warn when asked about a non-Normal world, but the cost is still returned.
        if (UnityEngine.Debug.isDebugBuild && ((WorldStaticData)(worldStaticDataArray[world])).type != WorldType.Normal)
            Debug.LogWarning("Querying unlock cost for a non-normal world. Please check this is intended");
        return ((WorldStaticData)(worldStaticDataArray[world])).getUnlockCost();
    }
    
	public virtual int getWorldUnlockLevel ( int world   ){
        // When Globals.ENABLE_CHEAP_ITEMS is set, any requirement above 1 is lowered to 1, while 0
        // and 1 pass through; for example 15 becomes 1 and 0 stays 0.
        return (Globals.ENABLE_CHEAP_ITEMS && ((WorldStaticData)(worldStaticDataArray[world])).unlockLevel > 1) ? 1 : ((WorldStaticData)(worldStaticDataArray[world])).unlockLevel;
    }
	
    public virtual FrisbeeReferenceId getUnlockedFrisbeeRefIdForCurrentLevel()
    {
        return (FrisbeeReferenceId)getLevelData(currentWorld, currentLevel).unlocksFrisbee;
    }
    
    public virtual string getCurrentLevelName()
    {
        return getLevelName(currentWorld, currentLevel);
    }

    public virtual string getLevelName ( int world  ,  int level   ){
		return getLevelData(world, level).levelName;
    }
    
    /// <summary>
    /// Scans worlds in index order and returns the first Bonus world containing a level whose
    /// player-level requirement equals playerLevel exactly, or -1. Because it tests equality, a
    /// player level between requirements, such as 7 against the 5, 10 and later steps, gives -1.
    /// </summary>
    public virtual int getBonusWorldWithLevelWithUnlockLevel(int playerLevel){
		int world = 0;
    	while (world < getWorldCount()) {
        	if (((WorldStaticData)(worldStaticDataArray[world])).type == WorldType.Bonus) {
				int numLevelsInWorld = ((WorldStaticData)(worldStaticDataArray[world])).getLevelCount();
				for (int level = 0; level < numLevelsInWorld; ++level) {
					if (getLevelPlayerLevelRequirement(world, level) == playerLevel)
						return world;
				}        	            	
        	}
        	world++;
        }
        return -1;
	}
    
    public virtual bool getLevelIsUnlockedByPlayerLevel(int world, int level){
    	return getLevelData(world, level).type == LevelType.UnlockedByPlayerLevel;
    }

    public virtual int getLevelPlayerLevelRequirement(int world, int level){
		LevelStaticData data = getLevelData(world, level);
		// Debug builds log an error for levels of another type, but the stored unlockLevel is
		// returned either way.
		if (UnityEngine.Debug.isDebugBuild && data.type != LevelType.UnlockedByPlayerLevel)
			Debug.LogError("Asking about unlock playerlevel for a level, which is not unlocked by playerlevel");
		return data.unlockLevel;
	}
    
    public virtual int getXPNeededForPlayerLevel ( int level   ){
        // With n = level - 1 the requirement is 4n^2 + 20n: level 1 needs 0, level 2 needs 24,
        // level 3 needs 56, level 4 needs 96.
        return (level - 1) * (level - 1) * 4 + (level - 1) * 20;
    }
		
	public virtual int getLevelForXP ( int xp   ){
		// Inverse of getXPNeededForPlayerLevel: at each threshold xp + 25 = (2n + 5)^2, so the
		// root is 2n + 5 and half of (root - 3) is n + 1. Example: xp 55 gives a root of about
		// 8.94, halved after subtracting 3 gives 2.97, floored to level 2; xp 56 gives exactly 3.
		// The debug loop in init checks these boundaries.
		return Mathf.FloorToInt(0.5f*(Mathf.Sqrt(xp+25)-3));
    }

	public virtual int getPlayerLevel ( ){
		return getLevelForXP(playerXP);
    }
		
	public virtual bool shouldHideAdFreeInAppItemsFromStore() {
		// Ad-free items are hidden on slow devices, where the ad checks already return false, and
		// when the server mode turns ads off.
		return slowDevice || (appAddControl == AD_CONTROL_DONT_SHOW_ADS);
	}
	
	public virtual bool shouldShowIngameAds (){
		// In-game ads need a device that is not slow, no ad-free purchase, and mode 1 or 2; mode 1
		// also enables the hide-ads button through enableHideAdsButton.
		return !slowDevice && !isAdFreeInAppPurchased() && ((appAddControl == AD_CONTROL_SHOW_ADS) || (appAddControl == AD_CONTROL_SHOW_ADS_WITH_HIDE_BUTTON));
    }

	public virtual bool shouldShowChartBoost (){
		 return !slowDevice && !isAdFreeInAppPurchased() && appAddControl == AD_CONTROL_MENU_FULLSCREEN_CHARTBOOST;
	}
	
	public virtual bool shouldShouldPlayHavenContent (){
		 // Follows the same pattern as shouldShowChartBoost, but matches mode 5 instead of 3.
		 return !slowDevice && !isAdFreeInAppPurchased() && appAddControl == AD_CONTROL_MENU_PLAYHAVEN;
	}

	public virtual bool shouldShowTapjoyFeaturedApp() {
		return false;			// No more tapjoy
	}
	
	public virtual bool enableHideAdsButton() {
		// Depends only on the mode, not on slowDevice or an ad-free purchase.
		return appAddControl == AD_CONTROL_SHOW_ADS_WITH_HIDE_BUTTON;				
	}
	
	public virtual bool shouldShowWelcomeMessage() {
		// Never show in xcode-simulator. this way we can properly test first-time-run stuff by deleting the app
		return !UnityEngine.Application.isEditor && !hasShownWelcomeMessageForThisVersion;
	}
	
	public virtual void didShowWelcomeMessage() {
		hasShownWelcomeMessageForThisVersion = true;
		// Stores the current bundle version, so the message becomes due again after the next
		// version change.
		PlayerPrefs.SetString(WELCOME_MESSAGE_SHOWN_VERSION_KEY, Utility.GetBundleVersion());
	}
	
	public virtual bool shouldShowNewItemOverlaysInShop() {
		// True on days 0 through 7 after this bundle version first ran.
		return daysSinceCurrentVersionWasFirstRun <= DAYS_TO_SHOW_NEW_ITEM_OVERLAYS_IN_SHOP;
	}
	
	/// <summary>
	/// Pays at most once per UTC day-of-year and never during the first session of a fresh install.
	/// The stored day defaults to -1, which no real day equals, so the first eligible call pays.
	/// Returns the coins paid, or 0 when nothing was due.
	/// </summary>
	public virtual int awardDailyRewardCoins() {
		if (!isFirstTimeTheGameIsRun) {
			int now = DateTime.UtcNow.DayOfYear;
			if (now != PlayerPrefs.GetInt(DAILYREWARD_LAST_DAYOFYEAR_GIVEN_KEY, -1)) {
				PlayerPrefs.SetInt(DAILYREWARD_LAST_DAYOFYEAR_GIVEN_KEY, now);
				addToPlayerAccountBalance(DAILY_REWARD_AMOUNT);
				return DAILY_REWARD_AMOUNT;
			}
		}
		return 0;
	}
	
	public virtual void setAdFreeInAppPurchased() {
		// Written once and cleared only by clearAllSavedData; isAdFreeInAppPurchased reads
		// PlayerPrefs on each call instead of caching the flag.
		PlayerPrefs.SetInt(ADFREE_INAPP_PURCHASED_KEY, 1);
	}
	
	public virtual bool isAdFreeInAppPurchased() {
		return PlayerPrefs.GetInt(ADFREE_INAPP_PURCHASED_KEY, 0) != 0;
	}
	
	public virtual void  toggleSound (){
		// Flips the flag, applies it to AudioListener.volume at once and persists it as 1 or 0.
		optionSoundOn = !optionSoundOn;
		AudioListener.volume = (optionSoundOn)?(1):(0);
		PlayerPrefs.SetInt(OPTION_SOUND_KEY, ((optionSoundOn)?(1):(0)));
    }
	
	public virtual bool isSoundOn (){
		return optionSoundOn;
    }

	public virtual void  toggleControlScheme (){
		optionControlScheme = ((optionControlScheme == ControlScheme.Tilt)?(ControlScheme.Tap):(ControlScheme.Tilt));
		PlayerPrefs.SetInt(OPTION_CONTROLSCHEME_KEY, ((int)(optionControlScheme)));
	}
	
	public virtual ControlScheme  getControlScheme (){
		return optionControlScheme;
    }
	
	public virtual bool shouldShowTutorial() {
		// Based purely on position: world 0, level 0 counts as the tutorial, so reordering the
		// world list moves the tutorial.
		return currentWorld == 0 && currentLevel == 0;
	}
	
	public virtual int getPlayerXP (){
		return playerXP;
    }
		
	/// <summary>
	/// Adds XP, saves it and returns true when the derived level rose. For example, at 20 XP adding
	/// 10 reaches 30, past the 24 needed for level 2, so it logs the new level and returns true; a
	/// jump over several levels still logs and returns once.
	/// </summary>
	public virtual bool addToPlayerXP ( int amount   ){
		int oldLevel = getPlayerLevel();
		playerXP += amount;
	    PlayerPrefs.SetInt(PLAYER_XP_KEY, playerXP);
	    if (getPlayerLevel() > oldLevel) {
	    	Flurry.LogEventWithAParameter("Reach Level", "Level", getPlayerLevel().ToString());
	    	return true;
	    } else  
	    	return false;
    }
	
	public virtual int getPlayerAccountBalance (){
		return playerAccountBalance;
    }
	
	public virtual int addToPlayerAccountBalance ( int amount   ){
        // Saves immediately and returns the new balance; the daily reward, friend-code and
        // unredeemed-point credits in this class all go through here.
        Debugger.Log("Added: " + amount);
		playerAccountBalance += amount;
		PlayerPrefs.SetInt(PLAYER_ACCOUNTBALANCE_KEY, playerAccountBalance);
		return playerAccountBalance;	    
    }
	
	public virtual int subtractFromPlayerAccountBalance ( int amount   ){
        // Does not check the balance itself; buyWorld, buyFrisbee and buyUpgrade compare the cost
        // with playerAccountBalance before calling it.
        playerAccountBalance -= amount;
		PlayerPrefs.SetInt(PLAYER_ACCOUNTBALANCE_KEY, playerAccountBalance);
		Flurry.LogEventWithAParameter("Spend", "Amount", "" + amount);

		return playerAccountBalance;	    
    }
	
	public virtual float getTotalPlayTime (){
		return totalPlayTime;
    }
	
	public virtual float addToTotalPlayTime ( float ms   ){
        // Accumulates and saves on every call, in whatever unit callers pass.
        totalPlayTime += ms;
        PlayerPrefs.SetFloat(TOTAL_PLAYTIME_KEY, totalPlayTime);
		return totalPlayTime;	
    }
	
	// Friend references
	public virtual string getFriendCode (){
		return friendCode;
    }
	
	public virtual VarStatus getFriendCodeStatus (){
		return friendCodeStatus;
    }
	
	public virtual bool isFriendCodeUsed (){
		return friendCodeEnteredStatus == VarStatus.OK;
    }
	
	public virtual VarStatus getFriendCodeEnteredStatus (){
		return friendCodeEnteredStatus;
    }
	
	public virtual int getFriendCodeEnteredErrorCode (){
		return friendCodeEnteredErrorCode;
    }
		
	public virtual void  onFrisbeeServerConnectRegisterSuccess ( string code   ){
       // Caches and saves the code issued by the server and passes it to Flurry.SetUserInfo, so
       // reloadCachedSavedData starts later sessions with status OK.
       friendCode = code;
       PlayerPrefs.SetString(FRIENDCODE_KEY, code);
       Flurry.SetUserInfo(friendCode);
       friendCodeStatus = VarStatus.OK;
    }
    
	public virtual void  onFrisbeeServerConnectRegisterFailed (){
       // Failure is not persisted; the next launch reloads NotSet while no code has been saved.
       friendCodeStatus = VarStatus.RequestFailed;
    }
    
	public virtual void  onFrisbeeServerConnectRegisterStart (){
       friendCodeStatus = VarStatus.InProgress;
    }
		
    public virtual void onFrisbeeServerConnectFriendReferenceCountUpdate(int newRefCount){
    	// Pays only for growth over the last paid count. Example: saved count 2 and a report of 5
    	// give 3 new references, 3 x 250 = 750 coins, the session counter grows by 750 and 5 is
    	// saved. A report equal to or below the saved count changes nothing, so coins are never
    	// taken back.
    	if (newRefCount > friendCodeRefCount) {
  			int newReferences = newRefCount - friendCodeRefCount;
    		int amount = (newReferences * FRIENDCODE_BONUS);
	        addToPlayerAccountBalance(amount);
    		coinsAddedByFriendReferences += amount;
    		friendCodeRefCount = newRefCount;
	        PlayerPrefs.SetInt(FRIENDCODE_REFCOUNT_KEY, friendCodeRefCount);
    	}
    }
    
	public virtual void onFrisbeeServerConnectFriendCodeEnteredStart() {
        friendCodeEnteredStatus = VarStatus.InProgress;
	}
	
	public virtual void onFrisbeeServerConnectFriendCodeEnteredFailed(int errorCode) {
		// Stores the server error code beside the failed state, readable through
		// getFriendCodeEnteredErrorCode.
		friendCodeEnteredStatus = VarStatus.RequestFailed;
		friendCodeEnteredErrorCode = errorCode;
	}
	
	public virtual void onFrisbeeServerConnectFriendCodeEntered() {
        // Pays the bonus and persists the used flag; the conditional write stores 1, because the
        // status was just set to OK.
        addToPlayerAccountBalance(FRIENDCODE_BONUS);
        coinsAddedByEnterFriendCode += FRIENDCODE_BONUS;
        friendCodeEnteredStatus = VarStatus.OK;
		Flurry.LogEvent("Enter Friend Code");
   		PlayerPrefs.SetInt(FRIENDCODE_USED_KEY, (friendCodeEnteredStatus == VarStatus.OK)?(1):(0));   
   }

   public virtual void onFrisbeeServerConnectAdControlUpdate (  int result   ){
		// Takes the server's mode as given, caching and saving it, so the next launch starts with
		// it.
		appAddControl = result;
  		PlayerPrefs.SetInt(APP_AD_CONTROL_KEY, result);
    }   
    
    public virtual int getCoinsAddedByFriendReferences (){
    	return coinsAddedByFriendReferences;
	}
	
	public virtual void resetCoinsAddedByFriendReferences (){
    	// Only the friend-reference counter has a reset here; the entered-code and
    	// unredeemed-point counters keep growing for the session.
    	coinsAddedByFriendReferences = 0;
	}
	
    public virtual int getCoinsAddedByEnterFriendCode (){
    	return coinsAddedByEnterFriendCode;
	}
	
	// Unlockables
	public virtual bool isWorldUnlocked ( int world   ){
		// A world is open when its cost is 0, when the buy-all upgrade was bought, or when its
		// purchase key, built from the base scene name, holds 1.
		WorldStaticData data = (worldStaticDataArray[world]) as WorldStaticData;
        if (data.getUnlockCost() == 0) return true;        
        if (hasBoughtBuyAllUpgrade) return true;
		string key = WORLD_DATA_PREFIX + data.getBaseSceneName() + WORLD_DATA_ISPURCHASED_POSTFIX;
		return PlayerPrefs.GetInt(key, 0) == 1;
    }
	
	public virtual void  buyWorld ( int world   ){
		// Buys only if the world is not already open, the balance covers the cost and the base
		// scene name is non-empty; the purchase key is written before the coins are taken, and
		// each failure is only logged.
		if (isWorldUnlocked(world))
        	Debug.LogError("World already unlocked");
      	else {
        	WorldStaticData worldData = ((WorldStaticData)(worldStaticDataArray[world]));
        	if (worldData.getUnlockCost() <= playerAccountBalance) {
        		string baseSceneName = worldData.getBaseSceneName();
	   		 	if (baseSceneName != null && baseSceneName.Length > 0) {
				 	string key = WORLD_DATA_PREFIX + baseSceneName + WORLD_DATA_ISPURCHASED_POSTFIX;
	        	 	PlayerPrefs.SetInt(key, 1);
		            Flurry.LogEventWithAParameter("Purchase Levels", "Id", worldData.worldName);
					subtractFromPlayerAccountBalance(worldData.getUnlockCost());
				} else        	
		            Debug.LogError("Trying to buy world, but scene name is not set...cannot save with empty name!");
        	} else
           		Debug.LogError("Trying to buy world, but not enough cash");
      }
    }

    public virtual bool isLevelUnlocked ( int world  ,  int level   ){
		// Normal levels open in sequence: level 0 always, level n once level n - 1 has any medal.
		// Player-level levels open when the derived player level reaches the requirement, or
		// always when Globals.ENABLE_ALL_BONUS_LEVELS is set. Any other type logs an error and
		// reports locked. The debug warning about a locked world does not affect the answer.
		if (UnityEngine.Debug.isDebugBuild && !isWorldUnlocked(world))
			Debug.LogWarning("Asking whether a level is unlocked, but the world it is in is not unlocked yet, so the call is in principle redundant, and may even be wrong!");
		LevelStaticData levelData = getLevelData(world, level);
        if (levelData.type == LevelType.Normal)
            return (level == 0) || (getBestMedalForLevel(world, level - 1) != Medal.None);
        else if (levelData.type == LevelType.UnlockedByPlayerLevel)
            return Globals.ENABLE_ALL_BONUS_LEVELS || (getPlayerLevel() >= levelData.unlockLevel);
        else {
            Debug.LogError("Unhandled leveltype " + levelData.type);
            return false;
        }
    }

    public virtual bool isCurrentWorldABonusWorld(){
        return ((WorldStaticData)(worldStaticDataArray[currentWorld])).type == WorldType.Bonus;
    }

	public virtual bool isCurrentLevelLastInWorld (){
		// True on the last index; with 10 levels, currentLevel 9 gives 10 >= 10.
		return (currentLevel + 1) >= getWorldData(currentWorld).getLevelCount();
    }
		
	public virtual bool isNextLevelUnlocked (){
		int nextLevel = currentLevel + 1;
		// Gives false at the end of a world instead of looking into the next world; otherwise
		// defers to isLevelUnlocked.
		return nextLevel < getWorldData(currentWorld).getLevelCount() && isLevelUnlocked(currentWorld, nextLevel);
    }
		
	public virtual Medal getBestMedalForCurrentLevel (){
		return getBestMedalForLevel(currentWorld, currentLevel);
    }

	public virtual Medal getBestMedalForLevel ( int world  ,  int level   ){
		// A level never finished reads as Medal.None through the default.
		return (Medal)(PlayerPrefs.GetInt(getLevelDataPrefix(world, level) + LEVEL_DATA_MEDAL_POSTFIX, (int)Medal.None));
    }
	
	public virtual void setBestMedalForLevel (int world, int level, Medal medal){
		// Overwrites unconditionally, so callers that want to keep only the best medal must
		// compare with getBestMedalForLevel first.
		PlayerPrefs.SetInt(getLevelDataPrefix(world, level) + LEVEL_DATA_MEDAL_POSTFIX, ((int)(medal)));
    }		
		
	public virtual void setBestMedalForCurrentLevel (Medal medal){
		setBestMedalForLevel(currentWorld, currentLevel, medal);
	}

	public virtual bool hasGoldInAllLevelsForTheme (WorldTheme worldTheme){
		// Walks every level of every world from the end and checks each level's theme, so levels
		// with a theme override count under that theme. Returns false at the first matching level
		// without gold, and true when no level matches at all.
		int worlds = getWorldCount();
		for (int w = worlds - 1; w >= 0; --w) {
			bool worldUnlocked = isWorldUnlocked(w);	// avoid db-query for each level
			int levels = getLevelCount(w);
			for (int l = levels - 1; l >= 0; --l) {
				if (getWorldTheme(w, l) == worldTheme) {
					if (!worldUnlocked) return false;
					// Only consider it if world is unlocked. This also means that we don't count medals
					// gained in a levelpack, and then playing a bonusleveltheme
					if (getBestMedalForLevel(w, l) != Medal.Gold) return false;				
				}
			}
		}
		return true;
	}
	
	public virtual bool hasMedalInAllLevelsInCurrentWorld (){
		// True once every level of the current world has any medal; a world with no levels would
		// also give true.
		int levels = getLevelCount(currentWorld);
		for (int i = levels - 1; i >= 0; --i) 
			if (getBestMedalForLevel(currentWorld, i) == Medal.None)
				return false;
		return true;
	}
	
	private string getLevelDataPrefix ( int world  ,  int level   ){
		WorldStaticData worldData = getWorldData(world);
		// Builds lvl.<scene>.<root object name>. The scene part comes from getSceneNameForLevel,
		// so a level with its own scene uses that scene instead of its world's base scene, and two
		// levels share a key only if both parts match.
		return LEVEL_DATA_PREFIX + getSceneNameForLevel(world, level) + "." + worldData.getLevelData(level).sceneLevelRootObjectName;
	}

	public virtual bool isFrisbeeUnlocked ( FrisbeeData frisbeeData  ,  int frisbeeIndex   ){
		// Cost 0 means free and a positive cost is covered by the buy-all upgrade; otherwise,
		// negative costs included, the saved purchase flag decides, so negative-cost frisbees
		// become unlocked only through unlockFrisbee.
		int unlockCost = frisbeeData.getFrisbeeUnlockCost(frisbeeIndex);
        if (unlockCost == 0) return true;        
        if (unlockCost > 0 && hasBoughtBuyAllUpgrade) return true;
        string key = FRISBEE_DATA_PREFIX + frisbeeData.getFrisbeeSaveKey(frisbeeIndex) + FRISBEE_DATA_ISPURCHASED_POSTFIX;
		return PlayerPrefs.GetInt(key, 0) != 0;
    }
	
    public virtual bool isFrisbeePurchasable(FrisbeeData frisbeeData, int frisbeeIndex) {
        // Purchasable means a positive price, no buy-all upgrade and not yet unlocked; free and
        // negative-cost frisbees are never offered.
        if (hasBoughtBuyAllUpgrade) return false;
        int unlockCost = frisbeeData.getFrisbeeUnlockCost(frisbeeIndex);
        if (unlockCost == 0) return false; 
        if (unlockCost < 0) return false;
        string key = FRISBEE_DATA_PREFIX + frisbeeData.getFrisbeeSaveKey(frisbeeIndex) + FRISBEE_DATA_ISPURCHASED_POSTFIX;
        return PlayerPrefs.GetInt(key, 0) == 0;
    }

    public virtual int[] getUnlockedFrisbeeIndexes(FrisbeeData frisbeeData) {
        // Fills a full-size array in index order, then copies the used prefix into an exactly
        // sized array when some frisbees are locked.
        int[] indexes = new int[frisbeeData.getCount()];
        int numUnlocked = 0;
        for (int i = 0; i < indexes.Length; i++)
            if (isFrisbeeUnlocked(frisbeeData, i)) {
                indexes[numUnlocked] = i;
                numUnlocked++;
            }
        if (numUnlocked < indexes.Length) {
            int[] tmp = new int[numUnlocked];
            for (int i = 0; i < tmp.Length; i++)
                tmp[i] = indexes[i];
            indexes = tmp;
        }
        return indexes;
    }

	public virtual FrisbeesForTrophyRoomData getFrisbeesForTrophyRoom(FrisbeeData frisbeeData, FrisbeesForTrophyRoomData returnData){
		// Collects every unlocked frisbee plus every locked one with a negative cost, then lays
		// them out unlocked first, each group in index order. Example with costs [0, 100, -1, -1,
		// 50] and index 2 unlocked: candidates are 0, 2 and 3, giving indexes [0, 2, 3] with flags
		// [true, true, false]; locked 1 and 4 are left out.
		int frisbeeCount = frisbeeData.getCount();
		int[] indexes = new int[frisbeeCount];
		bool[] isUnlocked = new bool[frisbeeCount];

		int numFrisbees = 0;
		for (int i = 0; i < frisbeeCount; ++i) {
			bool unlocked = isFrisbeeUnlocked(frisbeeData, i);
			if (frisbeeData.getFrisbeeUnlockCost(i) < 0 || unlocked) {
				indexes[numFrisbees] = i;
				isUnlocked[numFrisbees] = unlocked;
				numFrisbees++;
			}
		}

		int[] packedIndexes = new int[numFrisbees];
		bool[] packedIsUnlocked = new bool[numFrisbees];
		int numPacked = 0;

		// Two passes over the same candidates fill the packed arrays, unlocked entries first and
		// locked ones second, writing exactly numFrisbees entries in total.
		for (int i = 0; i < numFrisbees; ++i)
			if (isUnlocked[i]) {
				packedIndexes[numPacked] = indexes[i];
				packedIsUnlocked[numPacked] = isUnlocked[i];
				numPacked++;
			}

		for (int i = 0; i < numFrisbees; ++i)
			if (!isUnlocked[i]) {
				packedIndexes[numPacked] = indexes[i];
				packedIsUnlocked[numPacked] = isUnlocked[i];
				numPacked++;
			}

		// A caller-supplied object is reused and its arrays replaced; null creates a new one.
		if (returnData == null) returnData = new FrisbeesForTrophyRoomData();
		returnData.frisbeeIndexes = packedIndexes;
		returnData.frisbeeIsUnlocked = packedIsUnlocked;
		return returnData;
	}

    public virtual int getPurchasableFrisbeeCount(FrisbeeData frisbeeData) {
        // Uses the same rule as isFrisbeePurchasable; buyUpgrade takes this count before setting
        // the buy-all flag, because afterwards the count is 0.
        int count = 0;
        for (int i = 0; i < frisbeeData.getCount(); i++)
            if (isFrisbeePurchasable(frisbeeData, i))
                count++;
        return count;
    }

    public virtual int[] getPurchasableFrisbeeIndexes(FrisbeeData frisbeeData) {
        int[] indexes = new int[frisbeeData.getCount()];
        int numPurchasables = 0;
        for (int i = 0; i < indexes.Length; i++)
            if (isFrisbeePurchasable(frisbeeData, i)) {
                indexes[numPurchasables] = i;
                numPurchasables++;
            }
        if (numPurchasables < indexes.Length) {
            int[] tmp = new int[numPurchasables];
            for (int i = 0; i < tmp.Length; i++)
                tmp[i] = indexes[i];
            indexes = tmp;
        }
        return indexes;
    }

	public virtual bool unlockFrisbee(FrisbeeData frisbeeData, int frisbeeIndex) {
        string key = FRISBEE_DATA_PREFIX + frisbeeData.getFrisbeeSaveKey(frisbeeIndex) + FRISBEE_DATA_ISPURCHASED_POSTFIX;
        // Returns true only when the purchase flag goes from 0 to 1. Both new-frisbee counters are
        // bumped before the flag is written: if they were unset, the getters seed them with the
        // unlocked count that does not yet include this frisbee, and the +1 then adds it.
        if (PlayerPrefs.GetInt(key, 0) == 0) {
        	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_TROPHYROOM, getNewFrisbeeCountForTrophyRoom(frisbeeData) + 1);
        	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_FRISBEESELECT, getNewFrisbeesForLevelSelect(frisbeeData) + 1);
            PlayerPrefs.SetInt(key, 1);
        	return true;
        }
        else
        	return false;
	}

    public virtual void  buyFrisbee ( FrisbeeData frisbeeData   ,   int frisbeeIndex    ){
     	int unlockCost = frisbeeData.getFrisbeeUnlockCost(frisbeeIndex);
	    // Checks the balance, then unlocks, and charges only when unlockFrisbee reports a fresh
	    // unlock, so an already owned frisbee costs nothing; failures are only logged.
	    if (unlockCost <= playerAccountBalance) 
	    	if (unlockFrisbee(frisbeeData, frisbeeIndex)) {
			    Flurry.LogEventWithSeveralParameters("Purchase Frisbee", 
				  	"Id" + ";" 
				  	+ "Amount",
					frisbeeData.getFrisbeeName(frisbeeIndex) + ";" + unlockCost					  	
			    );
			    subtractFromPlayerAccountBalance(unlockCost);
   			} else
           		Debug.LogError("Trying to buy frisbee, but it was already unlocked");
       	else
           Debug.LogError("Trying to buy frisbee, but not enough cash");
    }
    
    public virtual int getNewFrisbeesForLevelSelect ( FrisbeeData frisbeeData  ){
    	// Returns the saved count, seeding both counters from the current unlocked total the first
    	// time the key is missing, which reads as -1.
    	int value = PlayerPrefs.GetInt(FRISBEE_NEWCOUNT_FRISBEESELECT, -1);
    	if (value == -1) value = initNewFrisbeeCounts(frisbeeData);
    	return value;
    }
    
    public virtual void  resetNewFrisbeesForLevelSelect (){
    	// Resets to 0, not to the -1 value for a missing key, so later reads count only new
    	// unlocks.
    	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_FRISBEESELECT, 0);
    }
    
    public virtual int getNewFrisbeeCountForTrophyRoom ( FrisbeeData frisbeeData  ){
    	int value = PlayerPrefs.GetInt(FRISBEE_NEWCOUNT_TROPHYROOM, -1);
    	if (value == -1) value = initNewFrisbeeCounts(frisbeeData);
    	return value;
    }
    
    public virtual void  resetNewFrisbeeCountForTrophyRoom (){
    	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_TROPHYROOM, 0);
    }
    
    private  int  initNewFrisbeeCounts ( FrisbeeData frisbeeData  ){
    	// Writes the same starting value to both counters, so the first screen to ask treats every
    	// frisbee already unlocked as new.
    	int unlockedFrisbees = getUnlockedFrisbeeIndexes(frisbeeData).Length;
    	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_TROPHYROOM, unlockedFrisbees);
    	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_FRISBEESELECT, unlockedFrisbees);
    	return unlockedFrisbees;
    }

	public virtual bool unlockTrophy(TrophyData trophyData, int trophyIndex) {

        // Returns true only on the first unlock: the flag is written, the new-trophy counter grows
        // by one, and the unlock is logged and passed to PPY.UnlockAchievement; repeat calls
        // change nothing.
        string key = TROPHY_DATA_PREFIX + trophyData.getTrophySaveKey(trophyIndex) + TROPHY_DATA_UNLOCKED_POSTFIX;
        if (PlayerPrefs.GetInt(key, 0) == 0) {
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.SetInt(TROPHY_NEWCOUNT_TROPHYROOM, PlayerPrefs.GetInt(TROPHY_NEWCOUNT_TROPHYROOM, 0) + 1);
            Flurry.LogEventWithAParameter("Trophy Unlocked", "Trophy", trophyData.getTrophyName(trophyIndex));
            PPY.UnlockAchievement(trophyData.getPapayaId(trophyIndex), "", "");
        	return true;
        }
        else
        	return false;
	}
	
	public virtual bool addToTrophyProgress(TrophyData trophyData, int trophyIndex, int progressToAdd) {
        // Adds to the saved running total and tries to unlock once it reaches the target. Example:
        // target 10, saved 8, adding 3 saves 11 and unlocks. The && runs unlockTrophy only at or
        // past the target, and the result is true only on the call that newly unlocks; progress
        // keeps growing past the target. A target of 0 or less logs an error, and any call can
        // then unlock.
        string key = TROPHY_DATA_PREFIX + trophyData.getTrophySaveKey(trophyIndex) + TROPHY_DATA_PROGRESS_POSTFIX;
        int tmp = PlayerPrefs.GetInt(key, 0);
        tmp += progressToAdd;
        PlayerPrefs.SetInt(key, tmp);
        int target = trophyData.getTrophyProgressToUnlockAt(trophyIndex);
        if (target <= 0)
        	Debug.LogError("Adding progress to a trophy which unlocks at 0 progress.");

        return (tmp >= target) && this.unlockTrophy(trophyData, trophyIndex);
	}
	
	public virtual void resetTrophyProgress(TrophyData trophyData, int trophyIndex) {
        // Clears only the progress counter; an already unlocked trophy stays unlocked.
        string key = TROPHY_DATA_PREFIX + trophyData.getTrophySaveKey(trophyIndex) + TROPHY_DATA_PROGRESS_POSTFIX;
        PlayerPrefs.SetInt(key, 0);
	}
	
	public virtual bool isTrophyUnlocked (  TrophyData trophyData  ,   int trophyIndex    ){
        string key = TROPHY_DATA_PREFIX + trophyData.getTrophySaveKey(trophyIndex) + TROPHY_DATA_UNLOCKED_POSTFIX;        
        return PlayerPrefs.GetInt(key, 0) != 0;
    }
    
    public virtual int getNewTrophyCountForTrophyRoom (){
    	return PlayerPrefs.GetInt(TROPHY_NEWCOUNT_TROPHYROOM, 0);
    }
    
    public virtual void resetNewTrophyCountForTrophyRoom(){
    	PlayerPrefs.SetInt(TROPHY_NEWCOUNT_TROPHYROOM, 0);
    }

    public virtual void syncTrophiesToGameCenterIfNeeded(TrophyData trophyData){
        // No more trophies
    }
    
    public virtual bool shouldCheckForGoldInAllTrophyBug(){
    	// One-time flag pair: this stays true until didCheckForGoldInAllTrophyBug saves 1.
    	return PlayerPrefs.GetInt(HAS_CHECKED_FOR_GOLDINALL_TROPHY_BUG, 0) == 0;
    }
    
    public virtual void didCheckForGoldInAllTrophyBug(){
    	PlayerPrefs.SetInt(HAS_CHECKED_FOR_GOLDINALL_TROPHY_BUG, 1);
    }

    public virtual int getUpgradeCurrentLevel ( UpgradeData upgradeData  ,   int upgradeIndex    ){
    	// With the buy-all upgrade every upgrade reports its top level, count - 1, without reading
    	// its key; otherwise a missing key reads as level 0.
    	if (hasBoughtBuyAllUpgrade)
    		return upgradeData.getUpgradeLevelCount(upgradeIndex) - 1;
    	string key = UPGRADE_DATA_PREFIX +  upgradeData.getUpgradeSaveKey(upgradeIndex) + UPGRADE_DATA_CURRENTLEVEL_POSTFIX;
        return PlayerPrefs.GetInt(key, 0);
    }

	public virtual void buyUpgrade(UpgradeData upgradeData, int upgradeIndex, FrisbeeData frisbeeData) {
        // Buys the next level only, at the cost of currentLevel + 1. Example: an upgrade with 4
        // levels at level 1 pays the price of level 2 and saves 2, and at level 3 it logs that it
        // is maxed out. Because the level comes from getUpgradeCurrentLevel, every upgrade reads
        // as maxed once buy-all is owned.
        int currentLevel = getUpgradeCurrentLevel(upgradeData, upgradeIndex);
        if (currentLevel < upgradeData.getUpgradeLevelCount(upgradeIndex) - 1) {
            int cost = upgradeData.getUpgradeCost(upgradeIndex, (currentLevel + 1));
            if (cost <= playerAccountBalance) {
                string key = UPGRADE_DATA_PREFIX +  upgradeData.getUpgradeSaveKey(upgradeIndex) + UPGRADE_DATA_CURRENTLEVEL_POSTFIX;
                PlayerPrefs.SetInt(key, (currentLevel + 1));
				Flurry.LogEventWithAParameter("Purchase Upgrade", "Id", upgradeData.getUpgradeName(upgradeIndex));
				subtractFromPlayerAccountBalance(cost);
				if (upgradeData.isUpgradeBuyAll(upgradeIndex)) {
					// Buy-all first adds every still-purchasable frisbee to both new-frisbee
					// counters and then sets the flag; the order matters because
					// isFrisbeePurchasable returns false for all frisbees once the flag is true.
					int numPurchasables = getPurchasableFrisbeeCount(frisbeeData);
		        	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_TROPHYROOM, getNewFrisbeeCountForTrophyRoom(frisbeeData) + numPurchasables);
		        	PlayerPrefs.SetInt(FRISBEE_NEWCOUNT_FRISBEESELECT, getNewFrisbeesForLevelSelect(frisbeeData) + numPurchasables);
		        	hasBoughtBuyAllUpgrade = true;
		        	PlayerPrefs.SetInt(HAS_BOUGHT_BUYALL_UPGRADE, 1);
				}
			} else
                Debug.LogError("Trying to buy upgrade, but not enough cash");
        } else {
            Debug.LogError("Upgrade already maxed out");
        }
	}
	
	public virtual bool willQueryValidInAppPurchasesIfOk() {
		// Moves to Started and returns true only when no query is running or finished, so the
		// caller starts one query per true result.
		if ((validInAppPurchaseState == InAppPurchaseState.NotStarted) || (validInAppPurchaseState == InAppPurchaseState.Failed)) {
			validInAppPurchaseState = InAppPurchaseState.Started;
			return true;
		} else
			return false;
	}
	
	public virtual void setQueriedValidInAppPurchases(int[] validIndexes, string[] validPrices) {
		// Both arrays must be non-null for Complete; otherwise the state becomes Failed, which
		// lets willQueryValidInAppPurchasesIfOk allow a retry.
		if (validIndexes != null && validPrices != null) {
    		validInAppPurchaseIndexes = validIndexes;
    		validInAppPurchasePrices = validPrices;
    		validInAppPurchaseState = InAppPurchaseState.Complete;
		} else {
			validInAppPurchaseState = InAppPurchaseState.Failed;
		}
	}
	
	public virtual bool hasQueriedValidInAppPurchases() {
		return validInAppPurchaseState == InAppPurchaseState.Complete;
	}

	public virtual bool isQueryingValidInAppPurchases() {
		return validInAppPurchaseState == InAppPurchaseState.Started;
	}
	
	public virtual int[] getValidInAppPurchaseIndexes() {
		// Returns the stored array only after a completed query; otherwise it warns and returns
		// null, which callers must handle.
		if (validInAppPurchaseState == InAppPurchaseState.Complete)
			return validInAppPurchaseIndexes;
		else {
			Debug.LogWarning("Querying validInAppPurchaseIndexes before query is complete");
			return null;
		}
	}

	public virtual string[] getValidInAppPurchasePrices() {
		if (validInAppPurchaseState == InAppPurchaseState.Complete)
			return validInAppPurchasePrices;
		else {
			Debug.LogWarning("Querying validInAppPurchasePrices before query is complete");
			return null;
		}
	}

	public virtual void onTapjoyUpdateUnredeemedPoints(int newUnredeemedPoints) {
    	// Credits coins when the reported unredeemed count drops. Example: saved 100 and a report
    	// of 0 give 100 coins. The new count is then saved, and any positive count is passed to
    	// Tapjoy.spendPoints, so a later lower report produces the next credit.
    	if (newUnredeemedPoints < tapjoyUnredeemedPoints) {
    		// All points redeemed. Use TapJoys own number. That will work, even after game has exited 
    		// and been restarted.
    		int amount = tapjoyUnredeemedPoints - newUnredeemedPoints;
    		addToPlayerAccountBalance(amount);
    		coinsAddedByTapjoy += amount;
    	}
    	
    	// Saved only when the count changed, so PlayerPrefs is written only for real updates.
    	if (tapjoyUnredeemedPoints != newUnredeemedPoints) {
    		tapjoyUnredeemedPoints = newUnredeemedPoints;
    		PlayerPrefs.SetInt(TAPJOY_UNREDEEMED_POINTS_KEY, tapjoyUnredeemedPoints);
    	}
    	if (tapjoyUnredeemedPoints > 0)
			Tapjoy.spendPoints(tapjoyUnredeemedPoints);
    	
		// Refreshes the stats box of a MenuCameraBehaviour on the main camera so a shown balance
		// reflects the credit; without a main camera or that component nothing happens.
		Camera cameraForActiveThing = Camera.main;
		if (cameraForActiveThing != null) {
			MenuCameraBehaviour menucam = cameraForActiveThing.GetComponent(typeof(MenuCameraBehaviour)) as MenuCameraBehaviour;
			if (menucam != null)
				menucam.updateStatsBox();
		}
	}

	public virtual bool mayShowNewItemsInShopPopup() {
		return !hasShownNewItemsInShopPopup;
	}
	
	public virtual void didShowNewItemsInShopPopup() {
		hasShownNewItemsInShopPopup = true;
	}
	
	public virtual bool hasShownPopupWithId(string id) {
		// Persisted per id, unlike the new-items popup flag, which lasts only for the session.
		return PlayerPrefs.GetInt(POPUP_HAS_BEEN_SHOWN_PREFIX + id, 0) != 0;
	}
	
	public virtual void didShowPopupWithId(string id) {
		PlayerPrefs.SetInt(POPUP_HAS_BEEN_SHOWN_PREFIX + id, 1);
	}
	
	public virtual bool isSlowDevice() {
		return slowDevice;
	}
	
	// Enforce Singleton pattern
	public static GameController getInstance (){
		// The first call constructs the object and runs init, which builds the world list and
		// loads saved data; later calls return the same object.
		if (instance == null) {
			instance = new GameController();
			instance.init();
		}
		return instance;
	}

    public virtual void Main() { }
}
