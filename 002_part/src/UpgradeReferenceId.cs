using UnityEngine;
using System;
 
/// <summary>
/// Lists upgrade identifiers, with None at zero so that an unassigned field reads as None.
/// </summary>
[Serializable]
public enum UpgradeReferenceId {
	None,
	
	StarMagnet,
	RandomSpawn,
	XPBoost,
	WallPaper,
	BuyAll,
}
