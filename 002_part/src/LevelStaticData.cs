/*
 * Holds the fixed definition of one level: its name, the name of its root object in the scene,
 * star counts for bronze, silver and gold, its type and unlock level, plus a scene name, a frisbee
 * it unlocks and a theme override. The five-argument constructor chains to the full one with
 * Normal type, unlock level 0, a null scene name, no frisbee and an Undefined theme, so only the
 * full constructor assigns fields.
 */
using System;
using UnityEngine;

/**
 * Static definition and data for a level (both normal and special)
 * */
[Serializable]
public class LevelStaticData {
	public string levelName;
	public string sceneLevelRootObjectName;
	public int starsForBronze, starsForSilver, starsForGold;
	public LevelType type;
	public int unlockLevel;
	
	// For special levels only
	private string sceneName;
	public FrisbeeReferenceId unlocksFrisbee;
	
	//optional flags
	public WorldTheme worldThemeOverride;
	
	public LevelStaticData( string levelName, string sceneLevelRootObjectName, int starsForBronze, int starsForSilver, int starsForGold )
		: this( levelName, sceneLevelRootObjectName, starsForBronze, starsForSilver, starsForGold, LevelType.Normal, 0, null, FrisbeeReferenceId.None, WorldTheme.Undefined ) {
	}
	
	public LevelStaticData( string levelName, string sceneLevelRootObjectName, int starsForBronze, int starsForSilver, int starsForGold, LevelType type, int unlockLevel, string overrideSceneName, FrisbeeReferenceId unlocksFrisbee, WorldTheme worldThemeOverride ) {
		this.levelName = levelName;
		this.sceneLevelRootObjectName = sceneLevelRootObjectName;
		this.starsForBronze = starsForBronze;
		this.starsForSilver = starsForSilver;
		this.starsForGold = starsForGold;
		this.type = type;
		this.unlockLevel = unlockLevel;

		// The scene name is private and read only through getSceneName; it stays null for levels
		// built with the short constructor.
		sceneName = overrideSceneName;
		this.unlocksFrisbee = unlocksFrisbee;
		this.worldThemeOverride = worldThemeOverride;
	}

	public virtual string getSceneName() {
		return sceneName;	
	}
}
