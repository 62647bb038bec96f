/*
 * Runs levels the way a player would, through a LevelScene with GameSceneController, driving it
 * with frames, touches, keys, tilt and platform messages and reading back the screen texts,
 * frisbee motion, PlayerPrefs and Engine.log. Started builds the scene, lets a test place stars,
 * goals and obstacles through its callback, then begins the level. PathStar puts stars on the
 * flight line of the standard flick, and RunToButtons waits until the end-of-level buttons accept
 * taps. Most tests end with NoExceptions, so a thrown exception in any frame fails the test. The
 * later tests check the rules the level applies on completion: kept medals, world and theme
 * trophies, bonus discs, and crashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// JOBS 20-30: a level run by GameSceneController, driven by frames, touches, keys and tilt.
public class LevelJobsTests : TestWorld
{
	/// <summary>
	/// The level index is 1 but the key uses the one-based name Level2.
	/// </summary>
	const string MEDAL_KEY = "lvl.leisure00.Level2.medal";

	// Level 2 of the first world (medals: bronze 0, silver 4, gold 6 stars), first frames run.
	static LevelScene Started(Action<LevelScene> place = null, int world = 0, int level = 1)
	{
		// The place callback runs before Begin, so the objects it adds already exist when the
		// level starts.
		LevelScene s = new LevelScene(world, level);
		if (place != null)
			place(s);
		s.Begin();
		return s;
	}

	// A star on the path a flick from the spawnpoint takes (it climbs once it is fast).
	static starScript PathStar(LevelScene s, float z)
	{
		// Height is 2.5 up to z 50, then rises by 0.1 per unit: z 40 gives 2.5, z 80 gives 5.5 and
		// z 120 gives 9.5.
		return s.Star(new Vector3(0, 2.5f + 0.1f * Mathf.Max(0, z - 50), z));
	}

	static void RunToButtons(LevelScene s)
	{
		// The buttons take taps once they have slid in.
		Assert.True(LevelScene.RunUntil(() => s.levelComplete.retryButton.gameObject.active && s.levelComplete.buttonItems.localPosition.x == 0, 30));
		Engine.Frame();
	}

	static void NoExceptions()
	{
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception:"));
	}

	/// <summary>
	/// A missing key reads as 0, so a trophy that was never written counts as locked.
	/// </summary>
	static bool Unlocked(TrophyReferenceId id) { return PlayerPrefs.GetInt("trophy." + id + ".unlocked", 0) == 1; }

	[Fact]
	public void Job20_LevelStartShowsNamesAndTheFrisbeeWaitsOnTheSpawnpoint()
	{
		LevelScene s = Started();
		Engine.Run(1.5f);

		Assert.True(s.root.active);
		Assert.False(s.otherRoot.active);
		Assert.Equal("Leisure 1", s.levelStart.worldName.text);
		Assert.Equal("Level 2", s.levelStart.levelName.text);
		// After 1.5 seconds the world name is fully opaque. The frisbee waits at the spawn point
		// (0, 3, 0) within 0.01.
		Assert.Equal(1f, s.levelStart.worldName.material.color.a);
		Assert.True(s.levelStart.throwText.gameObject.active);
		Assert.True((s.frisbee.transform.position - new Vector3(0, 3, 0)).magnitude < 0.01f);
		Assert.False(s.frisbee.isFlying());
		Assert.Equal("0", s.statsBox.starCount.text);
		// The tutorial only appears on level index 0, as the tutorial test shows, so it stays
		// hidden here.
		Assert.False(s.tutorial.screens[0].active);

		// A flag in the wind swings about its start angle and does not spin round.
		FlagBehaviour flag = new GameObject("Flag").AddComponent<FlagBehaviour>();
		float widest = 0;
		// The swing is measured over 600 frames. DeltaAngle folds the 0–360 reading, so 350°
		// counts as 10°, and staying under 90° means the flag never spins round.
		for (int i = 0; i < 600; i++)
		{
			Engine.Frame();
			widest = Mathf.Max(widest, Mathf.Abs(Mathf.DeltaAngle(flag.transform.localEulerAngles.z, 0)));
		}
		Assert.True(widest < 90);
		NoExceptions();
	}

	[Fact]
	public void Job21_AFlickThrowsTheFrisbeeAlongItsHeadingASlowReleaseDoesNot()
	{
		// Turning the spawn point 90° about y points the throw along +x, which is why the check is
		// x > 50 with z near 0.
		LevelScene s = Started(sc => sc.root.transform.Find("Spawnpoint").eulerAngles = new Vector3(0, 90, 0));
		Vector2 middle = new Vector2(240, 160);
		// A one-pixel drag is too slow to throw, but it still hides the throw text.
		LevelScene.Touch(middle, TouchPhase.Began);
		LevelScene.Touch(middle + new Vector2(0, 1), TouchPhase.Ended);
		Engine.Run(0.5f);
		Assert.False(s.frisbee.isFlying());
		Assert.False(s.levelStart.throwText.gameObject.active);

		s.Flick();
		Engine.Run(1f);
		Assert.True(s.frisbee.isFlying());
		Assert.True(s.frisbee.transform.position.x > 50);
		Assert.True(Mathf.Abs(s.frisbee.transform.position.z) < 1);
		Assert.DoesNotContain(s.tutorial.screens, page => page.active);
		NoExceptions();
	}

	// The left side of the screen held and the device tilted right: the control scheme decides.
	[Theory]
	[InlineData(ControlScheme.Tap, -1)]
	[InlineData(ControlScheme.Tilt, 1)]
	public void Job22_TapOrTiltTurnsTheFrisbeeAsTheControlSchemeSays(ControlScheme scheme, int side)
	{
		// The scheme is stored before the level starts. Holding at x 40, left of the middle at
		// 240, turns toward -x under Tap, while tilting with acceleration y -0.4 turns toward +x
		// under Tilt. side flips the sign of both checks.
		PlayerPrefs.SetInt("option.controlscheme", (int)scheme);
		LevelScene s = Started();
		s.Flick();
		Engine.SetAcceleration(new Vector3(0, -0.4f, 0));
		for (int i = 0; i < 30; i++)
			LevelScene.Touch(new Vector2(40, 160), TouchPhase.Stationary);
		Assert.True(s.frisbee.rigidbody.velocity.x * side > 10);
		Assert.True(s.frisbee.transform.position.x * side > 1);
		NoExceptions();
	}

	[Fact]
	public void Job23_StarsAndCoinsAreCountedAndTheStarMagnetWidensStars()
	{
		// Star magnet level 2 gives every star a collider radius of 4. The star at x 3.5 and y
		// 4.3, where the path at z 80 is at 5.5, is collected only because of that radius.
		PlayerPrefs.SetInt("upgrade.StarMagnet.currentlevel", 2);
		starScript wide = null, coin = null;
		LevelScene s = Started(sc => {
			PathStar(sc, 40);
			wide = sc.Star(new Vector3(3.5f, 4.3f, 80));
			coin = PathStar(sc, 120);
			coin.isCoin = true;
			sc.Goal(200);
		});
		Assert.Equal(4f, (wide.collider as SphereCollider).radius);

		s.Flick();
		// The count reaches 2 from the z 40 star and the widened one. The coin is not a star; it
		// shows as 1 coin and adds 1 to the balance.
		Assert.True(LevelScene.RunUntil(() => s.statsBox.starCount.text == "2", 3));
		RunToButtons(s);
		Assert.Equal("2", s.statsBox.starCount.text);
		Assert.False(wide.starModel.gameObject.active);
		Assert.Equal("1", s.levelComplete.coinCountText.text);
		Assert.Equal(1, s.game.getPlayerAccountBalance());
		NoExceptions();
	}

	[Fact]
	public void Job24_RingsBoostersFansSpeedZonesAndTunnelsPushTheFrisbeeRingsAndTunnelsAreCounted()
	{
		GameObject walls = null;
		FrisbeeBehaviour f = null;
		LevelScene s = Started(sc => {
			// Along the path: ring at z 60, booster at 140, fan at 165, speed zone at 200, and
			// tunnel entry at 300 leading to a target at 340 with walls at 320.
			GameObject ring = sc.Box("Ring", new Vector3(0, 3, 60), new Vector3(30, 2, 30), 0, true);
			ring.transform.eulerAngles = new Vector3(90, 0, 0);
			LevelScene.Add<AudioSource>(ring);
			LevelScene.Add<boostRing>(ring);
			GameObject zone = sc.Box("Speedzone", new Vector3(0, 10, 200), new Vector3(60, 40, 60), 0, true);
			zone.transform.eulerAngles = new Vector3(90, 0, 0);
			LevelScene.Add<SpeedzoneBehaviour>(zone);
			GameObject entry = sc.Box("TunnelEntry", new Vector3(0, 20, 300), new Vector3(100, 80, 2), 0, true);
			entry.tag = "tunnelEntry";
			TunnelEntry tunnel = LevelScene.Add<TunnelEntry>(entry);
			tunnel.targetGameObject = LevelScene.Obj("TunnelTarget", sc.root.transform, new Vector3(0, 20, 340));
			tunnel.targetAnimation = LevelScene.Add<Animation>(tunnel.targetGameObject);
			tunnel.targetAnimation.clip = new AnimationClip { length = 0.5f };
			tunnel.tunnelColliderObject = walls = LevelScene.Obj("TunnelWalls", sc.root.transform, new Vector3(0, 20, 320));
			tunnel.exitBoostMultiplier = 1;
			booster boost = LevelScene.Add<booster>(sc.Box("Booster", new Vector3(0, 5, 140), new Vector3(60, 40, 2), 0, true));
			boost.forceTime = 0.1f;
			boost.forcePerSecond = 20000;
			LevelScene.Add<FanBehaviour>(sc.Box("Fan", new Vector3(0, 8, 165), new Vector3(60, 40, 20), 0, true)).force = 200;
		});
		f = s.frisbee;
		s.Flick();

		// Each RunUntil stops at the next mark. Speed must rise by more than 20 between the ring
		// and z 120, and the ring adds 1 to the LeisureRings1 progress.
		LevelScene.RunUntil(() => f.transform.position.z > 60, 3);
		float atRing = f.rigidbody.velocity.magnitude;
		LevelScene.RunUntil(() => f.transform.position.z > 120, 3);
		Assert.True(f.rigidbody.velocity.magnitude > atRing + 20);
		Assert.Equal(1, PlayerPrefs.GetInt("trophy.LeisureRings1.progress"));
		// Speed taken before and after the booster must differ by more than 20. The fan then adds
		// more than 10 by z 176.
		float beforeBooster = f.rigidbody.velocity.magnitude;
		LevelScene.RunUntil(() => f.transform.position.z > 150, 3);
		float afterBooster = f.rigidbody.velocity.magnitude;
		Assert.True(afterBooster > beforeBooster + 20);
		LevelScene.RunUntil(() => f.transform.position.z > 176, 3);
		Assert.True(f.rigidbody.velocity.magnitude > afterBooster + 10);

		// Inside the speed zone its loop sound plays and the speed keeps rising.
		LevelScene.RunUntil(() => f.transform.position.z > 182, 3);
		float atZone = f.rigidbody.velocity.magnitude;
		LevelScene.RunUntil(() => f.transform.position.z > 215, 3);
		Assert.True(f.insideSpeedzoneLoopSound.isPlaying);
		Assert.True(f.rigidbody.velocity.magnitude > atZone);

		// The tunnel walls are switched off while the frisbee is in the tunnel and back on after
		// it leaves. The tunnel adds 1 to Loops progress.
		Assert.True(LevelScene.RunUntil(() => f.isFlyingInTunnel(), 3));
		Assert.False(walls.active);
		Assert.True(LevelScene.RunUntil(() => f.isFlying(), 2));
		Assert.True(walls.active);
		Assert.Equal(1, PlayerPrefs.GetInt("trophy.Loops.progress"));
		NoExceptions();
	}

	[Theory]
	[InlineData(8, false, "Crashed!")]
	[InlineData(4, true, "Crashed!")]
	[InlineData(0, true, "Out of bounds!")]
	public void Job25_ACrashOrLeavingTheWorldEndsTheAttemptWithoutRewards(int layer, bool trigger, string header)
	{
		LevelScene s = Started(sc => {
			GameObject obstacle = sc.Box("Obstacle", new Vector3(0, 5, 60), new Vector3(50, 20, 2), layer, trigger);
			if (layer == 0)
				LevelScene.Add<WorldBound>(obstacle);
			PathStar(sc, 40);
		});
		s.Flick();
		RunToButtons(s);

		Assert.Equal(header, s.levelComplete.levelCompleteHeader.text);
		Assert.True(s.levelComplete.mainMenuButton.gameObject.active);
		Assert.False(s.levelComplete.nextLevelButton.gameObject.active);
		// The star at z 40 is collected before the obstacle at 60, so 1 star is shown.
		Assert.Equal("1", s.levelComplete.starCountText.text);
		// The -1 default comes back, so no medal was stored, and no coins or XP were given.
		Assert.Equal(-1, PlayerPrefs.GetInt(MEDAL_KEY, -1));
		Assert.Equal(0, s.game.getPlayerAccountBalance());
		Assert.Equal(0, s.game.getPlayerXP());
		// Crashes progress rises only for a crash, not for going out of bounds.
		Assert.Equal(layer == 0 ? 0 : 1, PlayerPrefs.GetInt("trophy.Crashes.progress"));
		NoExceptions();
	}

	[Fact]
	public void Job26_ReachingTheGoalStoresTheMedalAddsCoinsAndXPAndOffersTheNextLevel()
	{
		Flurry.StartSession();
		PlayerPrefs.SetInt("upgrade.XPBoost.currentlevel", 1);
		// Four stars give silver, since silver needs 4 and gold 6 on this level. The coin at z 100
		// adds 1 to the balance.
		LevelScene s = Started(sc => {
			foreach (float z in new[] { 40f, 80f, 120f, 160f })
				PathStar(sc, z);
			PathStar(sc, 100).isCoin = true;
			sc.Goal(200);
		});
		s.Flick();
		RunToButtons(s);

		Assert.Equal((int)Medal.Silver, PlayerPrefs.GetInt(MEDAL_KEY));
		Assert.Equal(1, PlayerPrefs.GetInt("player.accountbalance"));
		Assert.Equal(6, PlayerPrefs.GetInt("player.xp"));
		LevelCompleteBehaviour end = s.levelComplete;
		Assert.Equal("Level complete!", end.levelCompleteHeader.text);
		Assert.Equal("Silver medal", end.medalName.text);
		Assert.Equal("4", end.starCountText.text);
		Assert.Equal("1", end.coinCountText.text);
		Assert.True(end.nextLevelButton.gameObject.active && end.shopButton.active);
		// The Played event lists world, level, result, stars and frisbee. The time value is left
		// open because it depends on the run.
		Assert.Contains(Engine.log, l => l.StartsWith("Flurry: LogEventWithSeveralParameters(Played): keys=World;Level;Result;Stars;Frisbee;Time, values=Leisure 1;Leisure 1 Level 2;Silver;4;Classic;"));
		Assert.True(s.frisbee.isGoalReached());
		NoExceptions();
	}

	[Fact]
	public void Job27_TrophiesUnlockOnceDuringPlayAndEachShowsItsPopup()
	{
		LevelScene s = Started(sc => {
			// Two FerrisWheel triggers lie on the path. The second must not unlock again, which
			// the single PPY line checks.
			foreach (float z in new[] { 60f, 100f })
				LevelScene.Add<TrophyTrigger>(sc.Box("FerrisWheel", new Vector3(0, 5, z), new Vector3(50, 30, 2), 0, true)).trophy = TrophyReferenceId.FerrisWheel;
			// The first speed threshold is set to 100 and the first play-time threshold to 1
			// second, so SpeedFast and PlayTime1 unlock during this run.
			sc.trophyData.frisbeeSpeedForTrophies[0] = 100;
			sc.trophyData.playTimeTrophySeconds[0] = 1;
		});
		s.Flick();
		List<string> shown = new List<string>();
		// 300 frames are watched. A name is recorded only when it differs from the last one, so
		// each popup counts once however long it stays up.
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame();
			string name = s.trophyPopup.trophyNameText.gameObject.active ? s.trophyPopup.trophyNameText.text : null;
			if (name != null && (shown.Count == 0 || shown[shown.Count - 1] != name))
				shown.Add(name);
		}

		Assert.Equal(new[] { "SpeedFast", "FerrisWheel", "PlayTime1" }, shown);
		Assert.True(Unlocked(TrophyReferenceId.FerrisWheel) && Unlocked(TrophyReferenceId.SpeedFast) && Unlocked(TrophyReferenceId.PlayTime1));
		Assert.False(Unlocked(TrophyReferenceId.SpeedFaster));
		Assert.Single(Engine.log, l => l == "PPY.UnlockAchievement(" + (int)TrophyReferenceId.FerrisWheel + ", , )");
		NoExceptions();
	}

	[Fact]
	public void Job28_EscapePausesAndResumesAfterTheCountdown()
	{
		LevelScene s = Started();
		s.Flick();
		Engine.Run(0.5f);
		// Escape stops time and opens the pause menu. The sound button there writes option.sound 0
		// and mutes the listener.
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(s.pauseMenu.retryButton.gameObject.active);
		Assert.Equal("Level 2", s.pauseMenu.levelNameText.text);
		float z = s.frisbee.transform.position.z;
		LevelScene.Tap(LevelScene.At(s.pauseMenu.soundOnOffButton));
		Assert.Equal(0, PlayerPrefs.GetInt("option.sound"));
		Assert.Equal(0f, AudioListener.volume);

		// A second Escape closes the menu and starts the countdown at 3. For the first second time
		// stays stopped, so z is unchanged. Within 2 seconds the scale is back to 1, GO! shows,
		// and the frisbee moves on by more than 5.
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame();
		Assert.False(s.pauseMenu.retryButton.gameObject.active);
		Assert.Equal("3", s.countdown.guiText.text);
		Engine.Run(1f);
		Assert.Equal(z, s.frisbee.transform.position.z);
		Assert.True(LevelScene.RunUntil(() => Time.timeScale == 1, 2));
		Assert.Equal("GO!", s.countdown.guiText.text);
		Engine.Run(0.2f);
		Assert.True(s.frisbee.transform.position.z > z + 5);

		// OnApplicationPause(true) pauses the same way, with the main menu button shown.
		Engine.SendToAll("OnApplicationPause", true);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(s.pauseMenu.mainMenuButton.gameObject.active);
		NoExceptions();
	}

	[Fact]
	public void Job29_TheTutorialPagesChoosesTiltAndThenStartsTheLevel()
	{
		// Level index 0 opens on tutorial page 0 with the world name hidden.
		LevelScene s = Started(world: 0, level: 0);
		TutorialBehaviour t = s.tutorial;
		Vector2 middle = new Vector2(240, 160);
		Assert.True(t.screens[0].active);
		Assert.False(s.levelStart.worldName.gameObject.active);

		// A tap anywhere moves forward a page and the back button moves back, so two taps from
		// page 0 reach page 2 with the Tilt button.
		LevelScene.Tap(middle);
		Assert.True(t.screens[1].active && !t.screens[0].active);
		LevelScene.Tap(LevelScene.At(t.backButton));
		Assert.True(t.screens[0].active);
		LevelScene.Tap(middle);
		LevelScene.Tap(middle);
		Assert.True(t.screens[2].active && t.controlsButtonTilt.gameObject.active);
		// The first tap on Tilt sets the scheme without throwing. The second closes the tutorial,
		// stores scheme 1 and shows the throw text.
		LevelScene.Tap(LevelScene.At(t.controlsButtonTilt));
		Assert.Equal(ControlScheme.Tilt, s.game.getControlScheme());
		Assert.False(s.frisbee.isFlying());
		LevelScene.Tap(LevelScene.At(t.controlsButtonTilt));

		Assert.False(t.screens[2].active || t.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("option.controlscheme"));
		Assert.True(s.levelStart.throwText.gameObject.active);
		Assert.False(s.levelStart.worldName.gameObject.active);
		s.Flick();
		Assert.True(s.frisbee.isFlying());

		// Shown again, it takes taps again.
		t.show(s.controller.gameObject);
		LevelScene.Tap(middle);
		Assert.True(t.screens[1].active);
		NoExceptions();
	}

	[Theory]
	[InlineData("next", 0, "leisure00", "Level 3")]
	[InlineData("next to a world not bought", 0, "mainmenu", "Level 1")]
	[InlineData("next to a world bought", 0, "leisure02", "Level 1")]
	[InlineData("retry", 0, "leisure00", "Level 2")]
	[InlineData("menu", 0, "mainmenu", "Level 2")]
	[InlineData("shop", 0, "mainmenu", "Level 2")]
	[InlineData("menu", 13, "mainmenu", "Level 1")]
	[InlineData("pause retry", 0, "leisure00", "Level 2")]
	public void Job30_LeavingALevelAsksForTheRightSceneWithTimeRunning(string button, int world, string scene, string level)
	{
		// The "next to" cases start at level index 9, the last of world 0, so Next leads into
		// world 1. World 13 starts at index 0 and the rest at 1. The goal is at z 60.
		LevelScene s = Started(sc => sc.Goal(60), world, button.StartsWith("next to") ? 9 : world == 0 ? 1 : 0);
		if (button == "next to a world bought")
		{
			// This pays world 1's price of 30 before the run.
			s.game.addToPlayerAccountBalance(30);
			s.game.buyWorld(1);
		}
		s.Flick();
		// Here Retry is tapped from the pause menu during the flight instead of after the end.
		if (button == "pause retry")
		{
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame();
			LevelScene.Tap(LevelScene.At(s.pauseMenu.retryButton));
		}
		else
		{
			RunToButtons(s);
			LevelCompleteBehaviour end = s.levelComplete;
			// shopButton is a GameObject, so its transform stands in as the tap target.
			Component target = button.StartsWith("next") ? end.nextLevelButton : button == "retry" ? end.retryButton : button == "menu" ? end.mainMenuButton : end.shopButton.transform;
			LevelScene.Tap(LevelScene.At(target));
		}

		// Every path goes to the loading scene, and getSceneToLoad gives the target. Next gives
		// Level 3, a new world gives Level 1, and retry, menu and shop keep Level 2.
		Assert.True(LevelScene.RunUntil(() => Application.loadedLevelName == "loading", 2));
		Assert.Equal(scene, GameController.getSceneToLoad());
		// Time runs at 1 again even after leaving from the pause menu.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(button == "shop", s.game.shouldMainMenuGoToShop());
		// The main menu opens world menu 0 after world 13 and 1 when the next world is not bought;
		// otherwise it returns -1.
		Assert.Equal(world == 13 ? 0 : button.EndsWith("not bought") ? 1 : -1, s.game.getMainMenuWorldMenu());
		Assert.Equal(level, s.game.getCurrentLevelName());
		NoExceptions();
	}

	// ---- the rules the level rests on ----

	[Fact]
	public void TheBestMedalIsKeptAndAFullWorldWinsItsTrophyOnce()
	{
		// All ten levels start with bronze, and this level starts with gold.
		for (int level = 0; level < 10; level++)
			PlayerPrefs.SetInt("lvl.leisure00.Level" + (level + 1) + ".medal", (int)Medal.Bronze);
		PlayerPrefs.SetInt(MEDAL_KEY, (int)Medal.Gold);
		// With no stars the run earns bronze. Gold stays stored, but the screen names this run's
		// bronze.
		LevelScene s = Started(sc => sc.Goal(100));
		s.Flick();
		RunToButtons(s);

		Assert.Equal((int)Medal.Gold, PlayerPrefs.GetInt(MEDAL_KEY));
		Assert.Equal("Bronze medal", s.levelComplete.medalName.text);
		// Every level has a medal, so CompleteLeisure1 unlocks. Not all are gold, so the gold
		// trophy stays locked. One new trophy is counted for the trophy room.
		Assert.True(Unlocked(TrophyReferenceId.CompleteLeisure1));
		Assert.False(Unlocked(TrophyReferenceId.LeisureGoldInAllLevels));
		Assert.Equal(1, PlayerPrefs.GetInt("checkedgoldtrophies"));
		Assert.Equal(1, PlayerPrefs.GetInt("trophy.newcount.trophyroom"));
		NoExceptions();
	}

	[Fact]
	public void GoldInEveryLeisureLevelWinsTheThemeTrophy()
	{
		// All three leisure scenes are bought with gold in every level, except this level, which
		// is reset to None so the run decides. Six stars give gold.
		string[] scenes = { "leisure00", "leisure02", "leisure01" };
		foreach (string scene in scenes)
		{
			PlayerPrefs.SetInt("world." + scene + ".ispurchased", 1);
			for (int level = 1; level <= 10; level++)
				PlayerPrefs.SetInt("lvl." + scene + ".Level" + level + ".medal", (int)Medal.Gold);
		}
		PlayerPrefs.SetInt(MEDAL_KEY, (int)Medal.None);
		LevelScene s = Started(sc => {
			foreach (float z in new[] { 40f, 60f, 80f, 100f, 120f, 140f })
				PathStar(sc, z);
			sc.Goal(200);
		});
		s.Flick();
		RunToButtons(s);

		Assert.Equal((int)Medal.Gold, PlayerPrefs.GetInt(MEDAL_KEY));
		Assert.True(Unlocked(TrophyReferenceId.LeisureGoldInAllLevels));
		// Only the Leisure theme is complete, so the all-levels trophy stays locked.
		Assert.False(Unlocked(TrophyReferenceId.GoldInAllLevels));
		NoExceptions();
	}

	[Fact]
	public void ABonusLevelUnlocksItsFrisbeeAndRandomSpawnTurnsStarsIntoCoins()
	{
		// Random spawn level 2 turns the path star into a coin at start, with the controller's
		// coin mesh.
		PlayerPrefs.SetInt("upgrade.RandomSpawn.currentlevel", 2);
		starScript star = null;
		LevelScene s = Started(sc => { star = PathStar(sc, 40); sc.Goal(100); }, 13, 0);
		Assert.True(star.isSetToCoin());
		Assert.Same(s.controller.coinMesh, (star.starModel.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh);
		s.Flick();
		bool discShown = false;
		// discShown is latched with |=, since the disc notice may be replaced before the buttons
		// appear.
		LevelScene.RunUntil(() => (discShown |= s.levelComplete.trophyHeader.text == "New disc unlocked!" && s.levelComplete.trophyName.text == "Bonus disc") && s.levelComplete.retryButton.gameObject.active, 25);

		Assert.True(discShown);
		Assert.Equal(1, PlayerPrefs.GetInt("frisbee.BonusLevel1.ispurchased"));
		// The coin adds 1 and no star. The bonus level's gold is stored under the leisure01 LevelB
		// key, and its disc is marked purchased.
		Assert.Equal("0", s.statsBox.starCount.text);
		Assert.Equal(1, s.game.getPlayerAccountBalance());
		Assert.Equal((int)Medal.Gold, PlayerPrefs.GetInt("lvl.leisure01.LevelB.medal"));
		NoExceptions();
	}

	[Fact]
	public void AfterACrashTheSlidingFrisbeeCollectsNothingAndMissesTheGoal()
	{
		LevelScene s = Started(sc => {
			// A solid layer 8 wall at z 60 stands in front of a star at 64 and the goal at 70.
			sc.Box("Wall", new Vector3(0, 5, 60), new Vector3(50, 20, 2), 8, false);
			sc.Star(new Vector3(0, 3, 64));
			sc.Goal(70);
		});
		s.Flick();
		Assert.True(LevelScene.RunUntil(() => s.frisbee.isCrashed(), 3));
		Engine.Run(1f);
		// After the crash the frisbee slides past z 72, yet it collects no star, misses the goal
		// and stores no medal.
		Assert.True(s.frisbee.transform.position.z > 72);

		Assert.Equal("0", s.statsBox.starCount.text);
		Assert.False(s.frisbee.isGoalReached());
		Assert.Equal(-1, PlayerPrefs.GetInt(MEDAL_KEY, -1));
		Assert.Equal("Crashed!", s.levelComplete.levelCompleteHeader.text);
		NoExceptions();
	}
}
