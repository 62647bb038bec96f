/*
 * Checks GameController's bookkeeping rules by calling its public methods directly: buying worlds,
 * frisbees and upgrades against the coin balance, level and medal unlocks, player XP levels,
 * trophies, the daily reward, ad modes, options, friend codes and referrals. The Make helpers
 * build scene catalogue components with only the entries a test reads. Results are read back from
 * getters, from exact lines in Engine.log and from PlayerPrefs. A test calls Relaunch partway
 * through and asserts again to check what the controller keeps across a restart. Failed purchases
 * are checked by their error line and by the balance staying the same.
 */
using UnityEngine;
using Xunit;

// JOBS.md 31: the rules of GameController that the other jobs rest on, through GameController itself.
public class GameControllerRulesTests : TestWorld
{
	// The scene's catalogue objects, with the entries a test needs. Frisbee price categories:
	// 0 free, 1 costs 100, 2 is a bonus frisbee (negative price: won, never bought).
	static FrisbeeData MakeFrisbees(params int[] categories)
	{
		FrisbeeData data = new GameObject("FrisbeeData").AddComponent(typeof(FrisbeeData)) as FrisbeeData;
		// Prices and required levels are indexed by priceCategory, so category 1 reads 100 and
		// category 2 reads -1. Ids start at 1, so entry i gets id i + 1.
		data.frisbeePrices = new[] { 0, 100, -1 };
		data.frisbeeRequiredLevels = new[] { 1, 3, 1 };
		data.frisbees = new FrisbeeDataEntry[categories.Length];
		for (int i = 0; i < categories.Length; i++)
			data.frisbees[i] = new FrisbeeDataEntry { name = "Disc " + i, id = (FrisbeeReferenceId)(i + 1), priceCategory = categories[i] };
		return data;
	}

	static UpgradeData MakeUpgrades()
	{
		UpgradeData data = new GameObject("UpgradeData").AddComponent(typeof(UpgradeData)) as UpgradeData;
		// levelCosts[n] is the price of reaching level n. Star magnet goes to level 1 for 50 and
		// level 2 for 100, and its last index (2) is its maximum. Buy all has a single level
		// costing 1000.
		data.upgradeData = new[] {
			new UpgradeStaticData { name = "Star magnet", refId = UpgradeReferenceId.StarMagnet, levelCosts = new[] { 0, 50, 100 } },
			new UpgradeStaticData { name = "Buy all", refId = UpgradeReferenceId.BuyAll, levelCosts = new[] { 0, 1000 } },
		};
		return data;
	}

	static TrophyData MakeTrophies()
	{
		TrophyData data = new GameObject("TrophyData").AddComponent(typeof(TrophyData)) as TrophyData;
		// Entry 0 has no progress target. Entry 1 unlocks once progress reaches 3. papayaId is the
		// number that appears in the PPY.UnlockAchievement log line.
		data.trophyData = new[] {
			new TrophyStaticData { name = "Fast", id = TrophyReferenceId.SpeedFast, papayaId = 11 },
			new TrophyStaticData { name = "Crashes", id = TrophyReferenceId.Crashes, papayaId = 12, progressToUnlockAt = 3 },
		};
		return data;
	}

	static int Count(string line)
	{
		// Counts whole-line matches rather than substrings, so a test can check that a line was
		// logged exactly once.
		return Engine.log.FindAll(l => l == line).Count;
	}

	[Fact]
	public void WorldIsFreeOrBoughtOnceWithEnoughCoinsAndStaysBought()
	{
		GameController game = GameController.getInstance();
		Flurry.StartSession();
		Assert.True(game.isWorldUnlocked(0));
		Assert.False(game.isWorldUnlocked(1));
		// World 0 is open from the start and world 1 costs 30. With 29 the purchase is refused and
		// the 29 stays; one more coin makes exactly 30, which buys the world and leaves 0.
		Assert.Equal(30, game.getWorldUnlockCost(1));

		game.addToPlayerAccountBalance(29);
		game.buyWorld(1);
		Assert.Contains("Error: Trying to buy world, but not enough cash", Engine.log);
		Assert.False(game.isWorldUnlocked(1));
		Assert.Equal(29, game.getPlayerAccountBalance());

		game.addToPlayerAccountBalance(1);
		game.buyWorld(1);
		Assert.True(game.isWorldUnlocked(1));
		Assert.Equal(0, game.getPlayerAccountBalance());
		Assert.Contains(Engine.log, l => l.Contains("CallStatic(logEvent, Purchase Levels,"));

		// A second purchase of an owned world is refused and does not take the 30.
		game.addToPlayerAccountBalance(30);
		game.buyWorld(1);
		Assert.Contains("Error: World already unlocked", Engine.log);
		Assert.Equal(30, game.getPlayerAccountBalance());

		// After the restart, world 1 is still bought, world 2 is still locked, and the 30 coins
		// are kept.
		game = Relaunch();
		Assert.True(game.isWorldUnlocked(1));
		Assert.False(game.isWorldUnlocked(2));
		Assert.Equal(30, game.getPlayerAccountBalance());
	}

	[Fact]
	public void LevelsUnlockByMedalInOrderOrByPlayerLevelAndMedalsFollowStars()
	{
		GameController game = GameController.getInstance();
		Assert.True(game.isLevelUnlocked(0, 0));
		Assert.False(game.isLevelUnlocked(0, 1));

		// World 0 level 0: bronze 0, silver 2, gold 3 stars.
		game.setCurrentWorldAndLevel(0, 0);
		// One star gives bronze, two give silver and three give gold. The gold threshold reads
		// back as 3, and Medal.None needs 0.
		Assert.Equal(Medal.Bronze, game.getMedalForCurrentLevel(1));
		Assert.Equal(Medal.Silver, game.getMedalForCurrentLevel(2));
		Assert.Equal(Medal.Gold, game.getMedalForCurrentLevel(3));
		Assert.Equal(3, game.getStarsRequiredForMedal((int)Medal.Gold));
		Assert.Equal(0, game.getStarsRequiredForMedal((int)Medal.None));

		// A bronze medal is enough to open the next level, but medals in every level of the world
		// are still missing.
		game.setBestMedalForCurrentLevel(Medal.Bronze);
		Assert.True(game.isNextLevelUnlocked());
		Assert.False(game.hasMedalInAllLevelsInCurrentWorld());
		game = Relaunch();
		Assert.Equal(Medal.Bronze, game.getBestMedalForLevel(0, 0));
		Assert.True(game.isLevelUnlocked(0, 1));
		// Level index 9 is the last of world 0, so there is no next level in the world to open.
		game.setCurrentWorldAndLevel(0, 9);
		Assert.True(game.isCurrentLevelLastInWorld());
		Assert.False(game.isNextLevelUnlocked());

		// The bonus world's levels wait for player levels 5, 10, ...
		int bonus = game.getWorldCount() - 1;
		// The first bonus level is marked as gated by player level, yet it stays locked until
		// player level 5 is reached. Adding exactly the XP threshold for level 5, starting from 0
		// XP, opens level 0 but not level 1.
		Assert.True(game.getLevelIsUnlockedByPlayerLevel(bonus, 0));
		Assert.False(game.isLevelUnlocked(bonus, 0));
		game.addToPlayerXP(game.getXPNeededForPlayerLevel(5));
		Assert.True(game.isLevelUnlocked(bonus, 0));
		Assert.False(game.isLevelUnlocked(bonus, 1));
		// Player level 5 maps to the bonus world because one of its levels opens there; level 6
		// opens none, so -1 comes back.
		Assert.Equal(bonus, game.getBonusWorldWithLevelWithUnlockLevel(5));
		Assert.Equal(-1, game.getBonusWorldWithLevelWithUnlockLevel(6));

		// Gold in every level of a theme: the master world's two snow levels (4 and 10); the
		// snow worlds themselves are locked, so gold there never counts.
		int master = bonus - 1;
		// The master world's snow levels are indexes 3 and 9. One silver keeps the theme check
		// false, and gold in both makes it true.
		game.setBestMedalForLevel(master, 3, Medal.Gold);
		game.setBestMedalForLevel(master, 9, Medal.Silver);
		Assert.False(game.hasGoldInAllLevelsForTheme(WorldTheme.MasterSnow));
		game.setBestMedalForLevel(master, 9, Medal.Gold);
		Assert.True(game.hasGoldInAllLevelsForTheme(WorldTheme.MasterSnow));
		// Gold is set in every level of every world below the master world, yet the Snow theme
		// stays false because its worlds are locked.
		for (int w = 0; w < master; w++)
			for (int l = 0; l < game.getLevelCount(w); l++)
				game.setBestMedalForLevel(w, l, Medal.Gold);
		Assert.False(game.hasGoldInAllLevelsForTheme(WorldTheme.Snow));
	}

	[Fact]
	public void PlayerLevelFollowsXpThresholdsAndIsKept()
	{
		GameController game = GameController.getInstance();
		// For each XP value from 0 to 9999, the level found must satisfy threshold(level) <= xp <=
		// threshold(level + 1) - 1. This shows the two methods agree and leave no gaps.
		for (int xp = 0; xp < 10000; xp++) {
			int level = game.getLevelForXP(xp);
			Assert.InRange(xp, game.getXPNeededForPlayerLevel(level), game.getXPNeededForPlayerLevel(level + 1) - 1);
		}
		Flurry.StartSession();
		Assert.Equal(1, game.getPlayerLevel());
		// 23 XP keeps level 1, so the call returns false. Another 100 makes 123, which jumps to
		// level 4 and returns true. Only one Reach Level event is logged even though three levels
		// were passed.
		Assert.False(game.addToPlayerXP(23));
		Assert.True(game.addToPlayerXP(100));
		Assert.Equal(4, game.getPlayerLevel());
		Assert.Single(Engine.log, l => l.Contains("CallStatic(logEvent, Reach Level,"));
		Assert.Equal(123, Relaunch().getPlayerXP());
	}

	[Fact]
	public void FrisbeeIsBoughtOnceWithEnoughCoinsAndBonusFrisbeesAreWon()
	{
		// 0 free, 1 bonus, 2 and 3 cost 100, 4 bonus.
		FrisbeeData frisbees = MakeFrisbees(0, 2, 1, 1, 2);
		GameController game = GameController.getInstance();
		// At the start only the free disc 0 is owned, and only the priced discs 2 and 3 are
		// purchasable. Bonus discs are neither. The new-disc count of 1 is the free disc.
		Assert.Equal(new[] { 0 }, game.getUnlockedFrisbeeIndexes(frisbees));
		Assert.Equal(new[] { 2, 3 }, game.getPurchasableFrisbeeIndexes(frisbees));
		Assert.Equal(1, game.getNewFrisbeesForLevelSelect(frisbees));

		game.addToPlayerAccountBalance(99);
		// 99 coins is one short of the category 1 price of 100.
		game.buyFrisbee(frisbees, 2);
		Assert.Contains("Error: Trying to buy frisbee, but not enough cash", Engine.log);
		Assert.False(game.isFrisbeeUnlocked(frisbees, 2));

		game.addToPlayerAccountBalance(1);
		game.buyFrisbee(frisbees, 2);
		Assert.True(game.isFrisbeeUnlocked(frisbees, 2));
		// Once owned, a disc is no longer purchasable. A repeat purchase is refused and the 100
		// coins stay.
		Assert.False(game.isFrisbeePurchasable(frisbees, 2));
		Assert.Equal(0, game.getPlayerAccountBalance());
		game.addToPlayerAccountBalance(100);
		game.buyFrisbee(frisbees, 2);
		Assert.Contains("Error: Trying to buy frisbee, but it was already unlocked", Engine.log);
		Assert.Equal(100, game.getPlayerAccountBalance());

		// unlockFrisbee returns true only the first time. The new counts become 3 for discs 0, 2
		// and 4, and the level-select count alone is cleared by its reset.
		Assert.True(game.unlockFrisbee(frisbees, 4));
		Assert.False(game.unlockFrisbee(frisbees, 4));
		Assert.Equal(3, game.getNewFrisbeesForLevelSelect(frisbees));
		Assert.Equal(3, game.getNewFrisbeeCountForTrophyRoom(frisbees));
		game.resetNewFrisbeesForLevelSelect();
		Assert.Equal(0, game.getNewFrisbeesForLevelSelect(frisbees));

		// The trophy room: owned ones first, then the bonus frisbees still to win; the unbought
		// frisbee 3 is not shown.
		game = Relaunch();
		// In the trophy room, owned discs 0, 2 and 4 come first, then bonus disc 1, shown locked.
		// Disc 3 is priced and not bought, so it is left out.
		FrisbeesForTrophyRoomData room = game.getFrisbeesForTrophyRoom(frisbees, null);
		Assert.Equal(new[] { 0, 2, 4, 1 }, room.frisbeeIndexes);
		Assert.Equal(new[] { true, true, true, false }, room.frisbeeIsUnlocked);
	}

	[Fact]
	public void UpgradeIsBoughtLevelByLevelUpToItsMaximum()
	{
		UpgradeData upgrades = MakeUpgrades();
		FrisbeeData frisbees = MakeFrisbees(0);
		GameController game = GameController.getInstance();
		Assert.Equal(0, game.getUpgradeCurrentLevel(upgrades, 0));

		// 49 coins is one short of the 50 for level 1, so the upgrade stays at level 0.
		game.addToPlayerAccountBalance(49);
		game.buyUpgrade(upgrades, 0, frisbees);
		Assert.Contains("Error: Trying to buy upgrade, but not enough cash", Engine.log);
		Assert.Equal(0, game.getUpgradeCurrentLevel(upgrades, 0));

		game.addToPlayerAccountBalance(1);
		// 50 coins buy level 1 and leave 0. Another 100 buys level 2 and again leaves 0.
		game.buyUpgrade(upgrades, 0, frisbees);
		Assert.Equal(0, game.getPlayerAccountBalance());
		game.addToPlayerAccountBalance(100);
		game.buyUpgrade(upgrades, 0, frisbees);
		Assert.Equal(2, game.getUpgradeCurrentLevel(upgrades, 0));
		Assert.Equal(0, game.getPlayerAccountBalance());

		// After the restart, level 2 is the last index of levelCosts. The purchase is refused as
		// maxed out and the 100 coins stay.
		game = Relaunch();
		game.addToPlayerAccountBalance(100);
		game.buyUpgrade(upgrades, 0, frisbees);
		Assert.Contains("Error: Upgrade already maxed out", Engine.log);
		Assert.Equal(2, game.getUpgradeCurrentLevel(upgrades, 0));
		Assert.Equal(100, game.getPlayerAccountBalance());
	}

	[Fact]
	public void BuyAllUnlocksEveryWorldUpgradeAndBoughtFrisbeeButNoBonusFrisbee()
	{
		UpgradeData upgrades = MakeUpgrades();
		// Disc 0 is free, discs 1 and 2 cost 100, and disc 3 is a bonus disc. Before buying, only
		// the free disc counts as new.
		FrisbeeData frisbees = MakeFrisbees(0, 1, 1, 2);
		GameController game = GameController.getInstance();
		Assert.Equal(1, game.getNewFrisbeeCountForTrophyRoom(frisbees));
		game.addToPlayerAccountBalance(1000);
		// Upgrade index 1 is Buy all at 1000, which takes the whole balance.
		game.buyUpgrade(upgrades, 1, frisbees);
		Assert.Equal(0, game.getPlayerAccountBalance());

		game = Relaunch();
		// Buy all opens every world and raises star magnet to its maximum of 2 without further
		// cost. It unlocks the priced discs 1 and 2 but not bonus disc 3, so nothing is left to
		// buy and both new counts become 3.
		for (int w = 0; w < game.getWorldCount(); w++)
			Assert.True(game.isWorldUnlocked(w));
		Assert.Equal(2, game.getUpgradeCurrentLevel(upgrades, 0));
		Assert.Equal(1, game.getUpgradeCurrentLevel(upgrades, 1));
		Assert.Equal(new[] { 0, 1, 2 }, game.getUnlockedFrisbeeIndexes(frisbees));
		Assert.Equal(0, game.getPurchasableFrisbeeCount(frisbees));
		Assert.Equal(3, game.getNewFrisbeeCountForTrophyRoom(frisbees));
		Assert.Equal(3, game.getNewFrisbeesForLevelSelect(frisbees));
	}

	[Fact]
	public void TrophyUnlocksOnceAndReachesPapayaOnce()
	{
		TrophyData trophies = MakeTrophies();
		GameController game = GameController.getInstance();
		// unlockTrophy returns true once and false on a repeat. After the restart only trophy 0 is
		// unlocked, its PPY line was logged once, and it is the one new trophy until the count is
		// reset.
		Assert.True(game.unlockTrophy(trophies, 0));
		Assert.False(game.unlockTrophy(trophies, 0));
		game = Relaunch();
		Assert.True(game.isTrophyUnlocked(trophies, 0));
		Assert.False(game.isTrophyUnlocked(trophies, 1));
		Assert.Equal(1, Count("PPY.UnlockAchievement(11, , )"));
		Assert.Equal(1, game.getNewTrophyCountForTrophyRoom());
		game.resetNewTrophyCountForTrophyRoom();
		Assert.Equal(0, game.getNewTrophyCountForTrophyRoom());
	}

	[Fact]
	public void TrophyProgressAddsUpAcrossSessionsAndUnlocksAtItsTarget()
	{
		TrophyData trophies = MakeTrophies();
		GameController game = GameController.getInstance();
		// 2 of the 3 needed progress leaves the trophy locked. After the restart, 1 more reaches
		// 3, unlocks it and returns true. Later progress returns false and logs no second PPY
		// line.
		Assert.False(game.addToTrophyProgress(trophies, 1, 2));
		Assert.False(game.isTrophyUnlocked(trophies, 1));

		game = Relaunch();
		Assert.True(game.addToTrophyProgress(trophies, 1, 1));
		Assert.True(game.isTrophyUnlocked(trophies, 1));
		Assert.False(game.addToTrophyProgress(trophies, 1, 1));
		Assert.Equal(1, Count("PPY.UnlockAchievement(12, , )"));

		// The reset writes 0 under a key built from the trophy's id.
		game.resetTrophyProgress(trophies, 1);
		Assert.Equal(0, PlayerPrefs.GetInt("trophy.Crashes.progress"));

		// A trophy without a target is not one that counts progress.
		game.addToTrophyProgress(trophies, 0, 1);
		Assert.Contains("Error: Adding progress to a trophy which unlocks at 0 progress.", Engine.log);
	}

	[Fact]
	public void DailyRewardIsGivenOnceADayButNotOnTheFirstRun()
	{
		GameController game = GameController.getInstance();
		// The first run gives no reward.
		Assert.Equal(0, game.awardDailyRewardCoins());

		game = Relaunch();
		// The next launch gives DAILY_REWARD_AMOUNT once. A second call in the same session, or
		// after another restart on the same day, gives 0.
		Assert.Equal(GameController.DAILY_REWARD_AMOUNT, game.awardDailyRewardCoins());
		Assert.Equal(0, game.awardDailyRewardCoins());
		Assert.Equal(0, Relaunch().awardDailyRewardCoins());

		// The last reward was given on another day.
		PlayerPrefs.SetInt("dailyrewardgiven", PlayerPrefs.GetInt("dailyrewardgiven") % 366 + 1);
		game = GameController.getInstance();
		Assert.Equal(GameController.DAILY_REWARD_AMOUNT, game.awardDailyRewardCoins());
		// Both rewards are kept, so the balance is twice the amount.
		Assert.Equal(2 * GameController.DAILY_REWARD_AMOUNT, game.getPlayerAccountBalance());
	}

	[Fact]
	public void AdsFollowTheServerModeUntilAdFreeIsBought()
	{
		GameController game = GameController.getInstance();
		// No word from the server yet: full-screen menu ads.
		Assert.True(game.shouldShowChartBoost());
		Assert.False(game.shouldShowIngameAds());
		Assert.False(game.shouldHideAdFreeInAppItemsFromStore());

		// After mode 5, shouldShouldPlayHavenContent turns on and shouldShowChartBoost turns off.
		game.onFrisbeeServerConnectAdControlUpdate(5);
		Assert.True(game.shouldShouldPlayHavenContent());
		Assert.False(game.shouldShowChartBoost());

		// Mode 1 is kept across the restart and turns on in-game ads and the hide-ads button.
		game.onFrisbeeServerConnectAdControlUpdate(1);
		game = Relaunch();
		Assert.True(game.shouldShowIngameAds());
		Assert.True(game.enableHideAdsButton());

		// The ad-free purchase is kept across the restart and overrides the server: in-game ads
		// stay off, and mode 3 still gives no ChartBoost.
		game.setAdFreeInAppPurchased();
		game = Relaunch();
		Assert.True(game.isAdFreeInAppPurchased());
		Assert.False(game.shouldShowIngameAds());
		game.onFrisbeeServerConnectAdControlUpdate(3);
		Assert.False(game.shouldShowChartBoost());

		// Mode 0 is the one used here to hide the ad-free items in the store.
		game.onFrisbeeServerConnectAdControlUpdate(0);
		Assert.True(game.shouldHideAdFreeInAppItemsFromStore());
	}

	[Fact]
	public void SoundAndControlSchemeToggleAndAreKept()
	{
		GameController game = GameController.getInstance();
		// By default sound is on and the Tap scheme is used.
		Assert.True(game.isSoundOn());
		Assert.Equal(ControlScheme.Tap, game.getControlScheme());

		// Toggling sound sets the listener volume to 0 at once. The volume is put back to 1 by
		// hand so that a 0 after the restart shows the stored option being applied at start.
		game.toggleSound();
		game.toggleControlScheme();
		Assert.Equal(0f, AudioListener.volume);
		AudioListener.volume = 1f;
		game = Relaunch();
		Assert.False(game.isSoundOn());
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(ControlScheme.Tilt, game.getControlScheme());

		// Toggling again restores full volume and the Tap scheme.
		game.toggleSound();
		game.toggleControlScheme();
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(ControlScheme.Tap, game.getControlScheme());
	}

	[Fact]
	public void FriendCodeIsRegisteredAndAFriendsCodePaysOnce()
	{
		GameController game = GameController.getInstance();
		Flurry.StartSession();
		// There is no code before registration. The status goes from NotSet to InProgress to
		// RequestFailed as the server callbacks arrive.
		Assert.Null(game.getFriendCode());
		Assert.Equal(VarStatus.NotSet, game.getFriendCodeStatus());
		game.onFrisbeeServerConnectRegisterStart();
		Assert.Equal(VarStatus.InProgress, game.getFriendCodeStatus());
		game.onFrisbeeServerConnectRegisterFailed();
		Assert.Equal(VarStatus.RequestFailed, game.getFriendCodeStatus());
		// On success, the code K7Q2 is also passed on as the user id through CallStatic(setUserID,
		// ...).
		game.onFrisbeeServerConnectRegisterSuccess("K7Q2");
		Assert.Contains(Engine.log, l => l.Contains("CallStatic(setUserID, K7Q2)"));

		game.onFrisbeeServerConnectFriendCodeEnteredStart();
		Assert.Equal(VarStatus.InProgress, game.getFriendCodeEnteredStatus());
		// A failed entry keeps its error code 3, adds no coins and leaves the code unused.
		game.onFrisbeeServerConnectFriendCodeEnteredFailed(3);
		Assert.Equal(VarStatus.RequestFailed, game.getFriendCodeEnteredStatus());
		Assert.Equal(3, game.getFriendCodeEnteredErrorCode());
		Assert.False(game.isFriendCodeUsed());
		Assert.Equal(0, game.getPlayerAccountBalance());

		// A successful entry adds FRIENDCODE_BONUS. After the restart, the code, the OK status,
		// the used flag and the bonus balance are all kept.
		game.onFrisbeeServerConnectFriendCodeEntered();
		Assert.Equal(GameController.FRIENDCODE_BONUS, game.getCoinsAddedByEnterFriendCode());

		game = Relaunch();
		Assert.Equal("K7Q2", game.getFriendCode());
		Assert.Equal(VarStatus.OK, game.getFriendCodeStatus());
		Assert.True(game.isFriendCodeUsed());
		Assert.Equal(GameController.FRIENDCODE_BONUS, game.getPlayerAccountBalance());
	}

	[Fact]
	public void ReferralsPayOnlyForNewReferences()
	{
		GameController game = GameController.getInstance();
		// Two references pay 500, which is 250 each. Repeating a count or lowering it pays
		// nothing, so the added total stays 500.
		game.onFrisbeeServerConnectFriendReferenceCountUpdate(2);
		Assert.Equal(500, game.getPlayerAccountBalance());
		game.onFrisbeeServerConnectFriendReferenceCountUpdate(2);
		game.onFrisbeeServerConnectFriendReferenceCountUpdate(1);
		Assert.Equal(500, game.getCoinsAddedByFriendReferences());

		game = Relaunch();
		// After the restart, a count of 5 pays only the 3 new references: 3 × 250 = 750, giving a
		// balance of 1250. The added counter shows the 750 rather than 1250.
		game.onFrisbeeServerConnectFriendReferenceCountUpdate(5);
		Assert.Equal(1250, game.getPlayerAccountBalance());
		Assert.Equal(750, game.getCoinsAddedByFriendReferences());
		game.resetCoinsAddedByFriendReferences();
		Assert.Equal(0, game.getCoinsAddedByFriendReferences());
	}
}
