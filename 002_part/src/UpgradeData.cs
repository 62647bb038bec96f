/*
 * Lookup table for shop upgrades, addressed by array index. It gives the localized name and
 * description, per-level textures and costs, save keys and wallpaper file names.
 * getUpgradeIndexForReferenceId turns an UpgradeReferenceId into that index. Three per-level
 * multiplier tables are indexed directly by level. In debug builds, Awake checks that each table's
 * length matches its upgrade's level count.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradeData : MonoBehaviour {
	public UpgradeStaticData[] upgradeData;
	/// <summary>
	/// Each of these three arrays needs one entry per level of its matching upgrade, where the
	/// level count is that upgrade's levelCosts length.
	/// </summary>
	public float[] starMagnetSizeMultiplier;
	public float[] xpBoostMultiplier;
	public float[] randomSpawnChance;
	
	public String wallpaperFilenamePostfixIphone = ".png";
	public String wallpaperFilenamePostfixIphone4 = "iphone4.png";
	public String wallpaperFilenamePostfixIpad = "ipad.png";		
	
	public virtual void Awake() {
		if (Debug.isDebugBuild) {
			if (starMagnetSizeMultiplier.Length != getUpgradeLevelCount(getUpgradeIndexForReferenceId(UpgradeReferenceId.StarMagnet))) {
				Debug.LogError("starMagnetSizeMultiplier in UpgradeData doesnt have the right number of entries");
			}
			if (xpBoostMultiplier.Length != getUpgradeLevelCount(getUpgradeIndexForReferenceId(UpgradeReferenceId.XPBoost))) {
				Debug.LogError("xpBoostMultiplier in UpgradeData doesnt have the right number of entries");
			}
			if (randomSpawnChance.Length != getUpgradeLevelCount(getUpgradeIndexForReferenceId(UpgradeReferenceId.RandomSpawn))) {
				Debug.LogError("randomSpawnChance in UpgradeData doesnt have the right number of entries");
			}
		}
	}	
		
	public virtual int getUpgradeCount() {
		return upgradeData.Length;
	}
	
	public virtual UpgradeReferenceId getUpgradeReferenceId(int index) {
		return upgradeData[index].refId;
	}
	
	public virtual String getUpgradeName(int index) {
		return Strings.Get(upgradeData[index].name);
	}
	
	public virtual String getUpgradeDescription(int index) {
		return Strings.Get(upgradeData[index].description);
	}
	
	public virtual Texture getUpgradeTexture(int index, int level) {
		// The bounds error is only logged in debug builds. The clamp below still keeps the index
		// valid, so with three textures a level of 5 uses texture 2.
		if (Debug.isDebugBuild) if (level < 0 || level >= getUpgradeLevelCount(index)) Debug.LogError("Upgrade current level out of bounds: "+level);
		int textureIndex = Mathf.Clamp(level, 0, upgradeData[index].levelTextures.Length - 1);
		return upgradeData[index].levelTextures[textureIndex];
	}

	public virtual int getUpgradeCost(int index, int level) {
		// With either cheap flag on, any cost above 1 becomes 1, while costs of 0 or 1 are
		// returned unchanged.
		if ((Globals.ENABLE_CHEAP_ITEMS || Globals.ENABLE_CHEAP_UPGRADES) && upgradeData[index].levelCosts[level] > 1)
			return 1;
			
		return upgradeData[index].levelCosts[level];
	}
	
	/// <summary>
	/// The number of levels is defined by the length of levelCosts, not by the texture list.
	/// </summary>
	public virtual int getUpgradeLevelCount(int index) {
		return upgradeData[index].levelCosts.Length;
	}
	
	public virtual String getUpgradeSaveKey(int index) {
		UpgradeReferenceId refId = upgradeData[index].refId;
		// The key is the enum member's name. A wallpaper gets "." plus its file name appended, so
		// each wallpaper upgrade keeps its own saved state, for example "WallPaper.beach".
		String saveKey = Enum.GetName(typeof(UpgradeReferenceId), refId);
		if (refId == UpgradeReferenceId.WallPaper) {
			saveKey += "."+upgradeData[index].wallPaperFilename;
		}
		return saveKey;
	}

	public virtual bool isUpgradeWallpaper(int index) {
		return (upgradeData[index].refId == UpgradeReferenceId.WallPaper);
	}	

	public virtual bool isUpgradeBuyAll(int index) {
		return (upgradeData[index].refId == UpgradeReferenceId.BuyAll);
	}	

	public virtual bool isUpgradeNew(int index) {
		return upgradeData[index].isNew;
	}		
	
	public virtual String getWallpaperFilename(int index) {
		// This only logs. The method still builds and returns a file name for the non-wallpaper
		// entry.
		if (upgradeData[index].refId != UpgradeReferenceId.WallPaper) Debug.LogError("Asking for wallpaper filename on a non-wallpaper upgrade: " + upgradeData[index].refId);
		ScreenType sceenType = Globals.getScreenType();
		if (sceenType == ScreenType.IPhone320x480) {
			return upgradeData[index].wallPaperFilename + wallpaperFilenamePostfixIphone;
		} else if (sceenType == ScreenType.IPhone640x960) {
			return upgradeData[index].wallPaperFilename + wallpaperFilenamePostfixIphone4;
		}
		// Any screen type other than the two iPhone sizes falls through to the iPad suffix.
		return upgradeData[index].wallPaperFilename + wallpaperFilenamePostfixIpad;
	}
	
	public virtual int getUpgradeIndexForReferenceId(UpgradeReferenceId refId) {
		if (Debug.isDebugBuild && refId == UpgradeReferenceId.None) Debug.LogError("Trying to get data for Upgrade.None");		
		// This is a linear search, and the first entry with a matching refId wins. If there is no
		// match, the error below is logged in every build and -1 is returned.
		for (int i = 0; i < upgradeData.Length; i++) if (upgradeData[i].refId == refId) return i;
		Debug.LogError("No data for Upgrade: "+refId);
		return -1;
	}
	
	public virtual float getStarMagnetSize(int level) {
		// The level is used as a raw array index with no clamp, so it must be between 0 and the
		// table length minus 1.
		return starMagnetSizeMultiplier[level];
	}
	
	public virtual float getXPBoostMultiplier(int level) {
		return xpBoostMultiplier[level];
	}
	
	public virtual float getRandomSpawnChance(int level) {
		return randomSpawnChance[level];
	}
	
}
