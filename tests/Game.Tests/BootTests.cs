using UnityEngine;
using Xunit;

// JOBS.md 1-4: the boot object and the services it starts (analytics, Papaya, billing, music).
public class BootTests : TestWorld
{
	/// <summary>
	/// Whole log lines for the analytics session start and end calls; Count matches them exactly,
	/// so only these calls are counted.
	/// </summary>
	const string SessionStart = "AndroidJavaClass(com.flurry.android.FlurryAgent).CallStatic(onStartSession, AndroidJavaObject(com.unity3d.player.UnityPlayer.currentActivity), YOUR_FLURRY_API_KEY)";
	const string SessionEnd = "AndroidJavaClass(com.flurry.android.FlurryAgent).CallStatic(onEndSession, AndroidJavaObject(com.unity3d.player.UnityPlayer.currentActivity))";

	static void Boot()
	{
		new GameObject("HouseKeeperInit").AddComponent<HouseKeeperInit>();
	}

	/// <summary>
	/// Counts only lines equal to the whole string, so a line with extra text around it is not
	/// counted.
	/// </summary>
	static int Count(string line) { return Engine.log.FindAll(l => l == line).Count; }

	/// <summary>
	/// Without this scan, an exception thrown in Awake, Start or a message would go unnoticed,
	/// since World.Call catches it and the frame goes on.
	/// </summary>
	static void NoException() { Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception:")); }

	/// <summary>
	/// Runs once as a release build and once as a debug build; only the on-screen debugger depends
	/// on it.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BootStartsTheServicesOnceAndRestoresTheLastFrisbee(bool debugBuild)
	{
		Engine.debugBuild = debugBuild;
		PlayerPrefs.SetInt("lastusedfrisbee", (int)FrisbeeReferenceId.Frisbee003);
		MenuScene scene = new MenuScene();
		// With no language set before boot, the boot must choose English.
		Strings.Language = null;
		Boot();
		Engine.Run(1f);

		Assert.Equal("English", Strings.Language);
		Assert.Equal(2, GameController.getInstance().getCurrentFrisbee());
		GameObject keeper = GameObject.Find("HouseKeeper");
		// Each of these five components must have been put on the HouseKeeper object by the boot.
		foreach (System.Type t in new[] { typeof(MusicController), typeof(RRInappBillingCallback), typeof(InAppPurchaseManager), typeof(TapjoyCallback), typeof(Tapjoy) })
			Assert.NotNull(keeper.GetComponent(t));
		Assert.Contains("AndroidJavaClass(com.flurry.android.FlurryAgent).CallStatic(setContinueSessionMillis, 10000)", Engine.log);
		Assert.Equal(1, Count(SessionStart));
		Assert.Equal(1, Count("RRInappBillingPluginKit.InitInAppBillingSupport()"));

		// The scene is loaded again (or another scene holds a boot object): nothing starts twice,
		// and the kept HouseKeeper lives on.
		Application.LoadLevel("mainmenu");
		Engine.Frame();
		Boot();
		Engine.Run(1f);
		Assert.Same(keeper, GameObject.Find("HouseKeeper"));
		Assert.Single(Object.FindObjectsOfType(typeof(MusicController)));
		Assert.Equal(1, Count(SessionStart));
		Assert.Equal(1, Count("RRInappBillingPluginKit.InitInAppBillingSupport()"));
		Assert.Equal(1, Count("PPY.Init()"));
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Error: Duplicate"));
		// A debug build shows the last log lines at the top of the screen, across the level load.
		GameObject debugger = GameObject.Find("Debugger");
		// The debugger object exists only in a debug build, and it survives the level load.
		Assert.Equal(debugBuild, debugger != null);
		if (debugBuild)
		{
			string[] lines = ((GUIText)debugger.GetComponent(typeof(GUIText))).text.Split('\n');
			Assert.Equal(8, lines.Length);
			Assert.EndsWith(lines[7], Engine.log[Engine.log.Count - 1]);
		}
		NoException();
	}

	[Fact]
	public void EachLaunchIsCountedAndTheFourthRecommendsTheApp()
	{
		Boot();
		// Papaya starts after a delay: not within 0.4 s of boot, but within 0.6 s.
		Engine.Run(0.4f);
		Assert.DoesNotContain("PPY.Init()", Engine.log);
		Engine.Run(0.2f);
		Assert.Contains("PPY.Init()", Engine.log);
		Assert.Equal(1, PlayerPrefs.GetInt("papayaLoadCount"));
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("PPY.ShowRecommendMyApp"));

		// Launches 4 and 5: the app starts afresh with the count kept in PlayerPrefs.
		for (int launch = 4; launch <= 5; launch++)
		{
			new BootTests();
			// The count is written after the new instance is built, so launch n starts with n-1
			// launches stored and the boot raises it to n; only launch 4 shows the recommendation.
			PlayerPrefs.SetInt("papayaLoadCount", launch - 1);
			Boot();
			Engine.Run(1f);
			Assert.Equal(launch, PlayerPrefs.GetInt("papayaLoadCount"));
			Assert.Equal(launch == 4 ? 1 : 0, Count("PPY.ShowRecommendMyApp(" + Strings.Get(StringID.RECOMMAND_POPUP) + ")"));
		}
		NoException();
	}

	[Fact]
	public void AnalyticsSessionFollowsPauseResumeAndQuit()
	{
		Boot();
		Engine.Frame();
		Engine.SendToAll("OnApplicationPause", true);
		Assert.Equal(1, Count(SessionEnd));
		Engine.SendToAll("OnApplicationPause", false);
		// After a resume the session is kept for 120000 ms, against 10000 ms at boot.
		Assert.Contains("AndroidJavaClass(com.flurry.android.FlurryAgent).CallStatic(setContinueSessionMillis, 120000)", Engine.log);
		Assert.Equal(2, Count(SessionStart));
		Engine.Frame();

		// In a level the scene's PauseHandler does the same; the boot object is gone.
		Application.LoadLevel("leisure00");
		Engine.Frame();
		new GameObject("PauseHandler").AddComponent<PauseHandler>();
		Engine.SendToAll("OnApplicationPause", true);
		// The second pause in a row must not end the session again: the end count goes from 1 to
		// 2, not 3.
		Engine.SendToAll("OnApplicationPause", true);
		Assert.Equal(2, Count(SessionEnd));
		Engine.SendToAll("OnApplicationPause", false);
		Assert.Equal(3, Count(SessionStart));
		// Quitting ends the session once more, bringing the end count to 3.
		Engine.SendToAll("OnApplicationQuit", null);
		Assert.Equal(3, Count(SessionEnd));
		NoException();
	}

	[Fact]
	public void SceneMusicPlaysAndANewClipCrossFades()
	{
		Boot();
		AudioSource source = GameObject.Find("HouseKeeper").GetComponent<AudioSource>();
		AudioClip menuClip = new AudioClip { name = "menu" }, levelClip = new AudioClip { name = "level" };
		AddMusic(menuClip);
		Engine.Run(0.5f);
		Assert.Same(menuClip, source.clip);
		Assert.True(source.isPlaying && source.loop);
		Assert.Equal(1f, source.volume);

		Application.LoadLevel("leisure00");
		Engine.Frame();
		AddMusic(levelClip);
		// The checks fit a fade-out of about one second: half volume at 0.5 s, the new clip
		// swapped in near silence by 1.05 s, then full volume again by 2.15 s while it plays.
		Engine.Run(0.5f);
		Assert.Same(menuClip, source.clip);
		Assert.InRange(source.volume, 0.4f, 0.6f);
		Engine.Run(0.55f);
		Assert.Same(levelClip, source.clip);
		Assert.True(source.volume < 0.1f);
		Engine.Run(1.1f);
		Assert.Equal(1f, source.volume);
		Assert.True(source.isPlaying);
		NoException();
	}

	static void AddMusic(AudioClip clip)
	{
		GameObject go = new GameObject("Music");
		// Deactivated first so that the Music component's Awake and OnEnable wait for activation,
		// when musicClip is already set; World.Wake sends them only to live objects.
		go.active = false;
		go.AddComponent<Music>().musicClip = clip;
		go.active = true;
	}
}
