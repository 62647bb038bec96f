using System;
using System.Collections.Generic;

/// <summary>
/// The game's texts. There is one table, English; Language is kept but does not change the
/// texts. Holes ({0}, {1}) match what each caller passes to string.Format.
/// </summary>
public static class Strings
{
	private static string language = "English";
	private static Dictionary<StringID, string> english;

	static Strings()
	{
		english = new Dictionary<StringID, string>();
		Dictionary<StringID, string> t = english;

		// Generic words and buttons
		// "Okay" rather than "OK", so that no text is the same as its id's name.
		t[StringID.OK] = "Okay";
		t[StringID.sp_ok] = "Okay";
		t[StringID.POPUP_BUTTON_CLOSE] = "Close";
		// Joined straight after a number (cost + COINS) and after a {0} hole, so they carry
		// their own leading space.
		t[StringID.COIN] = " coin";
		t[StringID.COINS] = " coins";
		t[StringID.GameGo] = "GO!";
		// A world sign's notice popup, the same for every sign that has one.
		t[StringID.GENERIC_BLA] = "New world!";
		t[StringID.GENERIC_BLABLABLA] = "Fly through every level of this world to win its trophy.";
		t[StringID.RECOMMAND_POPUP] = "I'm playing a great flying disc game. Come and play it with me!";

		// Main menu popups
		t[StringID.EXIT_POPUP_HEADER] = "Quit";
		t[StringID.EXIT_POPUP_TEXT] = "Do you really want to quit?";
		t[StringID.EXIT_POPUP_BUTTON] = "Quit";
		t[StringID.WELCOME_POPUP_HEADER] = "Welcome!";
		t[StringID.WELCOME_POPUP_TEXT] = "Throw your disc, steer it to the goal and collect stars on the way to win medals.";
		t[StringID.DAILY_POPUP_HEADER] = "Daily bonus";
		t[StringID.DAILY_POPUP_TEXT] = "Welcome back! Here are {0} free coins.";

		// World signs. NOT_ENOUGH_COINS is the header of all three "cannot unlock" popups
		// (too few coins, too low a level, or both), so it says the world is locked.
		t[StringID.UNLOCK_WORLD] = "Unlock world";
		t[StringID.UNLOCK_WORLD_BLA] = "Unlock this world for {0} coins?";
		t[StringID.UNLOCK_WORLD_button] = "Unlock";
		t[StringID.NOT_ENOUGH_COINS] = "World locked";
		t[StringID.NOT_ENOUGH_COINS_BLA] = "You need {0}{1} to unlock this world.";
		t[StringID.NOT_ENOUGH_COINS_button] = "Get coins";
		t[StringID.LEVEL_NEEDED_BLA] = "Reach level {0} to unlock this world.";
		t[StringID.LEVEL_NEEDED_SHORT] = "Level {0}";
		t[StringID.LEVEL_COST_NEEDED_BLA] = "Reach level {0} and collect {1} to unlock this world.";
		t[StringID.LEVEL_UP] = "Level up";

		// Worlds and levels
		t[StringID.WorldLeisureName] = "Leisure 1";
		t[StringID.WorldLeisureName2] = "Leisure 2";
		t[StringID.WorldLeisureName3] = "Leisure 3";
		t[StringID.WorldWesternName] = "Western 1";
		t[StringID.WorldWesternName2] = "Western 2";
		t[StringID.WorldWesternName3] = "Western 3";
		t[StringID.WorldPirateName] = "Pirate 1";
		t[StringID.WorldPirateName2] = "Pirate 2";
		t[StringID.WorldPirateName3] = "Pirate 3";
		t[StringID.WorldSnowName] = "Snow 1";
		t[StringID.WorldSnowName2] = "Snow 2";
		t[StringID.WorldSnowName3] = "Snow 3";
		t[StringID.WorldBonusLevelsTitle] = "Bonus Levels";
		// The level name template: {0} is the 1-based level number.
		t[StringID.XPExperienceLevelRequirement] = "Level {0}";

		// Level complete
		t[StringID.Medal_GoldName] = "Gold medal";
		t[StringID.Medal_SilverName] = "Silver medal";
		t[StringID.Medal_BronzeName] = "Bronze medal";
		t[StringID.LevelComplete_Trophy_Header] = "Trophy won!";
		t[StringID.LevelComplete_Frisbee_Header] = "New disc unlocked!";
		t[StringID.Popup_BonusLevelUnlocked_Header] = "Bonus level unlocked!";
		t[StringID.Popup_BonusLevelUnlocked_Text] = "Your new player level unlocked a bonus level. Play it now?";
		t[StringID.Popup_BonusLevelUnlocked_OkButton] = "Play";
		t[StringID.Popup_NewShopItem_Header] = "New in the shop";
		t[StringID.Popup_NewShopItem_Text] = "You have enough coins for a new disc. Visit the shop now?";
		t[StringID.Popup_NewShopItem_OkButton] = "Shop";
		t[StringID.Facebook_SingleTrophyUnlockedText] = "I just won a new trophy!";
		t[StringID.Facebook_MultipleTrophyUnlockedText] = "I just won {0} new trophies!";
		// The end screen's header: the goal reached, a crash, or the disc out of the world.
		t[StringID.LevelComplete_Header] = "Level complete!";
		t[StringID.LevelFailed_Crashed_Header] = "Crashed!";
		t[StringID.LevelFailed_OutOfBounds_Header] = "Out of bounds!";

		// Shop. The item dialog's button texts are upper case, like its "SAVE IN PHOTOS".
		t[StringID.shop_buy] = "BUY";
		t[StringID.shop_upgrade] = "UPGRADE";
		t[StringID.shop_buy_coins] = "GET COINS";
		t[StringID.shop_purchased] = "Purchased";
		t[StringID.shop_level_req] = "Level {0}";
		t[StringID.shop_level_max] = "Max level";
		// Shown on the discs tab when every disc is owned and on the coins tab when no pack is
		// left, so it names neither.
		t[StringID.shop_no_more_frisbees] = "Nothing more to buy here!";
		t[StringID.shop_loading] = "Loading";
		t[StringID.shop_requesting_iaps_android] = "Contacting the Android Market...";
		t[StringID.shop_requesting_iaps_ios] = "Contacting the App Store...";
		t[StringID.shop_iap_not_available_android] = "Coin packs are not available right now. Please check your connection to the Android Market.";
		t[StringID.shop_iap_not_available_iOS] = "Coin packs are not available right now. Please check your connection to the App Store.";
		t[StringID.shop_purchase_successful] = "Purchase successful";
		t[StringID.shop_purchase_successful_thank_you] = "Thank you for your purchase!";
		t[StringID.shop_iap_unsuccessful] = "Purchase failed";
		t[StringID.shop_iap_unsuccessful_try_later] = "The purchase did not go through. Please try again later.";

		// Coin store: the price labels of the packs, paid in papayas (the payment service's
		// currency). They are joined into a ';'-separated list, so they hold no ';'.
		t[StringID.STORE_COINS1000] = "10 papayas";
		t[StringID.STORE_COINS2500] = "20 papayas";
		t[StringID.STORE_COINS4000] = "30 papayas";
		t[StringID.STORE_COINS10000] = "70 papayas";
		t[StringID.STORE_COINS20000] = "130 papayas";
		t[StringID.STORE_COINS50000] = "300 papayas";
		t[StringID.STORE_COINS275000] = "1500 papayas";
		t[StringID.STORE_REMOVE_ADS] = "50 papayas";
		// {0} is the pack's name, {1} its price in papayas.
		t[StringID.PURCHASE_DESCRIPTION_NEUTRAL] = "Buy {0} for {1} papayas.";

		// Load screen tips
		t[StringID.TIP_1] = "Collect stars on the way to the goal: more stars win a better medal.";
		t[StringID.TIP_2] = "Fly through the rings for a burst of speed.";
		t[StringID.TIP_3] = "Steer by tapping the sides of the screen or by tilting. Switch controls in the options.";
		t[StringID.TIP_4] = "The star magnet upgrade pulls nearby stars to your disc.";
		t[StringID.TIP_5] = "Earn XP to level up and unlock new worlds and bonus levels.";
		t[StringID.TIP_6] = "Spend your coins in the shop on new discs and upgrades.";
		t[StringID.TIP_7] = "Come back every day for free coins!";
	}

	/// <summary>
	/// The language the game asked for. Only English exists, so this does not change the texts.
	/// </summary>
	public static string Language
	{
		get { return language; }
		set { language = value; }
	}

	public static string Get(StringID id)
	{
		string text;
		if (english.TryGetValue(id, out text))
			return text;
		return string.Empty;
	}

	/// <summary>
	/// The text of the StringID with exactly this name; any other key is returned as it is.
	/// Null or "" gives "".
	/// </summary>
	public static string Get(string key)
	{
		if (key == null || key.Length == 0)
			return string.Empty;
		// IsDefined matches names exactly (case too) and, unlike Parse, takes no numbers.
		if (Enum.IsDefined(typeof(StringID), key))
			return Get((StringID)Enum.Parse(typeof(StringID), key));
		return key;
	}
}
