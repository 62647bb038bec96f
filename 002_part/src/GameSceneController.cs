using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a level scene: sets it up, shows the tutorial or the start screen, counts what the player
/// picks up while playing, pauses, ends the attempt at the goal, a crash or the world's edge, and
/// leaves for the menu or another level.
/// </summary>
[Serializable]
public class GameSceneController : MonoBehaviour
{
	private const float LEVEL_END_FADE_AMOUNT = 0.5f;
	private const float FADE_OUT_TIME = 0.3f;

	// Rows Leisure, Western, Pirate, Snow; columns stars 1, stars 2, rings 1, rings 2, gold in all levels.
	private static readonly TrophyReferenceId[,] THEME_TROPHIES = {
		{ TrophyReferenceId.LeisureStars1, TrophyReferenceId.LeisureStars2, TrophyReferenceId.LeisureRings1, TrophyReferenceId.LeisureRings2, TrophyReferenceId.LeisureGoldInAllLevels },
		{ TrophyReferenceId.WesternStars1, TrophyReferenceId.WesternStars2, TrophyReferenceId.WesternRings1, TrophyReferenceId.WesternRings2, TrophyReferenceId.WesternGoldInAllLevels },
		{ TrophyReferenceId.PirateStars1, TrophyReferenceId.PirateStars2, TrophyReferenceId.PirateRings1, TrophyReferenceId.PirateRings2, TrophyReferenceId.PirateGoldInAllLevels },
		{ TrophyReferenceId.SnowStars1, TrophyReferenceId.SnowStars2, TrophyReferenceId.SnowRings1, TrophyReferenceId.SnowRings2, TrophyReferenceId.SnowGoldInAllLevels },
	};
	private static readonly WorldTheme[] BASE_THEMES = { WorldTheme.Leisure, WorldTheme.Western, WorldTheme.Pirate, WorldTheme.Snow };
	private static readonly WorldTheme[] MASTER_THEMES = { WorldTheme.MasterLeisure, WorldTheme.MasterWestern, WorldTheme.MasterPirate, WorldTheme.MasterSnow };
	private static readonly TrophyReferenceId[] SPEED_TROPHIES = { TrophyReferenceId.SpeedFast, TrophyReferenceId.SpeedFaster, TrophyReferenceId.SpeedFastest };

	// The look of a star that the RandomSpawn upgrade turns into a coin.
	public Mesh coinMesh;
	public Material coinMaterial;

	private GameController gameCont;
	private FrisbeeData frisbeeData;
	private TrophyData trophyData;
	private UpgradeData upgradeData;
	private FrisbeeBehaviour frisbee;
	private GUILevelStartBehaviour levelStart;
	private LevelCompleteBehaviour levelComplete;
	private PauseMenuBehaviour pauseMenu;
	private ResumeCountdownBehaviour resumeCountdown;
	private TutorialBehaviour tutorial;
	private GUITrophyPopupBehaviour trophyPopup;
	private StatsBox2DBehaviour statsBox;
	private ScreenFader screenFader;

	private LevelState state = LevelState.None;
	private bool paused;
	private bool resuming;
	private float playTime;
	private int stars;
	private int coins;
	private List<int> trophies = new List<int>();
	private List<int> unlockedFrisbees = new List<int>();

	public static GameSceneController findController() {
		return FindObjectOfType(typeof(GameSceneController)) as GameSceneController;
	}

	/// <summary>
	/// Only the current level's root stays active, so "Spawnpoint" and "GoalReachedTargets" are
	/// found in it alone.
	/// </summary>
	public virtual void Awake() {
		Time.timeScale = 1;
		gameCont = GameController.getInstance();
		LevelRootObjects roots = FindObjectOfType(typeof(LevelRootObjects)) as LevelRootObjects;
		string rootName = gameCont.getCurrentLevelRootObjectName();
		foreach (GameObject root in roots.levelRootObjects)
			root.SetActiveRecursively(root.name == rootName);
	}

	public virtual void Start() {
		frisbeeData = GameObject.Find("FrisbeeData").GetComponent(typeof(FrisbeeData)) as FrisbeeData;
		trophyData = GameObject.Find("TrophyData").GetComponent(typeof(TrophyData)) as TrophyData;
		upgradeData = GameObject.Find("UpgradeData").GetComponent(typeof(UpgradeData)) as UpgradeData;
		GameObject frisbeeObj = frisbeeData.instantiateIngamePrefab(gameCont.getCurrentFrisbee());
		frisbee = frisbeeObj.GetComponent(typeof(FrisbeeBehaviour)) as FrisbeeBehaviour;
		(Camera.main.GetComponent(typeof(CameraScript)) as CameraScript).init();

		float coinChance = upgradeData.getRandomSpawnChance(getUpgradeLevel(UpgradeReferenceId.RandomSpawn));
		foreach (starScript star in FindObjectsOfType(typeof(starScript))) {
			// init first: it keeps the star's own look for setToStar.
			star.init();
			if (!star.isSetToCoin() && UnityEngine.Random.value < coinChance)
				star.setToCoin(coinMesh, coinMaterial);
		}
		foreach (SpeedzoneBehaviour o in FindObjectsOfType(typeof(SpeedzoneBehaviour))) o.init();
		foreach (FanBehaviour o in FindObjectsOfType(typeof(FanBehaviour))) o.init();
		foreach (boostObstacleRing o in FindObjectsOfType(typeof(boostObstacleRing))) o.init();
		foreach (TrophyTrigger o in FindObjectsOfType(typeof(TrophyTrigger))) o.init();
		foreach (TunnelEntry o in FindObjectsOfType(typeof(TunnelEntry))) o.init();
		// A trigger without a target or speed turned itself off in Awake and has no start scale.
		foreach (ScaleDownTrigger o in FindObjectsOfType(typeof(ScaleDownTrigger))) if (o.enabled) o.init();
		foreach (TranslateBehaviour o in FindObjectsOfType(typeof(TranslateBehaviour))) o.init();

		levelStart = FindObjectOfType(typeof(GUILevelStartBehaviour)) as GUILevelStartBehaviour;
		levelComplete = FindObjectOfType(typeof(LevelCompleteBehaviour)) as LevelCompleteBehaviour;
		pauseMenu = FindObjectOfType(typeof(PauseMenuBehaviour)) as PauseMenuBehaviour;
		resumeCountdown = FindObjectOfType(typeof(ResumeCountdownBehaviour)) as ResumeCountdownBehaviour;
		tutorial = FindObjectOfType(typeof(TutorialBehaviour)) as TutorialBehaviour;
		trophyPopup = FindObjectOfType(typeof(GUITrophyPopupBehaviour)) as GUITrophyPopupBehaviour;
		statsBox = FindObjectOfType(typeof(StatsBox2DBehaviour)) as StatsBox2DBehaviour;
		screenFader = FindObjectOfType(typeof(ScreenFader)) as ScreenFader;
		levelStart.init();
		levelComplete.init();
		pauseMenu.init();
		trophyPopup.init();
		statsBox.init(StatsBox2DView.Stars, false);
		// A level scene may hold no tutorial; one that does takes no touches until it is shown.
		if (tutorial != null)
			tutorial.init();
		StartCoroutine(beginLevel());
	}

	/// <summary>
	/// Waits a frame, so the frisbee's Start has placed it on the spawnpoint.
	/// </summary>
	private IEnumerator beginLevel() {
		yield return null;
		if (gameCont.shouldShowTutorial() && tutorial != null) {
			state = LevelState.ShowingTutorial;
			frisbee.enterIdleState();
			tutorial.show(gameObject);
		}
		else
			showLevelStart(false);
	}

	public virtual void tutorialDidHide() {
		showLevelStart(true);
	}

	private void showLevelStart(bool throwTextOnly) {
		state = LevelState.ShowingLevelStartScreen;
		StartCoroutine(levelStart.show(throwTextOnly));
		frisbee.enterReadyToThrowState();
	}

	public virtual void Update() {
		if (state != LevelState.Playing)
			return;
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!paused)
				pause();
			else if (!resuming)
				StartCoroutine(resume());
		}
		if (paused)
			return;
		playTime += Time.deltaTime;
		// The saved total is kept in milliseconds.
		float totalPlayTime = gameCont.addToTotalPlayTime(Time.deltaTime * 1000f);
		foreach (TrophyReferenceId refId in trophyData.getPlayTimeTrophyRefIds())
			if (totalPlayTime >= trophyData.getPlayTimeInSecondsForTrophy(refId) * 1000f)
				awardTrophy(refId, true);
	}

	public virtual void OnApplicationPause(bool pausing) {
		if (pausing && state == LevelState.Playing && !paused)
			pause();
	}

	private void pause() {
		paused = true;
		Time.timeScale = 0;
		pauseMenu.show();
	}

	/// <summary>
	/// Time stays stopped through the 3-2-1 countdown.
	/// </summary>
	private IEnumerator resume() {
		resuming = true;
		pauseMenu.hide();
		yield return StartCoroutine(resumeCountdown.show());
		Time.timeScale = 1;
		paused = false;
		resuming = false;
	}

	public virtual FrisbeeBehaviour getFrisbee() {
		return frisbee;
	}

	public virtual string getCurrentFrisbeeName() {
		return frisbeeData.getFrisbeeName(gameCont.getCurrentFrisbee());
	}

	public virtual float getPlayTime() {
		return playTime;
	}

	public virtual float getStarMagnetColliderSizeMultiplier() {
		return upgradeData.getStarMagnetSize(getUpgradeLevel(UpgradeReferenceId.StarMagnet));
	}

	private int getUpgradeLevel(UpgradeReferenceId refId) {
		return gameCont.getUpgradeCurrentLevel(upgradeData, upgradeData.getUpgradeIndexForReferenceId(refId));
	}

	// ---- play ----

	public virtual void frisbeeWasPickedUp() {
		startPlaying();
	}

	public virtual void frisbeeWasThrown() {
		startPlaying();
	}

	private void startPlaying() {
		if (state == LevelState.ShowingLevelStartScreen) {
			levelStart.hide();
			state = LevelState.Playing;
			playTime = 0;
		}
	}

	public virtual void starPickedUp() {
		if (state != LevelState.Playing)
			return;
		stars++;
		statsBox.setStarCount(stars);
		addThemeProgress(0);
	}

	public virtual void coinPickedUp() {
		if (state == LevelState.Playing)
			coins++;
	}

	public virtual void flewThroughRing() {
		if (state != LevelState.Playing)
			return;
		addThemeProgress(2);
	}

	public virtual void tunnelExited(TunnelType type) {
		if (state != LevelState.Playing)
			return;
		addTrophyProgress(type == TunnelType.Loop ? TrophyReferenceId.Loops : TrophyReferenceId.PowerCurves);
	}

	public virtual void frisbeeHasNewMaxSpeed(Vector3 maxVelocity) {
		if (state != LevelState.Playing)
			return;
		for (int i = 0; i < SPEED_TROPHIES.Length; i++)
			if (maxVelocity.sqrMagnitude >= trophyData.getFrisbeeSpeedSquaredForTrophy(i))
				awardTrophy(SPEED_TROPHIES[i], true);
	}

	/// <summary>
	/// The stars (column 0) or rings (column 2) trophies of the level's theme: the first and the
	/// second of each gain one.
	/// </summary>
	private void addThemeProgress(int column) {
		int row = getThemeRow(gameCont.getCurrentWorldTheme());
		if (row >= 0) {
			addTrophyProgress(THEME_TROPHIES[row, column]);
			addTrophyProgress(THEME_TROPHIES[row, column + 1]);
		}
	}

	private int getThemeRow(WorldTheme theme) {
		switch (theme) {
			case WorldTheme.Leisure: case WorldTheme.BonusLeisure: case WorldTheme.MasterLeisure: return 0;
			case WorldTheme.Western: case WorldTheme.BonusWestern: case WorldTheme.MasterWestern: return 1;
			case WorldTheme.Pirate: case WorldTheme.BonusPirate: case WorldTheme.MasterPirate: return 2;
			case WorldTheme.Snow: case WorldTheme.MasterSnow: return 3;
			default: return -1;
		}
	}

	private void addTrophyProgress(TrophyReferenceId refId) {
		if (gameCont.addToTrophyProgress(trophyData, (int)refId, 1))
			trophyWasUnlocked(refId, true);
	}

	public virtual void unlockTrophy(TrophyReferenceId refId, bool showPopup) {
		if (state == LevelState.Playing)
			awardTrophy(refId, showPopup);
	}

	private void awardTrophy(TrophyReferenceId refId, bool showPopup) {
		if (gameCont.unlockTrophy(trophyData, (int)refId))
			trophyWasUnlocked(refId, showPopup);
	}

	/// <summary>
	/// Kept for the end screen; the trophy data is sorted by reference id, so that is its index.
	/// </summary>
	private void trophyWasUnlocked(TrophyReferenceId refId, bool showPopup) {
		trophies.Add((int)refId);
		if (showPopup)
			trophyPopup.show((int)refId);
	}

	// ---- the end of the attempt ----

	public virtual void frisbeeCrashed() {
		if (state != LevelState.Playing)
			return;
		addTrophyProgress(TrophyReferenceId.Crashes);
		endWithoutGoal(StringID.LevelFailed_Crashed_Header);
	}

	public virtual void frisbeeFlewOutOfWorldBounds() {
		if (state == LevelState.Playing)
			endWithoutGoal(StringID.LevelFailed_OutOfBounds_Header);
	}

	/// <summary>
	/// No medal, coins or XP, and no next-level button.
	/// </summary>
	private void endWithoutGoal(StringID header) {
		state = LevelState.ShowingLevelEndScreen;
		Flurry.LogPlayedEvent(gameCont.getCurrentWorldName(), gameCont.getCurrentLevelName(), getCurrentFrisbeeName(), Medal.None.ToString(), false, stars, playTime);
		showLevelEnd(header, true, Medal.None, 0, 0);
	}

	/// <summary>
	/// Stores the medal when better, adds coins and XP before the end screen (which counts up to
	/// them), then the world, gold and bonus-frisbee rewards.
	/// </summary>
	public virtual void frisbeeReachedGoal() {
		if (state != LevelState.Playing)
			return;
		state = LevelState.ShowingLevelEndScreen;
		Medal medal = gameCont.getMedalForCurrentLevel(stars);
		if (medal > gameCont.getBestMedalForCurrentLevel())
			gameCont.setBestMedalForCurrentLevel(medal);
		int xp = Mathf.RoundToInt(stars * upgradeData.getXPBoostMultiplier(getUpgradeLevel(UpgradeReferenceId.XPBoost)));
		gameCont.addToPlayerAccountBalance(coins);
		gameCont.addToPlayerXP(xp);

		if (gameCont.hasMedalInAllLevelsInCurrentWorld())
			awardTrophy(gameCont.getCurrentWorldCompleteTrophy(), false);
		// Saves made before the gold trophies existed are checked once.
		if (medal == Medal.Gold || gameCont.shouldCheckForGoldInAllTrophyBug()) {
			bool allBaseThemes = true;
			for (int i = 0; i < BASE_THEMES.Length; i++) {
				if (gameCont.hasGoldInAllLevelsForTheme(BASE_THEMES[i]))
					awardTrophy(THEME_TROPHIES[i, 4], false);
				else
					allBaseThemes = false;
			}
			if (allBaseThemes)
				awardTrophy(TrophyReferenceId.GoldInAllLevels, false);
			bool allMasterThemes = true;
			foreach (WorldTheme theme in MASTER_THEMES)
				allMasterThemes = allMasterThemes && gameCont.hasGoldInAllLevelsForTheme(theme);
			if (allMasterThemes)
				awardTrophy(TrophyReferenceId.MasterGoldInAllLevels, false);
			gameCont.didCheckForGoldInAllTrophyBug();
		}

		FrisbeeReferenceId bonusFrisbee = gameCont.getUnlockedFrisbeeRefIdForCurrentLevel();
		int bonusFrisbeeIndex = frisbeeData.getFrisbeeIndexForRefId(bonusFrisbee);
		if (bonusFrisbeeIndex >= 0 && gameCont.unlockFrisbee(frisbeeData, bonusFrisbeeIndex)) {
			unlockedFrisbees.Add(bonusFrisbeeIndex);
			Flurry.LogEventWithAParameter(Flurry.EVENT_UNLOCK_BONUS_FRISBEE, Flurry.EVENT_ARGKEY_ID, frisbeeData.getFrisbeeName(bonusFrisbeeIndex));
		}
		Flurry.LogPlayedEvent(gameCont.getCurrentWorldName(), gameCont.getCurrentLevelName(), getCurrentFrisbeeName(), medal.ToString(), false, stars, playTime);
		showLevelEnd(StringID.LevelComplete_Header, false, medal, coins, xp);
	}

	private void showLevelEnd(StringID header, bool hideNextButton, Medal medal, int coinsEarned, int xpGained) {
		levelComplete.init();
		levelComplete.StartCoroutine(levelComplete.showLevelComplete(Strings.Get(header), hideNextButton, LEVEL_END_FADE_AMOUNT, medal,
			stars, coinsEarned, xpGained, trophies, unlockedFrisbees, trophyData, frisbeeData, statsBox));
	}

	// ---- leaving the level ----

	public virtual void loadMainMenu() {
		Time.timeScale = 1;
		gameCont.loadMainMenu();
	}

	public virtual IEnumerator loadMainMenu(int world) {
		yield return StartCoroutine(fadeOut());
		gameCont.loadMainMenuAndGoToWorld(world);
	}

	public virtual IEnumerator loadMainMenuAndGoToShop() {
		yield return StartCoroutine(fadeOut());
		gameCont.loadMainMenuAndGoToShop();
	}

	public virtual void reloadLevel() {
		Time.timeScale = 1;
		gameCont.reloadCurrentLevel();
	}

	public virtual void nextLevelButtonTapped() {
		Time.timeScale = 1;
		bool toNextWorld = gameCont.isCurrentLevelLastInWorld();
		gameCont.loadNextLevel();
		int world = gameCont.getCurrentWorld();
		// A world that is not bought, or a bonus level the player's level has not unlocked, is
		// offered at its sign in the main menu instead of being played.
		if (toNextWorld && (!gameCont.isWorldUnlocked(world) || !gameCont.isLevelUnlocked(world, 0)))
			gameCont.loadMainMenuAndGoToWorld(world);
	}

	private IEnumerator fadeOut() {
		Time.timeScale = 1;
		if (screenFader != null) {
			screenFader.fadeToColor(Globals.SCREENFADER_LOADING_COLOR, FADE_OUT_TIME, false, 1000f);
			while (screenFader.isFading())
				yield return null;
		}
	}
}
