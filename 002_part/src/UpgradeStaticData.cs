/*
 * Serializable record of one upgrade's name, description, per-level costs and textures, wallpaper
 * file and new flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UpgradeStaticData {

	public string name;
	public UpgradeReferenceId refId;
	public string description;
	public int[] levelCosts;
	public Texture[] levelTextures;
	public string wallPaperFilename;
	public bool isNew;
    
}
