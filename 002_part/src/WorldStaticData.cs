/*
 * Stores one world's fixed settings and an ordered list of its levels, filled by addLevel and read
 * back by index through getLevelData.
 */
using System;
using UnityEngine;

/**
 * World= an environment grouping over several levels
 * */
[Serializable]
public class WorldStaticData {
	public string worldName;
	private string sceneName;
	public WorldType type;
	private int unlockCost;
	public int unlockLevel;
	public TrophyReferenceId completionTrophy;
	public WorldTheme theme;


	
	/// <summary>
	/// Untyped UnityScript array, so getLevelData casts back with as and gives null for any entry
	/// that is not a LevelStaticData.
	/// </summary>
	private UnityScript.Lang.Array levels;
	
	public WorldStaticData( string worldName, string sceneName, WorldType type, int unlockCost, int unlockLevel, TrophyReferenceId completionTrophy, WorldTheme theme ) {
		this.worldName = worldName;
		this.sceneName = sceneName;
		this.type = type;
		this.unlockCost = unlockCost;
		this.unlockLevel = unlockLevel;
		this.completionTrophy = completionTrophy;
		this.theme = theme;

		levels = new UnityScript.Lang.Array();
	}

	public virtual void addLevel( LevelStaticData level ) {
		levels.Add( level );
	}
	
	public virtual string getBaseSceneName() {
		return sceneName;
	}
	
	public virtual int getLevelCount() {
		return levels.length;
	}
	
	public virtual int getUnlockCost() {
		// With ENABLE_CHEAP_ITEMS on, any cost above 1 becomes 1, while costs of 0 or 1 pass
		// through; for example 500 returns 1.
		if(Globals.ENABLE_CHEAP_ITEMS && unlockCost > 1) {
			return 1;	
		}
		else {
			return unlockCost;	
		}
	}

	public virtual LevelStaticData getLevelData( int level ) {
		return levels[level] as LevelStaticData;
	}
}
