using System;
using System.Reflection;
using UnityEngine;

// The base of every test class: each test starts in a fresh stand-in world (no objects, empty
// PlayerPrefs, empty log) with the game's static singletons and flags back at their start values.
public abstract class TestWorld
{
	protected TestWorld()
	{
		Engine.Reset();
		SetStatic(typeof(GameController), "instance", null);
		SetStatic(typeof(Flurry), "inSession", false);
		SetStatic(typeof(FlurryAgent), "_instance", null);
		SetStatic(typeof(HouseKeeperInit), "theHouseKeeper", null);
		SetStatic(typeof(HouseKeeperInit), "updateNextFrame", false);
		SetStatic(typeof(InAppPurchaseManager), "instance", null);
		SetStatic(typeof(MusicController), "musicControllerInstance", null);
		SetStatic(typeof(NexageIntegrator), "singleton", null);
		SetStatic(typeof(FrisbeeSelectBehaviour), "current", null);
		SetStatic(typeof(LoadScreenBehaviour), "currentTip", -1);
	}

	// The game started again on the same device: a new GameController that reads PlayerPrefs.
	protected static GameController Relaunch()
	{
		SetStatic(typeof(GameController), "instance", null);
		return GameController.getInstance();
	}

	static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}
}
